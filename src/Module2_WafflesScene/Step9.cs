/*
 * Runs the edge-cutting step of the waffle scene, keyed by SelectMakerNum, which picks the waffle
 * sprites and one of three hint paint targets. Start wires the hint's hover event to OnEdgeHover
 * and the cutter's drag and hover-out events to this class, then slides the cutter in. While the
 * cutter hovers the hint, CutterHover paints at the cutter's "trigger" point and mirrors the paint
 * checker's progress on a slider. At 90% it calls MovePiece1, which locks the cutter, moves the
 * cutter and the edge out, spawns a win effect and ends the step. A second set of handlers tracks
 * eight edge segments and reaches MovePiece1 once all four pairs are marked. The next button hands
 * SelectMakerNum to both Step10 and Step11, then goes to step 11 for maker 4 and to step 10
 * otherwise.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Module2_WafflesScene
{
    public class Step9 : StepBase
    {
        public GameObject bg;
        public GameObject cutter;
        public GameObject waffle;
        public GameObject edge;
        public GameObject hint;

        /// <summary>
        /// One paint target for each of makers 1 to 3; Start copies the chosen one into hint, and
        /// maker 4 reuses hint1 at a smaller scale.
        /// </summary>
        public GameObject hint1, hint2, hint3;

        public GameObject progressSlider;

        private GameObject m_sliderStar1;
        private GameObject m_sliderStar2;
        private GameObject m_sliderStar3;
        /// <summary>
        /// Single completion flag; every cutting method returns early once it is true.
        /// </summary>
        private bool m_isCuttingFinish1 = false;
        /// <summary>
        /// True during a continuous cut, so the cutter animation and the scissors loop start once
        /// per cut; hover-out and end of drag clear it.
        /// </summary>
        private bool m_isOnCutting      = false;
        /// <summary>
        /// Makes MovePiece1 act only on its first call.
        /// </summary>
        private bool m_isMoving1        = false;

        /// <summary>
        /// Eight half-segment flags; each _1/_2 pair sets the matching step flag below, and all
        /// four step flags together finish the cut.
        /// </summary>
        private bool m_isCuttingStep1_1 = false;
        private bool m_isCuttingStep1_2 = false;
        private bool m_isCuttingStep2_1 = false;
        private bool m_isCuttingStep2_2 = false;
        private bool m_isCuttingStep3_1 = false;
        private bool m_isCuttingStep3_2 = false;
        private bool m_isCuttingStep4_1 = false;
        private bool m_isCuttingStep4_2 = false;
        private bool m_isCuttingStep1   = false;
        private bool m_isCuttingStep2   = false;
        private bool m_isCuttingStep3   = false;
        private bool m_isCuttingStep4   = false;
        /// <summary>
        /// False until the first hover, which resets the paint checker and shows the slider.
        /// </summary>
        private bool m_isInitPaint      = false;
        /// <summary>
        /// Minimum real-time gap, in seconds, between crumb bursts.
        /// </summary>
        private float m_crumbTotalTime  = 0.3f;
        private float m_crumbTimer;

        public int SelectMakerNum;

        private void Start()
        {
            // Both sprite paths come from SelectMakerNum, so it must be set before Start; maker 4
            // replaces the waffle path below.
            waffle.GetComponent<DynamicAsset>().url = "galvivex/2Waffle_Pops/9-10/waffle/" + SelectMakerNum + ".png";
            edge.GetComponent<DynamicAsset>().url = "galvivex/2Waffle_Pops/9-10/waffle/" + SelectMakerNum + "_0.png";
            // Any value outside 1 to 4 leaves hint as assigned in the scene, and the null check
            // below then decides whether painting is wired at all.
            if (SelectMakerNum == 1)
            {
                hint = hint1;
            }
            else if (SelectMakerNum == 2)
            {
                hint = hint2;
            }
            else if (SelectMakerNum == 3)
            {
                hint = hint3;
            }
            else if (SelectMakerNum == 4)
            {
                // Maker 4 uses a "_1" waffle image, moves the edge down 0.03, doubles the waffle
                // scale and shrinks the shared hint to 0.35.
                hint = hint1;
                waffle.GetComponent<DynamicAsset>().url = "galvivex/2Waffle_Pops/9-10/waffle/" + SelectMakerNum + "_1.png";
                edge.transform.position += new Vector3(0, -0.03f , 0);
                waffle.transform.localScale = Vector3.one * 2;
                hint.transform.localScale = Vector3.one * 0.35f;
            }
            if (hint)
            {
                hint.SetActive(true);
                // The hint's CutLogic reports whatever hovers it, and OnEdgeHover passes on only
                // an object named "Cutter".
                hint.GetComponent<CutLogic>().OnHoverEvent += OnEdgeHover;
            }
            // The three slider stars start hidden and the bar starts empty.
            if (progressSlider != null && progressSlider.GetComponent<Slider>())
            {
                m_sliderStar1 = progressSlider.transform.Find("Star1").gameObject;
                m_sliderStar2 = progressSlider.transform.Find("Star2").gameObject;
                m_sliderStar3 = progressSlider.transform.Find("Star3").gameObject;

                m_sliderStar1.SetActive(false);
                m_sliderStar2.SetActive(false);
                m_sliderStar3.SetActive(false);
                progressSlider.GetComponent<Slider>().normalizedValue = 0;
            }
            if (cutter && cutter.GetComponent<MySpriteDrag>())
            {
                // The drag events go to the base handlers (end-of-drag is overridden below), and
                // the cutter's own hover-out event stops cutting when it leaves.
                cutter.GetComponent<MySpriteDrag>().OnBeginDragAction += OnBeginDragActionFood;
                cutter.GetComponent<MySpriteDrag>().OnEndDragAction += OnEndDragActionFood;
                cutter.GetComponent<MySpriteDrag>().OnTweenBackAction += OnTweenBackActionFood;
                cutter.GetComponent<CutLogic>().OnHoverOutEvent += OnWaffleHoverOut;
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_tool_slide_in_and_out);
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_lets_remove_edges_waffle);
                // The handler is assigned before Movein is called, so it is in place for that
                // move; it shows a drag guide from the cutter to the waffle.
                _moveinEndAction = delegate ()
                {
                    GuideManager.Instance.ShowGuideMove(cutter.transform.position, waffle.transform.position);
                };
                Movein(cutter);
            }
            _nextButtonClick += new System.Action(nextButtonClick);
        }

        private void Update()
        {
            
        }

        protected override void OnEndDragActionFood(MySpriteDrag spriteDrag)
        {
            // The base handling runs first; the name check then limits the extra clean-up to the
            // cutter.
            base.OnEndDragActionFood(spriteDrag);
            switch (spriteDrag.gameObject.name)
            {
                case "Cutter":
                    if (cutter)
                    {
                        cutter.GetComponent<AnimationHelp>().StopAnimation(true);
                    }
                    // Clearing this means the next hover restarts the animation and the scissors
                    // loop.
                    m_isOnCutting = false;
                    AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_scissors);
                    break;
            }
        }

        /// <summary>
        /// Each segment handler forwards only the object named "Cutter" to the matching CuttingX_Y
        /// method.
        /// </summary>
        void OnWaffleHover1_1(GameObject go)
        {
            switch (go.name)
            {
                case "Cutter":
                    Cutting1_1();
                    break;
            }
        }
        void OnWaffleHover1_2(GameObject go)
        {
            switch (go.name)
            {
                case "Cutter":
                    Cutting1_2();
                    break;
            }
        }
        void OnWaffleHover2_1(GameObject go)
        {
            switch (go.name)
            {
                case "Cutter":
                    Cutting2_1();
                    break;
            }
        }
        void OnWaffleHover2_2(GameObject go)
        {
            switch (go.name)
            {
                case "Cutter":
                    Cutting2_2();
                    break;
            }
        }
        void OnWaffleHover3_1(GameObject go)
        {
            switch (go.name)
            {
                case "Cutter":
                    Cutting3_1();
                    break;
            }
        }
        void OnWaffleHover3_2(GameObject go)
        {
            switch (go.name)
            {
                case "Cutter":
                    Cutting3_2();
                    break;
            }
        }
        void OnWaffleHover4_1(GameObject go)
        {
            switch (go.name)
            {
                case "Cutter":
                    Cutting4_1();
                    break;
            }
        }
        void OnWaffleHover4_2(GameObject go)
        {
            switch (go.name)
            {
                case "Cutter":
                    Cutting4_2();
                    break;
            }
        }
        /// <summary>
        /// Entry point for paint-based cutting, raised by the hint's CutLogic.
        /// </summary>
        void OnEdgeHover(GameObject go)
        {
            switch (go.name)
            {
                case "Cutter":
                    CutterHover();
                    break;
            }
        }
        void OnWaffleHoverOut(GameObject go)
        {
            switch (go.name)
            {
                case "Cutter":
                    CutterHoverOut();
                    break;
            }
        }
        /// <summary>
        /// Called repeatedly while the cutter hovers the hint; does nothing after completion.
        /// </summary>
        void CutterHover()
        {
            if (m_isCuttingFinish1)
                return;
            // The checker is reset only on the first hover, so later hovers keep building on
            // earlier progress.
            if (!m_isInitPaint)
            {
                m_isInitPaint = true;
                hint.SetActive(true);
                progressSlider.SetActive(true);
                hint.GetComponent<PaintCompleteChecker>().Reset();
            }
            // Starts the animation and the looping scissors sound once per cut, not once per call.
            if (!m_isOnCutting)
            {
                m_isOnCutting = true;
                if (cutter)
                {
                    cutter.GetComponent<AnimationHelp>().PlayAnimation();
                }
                AudioManager.Instance.PlayMusic(SoundConfig.Sound_scissors, 1, true, false, true);
            }
            PlayCrumb();
            // The cutter's "trigger" child is turned into screen coordinates, and the same point
            // goes to the painter and the checker so that the visible paint and the measured
            // progress match.
            hint.GetComponent<RenderTexturePainter>().Drawing(Camera.main.WorldToScreenPoint(cutter.transform.Find("trigger").position));
            hint.GetComponent<PaintCompleteChecker>().Drawing(Camera.main.WorldToScreenPoint(cutter.transform.Find("trigger").position));

            progressSlider.GetComponent<Slider>().normalizedValue = hint.GetComponent<PaintCompleteChecker>().Progress;

            // Completion at 90% coverage; for example, a Progress of 0.92 shows the finished
            // scribble, sets the slider to 1, hides it and calls MovePiece1.
            if (hint.GetComponent<PaintCompleteChecker>().Progress >= 0.9f)
            {
                hint.GetComponent<RenderTexturePainter>().ShowScribbleComplete();
                Debug.Log("吃完了！");

                m_isCuttingFinish1 = true;
                progressSlider.GetComponent<Slider>().normalizedValue = 1f;
                progressSlider.SetActive(false);
                if (m_isCuttingFinish1)
                {
                    MovePiece1();
                }
            }
        }
        /// <summary>
        /// Runs when the cutter leaves; it ends the current cut but keeps the painted progress.
        /// </summary>
        void CutterHoverOut()
        {
            if (cutter)
            {
                cutter.GetComponent<AnimationHelp>().StopAnimation(true);
            }
            m_isOnCutting = false;
            AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_scissors);
        }
        /// <summary>
        /// Segment 1, first half: animation, sound and crumbs run on every call, but the flag logic
        /// runs only on the first hit.
        /// </summary>
        void Cutting1_1()
        {
            if (m_isCuttingFinish1)
                return;
            if (!m_isOnCutting)
            {
                m_isOnCutting = true;
                if (cutter)
                {
                    cutter.GetComponent<AnimationHelp>().PlayAnimation();
                }
                AudioManager.Instance.PlayMusic(SoundConfig.Sound_scissors, 1, true, false, true);
            }
            PlayCrumb();
            if (!m_isCuttingStep1_1)
            {
                m_isCuttingStep1_1 = true;
                // Step 1 needs both halves, so it becomes true on whichever of 1_1 and 1_2 is hit
                // second.
                if (m_isCuttingStep1_1 && m_isCuttingStep1_2)
                {
                    m_isCuttingStep1 = true;
                }
                // The whole cut finishes only when all four steps are set, then hands off to
                // MovePiece1.
                if (m_isCuttingStep1 && m_isCuttingStep2 && m_isCuttingStep3 && m_isCuttingStep4)
                {
                    m_isCuttingFinish1 = true;
                }
                if (m_isCuttingFinish1)
                {
                    MovePiece1();
                }
            }
        }
        /// <summary>
        /// Second half of segment 1; same pattern as Cutting1_1, completing step 1 if 1_1 is
        /// already set.
        /// </summary>
        void Cutting1_2()
        {
            if (m_isCuttingFinish1)
                return;
            if (!m_isOnCutting)
            {
                m_isOnCutting = true;
                if (cutter)
                {
                    cutter.GetComponent<AnimationHelp>().PlayAnimation();
                }
                AudioManager.Instance.PlayMusic(SoundConfig.Sound_scissors, 1, true, false, true);
            }
            PlayCrumb();
            if (!m_isCuttingStep1_2)
            {
                m_isCuttingStep1_2 = true;
                if (m_isCuttingStep1_1 && m_isCuttingStep1_2)
                {
                    m_isCuttingStep1 = true;
                }
                if (m_isCuttingStep1 && m_isCuttingStep2 && m_isCuttingStep3 && m_isCuttingStep4)
                {
                    m_isCuttingFinish1 = true;
                }
                if (m_isCuttingFinish1)
                {
                    MovePiece1();
                }
            }
        }
        /// <summary>
        /// Segment 2, first half; it sets step 2 together with 2_2.
        /// </summary>
        void Cutting2_1()
        {
            if (m_isCuttingFinish1)
                return;
            if (!m_isOnCutting)
            {
                m_isOnCutting = true;
                if (cutter)
                {
                    cutter.GetComponent<AnimationHelp>().PlayAnimation();
                }
                AudioManager.Instance.PlayMusic(SoundConfig.Sound_scissors, 1, true, false, true);
            }
            PlayCrumb();
            if (!m_isCuttingStep2_1)
            {
                m_isCuttingStep2_1 = true;
                if (m_isCuttingStep2_1 && m_isCuttingStep2_2)
                {
                    m_isCuttingStep2 = true;
                }
                if (m_isCuttingStep1 && m_isCuttingStep2 && m_isCuttingStep3 && m_isCuttingStep4)
                {
                    m_isCuttingFinish1 = true;
                }
                if (m_isCuttingFinish1)
                {
                    MovePiece1();
                }
            }
        }
        /// <summary>
        /// Segment 2, second half; it sets step 2 together with 2_1.
        /// </summary>
        void Cutting2_2()
        {
            if (m_isCuttingFinish1)
                return;
            if (!m_isOnCutting)
            {
                m_isOnCutting = true;
                if (cutter)
                {
                    cutter.GetComponent<AnimationHelp>().PlayAnimation();
                }
                AudioManager.Instance.PlayMusic(SoundConfig.Sound_scissors, 1, true, false, true);
            }
            PlayCrumb();
            if (!m_isCuttingStep2_2)
            {
                m_isCuttingStep2_2 = true;
                if (m_isCuttingStep2_1 && m_isCuttingStep2_2)
                {
                    m_isCuttingStep2 = true;
                }
                if (m_isCuttingStep1 && m_isCuttingStep2 && m_isCuttingStep3 && m_isCuttingStep4)
                {
                    m_isCuttingFinish1 = true;
                }
                if (m_isCuttingFinish1)
                {
                    MovePiece1();
                }
            }
        }
        /// <summary>
        /// Segment 3, first half; it sets step 3 together with 3_2.
        /// </summary>
        void Cutting3_1()
        {
            if (m_isCuttingFinish1)
                return;
            if (!m_isOnCutting)
            {
                m_isOnCutting = true;
                if (cutter)
                {
                    cutter.GetComponent<AnimationHelp>().PlayAnimation();
                }
                AudioManager.Instance.PlayMusic(SoundConfig.Sound_scissors, 1, true, false, true);
            }
            PlayCrumb();
            if (!m_isCuttingStep3_1)
            {
                m_isCuttingStep3_1 = true;
                if (m_isCuttingStep3_1 && m_isCuttingStep3_2)
                {
                    m_isCuttingStep3 = true;
                }
                if (m_isCuttingStep1 && m_isCuttingStep2 && m_isCuttingStep3 && m_isCuttingStep4)
                {
                    m_isCuttingFinish1 = true;
                }
                if (m_isCuttingFinish1)
                {
                    MovePiece1();
                }
            }
        }
        /// <summary>
        /// Segment 3, second half; it sets step 3 together with 3_1.
        /// </summary>
        void Cutting3_2()
        {
            if (m_isCuttingFinish1)
                return;
            if (!m_isOnCutting)
            {
                m_isOnCutting = true;
                if (cutter)
                {
                    cutter.GetComponent<AnimationHelp>().PlayAnimation();
                }
                AudioManager.Instance.PlayMusic(SoundConfig.Sound_scissors, 1, true, false, true);
            }
            PlayCrumb();
            if (!m_isCuttingStep3_2)
            {
                m_isCuttingStep3_2 = true;
                if (m_isCuttingStep3_1 && m_isCuttingStep3_2)
                {
                    m_isCuttingStep3 = true;
                }
                if (m_isCuttingStep1 && m_isCuttingStep2 && m_isCuttingStep3 && m_isCuttingStep4)
                {
                    m_isCuttingFinish1 = true;
                }
                if (m_isCuttingFinish1)
                {
                    MovePiece1();
                }
            }
        }
        /// <summary>
        /// Segment 4, first half; it sets step 4 together with 4_2.
        /// </summary>
        void Cutting4_1()
        {
            if (m_isCuttingFinish1)
                return;
            if (!m_isOnCutting)
            {
                m_isOnCutting = true;
                if (cutter)
                {
                    cutter.GetComponent<AnimationHelp>().PlayAnimation();
                }
                AudioManager.Instance.PlayMusic(SoundConfig.Sound_scissors, 1, true, false, true);
            }
            PlayCrumb();
            if (!m_isCuttingStep4_1)
            {
                m_isCuttingStep4_1 = true;
                if (m_isCuttingStep4_1 && m_isCuttingStep4_2)
                {
                    m_isCuttingStep4 = true;
                }
                if (m_isCuttingStep1 && m_isCuttingStep2 && m_isCuttingStep3 && m_isCuttingStep4)
                {
                    m_isCuttingFinish1 = true;
                }
                if (m_isCuttingFinish1)
                {
                    MovePiece1();
                }
            }
        }
        /// <summary>
        /// Segment 4, second half; it sets step 4 together with 4_1, and this can be the call that
        /// finishes the whole cut.
        /// </summary>
        void Cutting4_2()
        {
            if (m_isCuttingFinish1)
                return;
            if (!m_isOnCutting)
            {
                m_isOnCutting = true;
                if (cutter)
                {
                    cutter.GetComponent<AnimationHelp>().PlayAnimation();
                }
                AudioManager.Instance.PlayMusic(SoundConfig.Sound_scissors, 1, true, false, true);
            }
            PlayCrumb();
            if (!m_isCuttingStep4_2)
            {
                m_isCuttingStep4_2 = true;
                if (m_isCuttingStep4_1 && m_isCuttingStep4_2)
                {
                    m_isCuttingStep4 = true;
                }
                if (m_isCuttingStep1 && m_isCuttingStep2 && m_isCuttingStep3 && m_isCuttingStep4)
                {
                    m_isCuttingFinish1 = true;
                }
                if (m_isCuttingFinish1)
                {
                    MovePiece1();
                }
            }
        }

        /// <summary>
        /// Shared ending for both completion routes; the m_isMoving1 guard keeps a second trigger
        /// from repeating it.
        /// </summary>
        void MovePiece1()
        {
            Debug.Log("MovePiece1!");
            if (m_isMoving1)
                return;
            m_isMoving1 = true;
            // Dragging is switched off before the move-out so the player cannot grab the cutter
            // while it leaves.
            cutter.GetComponent<MySpriteDrag>().enabled = false;
            hint.SetActive(false);
            if (cutter)
            {
                cutter.GetComponent<AnimationHelp>().StopAnimation(true);
            }
            AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_scissors);
            AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_uh);
            Moveout(cutter);

            // The win effect is loaded from the product's Prefab folder, parented to the waffle at
            // its local origin, scaled to 0.02 and drawn on the "UI" layer at order 100.
            _moveoutEndAction = () =>
            {
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_sparkle_pop_bonus);
                GameObject win = GameObject.Instantiate(Resources.Load(AppConfigs.Product_Name + "/Prefab/Win") as GameObject);
                win.transform.SetParent(waffle.transform);
                win.GetComponent<Particle2DSystem>().sortingLayerName = "UI";
                win.GetComponent<Particle2DSystem>().sortingOrder = 100;
                win.GetComponent<Particle2DSystem>().Play();
                win.GetComponent<Particle2DSystem>().transform.localPosition = Vector3.zero;
                win.GetComponent<Particle2DSystem>().transform.localScale = Vector3.one * 0.02f;
                StepEnd();
            };
            Moveout(edge);
            StepEnd();
        }

        private void nextButtonClick()
        {
            // Both Step10 and Step11 get SelectMakerNum whichever branch runs; only the target
            // step depends on it.
            Transform step10 = transform.parent.Find("Step10");
            step10.GetComponent<Step10>().SelectMakerNum = SelectMakerNum;
            Transform step11 = transform.parent.Find("Step11");
            step11.GetComponent<Step11>().SelectMakerNum = SelectMakerNum;
            // Maker 4 goes to step 11, and every other maker goes to step 10.
            if (SelectMakerNum == 4)
            {
                goStep(11);
            }
            else
            {
                goStep(10);
            }
        }
        /// <summary>
        /// Spawns a crumb burst at the cutter's trigger point, at most once per 0.3 s.
        /// </summary>
        void PlayCrumb()
        {
            // Real time since startup is used, so the throttle ignores time scale; for example, a
            // burst at 12.0 s blocks calls at 12.2 s, and the next one can spawn at 12.3 s or
            // later.
            if (Time.realtimeSinceStartup - m_crumbTimer < m_crumbTotalTime)
                return;
            m_crumbTimer = Time.realtimeSinceStartup;
            GameObject crumb = GameObject.Instantiate(Resources.Load(AppConfigs.Product_Name + "/Prefab/EatCrumb")) as GameObject;
            // The crumb is parented to the cutter's parent, not the cutter, so it stays where it
            // spawned while the cutter moves on.
            crumb.transform.SetParent(cutter.transform.parent);
            crumb.transform.position = cutter.transform.Find("trigger").position;
            crumb.GetComponent<ParticleSystem>().GetComponent<Renderer>().sortingLayerName = frontsortingLayerName;
            // Drawn on the base class's front sorting layer at order 400.
            crumb.GetComponent<ParticleSystem>().GetComponent<Renderer>().sortingOrder = 400;
            crumb.GetComponent<ParticleSystem>().Play();
        }
    }
}
