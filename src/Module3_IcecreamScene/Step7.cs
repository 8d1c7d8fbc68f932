/*
 * Lets the player pick a cup from a scrolling list. Start blocks cup touches while the list starts
 * up or is being dragged. It then sets each entry's cup, spoon, paster and top image paths from
 * the entry's name, and links each cup's tap to SelectMold. SelectMold skips a repeat tap on the
 * current cup and lets RewardManager stop the tap. Otherwise it bounces the cup, stores its name
 * as an integer type and moves the "right" marker to it. The first selection ends the step. The
 * next button hands the chosen type to a sibling Step8 and goes to step 8.
 */
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine;

namespace Module3_IcecreamScene
{
    public class Step7 : StepBase
    {
        public GameObject cupScroll;

        GameObject m_prevCup;
  
        bool m_isSelectCup = false;
        bool m_isNextReady = false;
        int ClickCount = 0;

        Vector3 m_originalScale = Vector3.one;

        /// <summary>
        /// Stays -1 until a cup is selected; this is the value that the next button passes to
        /// Step8.
        /// </summary>
        int m_SelectCupType = -1;

        // Use this for initialization
        void Start()
        {
            if (cupScroll)
            {
                // The SpriteTouch components in all children are turned off during start-up and
                // dragging and turned back on after each, so a drag or start-up can't register as
                // a cup tap.
                cupScroll.GetComponent<ScrollRectExtends>().OnInitBeginCallBack = () => {

                    foreach (SpriteTouch item in cupScroll.GetComponentsInChildren<SpriteTouch>())
                    {
                        item.enabled = false;
                    }

                };

                cupScroll.GetComponent<ScrollRectExtends>().OnInitEndCallBack = () => {

                    foreach (SpriteTouch item in cupScroll.GetComponentsInChildren<SpriteTouch>())
                    {
                        item.enabled = true;
                    }

                };

                cupScroll.GetComponent<ScrollRectExtends>().OnBeginDragCallBack = () => {

                    foreach (SpriteTouch item in cupScroll.GetComponentsInChildren<SpriteTouch>())
                    {
                        item.enabled = false;
                    }

                };

                cupScroll.GetComponent<ScrollRectExtends>().OnEndDragCallBack = () => {

                    foreach (SpriteTouch item in cupScroll.GetComponentsInChildren<SpriteTouch>())
                    {
                        item.enabled = true;
                    }

                };

                int count = cupScroll.transform.Find("ViewPoint").Find("Content").childCount;
              
                // Sets the image paths and the tap handler of every child under ViewPoint/Content.
                for (int i = 0; i < count; i++)
                {
                    // For example, a child named "3" gets .../8/cup3.png, with cup3_spoon.png and
                    // cup3_paster.png next to it; every child shares cup_top.png.
                    cupScroll.transform.Find("ViewPoint").Find("Content").GetChild(i).Find("cup").GetComponent<DynamicAsset>().url = AppConfigs.Product_Name + "/3Peanutbuttercup_icecream_cut/8/cup" + cupScroll.transform.Find("ViewPoint").Find("Content").GetChild(i).name + ".png";
                    cupScroll.transform.Find("ViewPoint").Find("Content").GetChild(i).Find("spoon").GetComponent<DynamicAsset>().url = AppConfigs.Product_Name + "/3Peanutbuttercup_icecream_cut/8/cup" + cupScroll.transform.Find("ViewPoint").Find("Content").GetChild(i).name + "_spoon.png";
                    cupScroll.transform.Find("ViewPoint").Find("Content").GetChild(i).Find("paster").GetComponent<DynamicAsset>().url = AppConfigs.Product_Name + "/3Peanutbuttercup_icecream_cut/8/cup" + cupScroll.transform.Find("ViewPoint").Find("Content").GetChild(i).name + "_paster.png";
                    cupScroll.transform.Find("ViewPoint").Find("Content").GetChild(i).Find("top").GetComponent<DynamicAsset>().url = AppConfigs.Product_Name + "/3Peanutbuttercup_icecream_cut/8/cup_top.png";
                    // A new local variable is made on each pass, so each listener captures its own
                    // child rather than the shared loop index.
                    GameObject cup = cupScroll.transform.Find("ViewPoint").Find("Content").GetChild(i).gameObject;
                    cupScroll.transform.Find("ViewPoint").Find("Content").GetChild(i).Find("cup").GetComponent<SpriteTouch>().onClick.AddListener(() => { SelectMold(cup); });
                }

                cupScroll.GetComponent<ScrollRectExtends>().InitAllReverse(-4);

                AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_slide_sight);
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_see_all_those_fancy_cups);


            }
            _nextButtonClick += nextButtonClick;
        }

        // Update is called once per frame
        void Update()
        {

        }

        public void SelectMold(GameObject go)
        {
           
            // Cups are matched by name, so tapping the cup that is already selected does nothing.
            if (m_prevCup != null && m_prevCup.name == go.name)
            {              
                return;
            }

            Debug.Log("======OnClickCallback");
            RewardManager reward = cupScroll.GetComponent<RewardManager>();
            if (reward != null)
            {
                // When the reward check returns true, the tap ends here and no selection is made.
                bool request = reward.Requeset(go);
                Debug.Log("======request==="+request);
                if (request)
                {                 
                    return;
                }
            }

            if (m_isSelectCup)
            {
                return;
            }
    
            // The flag is set and cleared within this same call, so it only blocks re-entry during
            // the call.
            m_isSelectCup = true;


            AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_soda_cup);
            AudioManager.Instance.PlaySoundEffect(SoundConfig.Great4_1());
            Sequence s = DOTween.Sequence();
            // Running tweens on this cup and on the previous cup are stopped so that a new bounce
            // doesn't stack on an old one.
            go.transform.DOKill();
            if(m_prevCup!=null)
            m_prevCup.transform.DOKill();
            m_originalScale = go.transform.localScale;
            Sequence s1 = DOTween.Sequence();
            // X and Y each run five 0.2 s steps, so both bounces take 1 s in total.
            s1.Append(go.transform.DOScaleX(m_originalScale.x * 0.7f, 0.2f));
            s1.Append(go.transform.DOScaleX(m_originalScale.x * 1.1f, 0.2f));
            s1.Append(go.transform.DOScaleX(m_originalScale.x * 0.7f, 0.2f));
            s1.Append(go.transform.DOScaleX(m_originalScale.x * 1.1f, 0.2f));
            s1.Append(go.transform.DOScaleX(m_originalScale.x * 1, 0.2f));
            s1.Play();
            Sequence s2 = DOTween.Sequence();
            s2.Append(go.transform.DOScaleY(m_originalScale.x * 1.15f, 0.2f));
            s2.Append(go.transform.DOScaleY(m_originalScale.x * 0.9f, 0.2f));
            s2.Append(go.transform.DOScaleY(m_originalScale.x * 1.15f, 0.2f));
            s2.Append(go.transform.DOScaleY(m_originalScale.x * 0.9f, 0.2f));
            s2.Append(go.transform.DOScaleY(m_originalScale.x * 1, 0.2f));
            s2.Play();

            // The cup's name must parse as an integer; int.Parse throws if it doesn't.
            m_SelectCupType = int.Parse(go.name);

            if (m_prevCup != null)
            {             
                // The "right" marker is hidden on the previous cup and shown on the new one.
                m_prevCup.transform.Find("right").gameObject.SetActive(false);             
            }
            go.transform.Find("right").gameObject.SetActive(true);


            m_prevCup = go;
            // Plays the extra sound on every second selection: the count goes 0→1 with no sound,
            // then 1 resets to 0 with the sound.
            if (ClickCount >= 1)
            {
                ClickCount = 0;
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Great1_2());
            }
            else
            {
                ClickCount++;
            }

            // StepEnd runs only on the first successful selection.
            if (!m_isNextReady)
            {
                m_isNextReady = true;
                StepEnd();
            }

            m_isSelectCup = false;
        }

        private void nextButtonClick()
        {
            if (cupScroll)
                cupScroll.GetComponent<ScrollRectExtends>().DisappearFunc(true);

            // Looks up Step8 under the same parent by name and gives it the chosen type, which is
            // -1 if no cup was picked.
            transform.parent.Find("Step8").GetComponent<Step8>().CupType = m_SelectCupType;
           
            goStep(8);
        }
    }
}
