/*
 * Runs a sausage-grilling step in a cooking game. The player drags three sausages one by one onto
 * grill slots. A timed bake then advances their sprites, a progress slider and three stars, and
 * each cooked sausage must be dragged to a plate before its own burn timer runs out. Start wires
 * the drag and hover events, and Update then drives two frame loops, BakeProgress and OnBurned,
 * which share state through flags such as m_isOnBake, m_isBakeFinish and the per-sausage burn,
 * finish and failed flags. Placement order follows from which MySpriteDrag is enabled: sausage3
 * first, then sausage2, then sausage1, whose landing starts the bake. A burned sausage explodes
 * and fades out, and once every sausage is either plated or burned, the burned ones are baked
 * again; plating all three ends the step.
 */
using System;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
namespace Module5_HotdogScene
{
    /// <summary>
    /// Scene step built on StepBase, whose drag callbacks, itemsortingLayerName, menuLayer,
    /// Moveout, StepEnd and goStep it uses. The public GameObject fields are scene references read
    /// by Start and the tweens: pos1, pos2 and pos3 are the grill landing spots for sausage1 to
    /// sausage3, and plate2 is where cooked sausages are dropped.
    /// </summary>
    public class Step1 : StepBase
    {

        //progressSlider
        public GameObject progressSlider;
        //sausage1
        public GameObject sausage1;
        //sausage2
        public GameObject sausage2;
        //sausage3
        public GameObject sausage3;
        //grill
        public GameObject grill;
        //plate1
        public GameObject plate1;
        //plate2
        public GameObject plate2;
        //scroll1
        public GameObject scroll1;
        //scroll2
        public GameObject scroll2;
        //scroll3
        public GameObject scroll3;
        //fire
        public GameObject fire;
        //pos1
        public GameObject pos1;
        //pos2
        public GameObject pos2;
        //pos3
        public GameObject pos3;

        //烤制总的时间
        private float m_BakeTotalTime = 10f;
        //烤制进度
        private float m_BakeProcess = 0f;
        //烤制进度计时
        private float m_BakeTimer = 0f;
        //图片翻转计时
        private float m_mixPicTimer = 0f;
        //图片翻转
        private float m_mixPicTotalTime = 0.3f;

        //烤制进度的三个星星
        private GameObject m_sliderStar1;
        private GameObject m_sliderStar2;
        private GameObject m_sliderStar3;

        /// <summary>
        /// Per-sausage burn progress in 0..1, computed as m_BurnNTimer / m_BurnTotalTime and
        /// clamped. The timers advance only while the matching m_isOnBurnN flag is set, so pausing
        /// during a drag keeps the time already accrued rather than resetting it.
        /// </summary>
        private float m_Burn1Process;
        private float m_Burn2Process;
        private float m_Burn3Process;
        private float m_Burn1Timer;
        private float m_Burn2Timer;
        private float m_Burn3Timer;
        private bool m_isSwitch = false;

        //烤制是否完成
        private bool m_isBakeFinish = false;
        //正在烤制
        private bool m_isOnBake = false;
        //烤制中
        private bool m_isBakeStep0 = false;
        /// <summary>
        /// Latches for the 0.25, 0.5 and 0.75 bake thresholds, so each sprite swap, star and sound
        /// happens once per bake; ReBake clears them together with m_isBakeStep0.
        /// </summary>
        private bool m_isBakeStep1 = false;
        private bool m_isBakeStep2 = false;
        private bool m_isBakeStep3 = false;
        private bool m_isPutModel = false;
        private bool m_isBakeReady = false;
        //烤制超过食物的时间
        private float m_BurnTotalTime = 20f;
        //正在移动
        private bool m_isMoving = false;

        /// <summary>
        /// True while a cooked, unplated sausage sits on the grill and its burn timer runs.
        /// OnBakeFinish sets them, a begin-drag clears them, a tween back sets them again, and
        /// plating or burning clears them.
        /// </summary>
        private bool m_isOnBurn1 = false;
        private bool m_isOnBurn2 = false;
        private bool m_isOnBurn3 = false;
        //正在烧焦
        private bool m_isBurnStep1_0 = false;
        /// <summary>
        /// Latches for the 0.33 and 0.66 burn thresholds of each sausage (suffixes _1 and _2), with
        /// _0 set on the first burning frame; ReBake clears them only for sausages that failed.
        /// </summary>
        private bool m_isBurnStep1_1 = false;
        private bool m_isBurnStep1_2 = false;
        private bool m_isBurnStep2_0 = false;
        private bool m_isBurnStep2_1 = false;
        private bool m_isBurnStep2_2 = false;
        private bool m_isBurnStep3_0 = false;
        private bool m_isBurnStep3_1 = false;
        private bool m_isBurnStep3_2 = false;

        /// <summary>
        /// A sausage is finished once it lands on plate2 and failed once its burn timer reaches
        /// m_BurnTotalTime. The bake loop skips sprite and flip changes for finished ones, and
        /// ReBake sets every failed flag back to false.
        /// </summary>
        private bool m_sausage1Finish = false;
        private bool m_sausage2Finish = false;
        private bool m_sausage3Finish = false;
        private bool m_sausage1Failed = false;
        private bool m_sausage2Failed = false;
        private bool m_sausage3Failed = false;
        /// <summary>
        /// Set when each sausage's first tween onto its grill slot ends. MoveSausageStart stops
        /// once all three are set, and MoveSausage works only after that.
        /// </summary>
        private bool m_isSausage1MoveFinish = false;
        private bool m_isSausage2MoveFinish = false;
        private bool m_isSausage3MoveFinish = false;
        // Use this for initialization
        void Start()
        {
            // The stars are found under the slider by child name and hidden until the bake reaches
            // 25%, 50% and 75%; the slider starts at zero.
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
            // Each sausage routes its drag events to the overrides below. sausage1 and sausage2
            // start with MySpriteDrag disabled, and only sausage3 is enabled, with a guide from it
            // toward the grill.
            if (sausage1 && sausage1.GetComponent<MySpriteDrag>())
            {
                sausage1.GetComponent<MySpriteDrag>().OnBeginDragAction += OnBeginDragActionFood;
                sausage1.GetComponent<MySpriteDrag>().OnEndDragAction += OnEndDragActionFood;
                sausage1.GetComponent<MySpriteDrag>().OnTweenBackAction += OnTweenBackActionFood;
                sausage1.GetComponent<MySpriteDrag>().enabled = false;
            }
            if (sausage2 && sausage2.GetComponent<MySpriteDrag>())
            {
                sausage2.GetComponent<MySpriteDrag>().OnBeginDragAction += OnBeginDragActionFood;
                sausage2.GetComponent<MySpriteDrag>().OnEndDragAction += OnEndDragActionFood;
                sausage2.GetComponent<MySpriteDrag>().OnTweenBackAction += OnTweenBackActionFood;
                sausage2.GetComponent<MySpriteDrag>().enabled = false;
            }
            if (sausage3 && sausage3.GetComponent<MySpriteDrag>())
            {
                sausage3.GetComponent<MySpriteDrag>().OnBeginDragAction += OnBeginDragActionFood;
                sausage3.GetComponent<MySpriteDrag>().OnEndDragAction += OnEndDragActionFood;
                sausage3.GetComponent<MySpriteDrag>().OnTweenBackAction += OnTweenBackActionFood;

                sausage3.GetComponent<MySpriteDrag>().enabled = true;
                // Reads grill's position, so grill must be assigned whenever sausage3 has a
                // MySpriteDrag.
                GuideManager.Instance.ShowGuideMove(sausage3.transform.position, grill.transform.position, true);
            }
            if (plate2)
            {
                // PutLogic's OnHoverEvent passes a GameObject, which OnPlateHover and OnGrillHover
                // match by name against the three sausages; any other name is ignored.
                plate2.GetComponent<PutLogic>().OnHoverEvent += OnPlateHover;
            }
            if (plate1)
            {
            }
            if (grill)
            {
                grill.GetComponent<PutLogic>().OnHoverEvent += OnGrillHover;
            }
            // Hooks nextButtonClick into the _nextButtonClick delegate, so invoking that delegate
            // leads to goStep(2).
            _nextButtonClick += nextButtonClick;
        }

        // Update is called once per frame
        void Update()
        {
            // The bake runs first, so in the frame the bake completes, OnBakeFinish has already
            // set the burn flags and OnBurned starts their timers in that same frame.
            BakeProgress();
            OnBurned();
        }

        /// <summary>
        /// The sausages are told apart by GameObject name, so the scene objects must be named
        /// exactly sausage1, sausage2 and sausage3. Picking up a cooked sausage that is neither
        /// plated nor burned pauses its burn timer; before the bake finishes, a pickup only plays
        /// the drag sound.
        /// </summary>
        protected override void OnBeginDragActionFood(MySpriteDrag spriteDrag)
        {
            base.OnBeginDragActionFood(spriteDrag);
            switch (spriteDrag.gameObject.name)
            {
                case "sausage1":
                    AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_drag_corn);
                    if (m_isBakeFinish && !m_sausage1Finish && !m_sausage1Failed)
                    {
                        m_isOnBurn1 = false;
                    }
                    break;
                case "sausage2":
                    if (m_isBakeFinish && !m_sausage2Finish && !m_sausage2Failed)
                    {
                        m_isOnBurn2 = false;
                    }
                    AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_drag_corn);
                    break;
                case "sausage3":
                    if (m_isBakeFinish && !m_sausage3Finish && !m_sausage3Failed)
                    {
                        m_isOnBurn3 = false;
                    }
                    AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_drag_corn);
                    break;
            }
        }

        /// <summary>
        /// Mirrors the begin-drag pause. When the drag component tweens a cooked, unplated,
        /// unburned sausage back, it resumes burning from where its timer stopped. For example, a
        /// sausage picked up at 8 s of 20 and tweened back resumes at 8 s, not at 0.
        /// </summary>
        protected override void OnTweenBackActionFood(MySpriteDrag spriteDrag)
        {
            base.OnTweenBackActionFood(spriteDrag);
            switch (spriteDrag.gameObject.name)
            {
                case "sausage1":
                    if (m_isBakeFinish && !m_sausage1Finish && !m_sausage1Failed)
                    {
                        m_isOnBurn1 = true;
                    }

                    break;
                case "sausage2":
                    if (m_isBakeFinish && !m_sausage2Finish && !m_sausage2Failed)
                    {
                        m_isOnBurn2 = true;
                    }
                    break;
                case "sausage3":
                    if (m_isBakeFinish && !m_sausage3Finish && !m_sausage3Failed)
                    {
                        m_isOnBurn3 = true;
                    }
                    break;
            }
        }

        private void OnGrillHover(GameObject go)
        {
            // Only a grill hover leads to MoveSausageStart, which places the sausage on its grill
            // slot.
            switch (go.name)
            {
                case "sausage1":
                    MoveSausageStart(sausage1);
                    break;
                case "sausage2":
                    MoveSausageStart(sausage2);
                    break;
                case "sausage3":
                    MoveSausageStart(sausage3);
                    break;
            }
        }

        private void OnPlateHover(GameObject go)
        {
            switch (go.name)
            {
                case "sausage1":
                    MoveSausage(sausage1);
                    break;
                case "sausage2":
                    MoveSausage(sausage2);
                    break;
                case "sausage3":
                    MoveSausage(sausage3);
                    break;
            }
        }

        private void MoveSausageStart(GameObject go)
        {
            // Once all three sit on the grill, further grill hovers do nothing. m_isMoving, shared
            // with MoveSausage, blocks a second tween while one is still running.
            if (m_isSausage1MoveFinish && m_isSausage2MoveFinish && m_isSausage3MoveFinish)
            {
                return;
            }
            if (m_isMoving)
            {
                return;
            }
            m_isMoving = true;
            // The slot is picked by reference to the sausage; the hover handlers only ever pass
            // one of the three sausages.
            GameObject slot = null;

            if (go == sausage1)
            {
                slot = pos1;
            }
            if (go == sausage2)
            {
                slot = pos2;
            }

            if (go == sausage3)
            {
                slot = pos3;
            }

            // Dragging is switched off for the flight so the tween alone moves the transform; the
            // landing callback enables the next sausage instead.
            go.GetComponent<MySpriteDrag>().SetDefaultRotation();
            go.GetComponent<MySpriteDrag>().SetDefaultScale();
            go.GetComponent<MySpriteDrag>().enabled = false;
            // The sausage rises to 1 unit above the slot in 0.5 s, then drops onto it over 1 s
            // while scaling to (1.35, 1.5, 1), so the landing callback fires about 1.5 s after the
            // hover.
            Sequence mySequence = DOTween.Sequence();
            mySequence.Append(go.transform.DOMove(slot.transform.position + new Vector3(0f, 1f, 0f), 0.5f));
            mySequence.Append(go.transform.DOMove(slot.transform.position, 1f));
            mySequence.Join(go.transform.DOScale(new Vector3(1.35f, 1.5f, 1f), 1f));
            mySequence.AppendCallback(() =>
            {
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_bread_fall);
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Great1_1());
                // sausage1 lands last in this order, so its landing starts the bake and moves
                // plate1 away through the base Moveout.
                if (go == sausage1)
                {
                    m_isSausage1MoveFinish = true;
                    sausage1.GetComponent<SpriteRenderer>().sortingLayerName = itemsortingLayerName;
                    m_isOnBake = true;
                    Moveout(plate1, 0.8f, true, -10);
                }
                // Each landing enables dragging of the next sausage in line: sausage3 unlocks
                // sausage2, and sausage2 unlocks sausage1.
                if (go == sausage2)
                {
                    m_isSausage2MoveFinish = true;
                    sausage2.GetComponent<SpriteRenderer>().sortingLayerName = itemsortingLayerName;
                    sausage1.GetComponent<MySpriteDrag>().enabled = true;
                }

                if (go == sausage3)
                {
                    m_isSausage3MoveFinish = true;
                    sausage3.GetComponent<SpriteRenderer>().sortingLayerName = itemsortingLayerName;
                    sausage2.GetComponent<MySpriteDrag>().enabled = true;
                }
                // Cleared only in the callback, so no other move can start during the whole 1.5 s
                // sequence.
                m_isMoving = false;
            });
        }

        private void MoveSausage(GameObject go)
        {
            // Plating works only once all three sausages have landed on the grill; before that, a
            // plate hover does nothing.
            if (!(m_isSausage1MoveFinish && m_isSausage2MoveFinish && m_isSausage3MoveFinish))
            {
                return;
            }

            if (m_isMoving)
            {
                return;
            }
            m_isMoving = true;
            // The offsets stack the sausages on the plate at 0.4, 0.1 and -0.2 units from its
            // centre, so each has its own spot whatever order they arrive in.
            Vector3 offset = Vector3.zero;
            if (go == sausage1)
            {
                offset = new Vector3(0, 0.4f, 0);
            }
            if (go == sausage2)
            {
                offset = new Vector3(0, 0.1f, 0);
            }

            if (go == sausage3)
            {
                offset = new Vector3(0, -0.2f, 0);
            }

            go.GetComponent<MySpriteDrag>().SetDefaultRotation();
            go.GetComponent<MySpriteDrag>().SetDefaultScale();
            go.GetComponent<MySpriteDrag>().enabled = false;
            Sequence mySequence = DOTween.Sequence();
            // The sausage dips to 1 unit below the plate in 0.5 s, then moves to its spot over 1 s
            // while scaling to one. That scale also undoes any negative y scale left by the flip
            // loop in BakeProgress.
            mySequence.Append(go.transform.DOMove(plate2.transform.position + new Vector3(0, -1, 0), 0.5f));
            mySequence.Append(go.transform.DOMove(plate2.transform.position + offset, 1f));
            mySequence.Join(go.transform.DOScale(Vector3.one * 1.0f, 1f));
            mySequence.AppendCallback(() =>
            {
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_bread_fall);
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Great1_1());
                if (go == sausage1)
                {
                    // Plating clears burning and any failed mark for that sausage, so later bake,
                    // ReBake and OnBakeFinish passes leave it alone.
                    m_sausage1Finish = true;
                    sausage1.GetComponent<SpriteRenderer>().sortingLayerName = itemsortingLayerName;
                    m_isOnBurn1 = false;
                    m_sausage1Failed = false;
                }
                if (go == sausage2)
                {
                    m_sausage2Finish = true;
                    sausage2.GetComponent<SpriteRenderer>().sortingLayerName = itemsortingLayerName;
                    m_isOnBurn2 = false;
                    m_sausage2Failed = false;
                }

                if (go == sausage3)
                {
                    m_sausage3Finish = true;
                    sausage3.GetComponent<SpriteRenderer>().sortingLayerName = itemsortingLayerName;
                    m_isOnBurn3 = false;
                    m_sausage3Failed = false;
                }
                Debug.Log("m_sausage1Finish==========" + m_sausage1Finish);
                Debug.Log("m_sausage2Finish==========" + m_sausage2Finish);
                Debug.Log("m_sausage3Finish==========" + m_sausage3Finish);
                // When all three are plated, the step ends and reports hotdogsx3 to the menu if
                // menuLayer is set.
                if (m_sausage1Finish && m_sausage2Finish && m_sausage3Finish)
                {
                    if (menuLayer)
                    {
                        menuLayer.GetComponent<MenuLayer>().MakeFinish(MenuLayer.hotdogsx3);
                    }
                    StepEnd();
                }
                else if (m_sausage1Finish || m_sausage1Failed)
                {
                    // This is the same test as OnBakeFailed: when no sausage is still waiting on
                    // the grill, ReBake restarts the bake for the burned ones. For example, with 1
                    // and 3 plated and 2 burned, ReBake runs.
                    if (m_sausage2Finish || m_sausage2Failed)
                    {
                        if (m_sausage3Finish || m_sausage3Failed)
                        {
                            ReBake();
                        }
                    }
                }
                m_isMoving = false;
            });
        }


        private void BakeProgress()
        {
            // After completion the whole loop stops, including the flip animation, until ReBake
            // clears m_isBakeFinish.
            if (m_isBakeFinish)
            {
                return;
            }
            if (m_isOnBake)
            {
                // Progress is elapsed bake time over 10 s, clamped to 1. For example, 6 s gives
                // 0.6, so the 0.25 and 0.5 stages have fired and 0.75 has not.
                m_BakeProcess = m_BakeTimer / m_BakeTotalTime >= 1f ? 1 : m_BakeTimer / m_BakeTotalTime;
                if (progressSlider != null && progressSlider.GetComponent<Slider>())
                {
                    progressSlider.GetComponent<Slider>().normalizedValue = m_BakeProcess;
                    progressSlider.SetActive(true);
                }
                // Completion returns before the lower stage checks. It swaps every unplated
                // sausage to the cooked sprite, stops the looping fire sound, hides the slider and
                // hands off to OnBakeFinish, which starts the burn timers.
                if (m_BakeProcess >= 1f)
                {
                    if (!m_sausage1Finish)
                    {
                        sausage1.GetComponent<DynamicAsset>().url = "galvivex/5hotdog_cut/make1/sausage5.png";
                    }
                    if (!m_sausage2Finish)
                    {
                        sausage2.GetComponent<DynamicAsset>().url = "galvivex/5hotdog_cut/make1/sausage5.png";
                    }
                    if (!m_sausage3Finish)
                    {
                        sausage3.GetComponent<DynamicAsset>().url = "galvivex/5hotdog_cut/make1/sausage5.png";
                    }
                    AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_fire_loop);
                    AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_ding);
                    AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_yummy);
                    progressSlider.SetActive(false);
                    m_isBakeFinish = true;
                    m_isOnBake = false;
                    OnBakeFinish();
                    return;
                }
                // Stages are checked from highest to lowest, and each latches its own flag, so its
                // sprite swap, star and sound play once per bake.
                if (m_BakeProcess >= 0.75f && !m_isBakeStep3)
                {
                    if (!m_sausage1Finish)
                    {
                        sausage1.GetComponent<DynamicAsset>().url = "galvivex/5hotdog_cut/make1/sausage4.png";
                    }
                    if (!m_sausage2Finish)
                    {
                        sausage2.GetComponent<DynamicAsset>().url = "galvivex/5hotdog_cut/make1/sausage4.png";
                    }
                    if (!m_sausage3Finish)
                    {
                        sausage3.GetComponent<DynamicAsset>().url = "galvivex/5hotdog_cut/make1/sausage4.png";
                    }
                    m_sliderStar3.SetActive(true);
                    AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_magic_effect);
                    m_isBakeStep3 = true;
                }
                if (m_BakeProcess >= 0.5f && !m_isBakeStep2)
                {
                    if (!m_sausage1Finish)
                    {
                        sausage1.GetComponent<DynamicAsset>().url = "galvivex/5hotdog_cut/make1/sausage3.png";
                    }
                    if (!m_sausage2Finish)
                    {
                        sausage2.GetComponent<DynamicAsset>().url = "galvivex/5hotdog_cut/make1/sausage3.png";
                    }
                    if (!m_sausage3Finish)
                    {
                        sausage3.GetComponent<DynamicAsset>().url = "galvivex/5hotdog_cut/make1/sausage3.png";
                    }
                    m_sliderStar2.SetActive(true);
                    AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_magic_effect);
                    m_isBakeStep2 = true;
                }
                if (m_BakeProcess >= 0.25f && !m_isBakeStep1)
                {
                    if (!m_sausage1Finish)
                    {
                        sausage1.GetComponent<DynamicAsset>().url = "galvivex/5hotdog_cut/make1/sausage2.png";
                    }
                    if (!m_sausage2Finish)
                    {
                        sausage2.GetComponent<DynamicAsset>().url = "galvivex/5hotdog_cut/make1/sausage2.png";
                    }
                    if (!m_sausage3Finish)
                    {
                        sausage3.GetComponent<DynamicAsset>().url = "galvivex/5hotdog_cut/make1/sausage2.png";
                    }
                    m_sliderStar1.SetActive(true);
                    AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_magic_effect);
                    m_isBakeStep1 = true;
                }
                // Stage 0 holds on the first baking frame, since the timer grows only after these
                // checks. It shows and pulses the fire and starts the looping fire sound.
                if (m_BakeProcess >= 0f && !m_isBakeStep0)
                {
                    if (fire)
                    {
                        fire.SetActive(true);
                        // The fade loops forever in yoyo mode and the fire keeps pulsing after
                        // baking ends; a rebake kills it and starts again from full opacity.
                        fire.GetComponent<SpriteRenderer>().DOKill();
                        Color fireColor = fire.GetComponent<SpriteRenderer>().color;
                        fire.GetComponent<SpriteRenderer>().color = new Color(fireColor.r, fireColor.g, fireColor.b, 1);
                        fire.GetComponent<SpriteRenderer>().DOFade(0, 1.5f).SetLoops(-1, LoopType.Yoyo);
                    }
                    AudioManager.Instance.PlayMusic(SoundConfig.Sound_fire_loop, 1, true);
                    m_isBakeStep0 = true;
                }

                // Every 0.3 s the three scroll objects and every unplated sausage have their y
                // scale negated, mirroring them to animate turning on the grill. The timer resets
                // to 0 rather than keeping the overshoot.
                if (m_mixPicTimer >= m_mixPicTotalTime)
                {
                    m_mixPicTimer = 0;
                    scroll1.transform.localScale = new Vector3(scroll1.transform.localScale.x, -scroll1.transform.localScale.y, scroll1.transform.localScale.z);
                    scroll2.transform.localScale = new Vector3(scroll2.transform.localScale.x, -scroll2.transform.localScale.y, scroll2.transform.localScale.z);
                    scroll3.transform.localScale = new Vector3(scroll3.transform.localScale.x, -scroll3.transform.localScale.y, scroll3.transform.localScale.z);
                    if (!m_sausage1Finish)
                    {
                        sausage1.transform.localScale = new Vector3(sausage1.transform.localScale.x, -sausage1.transform.localScale.y, sausage1.transform.localScale.z);
                    }
                    if (!m_sausage2Finish)
                    {
                        sausage2.transform.localScale = new Vector3(sausage2.transform.localScale.x, -sausage2.transform.localScale.y, sausage2.transform.localScale.z);
                    }
                    if (!m_sausage3Finish)
                    {
                        sausage3.transform.localScale = new Vector3(sausage3.transform.localScale.x, -sausage3.transform.localScale.y, sausage3.transform.localScale.z);
                    }
                }
                // Both timers grow after the checks, so the progress seen in a frame is one
                // frame's delta behind the elapsed time.
                m_mixPicTimer += Time.deltaTime;
                m_BakeTimer += Time.deltaTime;
            }
        }

        /// <summary>
        /// Runs once per bake, at completion. Every unplated sausage gets dragging enabled and its
        /// burn timer started; only sausage1 gets a guide toward plate2.
        /// </summary>
        private void OnBakeFinish()
        {
            if (!m_sausage1Finish)
            {
                GuideManager.Instance.ShowGuideMove(sausage1.transform.position, plate2.transform.position, true);
                m_isOnBurn1 = true;
                sausage1.GetComponent<MySpriteDrag>().enabled = true;
            }
            if (!m_sausage2Finish)
            {
                m_isOnBurn2 = true;
                sausage2.GetComponent<MySpriteDrag>().enabled = true;
            }
            if (!m_sausage3Finish)
            {
                m_isOnBurn3 = true;
                sausage3.GetComponent<MySpriteDrag>().enabled = true;
            }
        }

        private void ReBake()
        {
            // Burned sausages get the raw sprite back, their running fade is killed and full
            // opacity restored, and their burn timers and latches are zeroed so they can cook and
            // burn again. Plated sausages are untouched.
            if (m_sausage1Failed)
            {
                sausage1.GetComponent<DynamicAsset>().url = "galvivex/5hotdog_cut/make1/sausage1.png";
                sausage1.GetComponent<SpriteRenderer>().DOKill();
                sausage1.GetComponent<SpriteRenderer>().color = Color.white;
                m_Burn1Process = 0;
                m_Burn1Timer = 0;
                m_isBurnStep1_0 = false;
                m_isBurnStep1_1 = false;
                m_isBurnStep1_2 = false;
            }
            if (m_sausage2Failed)
            {
                sausage2.GetComponent<DynamicAsset>().url = "galvivex/5hotdog_cut/make1/sausage1.png";
                sausage2.GetComponent<SpriteRenderer>().DOKill();
                sausage2.GetComponent<SpriteRenderer>().color = Color.white;
                m_Burn2Process = 0;
                m_Burn2Timer = 0;
                m_isBurnStep2_0 = false;
                m_isBurnStep2_1 = false;
                m_isBurnStep2_2 = false;
            }
            if (m_sausage3Failed)
            {
                sausage3.GetComponent<DynamicAsset>().url = "galvivex/5hotdog_cut/make1/sausage1.png";
                sausage3.GetComponent<SpriteRenderer>().DOKill();
                sausage3.GetComponent<SpriteRenderer>().color = Color.white;
                m_Burn3Process = 0;
                m_Burn3Timer = 0;
                m_isBurnStep3_0 = false;
                m_isBurnStep3_1 = false;
                m_isBurnStep3_2 = false;
            }


            // The shared bake state returns to its start: timer, stage latches, stars, failed
            // marks and slider. Setting m_isOnBake last lets the next Update begin at stage 0,
            // relighting the fire and its sound, and a later completion calls OnBakeFinish again.
            m_BakeTimer = 0;
            m_isBakeFinish = false;
            m_isBakeStep0 = false;
            m_isBakeStep1 = false;
            m_isBakeStep2 = false;
            m_isBakeStep3 = false;
            m_sliderStar1.SetActive(false);
            m_sliderStar2.SetActive(false);
            m_sliderStar3.SetActive(false);
            m_sausage1Failed = false;
            m_sausage2Failed = false;
            m_sausage3Failed = false;
            progressSlider.GetComponent<Slider>().normalizedValue = 0;
            m_isOnBake = true;
        }

        private void OnBakeFailed()
        {
            // Called once a burned sausage has faded out. The bake restarts only when every
            // sausage is plated or burned, so a sausage still waiting on the grill delays it.
            if (m_sausage1Finish || m_sausage1Failed)
            {
                if (m_sausage2Finish || m_sausage2Failed)
                {
                    if (m_sausage3Finish || m_sausage3Failed)
                    {
                        ReBake();
                    }
                }
            }
        }

        private void OnBurned()
        {
            // Each block burns over m_BurnTotalTime (20 s): the sprite darkens at 0.33 (6.6 s) and
            // at 0.66 (13.2 s). At 1 (20 s) the sausage is marked failed, loses dragging, the
            // guide is removed and it explodes. Blocks 2 and 3 repeat this for their own sausage.
            if (m_isOnBurn1)
            {
                m_Burn1Process = m_Burn1Timer / m_BurnTotalTime >= 1f ? 1f : m_Burn1Timer / m_BurnTotalTime;
                if (m_Burn1Process >= 1f)
                {
                    sausage1.GetComponent<DynamicAsset>().url = "galvivex/5hotdog_cut/make1/sausage8.png";
                    m_isOnBurn1 = false;
                    m_sausage1Failed = true;
                    sausage1.GetComponent<MySpriteDrag>().enabled = false;
                    GuideManager.Instance.RemoveGuideMove(-1);
                    OnExplode(sausage1);
                }
                if (m_Burn1Process >= 0.66f && !m_isBurnStep1_2)
                {
                    sausage1.GetComponent<DynamicAsset>().url = "galvivex/5hotdog_cut/make1/sausage7.png";
                    m_isBurnStep1_2 = true;
                }
                if (m_Burn1Process >= 0.33f && !m_isBurnStep1_1)
                {
                    sausage1.GetComponent<DynamicAsset>().url = "galvivex/5hotdog_cut/make1/sausage6.png";
                    m_isBurnStep1_1 = true;
                }
                if (m_Burn1Process >= 0 && !m_isBurnStep1_0)
                {
                    m_isBurnStep1_0 = true;
                }

                m_Burn1Timer += Time.deltaTime;
            }

            if (m_isOnBurn2)
            {
                m_Burn2Process = m_Burn2Timer / m_BurnTotalTime >= 1f ? 1f : m_Burn2Timer / m_BurnTotalTime;
                if (m_Burn2Process >= 1f)
                {
                    sausage2.GetComponent<DynamicAsset>().url = "galvivex/5hotdog_cut/make1/sausage8.png";
                    m_isOnBurn2 = false;
                    m_sausage2Failed = true;
                    sausage2.GetComponent<MySpriteDrag>().enabled = false;
                    GuideManager.Instance.RemoveGuideMove(-1);
                    OnExplode(sausage2);
                }
                if (m_Burn2Process >= 0.66f && !m_isBurnStep2_2)
                {
                    sausage2.GetComponent<DynamicAsset>().url = "galvivex/5hotdog_cut/make1/sausage7.png";
                    m_isBurnStep2_2 = true;
                }
                if (m_Burn2Process >= 0.33f && !m_isBurnStep2_1)
                {
                    sausage2.GetComponent<DynamicAsset>().url = "galvivex/5hotdog_cut/make1/sausage6.png";
                    m_isBurnStep2_1 = true;
                }
                if (m_Burn2Process >= 0 && !m_isBurnStep2_0)
                {
                    m_isBurnStep2_0 = true;
                }

                m_Burn2Timer += Time.deltaTime;
            }

            if (m_isOnBurn3)
            {
                m_Burn3Process = m_Burn3Timer / m_BurnTotalTime >= 1f ? 1f : m_Burn3Timer / m_BurnTotalTime;
                if (m_Burn3Process >= 1f)
                {
                    sausage3.GetComponent<DynamicAsset>().url = "galvivex/5hotdog_cut/make1/sausage8.png";
                    m_isOnBurn3 = false;
                    m_sausage3Failed = true;
                    sausage3.GetComponent<MySpriteDrag>().enabled = false;
                    GuideManager.Instance.RemoveGuideMove(-1);
                    OnExplode(sausage3);
                }
                if (m_Burn3Process >= 0.66f && !m_isBurnStep3_2)
                {
                    sausage3.GetComponent<DynamicAsset>().url = "galvivex/5hotdog_cut/make1/sausage7.png";
                    m_isBurnStep3_2 = true;
                }
                if (m_Burn3Process >= 0.33f && !m_isBurnStep3_1)
                {
                    sausage3.GetComponent<DynamicAsset>().url = "galvivex/5hotdog_cut/make1/sausage6.png";
                    m_isBurnStep3_1 = true;
                }
                if (m_Burn3Process >= 0 && !m_isBurnStep3_0)
                {
                    m_isBurnStep3_0 = true;
                }

                m_Burn3Timer += Time.deltaTime;
            }
        }

        private void OnExplode(GameObject go)
        {
            // Loads the SmokeBlack prefab from Resources under the product folder and parents it
            // to the burned sausage at its centre. It is scaled to 0.01 and drawn on the UI layer
            // at order 100.
            GameObject explode = UnityEngine.Object.Instantiate(Resources.Load(AppConfigs.Product_Name + "/Prefab/SmokeBlack")) as GameObject;
            explode.transform.SetParent(go.transform);
            explode.GetComponent<Particle2DSystem>().sortingLayerName = "UI";
            explode.GetComponent<Particle2DSystem>().sortingOrder = 100;
            explode.GetComponent<Particle2DSystem>().transform.localPosition = Vector3.zero;
            explode.GetComponent<Particle2DSystem>().transform.localScale = Vector3.one * 0.01f;
            explode.GetComponent<Particle2DSystem>().Play();
            // The sausage fades to transparent over 2 s, and only then is OnBakeFailed checked;
            // ReBake later restores its colour to white.
            go.GetComponent<SpriteRenderer>().DOFade(0f, 2f).OnComplete(() =>
            {
                OnBakeFailed();
            });
        }

        /// <summary>
        /// Bound in Start; moves on to step 2 through the base goStep.
        /// </summary>
        private void nextButtonClick()
        {
            goStep(2);
        }
    }
}
