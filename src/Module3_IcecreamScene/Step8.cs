/*
 * Runs one ice-cream step in which the spoon is dragged onto the cup twice to pour sauce into it.
 * Start sets the cup images from CupType, subscribes to the spoon's drag events and the cup's
 * hover event, and slides the tools in. A spoon hover on the cup calls PourMixture, which hands
 * the pour to PourTool and registers callbacks that animate the falling sauce and the rising
 * cream. The pour counter chooses mixture1 or mixture2, and after the second pour StepEnd moves
 * the tools out. The next button passes CupType on to Step9.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Module3_IcecreamScene
{
    public class Step8 : StepBase
    {
        public GameObject cup;
        public GameObject spoon;
        public GameObject bowl;

        public GameObject mixture1;
        public GameObject mixture2;

        public GameObject cream;
        public GameObject pos1;
        public GameObject pos2;

        /// <summary>
        /// Builds the cup asset paths in Start and is passed to Step9; e.g. CupType 2 gives
        /// ".../8/cup2.png" and ".../8/up/2.png".
        /// </summary>
        public int CupType;
        /// <summary>
        /// Blocks a new pour while one is running; it is cleared only after the first pour, so
        /// hovers after the second are ignored.
        /// </summary>
        private bool m_isPourMixture = false;
        private bool m_isPourMixtureFinish = false;
        /// <summary>
        /// Number of pours started so far; 1 and 2 are the only values the pour callbacks act on.
        /// </summary>
        private int m_PourCount = 0;

        // Use this for initialization
        private void Start()
        {
            if (cup) {
                cup.GetComponent<DynamicAsset>().url = "galvivex/3Peanutbuttercup_icecream_cut/8/cup" + CupType + ".png";
                cup.transform.Find("front").GetComponent<DynamicAsset>().url = "galvivex/3Peanutbuttercup_icecream_cut/8/up/" + CupType + ".png";
                cup.GetComponent<PourLogic>().OnHoverEvent += OnCupHover;
                Movein(cup, 0.8f, -10);
            }

            // The spoon is wired only when it has a MySpriteDrag, because every handler below
            // reads that component.
            if (spoon && spoon.GetComponent<MySpriteDrag>()) {
                spoon.GetComponent<MySpriteDrag>().OnBeginDragAction += OnBeginDragActionFood;
                spoon.GetComponent<MySpriteDrag>().OnEndDragAction += OnEndDragActionFood;
                spoon.GetComponent<MySpriteDrag>().OnTweenBackAction += OnTweenBackActionFood;
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_tool_slide_in_and_out);
                // The guide reads the spoon and cup positions when the callback runs, not when it
                // is assigned.
                _moveinEndAction = () => {
                    GuideManager.Instance.ShowGuideMove(spoon.transform.position, cup.transform.position);
                };
                Movein(spoon, 0.8f, 10);
            }
            if (bowl) {
                Movein(bowl, 0.8f, 10);
            }
            _nextButtonClick += nextButtonClick;
        }

        // Update is called once per frame
        private void Update()
        {

        }
        /// <summary>
        /// When the spoon springs back after a drop, the base handler runs first. The spoon and its
        /// children are then put back in the item layer, with children one order above the parent,
        /// and the sugar is shown again at full colour.
        /// </summary>
        protected override void OnTweenBackActionFood(MySpriteDrag spriteDrag)
        {
            base.OnTweenBackActionFood(spriteDrag);
            switch (spriteDrag.gameObject.name) {
                case "Spoon":
                    spriteDrag.GetComponent<SpriteRenderer>().sortingLayerName = itemsortingLayerName;
                    spriteDrag.GetComponent<SpriteRenderer>().sortingOrder = 50;
                    SpriteRenderer[] sprs = spriteDrag.GetComponentsInChildren<SpriteRenderer>();
                    foreach (SpriteRenderer spr in sprs) {
                        if (spr.gameObject.name != "Spoon") {
                            spr.sortingLayerName = itemsortingLayerName;
                            spr.sortingOrder = 51;
                        }
                    }
                    spoon.transform.Find("sugar").GetComponent<SpriteRenderer>().color = Color.white;
                    spoon.transform.Find("sugar").GetComponent<SpriteRenderer>().sortingLayerName = itemsortingLayerName;
                    spoon.transform.Find("sugar").GetComponent<SpriteRenderer>().sortingOrder = 51;
                    spoon.transform.Find("sugar").gameObject.SetActive(true);
                    AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_spoon_jam);
                    break;
            }
        }
        private void OnCupHover(GameObject go)
        {
            switch (go.name) {
                case "Spoon":
                    PourMixture();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 倒入酱料
        /// </summary>
        private void PourMixture()
        {
            // Ignores repeated hover events while the spoon is already pouring.
            if (m_isPourMixture) {
                return;
            }
            m_isPourMixture = true;
            m_PourCount++;
            // Keeps the spoon from returning home on release while PourTool controls it.
            spoon.GetComponent<MySpriteDrag>().releaseAutoBack = false;
            // Lifts the spoon to 200 and its children to 201 so it draws above the cup during the
            // pour.
            spoon.GetComponent<SpriteRenderer>().sortingOrder = 200;
            SpriteRenderer[] sprs = spoon.GetComponentsInChildren<SpriteRenderer>();
            foreach (SpriteRenderer spr in sprs) {
                if (spr.gameObject != spoon) {
                    spr.sortingOrder = 201;
                }
            }
            // Runs when the pour starts. Children fade to alpha 0 over 3 seconds, each in its own
            // sequence, and the sugar is hidden.
            spoon.GetComponent<PourTool>().onPouring = () => {
                spoon.GetComponent<SpriteRenderer>().sortingLayerName = itemsortingLayerName;
                spoon.GetComponent<SpriteRenderer>().sortingOrder = 150;
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_pouring_sauce);
                sprs = spoon.GetComponentsInChildren<SpriteRenderer>();
                foreach (SpriteRenderer spr in sprs) {
                    if (spr.gameObject != spoon) {
                        spr.sortingOrder = 151;
                        Sequence seq = DOTween.Sequence();
                        seq.Append(spr.DOFade(0, 3));
                    }
                }
                Sequence s = DOTween.Sequence();
                spoon.transform.Find("sugar").gameObject.SetActive(false);
                // Sequence for the first pour: mixture1 moves from pos1 to pos2 while scaling to
                // one over 2 seconds, is hidden with a hit sound, and then the cup squashes
                // through four 0.25-second scale steps.
                if (m_PourCount == 1) {
                    mixture1.transform.SetParent(spoon.transform.parent);
                    mixture1.transform.position = pos1.transform.position;
                    mixture1.SetActive(true);
                    s.Append(mixture1.transform.DOMove(pos2.transform.position, 2).SetEase(Ease.InQuad));
                    s.Join(mixture1.transform.DOScale(Vector3.one, 2).SetEase(Ease.InQuad));
                    s.AppendCallback(() => {
                        mixture1.SetActive(false);
                        AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_liquid_hit);
                    });
                    s.Append(cup.transform.DOScale(new Vector3(1.1f, 0.9f, 1), 0.25f));
                    s.Append(cup.transform.DOScale(new Vector3(0.9f, 1.1f, 1), 0.25f));
                    s.Append(cup.transform.DOScale(new Vector3(0.95f, 1.05f, 1), 0.25f));  
                    s.Append(cup.transform.DOScale(new Vector3(1, 1, 1), 0.25f));
                    // Join attaches the cream move to the last squash step, so the cream moves
                    // over 1 second starting with that step.
                    s.Join(cream.transform.DOLocalMove(new Vector3(0, -1, 0), 1));
                }
                // The second pour repeats the first with mixture2, but the cream goes to y -0.02
                // instead of -1, which puts it higher.
                if (m_PourCount == 2) {
                    mixture2.transform.SetParent(spoon.transform.parent);
                    mixture2.transform.position = pos1.transform.position;
                    mixture2.SetActive(true);
                    s.Append(mixture2.transform.DOMove(pos2.transform.position, 2).SetEase(Ease.InQuad));
                    s.Join(mixture2.transform.DOScale(Vector3.one, 2).SetEase(Ease.InQuad));
                    s.AppendCallback(() => {
                        mixture2.SetActive(false);
                        AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_liquid_hit);
                    });
                    s.Append(cup.transform.DOScale(new Vector3(1.1f, 0.9f, 1), 0.25f));
                    s.Append(cup.transform.DOScale(new Vector3(0.9f, 1.1f, 1), 0.25f));
                    s.Append(cup.transform.DOScale(new Vector3(0.95f, 1.05f, 1), 0.25f));
                    s.Append(cup.transform.DOScale(new Vector3(1, 1, 1), 0.25f));
                    s.Join(cream.transform.DOLocalMove(new Vector3(0, -0.02f, 0), 1));
                }
            };
            spoon.GetComponent<PourTool>().onPourFinish = () => {
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_good_job);
            };
            // After the first pour the spoon returns home and the flag clears so it can pour
            // again. After the second pour the step ends.
            spoon.GetComponent<PourTool>().onPourEnd = () => {
                if (m_PourCount < 2) {
                    spoon.GetComponent<MySpriteDrag>().BackPosition();
                    m_isPourMixture = false;
                } else {
                    m_isPourMixtureFinish = true;
                    if (m_isPourMixtureFinish) {
                        StepEnd();
                    }
                }
            };
            // Stops any running spoon tweens and resets its rotation and scale before PourTool
            // animates it. Dragging is disabled for the whole pour.
            spoon.transform.DOKill();
            spoon.GetComponent<MySpriteDrag>().SetDefaultRotation();
            spoon.GetComponent<MySpriteDrag>().SetDefaultScale();
            spoon.GetComponent<MySpriteDrag>().enabled = false;
            // Both pours aim at pos1, which is also where the sauce sprite starts.
            if (m_PourCount == 1) {
                spoon.GetComponent<PourTool>().target = pos1;
            }
            if (m_PourCount == 2) {
                spoon.GetComponent<PourTool>().target = pos1;
            }
            spoon.GetComponent<PourTool>().DoPourIngredient();
        }

        /// <summary>
        /// Tools slide out, and base.StepEnd runs only from the completion callback of the cup's
        /// 1-second move to (0, 1, 0).
        /// </summary>
        protected override void StepEnd()
        {
            if (spoon) {
                Moveout(spoon);
            }
            if (cup) {
                cup.transform.DOMove(new Vector3(0, 1, 0), 1).OnComplete(() =>
                {
                    base.StepEnd();
                });
            }
            if (bowl) {
                Moveout(bowl);
            }
        }
        private void nextButtonClick()
        {
            // Looks up the sibling named Step9 under the same parent and gives it the cup type
            // before going to step 9.
            Transform step9_trans = transform.parent.Find("Step9");
            step9_trans.GetComponent<Step9>().SelectMakerNum = CupType;
            goStep(9);
        }
    }
}
