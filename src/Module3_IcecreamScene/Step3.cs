/*
 * Runs one step of the ice cream scene, in which the player drags either a hand blender or an
 * electric mixer over a bowl to blend its contents. Start wires drag events from both blenders and
 * hover events from the bowl, then slides the tools in. Each hover event sent while a blender is
 * over the bowl goes to NormalBlenderMix or ElecBlenderMix, which set m_isOnBlenderMix. Update
 * reads that flag each frame through BlenderProgress to advance a shared timer, the slider and the
 * bowl animation. At 25%, 50% and 75% progress a new food sprite is swapped in; at 100% StepEnd
 * slides the blenders away and hands off to the base step.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Module3_IcecreamScene
{
    /// <summary>
    /// Blending step controller; the two blender GameObjects must be named "NormalBlender" and
    /// "ElecBlender", because every handler dispatches on gameObject.name.
    /// </summary>
    public class Step3 : StepBase
    {
        public GameObject            bowl;
        public GameObject            normalBlender;
        public GameObject            elecBlender;
        public GameObject            progressSlider;
        public GameObject            m_normalshadow;
        public GameObject            m_elecshadow;
        /// <summary>
        /// Set once progress reaches 1; BlenderProgress and both Mix methods return early after
        /// that, so blending stops for good.
        /// </summary>
        private bool                 m_isBlenderFinish;
        /// <summary>
        /// True while a blender is actively mixing; only this flag makes BlenderProgress advance
        /// the timer, so hover-out or drag end pauses progress without resetting it.
        /// </summary>
        private bool                 m_isOnBlenderMix;
        /// <summary>
        /// False until a blender first touches the bowl; that first contact picks the blender, its
        /// speed and particles, and moves the other blender away.
        /// </summary>
        private bool                 m_isBlenderTrigger;
        /// <summary>
        /// Each of these four flags makes its progress stage (0, 25%, 50%, 75%) run exactly once.
        /// </summary>
        private bool                 m_isBlenderStep0;
        private bool                 m_isBlenderStep1;
        private bool                 m_isBlenderStep2;
        private bool                 m_isBlenderStep3;
        /// <summary>
        /// Keeps the electric mixer's frame animation from restarting on every hover event; it is
        /// cleared on hover-out, drag end and StepEnd.
        /// </summary>
        private bool                 m_isMixing            = false;
        /// <summary>
        /// Controls the shadow fades in the drag handlers; starts true.
        /// </summary>
        private bool                 m_isShowShadow        = true;
        /// <summary>
        /// Progress in the range 0 to 1, computed as m_BlenderTimer / m_BlenderTotalTime and capped
        /// at 1.
        /// </summary>
        private float                m_BlenderProcess;
        private float                m_BlenderTimer;
        /// <summary>
        /// Seconds of active mixing needed to finish; the electric path keeps this 16, the hand
        /// blender path sets it to 8 on first contact.
        /// </summary>
        private float                m_BlenderTotalTime    = 16.0f;
        private float                m_mixPicTimer;
        /// <summary>
        /// Interval between particle bursts: one burst every 0.2 s of active mixing.
        /// </summary>
        private float                m_mixPicTotalTime     = 0.2f;
        /// <summary>
        /// Spin speed of the bowl food in degrees per second about Z; replaced with -20 or -30
        /// depending on which blender is used first.
        /// </summary>
        private float                m_rotateSpeed         = -15f;
        /// <summary>
        /// Limits for the squash-and-stretch pulse on the food sprite; scale moves back and forth
        /// between 0.95 and 1.03 on each axis.
        /// </summary>
        private float                m_minScaleX           = 0.95f;
        private float                m_minScaleY           = 0.95f;
        private float                m_maxScaleX           = 1.03f;
        private float                m_maxScaleY           = 1.03f;
        /// <summary>
        /// X starts shrinking while Y starts growing, so the two axes pulse out of phase; the sign
        /// flips at each limit.
        /// </summary>
        private float                m_scaleSpeedX         = -0.5f;
        private float                m_scaleSpeedY         = 0.5f;
        private GameObject           m_normalparticle;
        private GameObject           m_elecparticle;
        /// <summary>
        /// Points to the CreamBit particle of whichever blender touched the bowl first; it is set
        /// before m_isOnBlenderMix can become true, so BlenderProgress never reads it unset.
        /// </summary>
        private GameObject           m_particle;
        private GameObject           m_mixer;
        private GameObject           m_sliderStar1;
        private GameObject           m_sliderStar2;
        private GameObject           m_sliderStar3;
        /// <summary>
        /// Last trigger position at which the hand blender counted a mix; it starts at the origin.
        /// </summary>
        private Vector3              m_normalBlenderPos    = Vector3.zero;
        /// <summary>
        /// Most recent food sprite returned by Container.AddFood; BlenderProgress rotates and
        /// pulses it.
        /// </summary>
        private GameObject           m_mixFood;
        /// <summary>
        /// Idle sprite asset for the hand blender, restored whenever mixing stops.
        /// </summary>
        private string               m_Blender1SpriteStr   = "galvivex/2Waffle_Pops/2-6/blender/normalblender.png";	//普通料理机精灵素材
        private string               m_Blender1BowlSpriteStr  = "galvivex/2Waffle_Pops/2-6/blender/normalblender_bowl.png";//普通料理机开始加工
        private string               m_ElecBlenderSpriteStr= "galvivex/3Peanutbuttercup_icecream_cut/3/blender/mixer.png";		//机械料理机精灵素材
        /// <summary>
        /// Path prefix of the frame sequence that AnimationHelp plays on the mixer head while the
        /// electric mixer is running.
        /// </summary>
        private string               m_ElecBlenderBowlSpriteStrList= "galvivex/3Peanutbuttercup_icecream_cut/3/blender/bowlmixer";//机械料理机精灵素材动画前缀
        /// <summary>
        /// Sets up the scene. It assumes bowl is assigned; the blenders and slider are each
        /// optional.
        /// </summary>
        void Start()
        {
            if(normalBlender)
            {
                // Both blenders share the same drag and hover-out handlers, which tell them apart
                // by GameObject name.
                normalBlender.GetComponent<MySpriteDrag>().OnBeginDragAction += OnBeginDragActionFood;
                normalBlender.GetComponent<MySpriteDrag>().OnEndDragAction   += OnEndDragActionFood;
                normalBlender.GetComponent<MySpriteDrag>().OnTweenBackAction += OnTweenBackActionFood;
                normalBlender.GetComponent<MixLogic>().OnHoverOutEvent       += OnBowlHoverOut;
                // The CreamBit child must exist; Find returning null would throw on .gameObject.
                m_normalparticle        = normalBlender.transform.Find("CreamBit").gameObject;
            }
            if(elecBlender)
            {
                elecBlender.GetComponent<MySpriteDrag>().OnBeginDragAction += OnBeginDragActionFood;
                elecBlender.GetComponent<MySpriteDrag>().OnEndDragAction   += OnEndDragActionFood;
                elecBlender.GetComponent<MySpriteDrag>().OnTweenBackAction += OnTweenBackActionFood;
                elecBlender.GetComponent<MixLogic>().OnHoverOutEvent       += OnBowlHoverOut;
                // The mixer child holds the sprite and frame animation that are swapped while
                // mixing.
                m_mixer                 = elecBlender.transform.Find("mixer").gameObject;
                m_elecparticle          = elecBlender.transform.Find("CreamBit").gameObject;
            }
            //判断Slider是否存在
            if (progressSlider != null && progressSlider.GetComponent<Slider>())
            {
                m_sliderStar1       = progressSlider.transform.Find("Star1").gameObject;
                m_sliderStar2       = progressSlider.transform.Find("Star2").gameObject;
                m_sliderStar3       = progressSlider.transform.Find("Star3").gameObject;
                m_sliderStar1.SetActive(false);
                m_sliderStar2.SetActive(false);
                m_sliderStar3.SetActive(false);
                // The stars stay hidden and the slider stays at zero until the 25%, 50% and 75%
                // stages reveal them.
                progressSlider.GetComponent<Slider>().normalizedValue = 0.0f;
            }
            //料理机触发区
            bowl.GetComponent<PourLogic>().OnHoverEvent     += OnBowlHover;
            // The next button moves on to step 4.
            _nextButtonClick                                += nextButtonClick;
            AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_tool_slide_in_and_out, 1.0f, 0f, true);
            AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_try_automatic_mixer_to_mix_your_food_even_quicker, 1.0f, 0.0f, true);
            // Runs after the move-in finishes and shows a drag hint from the hand blender to the
            // bowl.
            _moveinEndAction = () =>
            {
                GuideManager.Instance.ShowGuideMove(normalBlender.transform.position, bowl.transform.position, true, 0f);
            };
            // All four objects slide in with the same duration and offset, so each blender and its
            // shadow move together.
            Movein(normalBlender,0.8f,10f);
            Movein(m_normalshadow,0.8f,10f);
            Movein(elecBlender, 0.8f, 10f);
            Movein(m_elecshadow,0.8f, 10f);
            bowl.SetActive(true);
        }

        /// <summary>
        /// Progress is driven every frame, but it only advances while m_isOnBlenderMix is set.
        /// </summary>
        void Update()
        {
            BlenderProgress();
        }

        /// <summary>
        /// 结束拖拽事件接口
        /// </summary>
        protected override void OnEndDragActionFood(MySpriteDrag spriteDrag)
        {
            // The base handler runs first, then this step stops mixing for the blender that was
            // let go.
            base.OnEndDragActionFood(spriteDrag);
            // Letting go of a blender ends mixing the same way a hover-out does, restoring idle
            // art and stopping the mix sound.
            switch (spriteDrag.gameObject.name)
            {
                case "NormalBlender":
                    m_isOnBlenderMix    = false;
                    if (!string.IsNullOrEmpty(m_Blender1SpriteStr))
                    {
                        normalBlender.GetComponent<DynamicAsset>().url  = m_Blender1SpriteStr;
                    }
                    AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_liquid_mix);
                    break;
                case "ElecBlender":
                    m_isOnBlenderMix    = false;
                    // Stops the mixer's frame loop and resets its sprite; clearing m_isMixing lets
                    // the next hover restart the animation.
                    m_mixer.GetComponent<AnimationHelp>().StopAnimation();
                    m_mixer.GetComponent<DynamicAsset>().url  = m_ElecBlenderSpriteStr;
                    m_isMixing          = false;
                    AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_liquid_mix);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 开始拖拽事件接口
        /// </summary>
        protected override void OnBeginDragActionFood(MySpriteDrag spriteDrag)
        {
            // Picking up a blender fades its shadow.
            base.OnBeginDragActionFood(spriteDrag);
            switch (spriteDrag.gameObject.name)
            {
                case "NormalBlender":
                    // Shadows fade only while m_isShowShadow is true.
                    if(m_isShowShadow)
                    {
                        ShadowFade(m_normalshadow,true);
                    }
                    break;
                case "ElecBlender":
                    if (m_isShowShadow)
                    {
                        ShadowFade(m_elecshadow,true);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 结束拖拽返回事件接口
        /// </summary>
        protected override void OnTweenBackActionFood(MySpriteDrag spriteDrag)
        {
            // When a blender tweens back to its slot its shadow fades back; the hand blender's
            // branch does not check m_isShowShadow.
            base.OnTweenBackActionFood(spriteDrag);

            switch (spriteDrag.gameObject.name)
            {
                case "NormalBlender":
                    ShadowFade(m_normalshadow,false);
                    break;
                case "ElecBlender":
                    if (m_isShowShadow)
                    {
                        ShadowFade(m_elecshadow,false);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Per-frame update of progress, particles and the food animation while a blender is
        /// mixing.
        /// </summary>
        private void BlenderProgress()
        {
            // After completion the slider and food animation freeze.
            if(m_isBlenderFinish == true)
            {
                return;
            }
            if (m_isOnBlenderMix)
            {
                // Example: hand blender with total 8 s and timer 6 s gives 0.75; the electric
                // mixer at the same time gives 6/16 = 0.375.
                m_BlenderProcess        = m_BlenderTimer / m_BlenderTotalTime >= 1 ? 1 : m_BlenderTimer / m_BlenderTotalTime;
                //进度条
                if (progressSlider != null && progressSlider.GetComponent<Slider>())
                {
                    progressSlider.GetComponent<Slider>().normalizedValue   = m_BlenderProcess;
                }
                // Fires a particle burst each time 0.2 s of mixing has built up, then restarts the
                // count.
                if(m_mixPicTimer >= m_mixPicTotalTime)
                {
                    m_mixPicTimer       = 0;
                    m_particle.GetComponent<Particle2DSystem>().Play();
                }
                if(m_mixFood != null)
                {
                    // Spins the current food sprite; replacing m_mixFood at a stage moves the
                    // animation onto the new sprite.
                    m_mixFood.transform.Rotate(0,0,m_rotateSpeed * Time.deltaTime);
                    // Reverses each axis at its limit. At 0.5 units/s the 0.08-wide range takes
                    // about 0.16 s to cross.
                    if (m_mixFood.transform.localScale.x <= m_minScaleX)
                    {
                        m_scaleSpeedX       = 0.5f;
                    }
                    if (m_mixFood.transform.localScale.x >= m_maxScaleX)
                    {
                        m_scaleSpeedX       = -0.5f;
                    }
                    if (m_mixFood.transform.localScale.y <= m_minScaleY)
                    {
                        m_scaleSpeedY       = 0.5f;
                    }
                    if (m_mixFood.transform.localScale.y >= m_maxScaleY)
                    {
                        m_scaleSpeedY       = -0.5f;
                    }
                    // Z scale is never touched.
                    m_mixFood.transform.localScale += new Vector3(m_scaleSpeedX * Time.deltaTime,m_scaleSpeedY * Time.deltaTime,0);
                }
                // Both timers advance only on frames spent mixing, so time spent hovering off the
                // bowl does not count.
                m_mixPicTimer                   += Time.deltaTime;
                m_BlenderTimer                  += Time.deltaTime;
            }
        }
        //普通料理机退出
        private void NormalBlenderHoverOut()
        {
            // Hand blender left the bowl: restore its idle sprite and pause progress.
            if(!string.IsNullOrEmpty(m_Blender1SpriteStr))
            {
                normalBlender.GetComponent<DynamicAsset>().url  = m_Blender1SpriteStr;
            }
            // m_BlenderTimer is kept, so the next hover continues from the same progress.
            m_isOnBlenderMix                = false;
            AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_liquid_mix);
        }
        //机械料理机退出
        private void ElecBlenderHoverOut()
        {
            // Electric mixer left the bowl: stop the frame loop, restore the idle sprite and pause
            // progress.
            m_mixer.GetComponent<AnimationHelp>().StopAnimation();
            m_mixer.GetComponent<DynamicAsset>().url    = m_ElecBlenderSpriteStr;
            m_isMixing                                  = false;
            m_isOnBlenderMix                            = false;
            AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_liquid_mix);
        }
        /// <summary>
        /// 进入搅拌机的时间
        /// </summary>
        private void OnBowlHover(GameObject go)
        {
            // go is the object that overlaps the bowl, matched by name.
            switch (go.name)
            {
                case "NormalBlender":
                    NormalBlenderMix();
                    break;
                case "ElecBlender":
                    ElecBlenderMix();
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// 退出搅拌机的时间
        /// </summary>
        private void OnBowlHoverOut(GameObject go)
        {
            // Hover-out events come from each blender's own MixLogic, not from the bowl.
            switch (go.name)
            {
                case "NormalBlender":
                    NormalBlenderHoverOut();
                    break;
                case "ElecBlender":
                    ElecBlenderHoverOut();
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Handles a bowl hover by the hand blender. Mixing only counts while the blender keeps
        /// moving: a hover event whose trigger point is within 0.5 units of the last recorded point
        /// stops mixing for that frame.
        /// </summary>
        private void NormalBlenderMix()
        {
            // After completion further hovers do nothing.
            if (m_isBlenderFinish)
            {
                return;
            }
            //如果移动距离小于0.5则不进行处理
            if (Vector3.Distance(m_normalBlenderPos,normalBlender.transform.Find("trigger").position) < 0.5f)
            {
                // The blender is held still, so progress pauses until it moves at least 0.5 units.
                m_isOnBlenderMix    = false;
                return;
            }
            // Records the new position so the next hover event is measured against it.
            m_normalBlenderPos      = normalBlender.transform.Find("trigger").position;
            var mySeq               = DOTween.Sequence();
            //如果是第一次碰到
            if (!m_isBlenderTrigger )
            {
                // First contact only sets up the step; m_isOnBlenderMix stays false, so progress
                // starts on the next hover event that moves far enough.
                m_isBlenderTrigger      = true;
                // The hand blender finishes in 8 s of active mixing instead of the default 16.
                m_BlenderTotalTime      = 8f;
                //设置进度条
                if (progressSlider != null && progressSlider.GetComponent<Slider>())
                {
                    progressSlider.GetComponent<Slider>().value = 0.0f;
                    progressSlider.SetActive(true);
                }
                //移出料理机
                if (elecBlender)
                {
                    // Once one blender is chosen, the other slides out, so only one tool can mix
                    // in this step.
                    Moveout(elecBlender,0.8f,true,-10);
                    Moveout(m_elecshadow, 0.8f, true, -10);
                }
                // Spin speed and particle source for the hand blender.
                m_rotateSpeed   = -20f;
                m_particle      = m_normalparticle;
            }
            else
            {
                //料理机工作中
                if (!string.IsNullOrEmpty(m_Blender1BowlSpriteStr))
                {
                    // Shows the working sprite of the hand blender while it is mixing.
                    normalBlender.GetComponent<DynamicAsset>().url  = m_Blender1BowlSpriteStr;
                }
                // The mix sound is started on each hover event that counts and stopped on
                // hover-out, drag end and completion.
                AudioManager.Instance.PlayMusic(SoundConfig.Sound_liquid_mix);
                //开始科普阶段
                if(m_BlenderProcess >= 1)
                {
                    // Completion: adds the final food sprite, plays a ding, marks the step
                    // finished and starts StepEnd.
                    string fileStr                                          = "galvivex/3Peanutbuttercup_icecream_cut/3/mix5.png";
                    Vector2 vec2                                            = Vector2.zero + new Vector2(0.1f, 0.2f);
                    // Each stage pours with the same call and adds a new food sprite at the same
                    // offset and unit scale; the returned object becomes the one BlenderProgress
                    // animates.
                    bowl.GetComponent<Container>().PourFood(true, 0.5f);
                    m_mixFood                                               = bowl.GetComponent<Container>().AddFood(fileStr, null, true, false, 0.1f, vec2, new Vector3(1.0f, 1.0f, 1.0f));
                    AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_liquid_mix);
                    AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_ding);
                    // Setting the flag before StepEnd makes later hovers and frames return early
                    // while the blenders slide out.
                    m_isBlenderFinish       = true;
                    StepEnd();
                    return;
                }
                // Stages are checked from highest to lowest, and each lights its star and plays a
                // chime when a star exists. If progress jumps from 0.2 to 0.55 between hovers, the
                // 50% block runs and then the 25% block, so m_mixFood ends up as the 25% sprite.
                if(m_BlenderProcess >= 0.75f && !m_isBlenderStep3)
                {
                    if(m_sliderStar3    != null)
                    {
                        AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_magic_effect);
                        m_sliderStar3.SetActive(true);
                    }
                    string fileStr                                          = "galvivex/3Peanutbuttercup_icecream_cut/3/mix4.png";
                    Vector2 vec2                                            = Vector2.zero + new Vector2(0.1f, 0.2f);
                    bowl.GetComponent<Container>().PourFood(true, 0.5f);
                    m_mixFood                                               = bowl.GetComponent<Container>().AddFood(fileStr, null, true, false, 0.1f, vec2, new Vector3(1.0f, 1.0f, 1.0f));
                    m_isBlenderStep3        = true;
                }
                // The 50% stage also plays the voice line about stirring until smooth.
                if(m_BlenderProcess >= 0.5f && !m_isBlenderStep2)
                {
                    if (m_sliderStar2 != null)
                    {
                        AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_magic_effect);
                        m_sliderStar2.SetActive(true);
                    }
                    string fileStr                                          = "galvivex/3Peanutbuttercup_icecream_cut/3/mix3.png";
                    Vector2 vec2                                            = Vector2.zero + new Vector2(0.1f, 0.2f);
                    bowl.GetComponent<Container>().PourFood(true, 0.5f);
                    m_mixFood                                               = bowl.GetComponent<Container>().AddFood(fileStr, null, true, false, 0.1f, vec2, new Vector3(1.0f, 1.0f, 1.0f));
                    AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_keep_stirring_until_its_nice_and_smooth);
                    m_isBlenderStep2        = true;
                }
                if(m_BlenderProcess >= 0.25f && !m_isBlenderStep1)
                {
                    if (m_sliderStar1 != null)
                    {
                        AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_magic_effect);
                        m_sliderStar1.SetActive(true);
                    }
                    string fileStr                                          = "galvivex/3Peanutbuttercup_icecream_cut/3/mix2.png";
                    Vector2 vec2                                            = Vector2.zero + new Vector2(0.1f, 0.2f);
                    bowl.GetComponent<Container>().PourFood(true, 0.5f);
                    m_mixFood                                               = bowl.GetComponent<Container>().AddFood(fileStr, null, true, false, 0.1f, vec2, new Vector3(1.0f, 1.0f, 1.0f));
                    m_isBlenderStep1        = true;
                }
                // Always true on the first counted hover, since progress is at least 0; it adds
                // the first food sprite once.
                if((m_BlenderProcess >= 0f) && !m_isBlenderStep0)
                {
                    string fileStr                                          = "galvivex/3Peanutbuttercup_icecream_cut/3/mix1.png";
                    Vector2 vec2                                            = Vector2.zero + new Vector2(0.1f, 0.2f);
                    bowl.GetComponent<Container>().PourFood(true, 0.5f);
                    m_mixFood                                               = bowl.GetComponent<Container>().AddFood(fileStr, null, true, false, 0.1f, vec2, new Vector3(1.0f, 1.0f, 1.0f));
                    m_isBlenderStep0        = true;
                }
                // Hands control to BlenderProgress, which advances the timer until a hover-out or
                // drag end clears this flag.
                m_isOnBlenderMix            = true;
            }
        }
        /// <summary>
        /// Handles a bowl hover by the electric mixer. It follows the same stages as the hand
        /// blender but has no movement check, so holding it still over the bowl keeps mixing, and
        /// it keeps the 16 s total.
        /// </summary>
        private void ElecBlenderMix()
        {
            if (m_isBlenderFinish)
            {
                return;
            }
            // After completion further hovers do nothing.
            var mySeq = DOTween.Sequence();
            //如果是第一次碰到
            if (!m_isBlenderTrigger)
            {
                // First contact only sets up the step; progress begins on the next hover event.
                m_isBlenderTrigger = true;
                if (progressSlider != null && progressSlider.GetComponent<Slider>())
                {
                    progressSlider.GetComponent<Slider>().value = 0.0f;
                    progressSlider.SetActive(true);
                }

                if (normalBlender)
                {
                    Moveout(normalBlender, 0.8f, true, -10);
                    Moveout(m_normalshadow, 0.8f, true, -10);
                }
                // A faster spin and the mixer's own particle object.
                m_rotateSpeed   = -30f;
                m_particle      = m_elecparticle;
            }
            else
            {
                //料理机工作中
                if (!m_isMixing)
                {
                    // Starts the mixer's frame animation only once per mixing session.
                    m_isMixing      = true;
                    // Loads the frame sequence from the mixer prefix with arguments 1, 3 and true,
                    // then plays it.
                    m_mixer.GetComponent<AnimationHelp>().SetAnimationList(m_ElecBlenderBowlSpriteStrList, 1, 3, true);
                    m_mixer.GetComponent<AnimationHelp>().PlayAnimation();
                }
                // The mix sound is requested on every counted hover event.
                AudioManager.Instance.PlayMusic(SoundConfig.Sound_liquid_mix);
                //开始科普阶段
                if (m_BlenderProcess >= 1f)
                {
                    // Completion: adds the final food sprite, plays a ding, marks the step
                    // finished and starts StepEnd.
                    string fileStr                                  = "galvivex/3Peanutbuttercup_icecream_cut/3/mix5.png";
                    Vector2 vec2                                    = Vector2.zero + new Vector2(0.1f, 0.2f);
                    bowl.GetComponent<Container>().PourFood(true, 0.5f);
                    m_mixFood                                       = bowl.GetComponent<Container>().AddFood(fileStr, null, true, false, 0.1f, vec2, new Vector3(1.0f, 1.0f, 1.0f));
                    AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_liquid_mix);
                    AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_ding);
                    m_isBlenderFinish               = true;
                    StepEnd();
                    return;
                }
                // Same descending stage checks as the hand blender, each guarded by its own flag.
                if (m_BlenderProcess >= 0.75f && !m_isBlenderStep3)
                {
                    if (m_sliderStar3 != null)
                    {
                        AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_magic_effect);
                        m_sliderStar3.SetActive(true);
                    }
                    string fileStr                                  = "galvivex/3Peanutbuttercup_icecream_cut/3/mix4.png";
                    Vector2 vec2                                    = Vector2.zero + new Vector2(0.1f, 0.2f);
                    bowl.GetComponent<Container>().PourFood(true, 0.5f);
                    m_mixFood                                       = bowl.GetComponent<Container>().AddFood(fileStr, null, true, false, 0.1f, vec2, new Vector3(1.0f, 1.0f, 1.0f));
                    m_isBlenderStep3                                = true;
                }
                if (m_BlenderProcess >= 0.5f && !m_isBlenderStep2)
                {
                    if (m_sliderStar2 != null)
                    {
                        AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_magic_effect);
                        m_sliderStar2.SetActive(true);
                    }
                    string fileStr                                  = "galvivex/3Peanutbuttercup_icecream_cut/3/mix3.png";
                    Vector2 vec2                                    = Vector2.zero + new Vector2(0.1f, 0.2f);
                    bowl.GetComponent<Container>().PourFood(true, 0.5f);
                    m_mixFood                                       = bowl.GetComponent<Container>().AddFood(fileStr, null, true, false, 0.1f, vec2, new Vector3(1.0f, 1.0f, 1.0f));
                    AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_keep_stirring_until_its_nice_and_smooth);
                    m_isBlenderStep2                                = true;
                }
                if (m_BlenderProcess >= 0.25f && !m_isBlenderStep1)
                {
                    if (m_sliderStar1 != null)
                    {
                        AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_magic_effect);
                        m_sliderStar1.SetActive(true);
                    }
                    string fileStr                                  = "galvivex/3Peanutbuttercup_icecream_cut/3/mix2.png";
                    Vector2 vec2                                    = Vector2.zero + new Vector2(0.1f, 0.2f);
                    bowl.GetComponent<Container>().PourFood(true, 0.5f);
                    m_mixFood                                       = bowl.GetComponent<Container>().AddFood(fileStr, null, true, false, 0.1f, vec2, new Vector3(1.0f, 1.0f, 1.0f));
                    m_isBlenderStep1                                = true;
                }
                // First counted hover: adds the first food sprite.
                if ((m_BlenderProcess >= 0f) && !m_isBlenderStep0)
                {
                    string fileStr                                  = "galvivex/3Peanutbuttercup_icecream_cut/3/mix1.png";
                    Vector2 vec2                                    = Vector2.zero + new Vector2(0.1f, 0.2f);
                    bowl.GetComponent<Container>().PourFood(true, 0.5f);
                    m_mixFood                                       = bowl.GetComponent<Container>().AddFood(fileStr, null, true, false, 0.1f, vec2, new Vector3(1.0f, 1.0f, 1.0f));
                    m_isBlenderStep0                                = true;
                }
                // Enables per-frame progress in BlenderProgress.
                m_isOnBlenderMix                                    = true;
            }
        }

        /// <summary>
        /// Ends the step by hiding the slider and sliding each blender still present off to x = 10.
        /// </summary>
        protected override void StepEnd()
        {
            // The slider is hidden only if it exists.
            if (progressSlider)
                progressSlider.SetActive(false);
            // The Unity null check is false for a blender that has already been destroyed.
            if (normalBlender != null)
            {
                if (!string.IsNullOrEmpty(m_Blender1SpriteStr))
                {
                    normalBlender.GetComponent<DynamicAsset>().url  = m_Blender1SpriteStr;
                }
                // Turning off drag first stops the player from grabbing the blender during its
                // exit tween.
                normalBlender.GetComponent<MySpriteDrag>().enabled  = false;
                GameObject.Destroy(m_normalshadow);
                // The shadow is destroyed at once, but the blender is destroyed only when its 0.8
                // s exit tween completes.
                normalBlender.transform.DOMoveX(10f, 0.8f).SetEase(Ease.InOutBack).OnComplete(()=> 
                {
                    GameObject.Destroy(normalBlender);
                    // The base step's StepEnd runs only after the tween ends and the blender is
                    // destroyed.
                    base.StepEnd();
                });
            }
            if (elecBlender != null)
            {
                // Stops and resets the mixer animation before the exit tween so it does not keep
                // looping while it leaves.
                m_mixer.GetComponent<AnimationHelp>().StopAnimation();
                m_mixer.GetComponent<DynamicAsset>().url    = m_ElecBlenderSpriteStr;
                m_isMixing                                  = false;
                elecBlender.GetComponent<MySpriteDrag>().enabled    = false;
                GameObject.Destroy(m_elecshadow);
                // Same exit as the hand blender: the tween completes, then the blender is
                // destroyed and the base StepEnd runs.
                elecBlender.transform.DOMoveX(10f, 0.8f).SetEase(Ease.InOutBack).OnComplete(() =>
                {
                    GameObject.Destroy(elecBlender);
                    base.StepEnd();
                });
            }
        }

        /// <summary>
        /// 进入步骤4
        /// </summary>
        void nextButtonClick()
        {
            // Moves to step 4.
            goStep(4);
        }
    }
}
