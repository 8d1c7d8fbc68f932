/*
 * Runs the grilling step of the hotdog scene: the player drags three buns, one after another, onto
 * the grill, waits for each to bake, then drags it onto the plate. Start hooks the buns' drag
 * events and the plate and grill hover events, then unlocks only bread1. A grill hover runs the
 * matching ReadyBake method, which slides the bun into place and resets the shared bake state.
 * Update then drives BakeProgress every frame until the bake completes. After that, a plate hover
 * runs MoveBread, which stacks the bun, unlocks the next one and ends the step once all three are
 * plated.
 */
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace Module5_HotdogScene
{
    /// <summary>
    /// Bake state is shared by all three buns, so only one bun can be baking at a time; each
    /// ReadyBake callback resets it before a new bake starts.
    /// </summary>
    public class Step3 : StepBase
    {
        /// <summary>
        /// Expected to hold a Slider and three child objects named Star1, Star2 and Star3, which
        /// light up at 25%, 50% and 75% progress.
        /// </summary>
        public GameObject progressSlider;
        public GameObject bread1;
        public GameObject bread2;
        public GameObject bread3;
        public GameObject plate;
        /// <summary>
        /// The grill and plate objects need a PutLogic component, whose OnHoverEvent reports the
        /// dragged bun's GameObject; handlers then match on its name.
        /// </summary>
        public GameObject grill;
        public GameObject fire;
        /// <summary>
        /// Target position that every bun moves to when it is put on the grill.
        /// </summary>
        public GameObject breadPos;
        GameObject m_sliderStar1;
        GameObject m_sliderStar2;
        GameObject m_sliderStar3;
        /// <summary>
        /// Seconds of real frame time a bun needs to bake fully; progress is m_BakeTimer divided by
        /// this value.
        /// </summary>
        float m_BakeTotalTime = 10;
        /// <summary>
        /// Set when a bake reaches 100%; it makes BakeProgress return at once until the next
        /// ReadyBake callback clears it.
        /// </summary>
        bool m_isBakeFinish;
        /// <summary>
        /// Which bun (1, 2 or 3) is on the grill, so the completion branch in BakeProgress knows
        /// whose finish flag to set and whose dragging to turn back on.
        /// </summary>
        int m_breadsign = 1;
        bool m_isOnBake = false;//当前是否正在烘烤中
        /// <summary>
        /// One-shot flags for the progress thresholds 0, 0.25, 0.5 and 0.75, so each threshold's
        /// sprite, star and sound fire only once per bake.
        /// </summary>
        bool m_isBakeStep0 = false;
        bool m_isBakeStep1 = false;
        bool m_isBakeStep2 = false;
        bool m_isBakeStep3 = false;
        float m_BakeProcess;//烘培进度，1s增加0.1
        float m_BakeTimer;//计时器

        /// <summary>
        /// Ready means the bun has been accepted by the grill, which keeps ReadyBake from running
        /// twice for the same bun.
        /// </summary>
        bool m_bread1Ready = false;
        bool m_bread2Ready = false;
        bool m_bread3Ready = false;
        /// <summary>
        /// Finish is set twice: first by BakeProgress when the bake completes, which allows
        /// plating, and again by MoveBread's closing callback, which also unlocks the next bun.
        /// </summary>
        bool m_bread1Finish = false;
        bool m_bread2Finish = false;
        bool m_bread3Finish = false;
        /// <summary>
        /// Blocks a second MoveBread while a plating sequence is still playing.
        /// </summary>
        bool m_isMoving = false;
        // Start is called before the first frame update
        void Start()
        {
            // Stars are hidden and the slider set to zero so that progress starts empty before any
            // bake.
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

            // Each bun's handlers are attached here, but dragging stays disabled; buns are
            // unlocked in order later on.
            if (bread1 && bread1.GetComponent<MySpriteDrag>())
            {
                bread1.GetComponent<MySpriteDrag>().OnBeginDragAction += OnBeginDragActionFood;
                bread1.GetComponent<MySpriteDrag>().OnEndDragAction += OnEndDragActionFood;
                bread1.GetComponent<MySpriteDrag>().OnTweenBackAction += OnTweenBackActionFood;
                bread1.GetComponent<MySpriteDrag>().enabled = false;
            }
            if (bread2 && bread2.GetComponent<MySpriteDrag>())
            {
                bread2.GetComponent<MySpriteDrag>().OnBeginDragAction += OnBeginDragActionFood;
                bread2.GetComponent<MySpriteDrag>().OnEndDragAction += OnEndDragActionFood;
                bread2.GetComponent<MySpriteDrag>().OnTweenBackAction += OnTweenBackActionFood;
                bread2.GetComponent<MySpriteDrag>().enabled = false;
            }
            if (bread3 && bread3.GetComponent<MySpriteDrag>())
            {
                bread3.GetComponent<MySpriteDrag>().OnBeginDragAction += OnBeginDragActionFood;
                bread3.GetComponent<MySpriteDrag>().OnEndDragAction += OnEndDragActionFood;
                bread3.GetComponent<MySpriteDrag>().OnTweenBackAction += OnTweenBackActionFood;
                bread3.GetComponent<MySpriteDrag>().enabled = false;
            }

            if (plate)
            {
                plate.GetComponent<PutLogic>().OnHoverEvent += OnPlateHover;
            }
            if (grill)
            {
                grill.GetComponent<PutLogic>().OnHoverEvent += OnGrillHover;
            }
            // Only bread1 starts draggable, and the guide shows its path to the grill; bread2 and
            // bread3 are unlocked by MoveBread after the bun before them is plated.
            bread1.GetComponent<MySpriteDrag>().enabled = true;
            GuideManager.Instance.ShowGuideMove(bread1.transform.position,grill.transform.position);
            // Adds nextButtonClick to the next-button delegate, so pressing it moves on to step 4.
            _nextButtonClick += nextButtonClick;
        }

        // Update is called once per frame
        void Update()
        {
            // Polled every frame; BakeProgress does nothing unless a bake is running and
            // unfinished.
            BakeProgress();
        }

        //通知：装盘
        // Only a bun whose bake has completed is taken; a raw one returns to where it was.
        void OnPlateHover(GameObject go)
        {
            // Buns are told apart by GameObject name, so the scene objects must be named exactly
            // bread1, bread2 and bread3.
            switch (go.name)
            {
                case "bread1":
                    if (m_bread1Finish)
                        MoveBread(bread1);
                    break;
                case "bread2":
                    if (m_bread2Finish)
                        MoveBread(bread2);
                    break;
                case "bread3":
                    if (m_bread3Finish)
                        MoveBread(bread3);
                    break;

                default:
                    break;
            }
        }

        //装盘动画
        void MoveBread(GameObject go)
        {
            // Returns early while another bun is still moving, so any hover that arrives during
            // the animation is dropped.
            if (m_isMoving)
                return;

            m_isMoving = true;

            // Vertical offset above the plate that stacks the buns: bread1 at 0.6, bread2 at 0.4,
            // bread3 at 0.2.
            Vector3 pos = Vector3.zero;

            if (go == bread1)
            {
                pos = new Vector3(0, 0.2f * 3, 0);
            }
            if (go == bread2)
            {
                pos = new Vector3(0, 0.2f * 2, 0);
            }
            if (go == bread3)
            {
                pos = new Vector3(0, 0.2f, 0);
            }

            // Rotation and scale are reset and dragging turned off so the tween has full control
            // of the bun's transform.
            go.GetComponent<MySpriteDrag>().SetDefaultRotation();
            go.GetComponent<MySpriteDrag>().SetDefaultScale();
            go.GetComponent<MySpriteDrag>().enabled = false;
            Sequence mySequence = DOTween.Sequence();
            // First leg drops the bun to one unit below the plate in 0.5 s; the callback after it
            // swaps in the plated sprite and sorting layer.
            mySequence.Append(go.transform.DOMove(plate.transform.position + new Vector3(0, -1, 0), 0.5f));
            mySequence.AppendCallback(()=> {
                go.GetComponent<DynamicAsset>().url = "galvivex/5hotdog_cut/make4/bread1.png";
                go.GetComponent<SpriteRenderer>().sortingLayerName = itemsortingLayerName;
                if (go == bread1)
                {
                    // Sorting orders 5, 6 and 7 make each later bun draw on top of the ones plated
                    // before it.
                    go.GetComponent<SpriteRenderer>().sortingOrder = 5;
                }
                if (go == bread2)
                {
                    go.GetComponent<SpriteRenderer>().sortingOrder = 6;
                }
                if (go == bread3)
                {
                    go.GetComponent<SpriteRenderer>().sortingOrder = 7;
                }
            });

            // Second leg moves the bun to its stacked spot and, joined in parallel, shrinks it to
            // 0.6 scale, both over 1 s.
            mySequence.Append(go.transform.DOMove(plate.transform.position + pos, 1));
            mySequence.Join(go.transform.DOScale(Vector3.one * 0.6f, 1));

            // Runs after the whole tween: marks the bun done, unlocks the next bun, and when all
            // three are done reports breadsx3 to the menu layer (if one is set) and ends the step.
            mySequence.AppendCallback(() => {
                if (go == bread1)
                {
                    m_bread1Finish = true;

                    bread2.GetComponent<MySpriteDrag>().enabled = true;
                }
                if (go == bread2)
                {
                    m_bread2Finish = true;

                    bread3.GetComponent<MySpriteDrag>().enabled = true;
                }
                if (go == bread3)
                {
                    m_bread3Finish = true;
                }

                if (m_bread1Finish && m_bread2Finish && m_bread3Finish)
                {
                    if (menuLayer)
                        menuLayer.GetComponent<MenuLayer>().MakeFinish(MenuLayer.breadsx3);
                    StepEnd();
                }
                // Cleared last, so no further plating can begin until this sequence has fully
                // finished.
                m_isMoving = false;
            });
        }

        //通知：烘培
        void OnGrillHover(GameObject go)
        {
            switch (go.name)
            {
                case "bread1":
                    ReadyBake1(bread1);
                    break;
                case "bread2":
                    ReadyBake2(bread2);
                    break;
                case "bread3":
                    ReadyBake3(bread3);
                    break;

                default:
                    break;
            }
        }


        /// <summary>
        /// ReadyBake1 to ReadyBake3 differ only in the bun they move and the m_breadsign value they
        /// set; the go parameter goes unused.
        /// </summary>
        void ReadyBake1(GameObject go)
        {
            if (m_bread1Ready)
                return;

            // Set before the tween starts, so repeated hover events during the 0.5 s move are
            // ignored.
            m_bread1Ready = true;
            bread1.GetComponent<MySpriteDrag>().SetDefaultRotation();
            bread1.GetComponent<MySpriteDrag>().SetDefaultScale();
            bread1.GetComponent<MySpriteDrag>().enabled = false;
            
            // Bake state is reset only once the bun has reached breadPos, so the timer, and with
            // it the fire and sounds, start after the move ends.
            bread1.transform.DOMove(breadPos.transform.position, 0.5f).OnComplete(()=> {
                bread1.GetComponent<DynamicAsset>().url = "galvivex/5hotdog_cut/make3/bread1.png";

                m_BakeTimer = 0;//计时器
                m_BakeProcess = 0;//重置烘培进度
                m_isBakeFinish = false;
                m_isBakeStep0 = false;
                m_isBakeStep1 = false;
                m_isBakeStep2 = false;
                m_isBakeStep3 = false;

                m_sliderStar1.SetActive(false);
                m_sliderStar2.SetActive(false);
                m_sliderStar3.SetActive(false);
                progressSlider.GetComponent<Slider>().normalizedValue = 0;
                m_breadsign = 1;
                // Turning this on lets the next Update call run BakeProgress's main branch.
                m_isOnBake = true;
            });
            // Runs alongside the 0.5 s move, bringing the bun back to full scale on the grill.
            bread1.transform.DOScale(Vector3.one,0.5f);
        }

        void ReadyBake2(GameObject go)
        {
            if (m_bread2Ready)
                return;

            m_bread2Ready = true;
            bread2.GetComponent<MySpriteDrag>().SetDefaultRotation();
            bread2.GetComponent<MySpriteDrag>().SetDefaultScale();
            bread2.GetComponent<MySpriteDrag>().enabled = false;

            bread2.transform.DOMove(breadPos.transform.position, 0.5f).OnComplete(() => {
                bread2.GetComponent<DynamicAsset>().url = "galvivex/5hotdog_cut/make3/bread1.png";
                m_BakeTimer = 0;//计时器
                m_BakeProcess = 0;//重置烘培进度
                m_isBakeFinish = false;
                m_isBakeStep0 = false;
                m_isBakeStep1 = false;
                m_isBakeStep2 = false;
                m_isBakeStep3 = false;
                m_sliderStar1.SetActive(false);
                m_sliderStar2.SetActive(false);
                m_sliderStar3.SetActive(false);
                progressSlider.GetComponent<Slider>().normalizedValue = 0;
                // Marks bread2 as the bun on the grill, so the completion branch in BakeProgress
                // finishes and re-enables bread2.
                m_breadsign = 2;
                m_isOnBake = true;
            });

            bread2.transform.DOScale(Vector3.one, 0.5f);
        }

        void ReadyBake3(GameObject go)
        {
            if (m_bread3Ready)
                return;

            m_bread3Ready = true;
            bread3.GetComponent<MySpriteDrag>().SetDefaultRotation();
            bread3.GetComponent<MySpriteDrag>().SetDefaultScale();
            bread3.GetComponent<MySpriteDrag>().enabled = false;

            bread3.transform.DOMove(breadPos.transform.position, 0.5f).OnComplete(() => {
                bread3.GetComponent<DynamicAsset>().url = "galvivex/5hotdog_cut/make3/bread1.png";
                m_BakeTimer = 0;//计时器
                m_BakeProcess = 0;//重置烘培进度
                m_isBakeFinish = false;
                m_isBakeStep0 = false;
                m_isBakeStep1 = false;
                m_isBakeStep2 = false;
                m_isBakeStep3 = false;
                m_sliderStar1.SetActive(false);
                m_sliderStar2.SetActive(false);
                m_sliderStar3.SetActive(false);
                progressSlider.GetComponent<Slider>().normalizedValue = 0;
                // Marks bread3 as the bun on the grill, so the completion branch in BakeProgress
                // finishes and re-enables bread3.
                m_breadsign = 3;
                m_isOnBake = true;
            });

            bread3.transform.DOScale(Vector3.one, 0.5f);
        }

        /// <summary>
        /// Checks thresholds from highest to lowest, and each one fires once through its flag; if a
        /// single frame crosses several thresholds, all of them fire in that frame. The timer grows
        /// only at the end, so the first frame runs at progress 0.
        /// </summary>
        void BakeProgress()
        {
            //烘培主逻辑
            if (m_isBakeFinish)
                return;

            if (m_isOnBake)
            {
                // Clamped to 1. Example: after 7.5 s, 7.5 / 10 = 0.75, so the bun switches to its
                // 75% sprite and the third star lights.
                m_BakeProcess = (m_BakeTimer/m_BakeTotalTime) >= 1 ? 1 : (m_BakeTimer / m_BakeTotalTime);
                if (progressSlider != null && progressSlider.GetComponent<Slider>())
                {
                    progressSlider.GetComponent<Slider>().normalizedValue = m_BakeProcess;

                    progressSlider.SetActive(true);
                }

                // The completion branch returns before the lower thresholds and before the timer
                // update.
                if (m_BakeProcess >= 1)
                {
                    // Ready but not finished picks out only the bun now on the grill, because each
                    // earlier bun is marked finished before the next one can be placed.
                    if (m_bread1Ready && !m_bread1Finish)
                    {
                        bread1.GetComponent<DynamicAsset>().url = "galvivex/5hotdog_cut/make3/bread6.png";
                    }
                    if (m_bread2Ready && !m_bread2Finish)
                    {
                        bread2.GetComponent<DynamicAsset>().url = "galvivex/5hotdog_cut/make3/bread6.png";
                    }
                    if (m_bread3Ready && !m_bread3Finish)
                    {
                        bread3.GetComponent<DynamicAsset>().url = "galvivex/5hotdog_cut/make3/bread6.png";
                    }

                    // Stops the looping frying sound started at threshold 0, then plays the
                    // completion sounds.
                    AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_frying_food);
                    AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_ding);
                    AudioManager.Instance.PlaySoundEffect(SoundConfig.Great1_1());
                    if (fire)
                    {
                        fire.SetActive(true);
                        // Stops the looping fade started at threshold 0 and restores full
                        // opacity, so the next bun's fade starts from 1. The fire object stays
                        // active.
                        fire.GetComponent<SpriteRenderer>().DOKill();
                        Color fireColor = fire.GetComponent<SpriteRenderer>().color;
                        fire.GetComponent<SpriteRenderer>().color = new Color(fireColor.r, fireColor.g, fireColor.b, 1);
                    }
                    // The slider is hidden on completion; the next frame that runs the main branch
                    // of BakeProgress turns it back on.
                    progressSlider.SetActive(false);

                    m_isBakeFinish = true;

                    // Marking the bun finished and re-enabling its drag is what allows
                    // OnPlateHover to take it.
                    if (m_breadsign == 1)
                    {
                        m_bread1Finish = true;
                        bread1.GetComponent<MySpriteDrag>().enabled = true;
                    }
                    if (m_breadsign == 2)
                    {
                        m_bread2Finish = true;
                        bread2.GetComponent<MySpriteDrag>().enabled = true;
                    }
                    if(m_breadsign == 3)
                    {
                        m_bread3Finish = true;
                        bread3.GetComponent<MySpriteDrag>().enabled = true;
                    }

                    // Both flags are now off, so BakeProgress stays idle until another ReadyBake
                    // callback resets them.
                    m_isOnBake = false;
                    return;
                }
                if(m_BakeProcess >= 0.75f && !m_isBakeStep3)
                {
                    if (m_bread1Ready && !m_bread1Finish)
                    {
                        bread1.GetComponent<DynamicAsset>().url = "galvivex/5hotdog_cut/make3/bread5.png";
                    }
                    if (m_bread2Ready && !m_bread2Finish)
                    {
                        bread2.GetComponent<DynamicAsset>().url = "galvivex/5hotdog_cut/make3/bread5.png";
                    }
                    if (m_bread3Ready && !m_bread3Finish)
                    {
                        bread3.GetComponent<DynamicAsset>().url = "galvivex/5hotdog_cut/make3/bread5.png";
                    }

                    //进度超过75%了
                    m_sliderStar3.SetActive(true);
                    AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_magic_effect);
                    m_isBakeStep3 = true;
                }
                if(m_BakeProcess >= 0.5f && !m_isBakeStep2)
                {

                    if (m_bread1Ready && !m_bread1Finish)
                    {
                        bread1.GetComponent<DynamicAsset>().url = "galvivex/5hotdog_cut/make3/bread4.png";
                    }
                    if (m_bread2Ready && !m_bread2Finish)
                    {
                        bread2.GetComponent<DynamicAsset>().url = "galvivex/5hotdog_cut/make3/bread4.png";
                    }
                    if (m_bread3Ready && !m_bread3Finish)
                    {
                        bread3.GetComponent<DynamicAsset>().url = "galvivex/5hotdog_cut/make3/bread4.png";
                    }

                    //进度超过50%了
                    m_sliderStar2.SetActive(true);
                    AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_magic_effect);
                    m_isBakeStep2 = true;
                }
                if(m_BakeProcess >= 0.25f && !m_isBakeStep1)
                {
                    //进度超过25%了
                    if (m_bread1Ready && !m_bread1Finish)
                    {
                        bread1.GetComponent<DynamicAsset>().url = "galvivex/5hotdog_cut/make3/bread3.png";
                    }
                    if (m_bread2Ready && !m_bread2Finish)
                    {
                        bread2.GetComponent<DynamicAsset>().url = "galvivex/5hotdog_cut/make3/bread3.png";
                    }
                    if (m_bread3Ready && !m_bread3Finish)
                    {
                        bread3.GetComponent<DynamicAsset>().url = "galvivex/5hotdog_cut/make3/bread3.png";
                    }
                    m_sliderStar1.SetActive(true);
                    AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_magic_effect);
                    m_isBakeStep1 = true;
                }
                // Always true on the first frame of a bake, because progress starts at 0: it
                // lights the fire and starts the frying sound.
                if(m_BakeProcess >= 0.0f && !m_isBakeStep0)
                {

                    //火开始燃烧
                    if (fire)
                    {
                        fire.SetActive(true);
                        // Fades the fire's alpha to 0 over 1.5 s and back, looping without end,
                        // until the completion branch kills the tween.
                        fire.GetComponent<SpriteRenderer>().DOFade(0, 1.5f).SetLoops(-1, LoopType.Yoyo);
                    }
                    // Starts the frying sound as looping music; the completion branch stops it by
                    // the same path.
                    AudioManager.Instance.PlayMusic(SoundConfig.Sound_frying_food, 1, true);
                    m_isBakeStep0 = true;
                }


                // Real frame time is added, so the bake lasts about 10 seconds no matter the frame
                // rate.
                m_BakeTimer += Time.deltaTime;
            }
        }

      
        /// <summary>
        /// Attached to the next-button delegate in Start; it moves on to step 4.
        /// </summary>
        void nextButtonClick()
        {
            goStep(4);
        }
    }

}
