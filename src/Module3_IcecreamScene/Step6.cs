/*
 * Runs a timed freezing stage that is controlled by an on/off switch. TurnOn and TurnOff swap the
 * switch sprites, start or stop the snow particles and the freezer sound, and set m_isOnBake.
 * Update calls BakeProgress every frame. While the switch is on, BakeProgress adds frame time,
 * turns it into a 0–1 progress value, fills the slider and raises the mix. The timer is never
 * reset by TurnOff, so turning the switch back on resumes where it stopped. At full progress it
 * stops the effects, switches off, latches m_isBakeFinish, and ends the step 0.1 s later.
 */
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine;

namespace Module3_IcecreamScene
{
    public class Step6 : StepBase
    {
        public GameObject progressSlider;
        public GameObject switchOn;
        public GameObject switchOff;

        public GameObject snow;
        public GameObject mix;

        bool m_isSwitch = false;
        float m_BakeProcess = 0f;
        float m_BakeTimer = 0f;

        /// <summary>
        /// Total seconds the switch must be on for progress to reach 1.
        /// </summary>
        float m_BakeTotalTime = 10f;

        float m_mixPicTimer = 0f;
        /// <summary>
        /// m_mixPicTimer cycles from 0 up to this 0.1 s and then resets.
        /// </summary>
        float m_mixPicTotalTime = 0.1f;

        bool m_isBakeFinish = false;

        bool m_isOnBake = false;
        /// <summary>
        /// The mix's local Y height at full progress; it rises in step with progress from 0.
        /// </summary>
        float m_maxUp = 0.15f;

        bool m_isBakeStep0 = false;
        bool m_isBakeStep1 = false;
        bool m_isBakeStep2 = false;
        bool m_isBakeStep3 = false;


        GameObject m_sliderStar1;
        GameObject m_sliderStar2;
        GameObject m_sliderStar3;

        // Use this for initialization
        void Start()
        {
            // The stars are hidden and the slider is zeroed only when progressSlider exists and
            // has a Slider.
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
            _nextButtonClick += nextButtonClick;
			GuideManager.Instance.ShowGuideTouch(switchOff.transform.position,true);
        }

        // Update is called once per frame
        void Update()
        {

            BakeProgress();
        }

        public void TurnOn()
        {
            // Once the freeze is done the switch no longer responds, and a second TurnOn while
            // already on is ignored.
            if (m_isBakeFinish)
            {
                return;
            }

            if (m_isSwitch)
            {
                return;
            }

            AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_press_keyboard);

            if (progressSlider && !progressSlider.activeSelf)
            {
                progressSlider.SetActive(true);
            }
			GuideManager.Instance.RemoveGuideTouch();
            m_isSwitch = true;
            switchOn.SetActive(true);
            switchOff.SetActive(false);

            // BakeProgress advances only while this is true.
            m_isOnBake = true;
           
            AudioManager.Instance.PlayMusic(SoundConfig.Sound_freezer_running);

            if (snow)
            {
                snow.GetComponent<ParticleSystem>().Play();
            }
        }

        public void TurnOff()
        {
            if (m_isBakeFinish)
            {
                return;
            }


            // Ignored when the switch is already off, so a repeated TurnOff does nothing.
            if (!m_isSwitch)
            {
                return;
            }

            AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_press_keyboard);
			GuideManager.Instance.RemoveGuideTouch();

            m_isSwitch = false;
            switchOff.SetActive(true);
            switchOn.SetActive(false);
            // Only pauses the freeze: m_BakeTimer keeps its value.
            m_isOnBake = false;
            AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_freezer_running);

            if (snow)
            {
                snow.GetComponent<ParticleSystem>().Stop();
            }
        }

        void BakeProgress()
        {
            if (m_isBakeFinish)
            {
                return;
            }

            if (m_isOnBake)
            {
                // Clamped to 1. For example, a timer of 5 s over a total of 10 s gives 0.5.
                m_BakeProcess = m_BakeTimer / m_BakeTotalTime >= 1f ? 1f : m_BakeTimer / m_BakeTotalTime;
                if (progressSlider != null && progressSlider.GetComponent<Slider>())
                {
                    progressSlider.GetComponent<Slider>().normalizedValue = m_BakeProcess;
                }
                if (m_BakeProcess >= 1)
                {
                    if (snow)
                    {
                        snow.GetComponent<ParticleSystem>().Stop();
                    }
                    AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_freezer_running);
                    AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_ding);

                    AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_yummy);

                    progressSlider.SetActive(false);

                 

                    // TurnOff must run before m_isBakeFinish is set, because TurnOff returns at
                    // once when the finish flag is already true.
                    TurnOff();
                    m_isBakeFinish = true;
                    OnBakeFinish();
                 
                }
                else
                {
                    // These three thresholds only set their flags.
                    if (m_BakeProcess >= 0.75f && !m_isBakeStep3)
                    {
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
                    // Always true on the first frame the switch is on, so this runs once because
                    // of the latch.
                    if (m_BakeProcess >= 0f && !m_isBakeStep0)
                    {
                        if (snow)
                        {
                            snow.GetComponent<ParticleSystem>().Play();
                        }
                        AudioManager.Instance.PlayMusic(SoundConfig.Sound_freezer_running);
       
                        m_isBakeStep0 = true;
                    }
                    if (m_mixPicTimer >= m_mixPicTotalTime)
                    {
                        m_mixPicTimer = 0;
                    }

                    // For example, at progress 0.5 the mix sits at 0.15 × 0.5 = 0.075.
                    mix.transform.localPosition = new Vector3(0, m_maxUp * m_BakeProcess, 0);
                    m_mixPicTimer += Time.deltaTime;
                    // The timer grows after progress has been read, so the value shown is one
                    // frame behind.
                    m_BakeTimer += Time.deltaTime;
                }
            }
        }

        private void OnBakeFinish()
        {
            // A 0.1 s gap before the door sound and the step end.
            Sequence s = DOTween.Sequence();
            s.AppendInterval(0.1f);
            s.AppendCallback(() =>
            {
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_open_close_door);

                FinishStep();

            });
        }

        private void nextButtonClick()
        {
            // The next button leads to step 7.
            goStep(7);
        }

        private void FinishStep()
        {
            StepEnd();
        }
    }
}
