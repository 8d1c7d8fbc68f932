/*
 * Runs the cup-picking step: each cup in the scroll's Content list is wired to SelectMold, and the
 * scroll's touch targets are switched off while it animates in or is being dragged, so a slide
 * never counts as a tap. SelectMold first lets an optional RewardManager stop the pick, then plays
 * a squash-and-stretch, moves the "right" marker to the new cup and reads the cup's name as the
 * corn type. The first successful pick calls StepEnd, and the next-button handler hands the chosen
 * type to the sibling Step2 before going to step 2.
 */
using UnityEngine;
using DG.Tweening;

namespace Module1_PopCornScene
{
    public class Step1 : StepBase
    {

        public GameObject popcornScroll;
        /// <summary>
        /// Last picked cup; used to ignore a repeat tap on it and to hide its marker when another
        /// is picked.
        /// </summary>
        private GameObject m_prevPopcorn;
        /// <summary>
        /// Stays -1 until a cup is picked, and that -1 is what reaches Step2 if the next button
        /// fires first.
        /// </summary>
        private int m_SelectCornType = -1;
        private bool m_isSelectPopcorn;
        private bool m_isNextReady;
        /// <summary>
        /// Alternates 0 and 1, so the praise voice plays on every second successful pick.
        /// </summary>
        int ClickCount = 0;
        private Vector3 m_originalScale = Vector3.one;

        void Start()
        {
            if (popcornScroll)
            {
                // Touch targets are off from the start to the end of the scroll's entry animation,
                // and again for the length of each drag, so a swipe over a cup does not select it.
                popcornScroll.GetComponent<ScrollRectExtends>().OnInitBeginCallBack = () =>
                {
                    foreach (var item in popcornScroll.GetComponentsInChildren<SpriteTouch>())
                    {
                        item.enabled = false;
                    }
                };
                popcornScroll.GetComponent<ScrollRectExtends>().OnInitEndCallBack = () =>
                {
                    foreach (var item in popcornScroll.GetComponentsInChildren<SpriteTouch>())
                    {
                        item.enabled = true;
                    }

                };
                popcornScroll.GetComponent<ScrollRectExtends>().OnBeginDragCallBack = () =>
                {
                    foreach (var item in popcornScroll.GetComponentsInChildren<SpriteTouch>())
                    {
                        item.enabled = false;
                    }

                };
                popcornScroll.GetComponent<ScrollRectExtends>().OnEndDragCallBack = () =>
                {
                    foreach (var item in popcornScroll.GetComponentsInChildren<SpriteTouch>())
                    {
                        item.enabled = true;
                    }

                };
                //模具按键监听
                var childCount = popcornScroll.transform.Find("ViewPoint").Find("Content").childCount;
                // Each Content child is one cup whose "bowl" child carries the SpriteTouch; go is
                // declared inside the loop, so each listener keeps its own cup.
                for (int i = 0; i < childCount; i++)
                {
                    var go = popcornScroll.transform.Find("ViewPoint").Find("Content").GetChild(i).gameObject;
                    popcornScroll.transform.Find("ViewPoint").Find("Content").GetChild(i).Find("bowl").GetComponent<SpriteTouch>().onClick.AddListener(()=>
                    {
                        SelectMold(go);
                    });
                }
                // Runs after all four callbacks are assigned, so they are already in place if this
                // call triggers them.
                popcornScroll.GetComponent<ScrollRectExtends>().InitAllReverse(-4f);

                AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_slide_sight);
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_first_some_cornkernel);
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_from_3_beautiful_glass, 1, 3);
            }
            
            // Hooks the base step's next-button event to the hand-off below.
            _nextButtonClick += nextButtonClick;
        }
        void Update()
        {

        }
        public void SelectMold(GameObject go)
        {
            // A cup is matched by name, so tapping the selected cup again does nothing.
            if (m_prevPopcorn != null && m_prevPopcorn.name == go.name)
            {
                return;
            }
            Debug.Log("======OnClickCallback");
            //付费判断;
            RewardManager reward = popcornScroll.GetComponent<RewardManager>();
            // When a RewardManager is present and Requeset returns true, the tap ends here and no
            // selection state changes.
            if (reward != null)
            {
                bool request = reward.Requeset(go, 0);
                Debug.Log("======request==="+request);
                if (request)
                {
                    return;
                }

            }
            // The flag is cleared at the end of this same method, so it only blocks a call that
            // re-enters while a pick is still running.
            if (m_isSelectPopcorn)
            {
                return;
            }
            m_isSelectPopcorn = true;

            AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_click_button);
            var sq = DOTween.Sequence();
            // Killing tweens on both the new and the previous cup stops an unfinished shake from
            // fighting the new one.
            go.transform.DOKill();
            if (m_prevPopcorn != null)
            {
                m_prevPopcorn.transform.DOKill();
            }

            // Every sequence step scales from this captured size, and each sequence ends at factor
            // 1 so the cup comes back to it.
            m_originalScale = go.transform.localScale;
            var sqX = DOTween.Sequence();
            // Five 0.2 s steps take one second in all; with an original x of 2 the width goes 1.4,
            // 2.2, 1.4, 2.2, 2.
            sqX.Append(go.transform.DOScaleX(m_originalScale.x * 0.7f, 0.2f));
            sqX.Append(go.transform.DOScaleX(m_originalScale.x * 1.1f, 0.2f));
            sqX.Append(go.transform.DOScaleX(m_originalScale.x * 0.7f, 0.2f));
            sqX.Append(go.transform.DOScaleX(m_originalScale.x * 1.1f, 0.2f));
            sqX.Append(go.transform.DOScaleX(m_originalScale.x * 1f, 0.2f));
            sqX.Play();

            // Runs in parallel with the x sequence in opposite phase (1.15 while x is 0.7), which
            // gives the squash-and-stretch look.
            var sqY = DOTween.Sequence();
            sqY.Append(go.transform.DOScaleY(m_originalScale.x * 1.15f, 0.2f));
            sqY.Append(go.transform.DOScaleY(m_originalScale.x * 0.9f, 0.2f));
            sqY.Append(go.transform.DOScaleY(m_originalScale.x * 1.15f, 0.2f));
            sqY.Append(go.transform.DOScaleY(m_originalScale.x * 0.9f, 0.2f));
            sqY.Append(go.transform.DOScaleY(m_originalScale.x * 1f, 0.2f));
            sqY.Play();

            // Cup objects must be named with an integer, such as "3" giving type 3; any other name
            // makes int.Parse throw a FormatException.
            m_SelectCornType = int.Parse(go.name);
            if (m_prevPopcorn != null)
            {
                m_prevPopcorn.transform.Find("right").gameObject.SetActive(false);
            }
            go.transform.Find("right").gameObject.SetActive(true);
            m_prevPopcorn = go;

            if (ClickCount >= 1)
            {
                ClickCount = 0;
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Great1_1());
            }
            else
            {
                ClickCount++;
            }
            // StepEnd runs only on the first successful pick; later picks only change the
            // selection.
            if (!m_isNextReady)
            {
                m_isNextReady = true;
                StepEnd();
            }
            m_isSelectPopcorn = false;
        }

        void nextButtonClick()
        {
            if (popcornScroll)
            {
                popcornScroll.GetComponent<ScrollRectExtends>().DisappearFunc(true);
            }

            // Finds Step2 by name under the same parent, so the two step objects must stay
            // siblings named this way.
            transform.parent.Find("Step2").GetComponent<Step2>().cornType = m_SelectCornType;
            goStep(2);
        }
    }
}
