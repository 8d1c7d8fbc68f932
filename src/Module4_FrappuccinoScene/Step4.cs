/*
 * Runs a pouring step in which the kettle is dragged onto a cup model. A hover reported by the
 * model's PourLogic for an object named "Kettle" starts a pour through PourTool. Each pour fills
 * the next of the four layers water1 to water4 by animating a drop and fading the layer in.
 * PourWater sets fresh PourTool callbacks for every pour. Those callbacks share the pour's locals
 * and, after the fourth pour, move the kettle out and call StepEnd. ResetItem runs on each enable:
 * it loads the model and layer images for iceType, hides the layers, resets the counters and
 * slides the kettle in. The next button passes iceType on to Step5.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Module4_FrappuccinoScene
{
    public class Step4 : StepBase
    {
        /// <summary>
        /// Its scale and its size relative to the reference resolution turn the drop's distances
        /// and height into world units.
        /// </summary>
        public CanvasScaler referenceCanvas;
        public GameObject kettle;
        public GameObject model;
        /// <summary>
        /// Its position is read on each enable, and the kettle is put back there on disable.
        /// </summary>
        public GameObject kettlePos;
        /// <summary>
        /// Blocks another pour while one is running; after the fourth pour it stays true until
        /// ResetItem.
        /// </summary>
        private bool m_isPourWater;
        private bool m_isPourWaterFinish;
        /// <summary>
        /// Number of pours started, from 1 to 4; it picks the water layer the pour fills.
        /// </summary>
        private int m_pourWaterCount;
        private Vector3 m_kettlePos = Vector3.zero;
        /// <summary>
        /// Subscribes the kettle drag handlers and the model hover handler once, for the object's
        /// lifetime.
        /// </summary>
        void Start()
        {
            if (kettle && kettle.GetComponent<MySpriteDrag>())
            {
                kettle.GetComponent<MySpriteDrag>().OnBeginDragAction += OnBeginDragActionFood;
                kettle.GetComponent<MySpriteDrag>().OnEndDragAction += OnEndDragActionFood;
                kettle.GetComponent<MySpriteDrag>().OnTweenBackAction += OnTweenBackActionFood;
            }
            if (model)
            {
                model.GetComponent<PourLogic>().OnHoverEvent += OnModelHover;
            }
        }

        /// <summary>
        /// The kettle's home position is captured before ResetItem runs.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();
            m_kettlePos = kettlePos.transform.position;
            _nextButtonClick += this.nextButtonClick;
            ResetItem();
        }

        protected override void OnDisable()
        {
            _nextButtonClick -= this.nextButtonClick;
            if (kettle)
            {
                kettle.SetActive(false);
                kettle.transform.position = m_kettlePos;
            }
            base.OnDisable();
        }

        void Update()
        {

        }

        /// <summary>
        /// Only an object named "Kettle" starts a pour; hovers by anything else are ignored.
        /// </summary>
        void OnModelHover(GameObject go)
        {
            switch (go.name)
            {
                case "Kettle":
                    PourWater();
                    break;
            }
        }
        /// <summary>
        /// Set by Step3 before this step is entered; it picks mode{iceType}.png and the
        /// water{iceType}_n.png layers in ResetItem.
        /// </summary>
        public int iceType;
        void PourWater()
        {
            if (m_isPourWater)
            {
                return;
            }
            m_isPourWater = true;
            // The count goes up before the switch, so the first pour gives 1 and targets water1.
            m_pourWaterCount += 1;
            switch (m_pourWaterCount)
            {
                case 1:
                    kettle.GetComponent<PourTool>().target = model.transform.Find("water1").gameObject;
                    // The pour points alternate between x 0.5 and 1.7; pours 1 and 2 use y 3.5 and
                    // pours 3 and 4 use y 2.5.
                    kettle.GetComponent<PourTool>().targetOffset = new Vector3(0.5f, 3.5f, 0);
                    break;
                case 2:
                    kettle.GetComponent<PourTool>().target = model.transform.Find("water2").gameObject;
                    kettle.GetComponent<PourTool>().targetOffset = new Vector3(1.7f, 3.5f, 0);
                    break;
                case 3:
                    kettle.GetComponent<PourTool>().target = model.transform.Find("water3").gameObject;
                    kettle.GetComponent<PourTool>().targetOffset = new Vector3(0.5f, 2.5f, 0);
                    break;
                case 4:
                    kettle.GetComponent<PourTool>().target = model.transform.Find("water4").gameObject;
                    kettle.GetComponent<PourTool>().targetOffset = new Vector3(1.7f, 2.5f, 0);
                    break;
            }

            // Releasing the kettle during a pour must not send it home, and the raised sorting
            // order keeps it drawn above the scene while it is used.
            kettle.GetComponent<MySpriteDrag>().releaseAutoBack = false;
            kettle.GetComponent<SpriteRenderer>().sortingOrder = 200;
            // These locals are shared by the closures below: the drop object and endPos are set in
            // onPouring and read in onPourFinish. Every pour creates new ones.
            Vector3 startPos = new Vector3();
            Vector3 endPos = new Vector3();
            Vector3 dropOffset = new Vector3();
            GameObject go = null;
            if (kettle.GetComponent<PourTool>())
            {
                kettle.GetComponent<PourTool>().onPouring = delegate ()
                {
                    // Tilts the kettle; onPourFinishRotate turns it back by the same 90 degrees.
                    kettle.transform.Rotate(new Vector3(0, 0, 1), -90);
                    kettle.GetComponent<DynamicAsset>().url = "galvivex/2Waffle_Pops/2-6/water1.png";
                    kettle.GetComponent<SpriteRenderer>().sortingLayerName = itemsortingLayerName;
                    kettle.GetComponent<SpriteRenderer>().sortingOrder = 40;
                    Sequence s1 = DOTween.Sequence();
                    s1.AppendCallback(() =>
                    {
                        // The drop starts at the kettle's "trigger" point with zero height, so it
                        // grows as it falls.
                        go = Instantiate(Resources.Load(AppConfigs.Product_Name + "/Prefab/waterdrop")) as GameObject;
                        go.transform.SetParent(kettle.transform);
                        go.GetComponent<SpriteRenderer>().sortingLayerName = itemsortingLayerName;
                        go.transform.localScale = new Vector3(1, 0, 1);
                        go.transform.position = kettle.transform.Find("trigger").transform.position + new Vector3(0, 0, 0);
                        switch (m_pourWaterCount)
                        {
                            case 1:
                                dropOffset = model.transform.Find("water1").position - kettle.transform.Find("trigger").transform.position;
                                break;
                            case 2:
                                dropOffset = model.transform.Find("water2").position - kettle.transform.Find("trigger").transform.position;
                                break;
                            case 3:
                                dropOffset = model.transform.Find("water3").position - kettle.transform.Find("trigger").transform.position;
                                break;
                            case 4:
                                dropOffset = model.transform.Find("water4").position - kettle.transform.Find("trigger").transform.position;
                                break;
                        }
                        startPos = go.transform.position;
                        // The fall distance is 0.85 divided by 100 times the canvas scale. With a
                        // canvas scale of 0.01, that is 0.85 / 1 = 0.85 world units down.
                        endPos = startPos + new Vector3(0f, -0.85f / (referenceCanvas.transform.localScale.y * 100), 0);
                        Debug.Log("startPos      " + startPos + "     endPos      " + endPos);
                        AudioManager.Instance.PlayMusic(SoundConfig.Sound_pouring_juice, 1, true, false);
                        go.GetComponent<AnimationHelp>().PlayAnimation();

                        Sequence s2 = DOTween.Sequence();
                        s2.Append(go.transform.DOMoveY(endPos.y, 1));
                        // The drop's final height is 1.3 times the canvas height over the
                        // reference height, divided by 100 times the canvas scale. For example,
                        // 1536 / 768 = 2 and a scale of 0.01 give 1.3 × 2 / 1 = 2.6.
                        s2.Join(go.transform.DOScale(new Vector3(1.2f, 1.3f * (referenceCanvas.GetComponent<RectTransform>().rect.height / (referenceCanvas.referenceResolution.y)) / (referenceCanvas.transform.localScale.y * 100), 1), 1));
                        s2.AppendCallback(() =>
                        {
                            // Once the drop has fallen, this pour's layer fades in over 2.5 s from
                            // the zero alpha set in ResetItem.
                            switch (m_pourWaterCount)
                            {
                                case 1:
                                    model.transform.Find("water1").GetComponent<SpriteRenderer>().DOFade(1, 2.5f);
                                    break;
                                case 2:
                                    model.transform.Find("water2").GetComponent<SpriteRenderer>().DOFade(1, 2.5f);
                                    break;
                                case 3:
                                    model.transform.Find("water3").GetComponent<SpriteRenderer>().DOFade(1, 2.5f);
                                    break;
                                case 4:
                                    model.transform.Find("water4").GetComponent<SpriteRenderer>().DOFade(1, 2.5f);
                                    break;
                            }
                        });
                    });
                };
                // Moves the drop off the kettle so it does not turn with the kettle. It then sinks
                // 1.2 / (canvas scale × 100) further and shrinks to zero height in 0.5 s.
                kettle.GetComponent<PourTool>().onPourFinish = delegate ()
                {
                    go.transform.SetParent(kettle.transform.parent);
                    go.GetComponent<AnimationHelp>().StopAnimation(true);
                    AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_pouring_juice);
                    AudioManager.Instance.PlaySoundEffect(SoundConfig.Great1_3());
                    Sequence s = DOTween.Sequence();
                    s.Append(go.transform.DOMove(endPos + new Vector3(0, -1.2f / (referenceCanvas.transform.localScale.y * 100), 0), 0.5f));
                    s.Join(go.transform.DOScale(new Vector3(1, 0, 1), 0.5f));
                    // The drained drop is destroyed, so drops do not pile up over the pours.
                    Destroy(go, 0.5f);
                };
                kettle.GetComponent<PourTool>().onPourFinishRotate = delegate ()
                {
                    kettle.transform.Rotate(new Vector3(0, 0, 1), 90);
                    kettle.GetComponent<DynamicAsset>().url = "galvivex/2Waffle_Pops/2-6/water0.png";
                };
                kettle.GetComponent<PourTool>().onPourEnd = delegate ()
                {
                    // The fourth pour completes the step; earlier pours return the kettle for the
                    // next pour.
                    if (m_pourWaterCount >= 4)
                    {
                        m_isPourWaterFinish = true;
                        if (menuLayer)
                        {
                            menuLayer.MakeFinish(MenuLayer.water500ml);
                        }
                        // Set before Moveout so StepEnd runs only after the kettle has left the
                        // screen.
                        _moveoutEndAction = delegate ()
                        {
                            if (m_isPourWaterFinish)
                            {
                                StepEnd();
                            }
                        };
                        Moveout(kettle, 0.8f);
                    }
                    else
                    {
                        // Unlocks pouring, turns dragging back on and sends the kettle home for
                        // the next pour.
                        m_isPourWater = false;
                        kettle.GetComponent<MySpriteDrag>().enabled = true;
                        kettle.GetComponent<MySpriteDrag>().releaseAutoBack = true;
                        kettle.GetComponent<MySpriteDrag>().BackPosition();
                    }
                };
                // Stops running kettle tweens and restores its default rotation and scale, so the
                // tilt starts from upright; dragging is off for the whole pour.
                kettle.transform.DOKill();
                kettle.GetComponent<MySpriteDrag>().SetDefaultRotation();
                kettle.GetComponent<MySpriteDrag>().SetDefaultScale();
                kettle.GetComponent<MySpriteDrag>().enabled = false;
                kettle.GetComponent<PourTool>().DoPourIngredient();
            }
        }

        /// <summary>
        /// Prepares a new run of the step: it loads images for the current iceType, hides all four
        /// layers, resets the pour state and slides the kettle in.
        /// </summary>
        private void ResetItem()
        {
            if (model)
            {
                model.GetComponent<DynamicAsset>().url = "galvivex/4galaxy_frappuccino_cut/mode/mode" + iceType + ".png";
                model.transform.Find("water1").GetComponent<DynamicAsset>().url = "galvivex/4galaxy_frappuccino_cut/mode/water" + iceType + "_1.png";
                model.transform.Find("water2").GetComponent<DynamicAsset>().url = "galvivex/4galaxy_frappuccino_cut/mode/water" + iceType + "_2.png";
                model.transform.Find("water3").GetComponent<DynamicAsset>().url = "galvivex/4galaxy_frappuccino_cut/mode/water" + iceType + "_3.png";
                model.transform.Find("water4").GetComponent<DynamicAsset>().url = "galvivex/4galaxy_frappuccino_cut/mode/water" + iceType + "_4.png";
                // Zero alpha hides each layer until its pour fades it in.
                model.transform.Find("water1").GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
                model.transform.Find("water2").GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
                model.transform.Find("water3").GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
                model.transform.Find("water4").GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
            }
            if (kettle)
            {
                kettle.GetComponent<MySpriteDrag>().enabled = true;
                kettle.GetComponent<MySpriteDrag>().releaseAutoBack = true;
                m_isPourWater = false;
                m_isPourWaterFinish = false;
                m_pourWaterCount = 0;
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_tool_slide_in_and_out);
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_first_500water);
                // The drag hint from the kettle to the model is shown only after the kettle has
                // finished sliding in.
                _moveinEndAction = delegate ()
                {
                    GuideManager.Instance.ShowGuideMove(kettle.transform.position, model.transform.position, true);
                };
                Movein(kettle, 0.8f);
            }
        }

        protected override void StepEnd()
        {
            base.StepEnd();
        }

        /// <summary>
        /// Passes the cup number on to the sibling Step5 before switching to step 5.
        /// </summary>
        private void nextButtonClick()
        {
            transform.parent.Find("Step5").GetComponent<Step5>().iceType = iceType;
            goStep(5);
        }
    }
}
