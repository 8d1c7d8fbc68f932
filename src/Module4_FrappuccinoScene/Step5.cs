/*
 * Runs one step of a frappuccino scene in which the player drags a drink mold into a freezer,
 * switches the freezer on, and must switch it off within a time window to freeze the liquid.
 * OnEnable resets the step and slides the mold in. The freezer's hover event triggers MoveModel,
 * which closes the door and sets m_isBakeReady so the public TurnOn and TurnOff handlers can act.
 * While switched on, Update drives BakeProgress, which advances progress over m_BakeTotalTime,
 * swaps liquid images for ice at 0.7 and forces a melt failure at 1. Switching off below 0.7
 * restarts the freezing, and switching off between 0.7 and 1 plays the success animation and ends
 * the step; the methods share state only through the private flags, which ResetItem and the
 * failure handlers clear.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Module4_FrappuccinoScene
{
    /// <summary>
    /// Relies on members inherited from StepBase (Movein, _moveinEndAction, _nextButtonClick,
    /// itemsortingLayerName, StepEnd, goStep) for the shared step flow.
    /// </summary>
    public class Step5 : StepBase
    {
        /// <summary>
        /// Number inserted into every mold, water and ice image path, e.g. 2 gives
        /// ".../mode/mode2.png" and ".../mode/water2_3.png"; nextButtonClick passes it on to Step7.
        /// </summary>
        public int iceType = 1;

        public GameObject progressSlider;
        public GameObject model;
        public GameObject freezer;
        public GameObject switchOn;
        public GameObject switchOff;
        public GameObject door;

        /// <summary>
        /// Marker objects whose world positions are the door's tween targets: closePosition after
        /// the mold goes in, openPosition when it comes back out.
        /// </summary>
        public GameObject closePosition;
        public GameObject openPosition;
        private GameObject m_sliderStar1;
        private GameObject m_sliderStar2;

        private GameObject m_sliderRight;
        /// <summary>
        /// True while the switch shows on; TurnOn returns early if it is already true and TurnOff
        /// if it is already false, so repeated presses do nothing.
        /// </summary>
        private bool m_isSwitch;
        private Vector3 m_originalPos = Vector3.zero;
        /// <summary>
        /// Seconds of switched-on time for progress to reach 1; with 10, the 0.7 threshold comes
        /// after 7 s, leaving a 3 s window to switch off successfully.
        /// </summary>
        private float m_BakeTotalTime = 10;
        private float m_mixPicTotalTime = 0.1f;
        /// <summary>
        /// Set only when progress overruns to 1; while true, BakeProgress, TurnOn and TurnOff all
        /// return at once until the melt animation clears it.
        /// </summary>
        private bool m_isBakeFinish = false;
        private bool m_isOnBake = false;
        private bool m_isBakeStep0 = false;
        private bool m_isBakeStep1 = false;
        private bool m_isBakeStep2 = false;
        private bool m_isBakeStep3 = false;
        /// <summary>
        /// Guards MoveModel so repeated hover events from the freezer start only one drop-in
        /// sequence; cleared when the melted mold becomes draggable again.
        /// </summary>
        private bool m_isPutModel = false;
        /// <summary>
        /// True only from the end of the door-closing tween until a success or overrun ending;
        /// TurnOn and TurnOff ignore presses outside this span.
        /// </summary>
        private bool m_isBakeReady = false;
        private float m_BakeProcess = 0;
        private float m_BakeTimer = 0;
        private float m_mixPicTimer = 0;

        private void Start()
        {
            // Subscribed in Start rather than OnEnable, so re-enabling the step does not add the
            // handlers again.
            if (model && model.GetComponent<MySpriteDrag>())
            {
                model.GetComponent<MySpriteDrag>().OnBeginDragAction += OnBeginDragActionFood;
                model.GetComponent<MySpriteDrag>().OnEndDragAction += OnEndDragActionFood;
                model.GetComponent<MySpriteDrag>().OnTweenBackAction += OnTweenBackActionFood;
            }

            if (freezer)
            {
                freezer.GetComponent<PutLogic>().OnHoverEvent += OnFreezerHover;
            }
        }

        /// <summary>
        /// 重置素材
        /// </summary>
        private void ResetItem()
        {
            // Find expects children named Star1, Star2 and Right under the slider; the cached
            // m_sliderRight is later used without this component check.
            if (progressSlider != null && progressSlider.GetComponent<Slider>())
            {
                m_sliderStar1 = progressSlider.transform.Find("Star1").gameObject;
                m_sliderStar2 = progressSlider.transform.Find("Star2").gameObject;
                m_sliderRight = progressSlider.transform.Find("Right").gameObject;
                m_sliderStar1.SetActive(false);
                m_sliderStar2.SetActive(false);
                m_sliderRight.SetActive(false);
                progressSlider.GetComponent<Slider>().normalizedValue = 0;
            }

            if (model && model.GetComponent<MySpriteDrag>())
            {
                // Restores the liquid images, which BakeProgress may have replaced with ice images
                // in an earlier run.
                model.GetComponent<DynamicAsset>().url = "galvivex/4galaxy_frappuccino_cut/mode/mode" + iceType + ".png";
                model.transform.Find("water1").GetComponent<DynamicAsset>().url =
                    "galvivex/4galaxy_frappuccino_cut/mode/water" + iceType + "_1.png";
                model.transform.Find("water2").GetComponent<DynamicAsset>().url =
                    "galvivex/4galaxy_frappuccino_cut/mode/water" + iceType + "_2.png";
                model.transform.Find("water3").GetComponent<DynamicAsset>().url =
                    "galvivex/4galaxy_frappuccino_cut/mode/water" + iceType + "_3.png";
                model.transform.Find("water4").GetComponent<DynamicAsset>().url =
                    "galvivex/4galaxy_frappuccino_cut/mode/water" + iceType + "_4.png";
                model.GetComponent<MySpriteDrag>().enabled = true;

                // Set before Movein so the drag hint from mold to freezer appears after the
                // slide-in.
                _moveinEndAction = () => { GuideManager.Instance.ShowGuideMove(model.transform.position, freezer.transform.position); };
                Movein(model, 0.8f, 10);
            }

            // Frost overlay on the door starts fully transparent; BakeProgress raises its alpha
            // with progress.
            door.transform.Find("icedoor").GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
            m_BakeProcess = 0;
            m_BakeTimer = 0;
            m_mixPicTimer = 0;
            m_isSwitch = false;
            m_isBakeFinish = false;
            m_isOnBake = false;
            m_isBakeStep0 = false;
            m_isBakeStep1 = false;
            m_isBakeStep2 = false;
            m_isBakeStep3 = false;
            m_isPutModel = false;
            m_isBakeReady = false;
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            // Paired with the removal in OnDisable so each enable adds the handler once.
            _nextButtonClick += nextButtonClick;
            ResetItem();
        }

        protected override void OnDisable()
        {
            _nextButtonClick -= nextButtonClick;
            base.OnDisable();
        }

        private void Update()
        {
            BakeProgress();
        }

        /// <summary>
        /// 掉入冰箱
        /// </summary>
        void OnFreezerHover(GameObject go)
        {
            // Only an object named exactly "Model" reacts; anything else hovering over the freezer
            // is ignored.
            switch (go.name)
            {
                case "Model":
                    MoveModel();
                    break;
            }
        }

        /// <summary>
        /// 素材掉入冰箱
        /// </summary>
        private void MoveModel()
        {
            if (m_isPutModel)
                return;

            m_isPutModel = true;
            model.GetComponent<MySpriteDrag>().enabled = false;

            // Moves every sprite of the mold, children included, to the item sorting layer while
            // it sits in the freezer.
            foreach (var spriteRenderer in model.GetComponentsInChildren<SpriteRenderer>())
            {
                spriteRenderer.sortingLayerName = itemsortingLayerName;
            }

            // The mold shrinks to half size slightly below the freezer centre, then the door
            // closes over it; only after the door tween ends can the switch work.
            Vector3 offset = new Vector3(0, -0.3f, 0);
            Sequence mySequence = DOTween.Sequence();
            mySequence.Append(model.transform.DOMove(freezer.transform.position + offset, 0.5f));
            mySequence.Join(model.transform.DOScale(new Vector3(0.5f, 0.5f, 0.5f), 0.5f));
            mySequence.AppendCallback((() =>
            {
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_open_close_door);
            }));
            mySequence.Append(door.transform.DOMove(closePosition.transform.position, 1f));
            mySequence.AppendCallback((() =>
            {
                m_isBakeReady = true;
                GuideManager.Instance.ShowGuideTouch(switchOff.transform.position);
            }));
        }

        /// <summary>
        /// 开关-打开
        /// </summary>
        public void TurnOn()
        {
            if (!m_isBakeReady)
                return;
            if (m_isBakeFinish)
                return;
            if (m_isSwitch)
                return;

            // The slider appears on the first switch-on and is hidden again by the success or
            // overrun path.
            if (progressSlider && !progressSlider.activeSelf)
            {
                progressSlider.SetActive(true);
            }

            AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_press_keyboard);
            GuideManager.Instance.RemoveGuideTouch();
            m_isSwitch = true;
            switchOn.SetActive(true);
            switchOff.SetActive(false);
            m_isOnBake = true;
            // Looping freezer sound; TurnOff and the overrun branch stop it by path.
            AudioManager.Instance.PlayMusic(SoundConfig.Sound_freezer_running,1,true);
        }

        /// <summary>
        /// 开关-关闭
        /// </summary>
        public void TurnOff()
        {
            if (!m_isBakeReady)
                return;
            if (m_isBakeFinish)
                return;

            if (!m_isSwitch)
                return;

            AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_press_keyboard);
            GuideManager.Instance.RemoveGuideTouch();
            m_isSwitch = false;
            switchOff.SetActive(true);
            switchOn.SetActive(false);
            m_isOnBake = false;

            AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_digital_alarm);
            AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_freezer_running);
            // Outcome depends on progress at the moment of switch-off: off at 5 s gives 0.5 and
            // restarts freezing, off at 8 s gives 0.8 and succeeds. At 1 neither branch runs,
            // since BakeProgress calls this itself on overrun and handles that ending.
            if (m_BakeProcess < 0.7f)
            {
                OnBakeFailed();
            }
            else if (m_BakeProcess < 1)
            {
                OnBakeFinish();
            }
        }

        /// <summary>
        /// 烘焙进度
        /// </summary>
        private void BakeProgress()
        {
            if (m_isBakeFinish)
                return;
            if (m_isOnBake)
            {
                // Clamped ratio of on-time to total, e.g. 4 s of 10 gives 0.4. The timer is
                // advanced later in the same call, so this value lags one frame behind.
                m_BakeProcess = m_BakeTimer / m_BakeTotalTime >= 1 ? 1 : m_BakeTimer / m_BakeTotalTime;

                if (progressSlider != null && progressSlider.GetComponent<Slider>())
                {
                    progressSlider.GetComponent<Slider>().normalizedValue = m_BakeProcess;
                }

                // Overrun is checked before the threshold blocks so nothing else runs on this
                // frame. TurnOff is called before m_isBakeFinish is set because TurnOff returns
                // early once that flag is true; with progress at 1 it only flips the switch and
                // stops sounds.
                if (m_BakeProcess >= 1)
                {
                    m_sliderRight.SetActive(true);
                    AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_freezer_running);
                    AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_digital_alarm);
                    AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_ice_cracking);
                    progressSlider.SetActive(false);
                    TurnOff();
                    m_isBakeFinish = true;
                    OnBakeFailedFin();
                    return;
                }

                // Runs once per run when progress first reaches 0.7: starts the alarm loop, swaps
                // the four liquid images for ice images and shows the Right marker as the cue to
                // switch off.
                if (m_BakeProcess >= 0.7f && !m_isBakeStep3)
                {
                    AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_ding);
                    AudioManager.Instance.PlayMusic(SoundConfig.Sound_digital_alarm,1, true);
                    model.transform.Find("water1").GetComponent<DynamicAsset>().url =
                        "galvivex/4galaxy_frappuccino_cut/mode/ice" + iceType + "_1.png";
                    model.transform.Find("water2").GetComponent<DynamicAsset>().url =
                        "galvivex/4galaxy_frappuccino_cut/mode/ice" + iceType + "_2.png";
                    model.transform.Find("water3").GetComponent<DynamicAsset>().url =
                        "galvivex/4galaxy_frappuccino_cut/mode/ice" + iceType + "_3.png";
                    model.transform.Find("water4").GetComponent<DynamicAsset>().url =
                        "galvivex/4galaxy_frappuccino_cut/mode/ice" + iceType + "_4.png";
                    m_sliderRight.SetActive(true);
                    m_isBakeStep3 = true;
                }

                if (m_BakeProcess >= 0.5f && !m_isBakeStep2)
                {
                    m_isBakeStep2 = true;
                }

                if (m_BakeProcess >= 0.25f && !m_isBakeStep1)
                {
                    m_isBakeStep1 = true;
                }

                // Progress is never negative here, so on the first frame of each run this restarts
                // the freezer sound once, guarded by m_isBakeStep0.
                if (m_BakeProcess >= 0)
                {
                    if (!m_isBakeStep0)
                    {
                        AudioManager.Instance.PlayMusic(SoundConfig.Sound_freezer_running, 1, true);
                        m_isBakeStep0 = true;
                    }
                }

                if (m_mixPicTimer >= m_mixPicTotalTime)
                {
                    m_mixPicTimer = 0;
                }

                m_mixPicTimer += Time.deltaTime;
                m_BakeTimer += Time.deltaTime;
                // Frost fades in with progress, e.g. alpha 0.5 halfway through.
                if (door.transform.Find("icedoor"))
                {
                    door.transform.Find("icedoor").GetComponent<SpriteRenderer>().color =
                        new Color(1, 1, 1, m_BakeProcess);
                }
            }
        }

        /// <summary>
        /// 烤制完成
        /// </summary>
        private void OnBakeFinish()
        {
            // Success path, reached only from TurnOff with progress from 0.7 up to but not
            // including 1.
            Vector3 offset = new Vector3(0, -2.75f, 0);

            // Cleared first so switch presses during the exit animation are ignored.
            m_isBakeReady = false;

            Sequence mySequence = DOTween.Sequence();
            mySequence.AppendInterval(0.5f);
            mySequence.AppendCallback((() =>
            {
                if (progressSlider)
                {
                    progressSlider.SetActive(false);
                }

                AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_open_close_door);
            }));
            mySequence.Append(door.transform.DOMove(openPosition.transform.position, 1f));
            // After the door opens, the mold moves well below the freezer centre and returns to
            // full scale.
            mySequence.Append(model.transform.DOMove(freezer.transform.position + offset, 0.5f));
            mySequence.Join(model.transform.DOScale(new Vector3(1, 1, 1), 0.5f));
            mySequence.AppendCallback((() =>
            {
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_good);
                model.transform.Find("FreezeSnow").gameObject.SetActive(true);
                model.transform.Find("FreezeSnow").GetComponent<ParticleSystem>().Play();
                // StepEnd is called only at the end of the sequence, after the door, the move and
                // the snow effect.
                StepEnd();
            }));
        }

        /// <summary>
        /// 烤制失败-制冷不足模型
        /// </summary>
        private void OnBakeFailed()
        {
            // Short-freeze failure: resets the timer, progress and threshold flags but keeps
            // m_isBakeReady true, so the mold stays in the closed freezer and the next TurnOn
            // starts a fresh run from 0.
            m_BakeTimer = 0;
            m_BakeProcess = 0;
            progressSlider.GetComponent<Slider>().normalizedValue = 0;
            m_sliderRight.SetActive(false);
            m_isBakeFinish = false;
            m_isBakeStep0 = false;
            m_isBakeStep1 = false;
            m_isBakeStep2 = false;
            m_isBakeStep3 = false;
        }

        /// <summary>
        /// 烤制失败-融化模型
        /// </summary>
        private void OnBakeFailedFin()
        {
            // Overrun failure, entered from BakeProgress with m_isBakeFinish already true, which
            // blocks input until the closing callback clears it.
            m_BakeTimer = 0;
            m_BakeProcess = 0;
            progressSlider.GetComponent<Slider>().normalizedValue = 0;
            m_sliderRight.SetActive(false);
            m_isBakeStep0 = false;
            m_isBakeStep1 = false;
            m_isBakeStep2 = false;
            m_isBakeStep3 = false;
            // The ice child is shown, then faded out over 2 s once the mold is out of the freezer,
            // showing the block melting.
            model.transform.Find("ice").gameObject.SetActive(true);

            Vector3 offset = new Vector3(0, -2.75f, 0);

            Sequence mySequence = DOTween.Sequence();
            mySequence.Append(door.transform.DOMove(openPosition.transform.position, 1f));
            mySequence.Append(model.transform.DOMove(freezer.transform.position + offset, 0.5f));
            mySequence.Join(model.transform.DOScale(new Vector3(1, 1, 1), 0.5f));
            mySequence.Append(model.transform.Find("ice").GetComponent<SpriteRenderer>().DOFade(0, 2));
            mySequence.AppendCallback((() =>
            {
                if (door.transform.Find("icedoor"))
                {
                    door.transform.Find("icedoor").GetComponent<SpriteRenderer>().color =
                        new Color(1, 1, 1, 0);
                }

                model.transform.Find("water1").GetComponent<DynamicAsset>().url =
                    "galvivex/4galaxy_frappuccino_cut/mode/water" + iceType + "_1.png";
                model.transform.Find("water2").GetComponent<DynamicAsset>().url =
                    "galvivex/4galaxy_frappuccino_cut/mode/water" + iceType + "_2.png";
                model.transform.Find("water3").GetComponent<DynamicAsset>().url =
                    "galvivex/4galaxy_frappuccino_cut/mode/water" + iceType + "_3.png";
                model.transform.Find("water4").GetComponent<DynamicAsset>().url =
                    "galvivex/4galaxy_frappuccino_cut/mode/water" + iceType + "_4.png";
                model.transform.Find("ice").gameObject.SetActive(false);
                // Alpha is restored to opaque after hiding so the next fade starts from a visible
                // block.
                model.transform.Find("ice").GetComponent<SpriteRenderer>().color = Color.white;
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_oops_what_a_mess_ice_block);
                // Returns the step to its state before the drop: switch disabled, drag re-enabled
                // and m_isPutModel cleared, so the player must drag the mold into the freezer
                // again.
                m_isBakeReady = false;
                m_isBakeFinish = false;
                model.GetComponent<MySpriteDrag>().enabled = true;
                m_isPutModel = false;
            }));
        }

        /// <summary>
        /// 下一步
        /// </summary>
        private void nextButtonClick()
        {
            // Copies the chosen type into the sibling named Step7 before calling goStep(6), so
            // Step7 receives the same type.
            transform.parent.Find("Step7").GetComponent<Step7>().iceType = iceType;
            goStep(6);
        }
    }
}
