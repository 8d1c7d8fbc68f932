/*
 * Lets the player pick a cup mould from a scrolling list. The step then passes the chosen mould's
 * number to the next step. Start runs once: it gives each entry under ViewPoint/Content an image
 * path built from the entry's name and a click handler that calls SelectMold with that entry. It
 * also turns cup touches off while the list initialises or is dragged. SelectMold can defer to a
 * RewardManager. Otherwise it bounces the cup, moves the check mark, and stores the entry name
 * parsed as an integer. Only the first pick of a visit calls StepEnd. The next button writes the
 * stored number into Step4.iceType and moves to step 4.
 */
using UnityEngine;
using DG.Tweening;

namespace Module4_FrappuccinoScene
{
    public class Step3 : StepBase
    {
        /// <summary>
        /// Scroll list whose ViewPoint/Content children are named with integers, and each child
        /// holds a "model" touch target and a "right" check mark.
        /// </summary>
        public GameObject cupScroll;
        /// <summary>
        /// Entry that shows the check mark now; it is cleared on each enable.
        /// </summary>
        private GameObject m_prevCup;
        /// <summary>
        /// Scale the cup has when a pick starts; both bounces scale relative to it.
        /// </summary>
        private Vector3 m_originalScale = Vector3.one;
        /// <summary>
        /// Kept so the next pick can complete this bounce before starting a new one.
        /// </summary>
        private Sequence m_bounceX;
        private Sequence m_bounceY;
        /// <summary>
        /// Stays -1 until a cup is picked on this visit, so Step4 receives -1 if next is pressed
        /// without a pick.
        /// </summary>
        private int m_SelectCupType = -1;
        /// <summary>
        /// Set only for the duration of SelectMold, so a nested call during it returns early.
        /// </summary>
        private bool m_isSelectCup;
        /// <summary>
        /// Makes StepEnd run only on the first pick of each visit; OnEnable clears it.
        /// </summary>
        bool m_isNextReady = false;
        /// <summary>
        /// Praise plays on every second accepted pick: pick 1 sets it to 1, pick 2 resets it to 0
        /// and plays the sound, pick 3 sets it to 1 again. OnEnable does not reset it, so the count
        /// carries over between visits.
        /// </summary>
        int ClickCount = 0;
        void Start()
        {
            if (cupScroll)
            {
                // Touch on the cups is off while the list initialises and while it is dragged, so
                // a scroll gesture does not count as a tap on a cup.
                cupScroll.GetComponent<ScrollRectExtends>().OnInitBeginCallBack = delegate ()
                {
                    foreach (SpriteTouch item in cupScroll.GetComponentsInChildren<SpriteTouch>())
                    {
                        item.enabled = false;
                    }
                };
                cupScroll.GetComponent<ScrollRectExtends>().OnInitEndCallBack = delegate ()
                {
                    foreach (SpriteTouch item in cupScroll.GetComponentsInChildren<SpriteTouch>())
                    {
                        item.enabled = true;
                    }
                };
                cupScroll.GetComponent<ScrollRectExtends>().OnBeginDragCallBack = delegate ()
                {
                    foreach (SpriteTouch item in cupScroll.GetComponentsInChildren<SpriteTouch>())
                    {
                        item.enabled = false;
                    }
                };
                cupScroll.GetComponent<ScrollRectExtends>().OnEndDragCallBack = delegate ()
                {
                    foreach (SpriteTouch item in cupScroll.GetComponentsInChildren<SpriteTouch>())
                    {
                        item.enabled = true;
                    }
                };
                int childCount = cupScroll.transform.Find("ViewPoint").Find("Content").childCount;
                for (int i = 0; i < childCount; i++)
                {
                    // The image comes from the entry's own name, so an entry named "2" loads
                    // .../model/2.png; the same name is parsed as the cup number in SelectMold.
                    cupScroll.transform.Find("ViewPoint").Find("Content").GetChild(i).Find("model").GetComponent<DynamicAsset>().url = AppConfigs.Product_Name + "/4galaxy_frappuccino_cut/mode/model/" + cupScroll.transform.Find("ViewPoint").Find("Content").GetChild(i).name + ".png";
                    // Declared inside the loop, so each listener captures its own entry. The
                    // entry, not its "model" child, is passed, because SelectMold looks up "right"
                    // under it and parses its name.
                    GameObject go = cupScroll.transform.Find("ViewPoint").Find("Content").GetChild(i).gameObject;
                    cupScroll.transform.Find("ViewPoint").Find("Content").GetChild(i).Find("model").GetComponent<SpriteTouch>().onClick.AddListener(() =>
                    {
                        SelectMold(go);
                    });
                }
            }
        }

        /// <summary>
        /// Runs on each entry to the step: it subscribes the next button and resets the selection,
        /// the list animation and the one-time StepEnd flag.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();
            _nextButtonClick += this.nextButtonClick;
            if (cupScroll)
            {
                int childCount = cupScroll.transform.Find("ViewPoint").Find("Content").childCount;
                for (int i = 0; i < childCount; i++)
                {
                    // The "right" check marks are cleared on every entry so a mark from an earlier
                    // visit is not left showing, and every mould can be picked again.
                    cupScroll.transform.Find("ViewPoint").Find("Content").GetChild(i).Find("right").gameObject.SetActive(false);
                }
                m_SelectCupType = -1;
                m_prevCup = null;
                cupScroll.GetComponent<ScrollRectExtends>().InitAllReverse();
            }
            AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_slide_sight);
            AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_lets_start_to_make_a_new_flavor);
            m_isNextReady = false;
        }

        /// <summary>
        /// Unsubscribing here balances the subscription made in OnEnable, so re-entering the step
        /// does not add a second handler.
        /// </summary>
        protected override void OnDisable()
        {
            _nextButtonClick -= this.nextButtonClick;
            base.OnDisable();
        }

        void Update()
        {

        }

        public void SelectMold(GameObject go)
        {
            // Tapping the cup that is already selected does nothing; entries are compared by name.
            if (m_prevCup != null && m_prevCup.name == go.name)
            {
                return;
            }

            Debug.Log("======OnClickCallback");
            RewardManager rm = cupScroll.GetComponent<RewardManager>();
            if (rm != null)
            {
                // When the RewardManager reports an event for this cup, the pick stops here and no
                // selection is made.
                bool hasEvent = rm.Requeset(go, 0, true);
                Debug.Log("======request===" + hasEvent);
                if (hasEvent)
                {
                    return;
                }
            }

            if (m_isSelectCup)
            {
                return;
            }
            m_isSelectCup = true;
            AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_slushy_cup);
            // The last bounce, on whichever cup, is completed first so an unfinished bounce does
            // not leave the wrong scale behind; DOKill on a transform does not reach the tweens
            // inside a sequence.
            m_bounceX.Kill(true);
            m_bounceY.Kill(true);
            go.transform.DOKill();
            if (m_prevCup != null)
            {
                m_prevCup.transform.DOKill();
            }
            // Read after the earlier tweens are completed, so the bounce starts from the restored
            // scale.
            m_originalScale = go.transform.localScale;
            Sequence ss1 = m_bounceX = DOTween.Sequence();
            // Five 0.2 s steps, 1 s in total. The width goes to 0.7, 1.1, 0.7, 1.1 and back to 1
            // times the start value.
            ss1.Append(go.transform.DOScaleX(m_originalScale.x * 0.7f, 0.2f));
            ss1.Append(go.transform.DOScaleX(m_originalScale.x * 1.1f, 0.2f));
            ss1.Append(go.transform.DOScaleX(m_originalScale.x * 0.7f, 0.2f));
            ss1.Append(go.transform.DOScaleX(m_originalScale.x * 1.1f, 0.2f));
            ss1.Append(go.transform.DOScaleX(m_originalScale.x * 1f, 0.2f));
            ss1.Play();

            Sequence ss2 = m_bounceY = DOTween.Sequence();
            // Runs alongside the width sequence with the same timing, and goes the other way: 1.15
            // while the width is 0.7, and 0.9 while the width is 1.1.
            ss2.Append(go.transform.DOScaleY(m_originalScale.x * 1.15f, 0.2f));
            ss2.Append(go.transform.DOScaleY(m_originalScale.x * 0.9f, 0.2f));
            ss2.Append(go.transform.DOScaleY(m_originalScale.x * 1.15f, 0.2f));
            ss2.Append(go.transform.DOScaleY(m_originalScale.x * 0.9f, 0.2f));
            ss2.Append(go.transform.DOScaleY(m_originalScale.x * 1f, 0.2f));
            ss2.Play();
            // int.Parse throws if an entry name is not an integer.
            m_SelectCupType = int.Parse(go.name);
            if (m_prevCup)
            {
                m_prevCup.transform.Find("right").gameObject.SetActive(false);
            }
            go.transform.Find("right").gameObject.SetActive(true);
            m_prevCup = go;

            if (ClickCount >= 1)
            {
                ClickCount = 0;
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Great1_2());
            }
            else
            {
                ClickCount++;
            }

            // The first pick ends the step; later picks only change the stored cup number.
            if (!m_isNextReady)
            {
                m_isNextReady = true;
                StepEnd();
            }
            m_isSelectCup = false;
        }

        /// <summary>
        /// Hides the list and passes the choice on. iceType is set before goStep(4) so it is
        /// already in place when Step4's OnEnable builds its image paths from it.
        /// </summary>
        private void nextButtonClick()
        {
            if (cupScroll)
            {
                cupScroll.GetComponent<ScrollRectExtends>().DisappearFunc(false);
                cupScroll.SetActive(false);
            }
            transform.parent.Find("Step4").GetComponent<Step4>().iceType = m_SelectCupType;
            goStep(4);
        }
    }
}
