/*
 * Runs the baking step of the waffle scene, where SelectMakerNum picks the sprite set and must be
 * assigned before Start reads it. Start loads the open maker, slides it in and places a touch
 * guide on it. Cover then swaps it for the closed maker and points the guide at the switch. TurnOn
 * and TurnOff toggle m_isOnBake, which Update checks every frame through BakeProgress to add up
 * baking time, drive the slider and blink the indicator light. After ten seconds of switched-on
 * time BakeProgress closes the bake, and OnBakeFinish shows the waffle one second later and ends
 * the step. The next button passes SelectMakerNum on to the sibling Step9 before moving to step 9.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Module2_WafflesScene
{
    public class Step8 : StepBase
    {
        public GameObject maker;
        public GameObject makerbefore;
        public GameObject makefinish;
        public GameObject waffle;
        public GameObject cover;
        public GameObject switchOn;
        public GameObject switchOff;
        public GameObject indicatelight;
        public GameObject finishlight;
        public GameObject progressSlider;
        public GameObject smoke1;
        public GameObject smoke2;
        private GameObject                  m_sliderStar1;
        private GameObject                  m_sliderStar2;
        private GameObject                  m_sliderRight;
        /// <summary>
        /// Seconds of switched-on time needed to finish; BakeProgress divides the running timer by
        /// this, so 10 means ten seconds of baking.
        /// </summary>
        private float                       m_BakeTotalTime = 10f;
        private bool                        m_isBakeReady   = false;
        private bool                        m_isSwitch      = false;
        private bool                        m_isCover       = false;
        private bool                        m_isBakeFinish  = false;
        private bool                        m_isOnBake      = false;
        /// <summary>
        /// Each of these four flags latches once, when progress first reaches 0, 0.25, 0.5 or 0.75,
        /// so the effect at that point fires a single time.
        /// </summary>
        private bool                        m_isBakeStep0 = false;
        private bool                        m_isBakeStep1 = false;
        private bool                        m_isBakeStep2 = false;
        private bool                        m_isBakeStep3 = false;
        public int SelectMakerNum;
        private float                       m_BakeProcess = 0f;
        private float                       m_BakeTimer;
        /// <summary>
        /// Blink interval of the indicator light while baking, in seconds of frame time.
        /// </summary>
        private float                       m_mixPicTotalTime = 0.1f;
        private float                       m_mixPicTimer;

        private void Start()
        {
            // Maker 3 alone gets a layout shift: the switches move up 0.3 and the cover moves by
            // (-0.05, -0.15) in world units, added to the scene positions once here.
            if(SelectMakerNum == 3)
            {
                switchOn.transform.position += new Vector3(0, 0.3f, 0);
                switchOff.transform.position += new Vector3(0, 0.3f, 0);
                cover.transform.position += new Vector3(-0.05f, -0.15f, 0);
            }
            // Every sprite path is built from SelectMakerNum, so the value must be in place before
            // Start runs; the open maker and the finished maker use the same "_0" image.
            makerbefore.GetComponent<DynamicAsset>().url = "galvivex/2Waffle_Pops/9-10/" + SelectMakerNum + "_0.png";
            maker.GetComponent<DynamicAsset>().url = "galvivex/2Waffle_Pops/9-10/" + SelectMakerNum + ".png";
            makerbefore.transform.Find("oil").GetComponent<DynamicAsset>().url = "galvivex/2Waffle_Pops/7-9/butter" + SelectMakerNum + ".png";
            // Starting state: open maker shown, closed maker, cover and finished maker hidden,
            // switch off, indicator on, finish light off.
            cover.SetActive(false);
            cover.GetComponent<DynamicAsset>().url = "galvivex/2Waffle_Pops/9-10/close" + SelectMakerNum + ".png";
            makefinish.SetActive(false);
            makefinish.GetComponent<DynamicAsset>().url = "galvivex/2Waffle_Pops/9-10/" + SelectMakerNum + "_0.png";
            waffle.GetComponent<DynamicAsset>().url = "galvivex/2Waffle_Pops/9-10/waffle/" + SelectMakerNum + ".png";
            waffle.transform.Find("edge").GetComponent<DynamicAsset>().url = "galvivex/2Waffle_Pops/9-10/waffle/" + SelectMakerNum + "_0.png";
            switchOff.SetActive(true);
            switchOn.SetActive(false);
            indicatelight.SetActive(true);
            finishlight.SetActive(false);
            makerbefore.SetActive(true);
            maker.SetActive(false);
            // Star and tick children are looked up only when a Slider is present; all three start
            // hidden and the bar starts empty.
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
            // The slide to x 0.1 and the scale to one both take 1 s; the touch guide is placed
            // only when the slide completes, 1.5 units above the maker's final position.
            makerbefore.transform.DOMoveX(0.1f, 1f).OnComplete(() => {
                GuideManager.Instance.ShowGuideTouch(makerbefore.transform.position + new Vector3(0, 1.5f, 0));
            });
            makerbefore.transform.DOScale(Vector3.one, 1f);
            _nextButtonClick += nextButtonClick;
        }
        private void Update()
        {
            // All baking time, effects and completion come from this one per-frame call.
            BakeProgress();
        }
        public void Cover()
        {
            // The guard makes closing happen once, so later taps are ignored; the swap to the
            // closed maker runs after a 0.1 s delay.
            if (m_isCover)
                return;
            m_isCover = true;
            GuideManager.Instance.RemoveGuideTouch(-1);
            Sequence sequence = DOTween.Sequence();
            sequence.AppendInterval(0.1f);
            sequence.AppendCallback(() => {
                makerbefore.SetActive(false);
                maker.SetActive(true);
                cover.SetActive(true);
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_open_close_door);
                // The guide moves to the off switch, the next thing the player has to press.
                GuideManager.Instance.ShowGuideTouch(switchOff.transform.position, true, 0f, true);
            });
        }
        public void TurnOn()
        {
            // No effect once baking has finished or while the switch is already on; the progress
            // slider becomes visible on the first successful press.
            if (m_isBakeFinish)
                return;

            if (m_isSwitch)
                return;
            if (progressSlider && !progressSlider.activeSelf) {
                progressSlider.SetActive(true);
            }
            GuideManager.Instance.RemoveGuideTouch(-1);
            m_isSwitch = true;
            switchOn.SetActive(true);
            switchOff.SetActive(false);
            // BakeProgress only advances while this flag is true.
            m_isOnBake = true;
            AudioManager.Instance.PlayMusic(SoundConfig.Sound_freezer_running, 1, true, false, true);
            if (smoke1)
            {
                smoke1.GetComponent<ParticleSystem>().Play();
            }
        }
        public void TurnOff()
        {
            // Mirrors TurnOn: ignored after completion or when the switch is already off.
            if (m_isBakeFinish)
                return;

            if (!m_isSwitch)
                return;
            GuideManager.Instance.RemoveGuideTouch(-1);
            m_isSwitch = false;
            switchOff.SetActive(true);
            switchOn.SetActive(false);
            indicatelight.SetActive(true);
            // Clearing the flag pauses BakeProgress, but m_BakeTimer keeps its value, so 4 s on, a
            // pause, then 6 s more still reaches the 10 s total.
            m_isOnBake = false;
            AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_freezer_running);
            if (smoke1)
            {
                smoke1.GetComponent<ParticleSystem>().Stop();
            }
        }

        private void BakeProgress()
        {
            if (m_isBakeFinish)
                return;

            if (m_isOnBake)
            {
                // Progress is timer over total, capped at 1; for example 5 s gives 0.5 and 12 s
                // gives 1.
                m_BakeProcess = m_BakeTimer / m_BakeTotalTime >= 1 ? 1 : m_BakeTimer / m_BakeTotalTime;
                if (progressSlider != null && progressSlider.GetComponent<Slider>())
                {
                    progressSlider.GetComponent<Slider>().normalizedValue = m_BakeProcess;
                }
                if (m_BakeProcess >= 1f)
                {
                    // Completion: the tick is shown, smoke and the running loop stop, the finish
                    // sounds play and the slider is hidden.
                    m_sliderRight.SetActive(true);
                    if (smoke1)
                    {
                        smoke1.GetComponent<ParticleSystem>().Stop();
                    }
                    AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_freezer_running);
                    AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_ding);
                    AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_yummy);
                    progressSlider.SetActive(false);

                    // TurnOff runs before m_isBakeFinish is set, because its own guard would
                    // otherwise return early and leave the switch sprites and m_isSwitch
                    // unchanged. It also re-enables the indicator, which is why the indicator is
                    // hidden after it.
                    TurnOff();
                    indicatelight.SetActive(false);
                    finishlight.SetActive(true);
                    // From here on BakeProgress, TurnOn and TurnOff all return at once.
                    m_isBakeFinish = true;
                    OnBakeFinish();
                    return;
                }
                // Of the four milestones, only the 0.5 one plays something, a voice line; the 0.25
                // and 0.75 ones only set their flags.
                if (m_BakeProcess >= 0.75f && !m_isBakeStep3)
                {
                    m_isBakeStep3 = true;
                }
                if (m_BakeProcess >= 0.5f && !m_isBakeStep2)
                {
                    AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_your_waffle_will_ready);
                    m_isBakeStep2 = true;
                }
                if (m_BakeProcess >= 0.25f && !m_isBakeStep1)
                {
                    m_isBakeStep1 = true;
                }
                // Progress is never below 0, so this fires on the first baking frame, starting the
                // smoke and the running loop.
                if (m_BakeProcess >= 0f && !m_isBakeStep0)
                {
                    if (smoke1)
                    {
                        smoke1.GetComponent<ParticleSystem>().Play();
                    }
                    AudioManager.Instance.PlayMusic(SoundConfig.Sound_freezer_running, 1, true, false, true);
                    m_isBakeStep0 = true;
                }
                // Each time 0.1 s of baking has passed the light flips state, giving a full on-off
                // cycle every 0.2 s; it stops blinking while the switch is off.
                if (m_mixPicTimer >= m_mixPicTotalTime)
                {
                    m_mixPicTimer = 0;
                    if (indicatelight)
                    {
                        if (!indicatelight.activeSelf)
                        {
                            indicatelight.SetActive(true);
                        }
                        else
                        {
                            indicatelight.SetActive(false);
                        }
                    }
                }
                // Both timers grow after the checks, so the first baking frame always reads
                // progress 0.
                m_mixPicTimer += Time.deltaTime;
                m_BakeTimer += Time.deltaTime;
            }
        }

        void OnBakeFinish()
        {
            // One second after finishing, the closed maker and cover are hidden and the waffle and
            // open maker appear; for maker 4 the waffle's "edge" child is hidden.
            Sequence sequence = DOTween.Sequence();
            sequence.AppendInterval(1f);
            sequence.AppendCallback(() => {
                maker.SetActive(false);
                cover.SetActive(false);

                waffle.SetActive(true);
                if (SelectMakerNum == 4)
                {
                    waffle.transform.Find("edge").gameObject.SetActive(false);
                }
                makefinish.SetActive(true);
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_open_close_door);
                if (smoke2)
                {
                    smoke2.GetComponent<ParticleSystem>().Play();
                }
                OnWaffleShown();
            });
        }

        private void nextButtonClick()
        {
            // Step9 is found as a sibling named "Step9" under the same parent, and gets
            // SelectMakerNum before goStep is called.
            Transform step9 = this.transform.parent.Find("Step9");
            step9.GetComponent<Step9>().SelectMakerNum = SelectMakerNum;
            goStep(9);
        }

        /// <summary>
        /// DebuggerHidden makes the debugger step over this method; it ends the step once the
        /// waffle is on screen.
        /// </summary>
        [System.Diagnostics.DebuggerHidden]
        void OnWaffleShown()
        {
            StepEnd();
        }
    }
}
