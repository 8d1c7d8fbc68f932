/*
 * Lets the player pick a popcorn box from a scroll list. Start sets each entry's icon from the
 * entry's name and wires its click to SelectMold. SelectMold may first defer to a RewardManager,
 * then animates the chosen item out of the list to cupPosition while the previous pick tweens back
 * to its anchor. The first completed selection calls StepEnd. The next button hides the list and
 * passes the chosen number to Step8 as cupType.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Module1_PopCornScene
{
    public class Step7 : StepBase
    {
        public GameObject cupScroll;
        public GameObject cupPosition;

        /// <summary>
        /// Animation scales: a returning item tweens to m_prevScale, a detached item is set to
        /// m_prevWorldScale, and the chosen item grows to m_currentScale (1.5).
        /// </summary>
        private Vector3 m_originalScale = Vector3.one;
        private Vector3 m_prevScale = Vector3.one;
        private Vector3 m_prevWorldScale = Vector3.one * 1f;
        private Vector3 m_currentScale = Vector3.one * 1.5f;
        /// <summary>
        /// Local position a returning item moves to inside its anchor.
        /// </summary>
        private Vector3 m_prevOriginaPos = Vector3.zero;
        private GameObject m_prevCup;
        private GameObject m_prevItem;
        private GameObject m_currentItem;
        /// <summary>
        /// True while a selection animation runs; it blocks other picks and keeps the scroll
        /// disabled.
        /// </summary>
        private bool m_isSelectCup;
        /// <summary>
        /// Ensures StepEnd runs only on the first completed selection.
        /// </summary>
        private bool m_isNextReady;
        /// <summary>
        /// Cup number parsed from the selected entry's name; it stays 0 if nothing was picked.
        /// </summary>
        private int m_SelectCupType;

        

        // Start is called before the first frame update
        void Start()
        {
            if (cupScroll)
            {
                int childCount = cupScroll.transform.Find("ViewPoint").Find("Content").childCount;
                for (int i=0;i<childCount;i++)
                {
                    // The icon path uses the entry's name; for example, an entry named 3 loads
                    // icon_box3.png.
                    cupScroll.transform.Find("ViewPoint").Find("Content").GetChild(i).Find("anchor").Find("item").Find("cup").GetComponent<DynamicAsset>().url = AppConfigs.Product_Name + "/1Rainbow_Popcorn_cut/12/popcorn_box/icon_box/icon_box" + cupScroll.transform.Find("ViewPoint").Find("Content").GetChild(i).name + ".png";
                    // Declared inside the loop, so each click listener captures its own entry.
                    GameObject cupGo = cupScroll.transform.Find("ViewPoint").Find("Content").GetChild(i).gameObject;
                    cupScroll.transform.Find("ViewPoint").Find("Content").GetChild(i).Find("anchor").Find("item").Find("cup").GetComponent<SpriteTouch>().onClick.AddListener(delegate ()
                    {
                        SelectMold(cupGo);
                    });
                }
                cupScroll.GetComponent<ScrollRectExtends>().Init();
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_slide_sight, 1);
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_first_of_all_egg_mold, 1);
            }
            _nextButtonClick += nextButtonClick;
        }

        // Update is called once per frame
        void Update()
        {
        }

        /// <summary>
        /// Counts completed selections so the praise sound plays on every second one: the first
        /// arrival sets it to 1, the next plays the sound and resets it.
        /// </summary>
        private int ClickCount = 0;
        /// <summary>
        /// 选择模具
        /// </summary>
        public void SelectMold(GameObject go)
        {
            // Clicking the entry already chosen does nothing.
            if (m_prevCup != null && m_prevCup.name == go.name) return;
            Debug.Log("======OnClickCallback");
            RewardManager mReward = cupScroll.GetComponent<RewardManager>();
            if (mReward != null)
            {
                // If the reward manager's Requeset returns true for this entry, the selection
                // stops here.
                bool requestRet = mReward.Requeset(go, 0, true);
                Debug.Log("======request===" + requestRet);
                if(requestRet)
                {
                    return;
                }
            }

            if (m_isSelectCup) return;
            m_isSelectCup = true;
            cupScroll.GetComponent<ScrollRectExtends>().enabled = false;
            m_currentItem = go.transform.Find("anchor").Find("item").gameObject;
            go.transform.DOKill();
            if (m_prevCup != null)
            {
                m_prevCup.transform.DOKill();
            }
            m_originalScale = go.transform.localScale;
            AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_soda_cup, 1);


            Sequence mSequence = DOTween.Sequence();
            // Entry names must parse as integers, or int.Parse throws a FormatException.
            m_SelectCupType = int.Parse(go.name);
            // Hops twice in place, 50 units high over 1 second, then moves the item from its entry
            // into ViewPoint.
            mSequence.Append(m_currentItem.transform.DOLocalJump(m_currentItem.transform.localPosition, 50, 2, 1).OnComplete(delegate ()
            {
                m_prevOriginaPos = Vector3.zero;
                m_currentItem.transform.SetParent(cupScroll.transform.Find("ViewPoint"));
                m_currentItem.transform.localScale = m_prevWorldScale;
            }));
            if (m_prevCup != null)
            {
                // The previous item is put back under its own anchor at once, then tweened to
                // m_prevOriginaPos and m_prevScale at the same time.
                m_prevItem.transform.SetParent(m_prevCup.transform.Find("anchor"));
                mSequence.Append(m_prevItem.transform.DOLocalMove(m_prevOriginaPos, 1));
                mSequence.Join(m_prevItem.transform.DOScale(m_prevScale, 1));
            }
            // Recorded after the return tween so the next pick sends back this item.
            mSequence.AppendCallback(delegate ()
             {
                 m_prevCup = go;
                 m_prevItem = m_currentItem;
             });
            // Flies to cupPosition while growing to 1.5 over 1 second; on arrival the lock and the
            // scroll are released.
            mSequence.Append(m_currentItem.transform.DOMove(cupPosition.transform.position, 1).OnComplete(delegate ()
            {
                //音效
                if (ClickCount >= 1)
                {
                    ClickCount = 0;
                    AudioManager.Instance.PlaySoundEffect(SoundConfig.Great1_2(), 1);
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
            mSequence.Join(m_currentItem.transform.DOScale(m_currentScale, 1));
        }

        private void nextButtonClick()
        {
            if(cupScroll)
            {
                // Hides the list before the step change; the chosen number goes to the Step8
                // sibling as cupType.
                cupScroll.GetComponent<ScrollRectExtends>().DisappearFunc(true);
                cupScroll.SetActive(false);
            }

            transform.parent.Find("Step8").GetComponent<Step8>().cupType = m_SelectCupType;
            goStep(8);
        }

    }
}
