/*
 * Runs the cup-choosing step. Each cup in the scroll list gets its sprite paths and a click
 * handler. Clicking a cup animates it out of the list to the cup position, while the previously
 * chosen cup returns to its slot. The first finished selection ends the step, after which the next
 * button hides the list and hands the chosen cup number to Step2. A cup entry's name is its
 * number: it is used in the cup sprite path and parsed with int.Parse on selection.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Module4_FrappuccinoScene
{/// <summary>
/// Step1
/// </summary>
    public class Step1 : StepBase
    {
        public GameObject cupScroll;
        public GameObject cupPosition;

        /// <summary>
        /// The previously chosen cup's list entry and its moving item, kept so the item can be sent
        /// back when another cup is picked.
        /// </summary>
        GameObject m_prevCup=null;
        GameObject m_prevItem=null;
        GameObject m_currentItem;
        Vector3 m_originalScale = Vector3.one;
        Vector3 m_prevScale = Vector3.one;
        Vector3 m_prevWorldScale = Vector3.one*0.6f;
        Vector3 m_currentScale = Vector3.one*0.8f;
        Vector3 m_prevOriginaPos = Vector3.zero;
        /// <summary>
        /// m_isSelectCup blocks new selections while an animation runs; m_isNextReady limits
        /// StepEnd to a single call.
        /// </summary>
        bool m_isSelectCup;
        bool m_isNextReady;

        int m_SelectCupType;
        int ClickCount;
        // Use this for initialization
        void Start()
        {
            if (cupScroll)
            {
                int count = cupScroll.transform.Find("ViewPoint").Find("Content").childCount;
                for (int i = 0; i < count; i++)
                {
                    cupScroll.transform.Find("ViewPoint").Find("Content").GetChild(i).Find("anchor").Find("item").Find("cup").GetComponent<DynamicAsset>().url = AppConfigs.Product_Name + "/4galaxy_frappuccino_cut/1/cup" + cupScroll.transform.Find("ViewPoint").Find("Content").GetChild(i).name + ".png";
                    cupScroll.transform.Find("ViewPoint").Find("Content").GetChild(i).Find("anchor").Find("item").Find("cupdown").GetComponent<DynamicAsset>().url = AppConfigs.Product_Name + "/4galaxy_frappuccino_cut/1/cup_down.png";
                    cupScroll.transform.Find("ViewPoint").Find("Content").GetChild(i).Find("anchor").Find("item").Find("top").GetComponent<DynamicAsset>().url = AppConfigs.Product_Name + "/4galaxy_frappuccino_cut/1/cap.png";
                    cupScroll.transform.Find("ViewPoint").Find("Content").GetChild(i).Find("anchor").Find("item").Find("topdown").GetComponent<DynamicAsset>().url = AppConfigs.Product_Name + "/4galaxy_frappuccino_cut/1/cap_down.png";
                    // go is declared inside the loop, so each click closure captures its own entry
                    // rather than the last one.
                    var go = cupScroll.transform.Find("ViewPoint").Find("Content").GetChild(i).gameObject;
                    cupScroll.transform.Find("ViewPoint").Find("Content").GetChild(i).Find("anchor").Find("item").Find("cup").GetComponent<SpriteTouch>().onClick.AddListener(() =>
                    {
                        SelectMold(go);
                    });

                }
                cupScroll.GetComponent<ScrollRectExtends>().Init(2f);
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_slide_sight);
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_first_of_all_egg_mold);
            }
            _nextButtonClick += nextButtonClick;

        }

        // Update is called once per frame
        void Update()
        {

        }
        public void SelectMold(GameObject go)
        {
            // Clicking the cup that is already chosen does nothing; cups are compared by name.
            if (m_prevCup != null && m_prevCup.name == go.name) return;
            Debug.Log("======OnClickCallback");
            RewardManager manager = cupScroll.GetComponent<RewardManager>();
            if (manager != null)
            {
                // When the reward manager returns true, the click is consumed and no selection
                // happens.
                var handled = manager.Requeset(go);
                Debug.Log("======request==="+ handled);
                if (handled)
                {
                    return;
                }
            }
            if(m_isSelectCup)return;
            m_isSelectCup = true;
            // Scrolling stays disabled until the final move completes, where it is re-enabled and
            // m_isSelectCup is cleared.
            cupScroll.GetComponent<ScrollRectExtends>().enabled = false;
            AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_slushy_cup);
            m_currentItem = go.transform.Find("anchor").Find("item").gameObject;
            go.transform.DOKill();
            if (m_prevCup != null)
            {
                m_prevCup.transform.DOKill();
            }
            m_originalScale = go.transform.localScale;
            var sequence = DOTween.Sequence();
            m_SelectCupType = int.Parse(go.name);
            // The item jumps in place (height 50, two jumps, 1 second). It is then moved under
            // ViewPoint so it can leave the scroll content, at scale 0.6.
            sequence.Append(m_currentItem.transform.DOLocalJump(m_currentItem.transform.localPosition, 50, 2, 1).OnComplete(delegate ()
            {
                m_prevOriginaPos = Vector3.zero;
                m_currentItem.transform.SetParent(cupScroll.transform.Find("ViewPoint"));
                m_currentItem.transform.localScale = m_prevWorldScale;
            }));
            if (m_prevCup != null)
            {
                // The old item is re-parented at once, but its return to local position zero and
                // scale one only plays after the jump.
                m_prevItem.transform.SetParent(m_prevCup.transform.Find("anchor"));
                sequence.Append(m_prevItem.transform.DOLocalMove(m_prevOriginaPos, 1));
                sequence.Join(m_prevItem.transform.DOScale(m_prevScale, 1));
            }
            // The previous-cup references are swapped inside the sequence, after the return tween
            // has already captured the old item.
            sequence.AppendCallback(delegate ()
            {
                m_prevCup = go;
                m_prevItem = m_currentItem;
            });
            sequence.Append(m_currentItem.transform.DOMove(cupPosition.transform.position, 1).OnComplete(delegate ()
            {
                // The praise sound plays on every second completed selection: the first sets
                // ClickCount to 1, and the second plays the sound and resets it to 0.
                if (ClickCount >= 1)
                {
                    ClickCount = 0;
                    AudioManager.Instance.PlaySoundEffect(SoundConfig.Great1_2());
                }
                else
                {
                    ClickCount++;
                }
                if (!m_isNextReady)
                {
                    m_isNextReady = true;
                    StepEnd();
                }
                m_isSelectCup = false;
                cupScroll.GetComponent<ScrollRectExtends>().enabled = true;
            }));
            sequence.Join(m_currentItem.transform.DOScale(m_currentScale, 1));
        }
        void nextButtonClick()
        {
            if (cupScroll)
            {
                cupScroll.GetComponent<ScrollRectExtends>().DisappearFunc();
                cupScroll.SetActive(false);
            }
            transform.parent.Find("Step2").GetComponent<Step2>().cupType = m_SelectCupType;
            goStep(2);
        }
    }
}
