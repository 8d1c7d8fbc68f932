/*
 * Runs a chocolate-melting step. The player picks a chocolate from a scroll list, sends cracked
 * pieces into the pot through CrackBlackChocolate, switches the fire on, then stirs the pot with
 * the spoon until a progress bar fills. Selection, cracking and switch clicks come in through
 * public methods, while the spoon's MySpriteDrag and MixLogic events and the pot's MixLogic hover
 * toggle m_isOnBlenderMix. Update advances the stir timer only while m_isOnBlenderMix and
 * m_isOnBake are both true. Each spoon hover over the pot changes the pot image at quarter marks
 * and ends the step at full progress. The next button hands the chosen chocolate index to Step13.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Module2_WafflesScene
{
    public class Step12 : StepBase
    {
        public GameObject banner;
        public GameObject chocolateScroll;
        public GameObject chocolate;
        public GameObject pot;
        public GameObject fire;
        public GameObject spoon;

        public GameObject switchOn;
        public GameObject switchOff;

        /// <summary>
        /// Slider whose children Star1, Star2 and Star3 are looked up in Start and lit at 0.25, 0.5
        /// and 0.75 stirring progress.
        /// </summary>
        public GameObject progressSlider;

        /// <summary>
        /// Last list entry that shows a tick mark. A repeat click on the same entry is skipped, and
        /// its tick is hidden when another entry is picked.
        /// </summary>
        private GameObject m_prevChocolate;
        /// <summary>
        /// True while the swap tween in SelectChocolate runs. It blocks a new selection until the
        /// tween's final callback clears it.
        /// </summary>
        private bool m_isSelectChocolate;
        private bool m_isNextReady;
        /// <summary>
        /// Locks CrackBlackChocolate while a piece flies to the pot. It stays true after the fourth
        /// piece, so no further cracks happen.
        /// </summary>
        private bool m_isCholocateCrack;
        /// <summary>
        /// Mirrors the fire switch: TurnOn sets it and TurnOff clears it. Stirring only counts
        /// while it is true.
        /// </summary>
        private bool m_isOnBake;
        /// <summary>
        /// Set once stirring reaches full progress. After that, progress, stirring and both switch
        /// handlers return at once.
        /// </summary>
        private bool m_isBlenderFinish;
        /// <summary>
        /// True while the spoon is over the pot during stirring. Hover-out or drag end clears it.
        /// </summary>
        private bool m_isOnBlenderMix;
        /// <summary>
        /// False until the first spoon hover over a lit pot. That hover only shows the progress
        /// bar, and later hovers do the stirring.
        /// </summary>
        private bool m_isBlenderTrigger;
        /// <summary>
        /// One-shot flags for the pot images at progress 0, 0.25, 0.5 and 0.75, so that each image
        /// is added only once.
        /// </summary>
        private bool m_isBlenderStep0;
        private bool m_isBlenderStep1;
        private bool m_isBlenderStep2;
        private bool m_isBlenderStep3;
        /// <summary>
        /// Set after the fourth chocolate piece lands. Until then TurnOn and TurnOff do nothing.
        /// </summary>
        private bool m_isBakeReady;
        /// <summary>
        /// Current switch position, so TurnOn and TurnOff ignore a repeat click on the state
        /// already set.
        /// </summary>
        private bool m_isSwitch;
        /// <summary>
        /// Makes the spoon slide in and the drag guide get set up only on the first TurnOn.
        /// </summary>
        private bool m_isShowGuideMove;
        /// <summary>
        /// Counts accepted selections. Every second one plays the praise voice and resets the
        /// count.
        /// </summary>
        int ClickCount = 0;
        /// <summary>
        /// Chocolate index parsed from the list entry's name, -1 until a choice is made. Every
        /// chocolate asset path uses it, and it is passed to Step13.
        /// </summary>
        int m_SelectChocolate = -1;
        /// <summary>
        /// Starts at -1, so the first crack makes it 0. Cracking ends when it reaches 3, which is
        /// after four pieces.
        /// </summary>
        int ChocolateCount = -1;
        /// <summary>
        /// Stirring progress from 0 to 1, computed as m_BlenderTimer / m_BlenderTotalTime and
        /// clamped at 1.
        /// </summary>
        float m_BlenderProcess = 0;
        float m_BlenderTimer = 0;
        /// <summary>
        /// With 16 s in total, the 0.25 mark comes after 4 s of counted stirring and full progress
        /// after 16 s.
        /// </summary>
        float m_BlenderTotalTime = 16;//搅拌的时间
        /// <summary>
        /// Every 0.2 s of stirring, the mixed food sprite is mirrored on x.
        /// </summary>
        float m_mixPicTimer = 0;
        float m_mixPicTotalTime = 0.2f;
        /// <summary>
        /// Bounds and speeds for the pulsing of the mixed food's scale. Once a bound is crossed,
        /// the speeds are replaced by plus or minus 0.5 per second.
        /// </summary>
        float m_minScaleX = 1.1f;
        float m_minScaleY = 1.1f;
        float m_maxScaleX = 1.2f;
        float m_maxScaleY = 1.2f;
        float m_scaleSpeedX = -0.1f;
        float m_scaleSpeedY = 0.1f;

        Vector3 m_normalBlenderPos = Vector3.zero;
        /// <summary>
        /// Spoon sprite for the resting state. Hover-out, drag end and StepEnd restore it.
        /// </summary>
        string m_Blender1SpriteStr = "galvivex/2Waffle_Pops/12-14/spoon1.png";

        /// <summary>
        /// Spoon sprite shown while stirring in the pot.
        /// </summary>
        string m_Blender1BowlSpriteStr = "galvivex/2Waffle_Pops/12-14/spoon0.png";


        GameObject m_sliderStar1;
        GameObject m_sliderStar2;
        GameObject m_sliderStar3;
        /// <summary>
        /// Latest image added to the pot by a stir stage. This is the object that pulses and flips
        /// while stirring.
        /// </summary>
        GameObject m_mixFood;

        /// <summary>
        /// The chocolate's scene position, captured in Start before it is hidden. SelectChocolate
        /// slides it back here.
        /// </summary>
        Vector3 m_chocolatePos = Vector3.zero;

        // Use this for initialization
        void Start()
        {
            //banner
            if (banner)
            {
                banner.SetActive(true);
            }
            // When the slider has a Slider component, its Star children must exist, because
            // Find(...).gameObject throws on a missing child. The stars start hidden and the bar
            // starts empty.
            if (progressSlider != null)
            {
                if (progressSlider.GetComponent<Slider>())
                {
                    m_sliderStar1 = progressSlider.transform.Find("Star1").gameObject;
                    m_sliderStar2 = progressSlider.transform.Find("Star2").gameObject;
                    m_sliderStar3 = progressSlider.transform.Find("Star3").gameObject;
                    m_sliderStar1.SetActive(false);
                    m_sliderStar2.SetActive(false);
                    m_sliderStar3.SetActive(false);
                    progressSlider.GetComponent<Slider>().normalizedValue = 0;
                }
            }
            if (chocolateScroll)
            {
                // Each entry's name is used as the icon file suffix and, in SelectChocolate, as
                // the parsed chocolate index, so entries must be named with integers.
                var childCount = chocolateScroll.transform.Find("ViewPoint").Find("Content").childCount;
                for (int i = 0; i < childCount; i++)
                {
                    chocolateScroll.transform.Find("ViewPoint").Find("Content").GetChild(i).Find("item").GetComponent<DynamicAsset>().url = AppConfigs.Product_Name + "/2Waffle_Pops/12-14/icon_chocolate" + chocolateScroll.transform.Find("ViewPoint").Find("Content").GetChild(i).name + ".png";
                    chocolateScroll.transform.Find("ViewPoint").Find("Content").GetChild(i).Find("right").GetComponent<DynamicAsset>().url = AppConfigs.Product_Name + "/dec/right.png";
                    //选择巧克力
                    GameObject entry = chocolateScroll.transform.Find("ViewPoint").Find("Content").GetChild(i).gameObject;
                    chocolateScroll.transform.Find("ViewPoint").Find("Content").GetChild(i).Find("item").GetComponent<SpriteTouch>().onClick.AddListener(() =>
                    {
                        SelectChocolate(entry);
                    });

                }
                //移入移出音效
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_selection_bar_move_in, 1f, 0, true);
                //Vo：Now。Let’s melt 500g chocolate.
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_now_lets_melt_500g_chocolate, 1f, 0, true);

                chocolateScroll.GetComponent<ScrollRectExtends>().Init();
            }
            //chocolate
            if (chocolate)
            {
                // The position is read before the object is hidden, so the slide-back target is
                // the layout position set in the scene.
                m_chocolatePos = chocolate.transform.position;
                chocolate.SetActive(false);
            }
            //spoon
            if (spoon)
            {
                // The spoon's drag end is handled by the override below to stop stirring.
                // Hover-out is reported by the spoon's MixLogic, and hover-in by the pot's
                // MixLogic.
                spoon.GetComponent<MySpriteDrag>().OnBeginDragAction += OnBeginDragActionFood;
                spoon.GetComponent<MySpriteDrag>().OnEndDragAction += OnEndDragActionFood;
                spoon.GetComponent<MySpriteDrag>().OnTweenBackAction += OnTweenBackActionFood;
                spoon.GetComponent<MixLogic>().OnHoverOutEvent += OnBowlHoverOut;
            }
            //Pot
            if (pot)
            {
                pot.GetComponent<MixLogic>().OnHoverEvent += OnBowlHover;
            }
            //fire
            if (fire)
            {
                // The fire fades in and out in an endless yoyo loop. It stays hidden until TurnOn
                // shows it.
                fire.GetComponent<SpriteRenderer>().DOFade(1f, 2f).SetLoops(-1, LoopType.Yoyo);
                fire.SetActive(false);
            }
            //next
            _nextButtonClick += nextButtonClick;
        }

        // Update is called once per frame
        void Update()
        {
            //Blender 进度时间
            BlenderProgress();
        }

        /// <summary>
        /// Ending a drag of the spoon stops counting progress, restores the resting sprite and
        /// stops the looping mix sound. Other dragged objects get only the base handling.
        /// </summary>
        protected override void OnEndDragActionFood(MySpriteDrag spriteDrag)
        {
            base.OnEndDragActionFood(spriteDrag);
            switch (spriteDrag.gameObject.name)
            {
                case "Spoon":

                    m_isOnBlenderMix = false;
                    if (!string.IsNullOrEmpty(m_Blender1SpriteStr))
                    {
                        spoon.GetComponent<DynamicAsset>().url = m_Blender1SpriteStr;
                    }
                    //尝试停止音效的播放
                    //Sound Effect: Liquid mix
                    AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_liquid_mix);
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Same reset as a spoon drag end, run when the spoon's MixLogic reports leaving the pot.
        /// </summary>
        private void NormalBlenderHoverOut()
        {
            if (!string.IsNullOrEmpty(m_Blender1SpriteStr))
            {
                spoon.GetComponent<DynamicAsset>().url = m_Blender1SpriteStr;
            }
            m_isOnBlenderMix = false;
            //尝试停止音效的播放
            //Sound Effect: Liquid mix
            AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_liquid_mix);

        }

        /// <summary>
        /// Pot hover callback: only an object named Spoon starts stirring.
        /// </summary>
        private void OnBowlHover(GameObject go)
        {
            switch (go.name)
            {
                case "Spoon":
                    NormalBlenderMix();
                    break;
                default:
                    break;
            }
        }
        private void OnBowlHoverOut(GameObject go)
        {
            switch (go.name)
            {
                case "Spoon":
                    NormalBlenderHoverOut();
                    break;
                default:
                    break;
            }
        }
        //选择巧克力
        public void SelectChocolate(GameObject go)
        {
            // Clicking the entry that is already chosen does nothing.
            if (m_prevChocolate != null && m_prevChocolate.name == go.name)
            {
                return;
            }
            Debug.Log("======OnClickCallback");
            // If a RewardManager is on the list and Requeset returns true, selection stops here
            // and nothing changes.
            RewardManager rm = chocolateScroll.GetComponent<RewardManager>();
            if (rm != null)
            {
                bool res = rm.Requeset(go, 0);
                Debug.Log("======request===" + res);
                if (res)
                {
                    return;
                }

            }

            // A click during the swap animation is ignored.
            if (m_isSelectChocolate)
            {
                return;
            }
            m_isSelectChocolate = true;
            // int.Parse throws FormatException if the entry name is not an integer.
            m_SelectChocolate = int.Parse(go.name);
            //点击的音效
            AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_click_button, 1f, 0, true);
            // Praise alternates. First click: ClickCount goes 0 to 1. Second click: the voice
            // plays and the count resets to 0. Third click: 0 to 1 again.
            if (ClickCount >= 1)
            {
                ClickCount = 0;
                //Vo：Great,[star name]
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Great4_3(), 1f, 0, true);
            }
            else
            {
                ClickCount++;
            }
            // Moves the tick mark from the previous entry to this one.
            if (m_prevChocolate != null)
            {
                m_prevChocolate.transform.Find("right").gameObject.SetActive(false);
            }
            go.transform.Find("right").gameObject.SetActive(true);
            m_prevChocolate = go;

            // Both sprite paths are built now from the new index, and the swap callback uses these
            // captured strings.
            string path = "galvivex/2Waffle_Pops/12-14/mix/chocolate/" + m_SelectChocolate + ".png";
            string pathcrack = "galvivex/2Waffle_Pops/12-14/mix/chocolate/" + m_SelectChocolate + "_crack.png";
            // Touch on the chocolate stays off for the whole swap, so it cannot be cracked
            // mid-animation. The last callback turns it back on.
            chocolate.GetComponent<SpriteTouch>().enabled = false;
            var seq = DOTween.Sequence();
            // Slides the chocolate out to x = 10 over 0.6 s and swaps its sprite and the four
            // crack sprites while it is off screen. It then slides back to m_chocolatePos over 0.6
            // s. On the first selection the chocolate is still hidden from Start and becomes
            // visible only in that off-screen callback.
            seq.Append(chocolate.transform.DOMoveX(10f, 0.6f).SetEase(Ease.InBack));
            seq.AppendCallback(() =>
            {
                chocolate.SetActive(true);
                chocolate.GetComponent<DynamicAsset>().url = path;
                chocolate.transform.Find("crack").Find("1").GetComponent<DynamicAsset>().url = pathcrack;
                chocolate.transform.Find("crack").Find("2").GetComponent<DynamicAsset>().url = pathcrack;
                chocolate.transform.Find("crack").Find("3").GetComponent<DynamicAsset>().url = pathcrack;
                chocolate.transform.Find("crack").Find("4").GetComponent<DynamicAsset>().url = pathcrack;
                //move in
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_tool_slide_in_and_out, 1f, 0, true);
            });
            seq.Append(chocolate.transform.DOMove(m_chocolatePos, 0.6f).SetEase(Ease.OutBack));
            seq.AppendCallback(() =>
            {
                chocolate.GetComponent<SpriteTouch>().enabled = true;
                m_isSelectChocolate = false;
            });
        }

        /// <summary>
        /// Each call sends one crack sprite from the chocolate's trigger point to the pot and adds
        /// a piece image there. The fourth call destroys the object passed in and arms the fire
        /// switch.
        /// </summary>
        public void CrackBlackChocolate(GameObject go)
        {
            if (m_isCholocateCrack)
            {
                return;
            }
            m_isCholocateCrack = true;

            if (chocolateScroll)
            {
                // The chocolate list is dismissed with DisappearFunc(true) on every crack.
                chocolateScroll.GetComponent<ScrollRectExtends>().DisappearFunc(true);
            }

            // First call: -1 becomes 0. Counts 0 to 3 give four cracks in total.
            ChocolateCount++;
            //crack
            chocolate.transform.Find("crack").position = chocolate.transform.Find("trigger").position;
            var Seq = DOTween.Sequence();
            // path replaces the chocolate's own sprite with the image for this crack count, and
            // path1 is the image added into the pot.
            string path = "galvivex/2Waffle_Pops/12-14/mix/chocolate/" + m_SelectChocolate + "_" + ChocolateCount + ".png";
            string path1 = "galvivex/2Waffle_Pops/12-14/mix/chocolate" + m_SelectChocolate + "_" + ChocolateCount + ".png";
            Vector2 posOffset = new Vector2();
            // Placement in the pot: piece 1 is shifted 0.4 right, piece 3 is shifted 0.2 down, and
            // pieces 0 and 2 get no offset.
            if (ChocolateCount == 1)
            {
                posOffset = new Vector2(0.4f, 0);
            }
            if (ChocolateCount == 3)
            {
                posOffset = new Vector2(0, -0.2f);
            }
            Seq.AppendCallback(() =>
            {
                //点击的音效
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_click_button, 1f, 0, true);

                chocolate.GetComponent<DynamicAsset>().url = path;
                chocolate.transform.Find("crack").gameObject.SetActive(true);

            });
            // The crack flies to the pot over 2 s with InOutQuart easing.
            Seq.Append(chocolate.transform.Find("crack").DOMove(pot.transform.position, 2).SetEase(Ease.InOutQuart));
            Seq.AppendCallback(() =>
            {
                chocolate.transform.Find("crack").gameObject.SetActive(false);

                pot.GetComponent<Container>().AddFood(path1, null, true, false, 0.5f, posOffset);
                // ChocolateCount is read when the callback runs. The lock keeps it unchanged from
                // this call's increment until then.
                if (ChocolateCount >= 3)
                {
                    //Vo：Great。
                    AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_great);
                    go.SetActive(false);
                    GameObject.Destroy(go);
                    Startblender();
                }
                else
                {
                    // Releases the lock so the next crack can start.
                    m_isCholocateCrack = false;
                }
            });
        }



        /// <summary>
        /// Arms the fire switch and shows a tap guide on the off switch.
        /// </summary>
        private void Startblender()
        {
            m_isBakeReady = true;
            GuideManager.Instance.ShowGuideTouch(switchOff.transform.position, true, 0, true);
        }
        //打开烤箱开关
        public void TurnOn()
        {
            // Ignored before all four pieces are in, after stirring is finished, or when the
            // switch is already on.
            if (!m_isBakeReady)
            {
                return;
            }
            if (m_isBlenderFinish)
            {
                return;
            }
            if (m_isSwitch)
            {
                return;
            }
            GuideManager.Instance.RemoveGuideTouch(-1);
            //粉碎机转动音效
            AudioManager.Instance.PlayMusic(SoundConfig.Sound_freezer_running, 1f, true, false, true);
            m_isSwitch = true;
            switchOn.SetActive(true);
            switchOff.SetActive(false);
            if (fire)
            {
                fire.SetActive(true);
            }
            // Lets BlenderProgress count stirring time.
            m_isOnBake = true;
            //指引
            if (!m_isShowGuideMove)
            {
                m_isShowGuideMove = true;
                // On the first switch-on only, the spoon-to-pot drag guide is stored in
                // _moveinEndAction, and then the spoon slides in from an x offset of 10 over 0.8
                // s.
                _moveinEndAction = () =>
                {
                    GuideManager.Instance.ShowGuideMove(spoon.transform.position, pot.transform.position, true, 0);
                };
                Movein(spoon, .8f, 10f, Vector3.zero);
            }
        }
        //关闭烤箱开关
        public void TurnOff()
        {
            // Ignored before arming, after finishing, or when already off. NormalBlenderMix calls
            // this at completion before it sets m_isBlenderFinish, because this guard would
            // otherwise skip the switch-off.
            if (!m_isBakeReady)
            {
                return;
            }
            if (m_isBlenderFinish)
            {
                return;
            }
            if (!m_isSwitch)
            {
                return;
            }
            GuideManager.Instance.RemoveGuideTouch(-1);
            //停止循环播放的音效
            //Sound Effect: Freezer running
            AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_freezer_running);
            m_isSwitch = false;
            switchOff.SetActive(true);
            switchOn.SetActive(false);
            if (fire)
            {
                fire.SetActive(false);
            }
            // Turning the fire off pauses progress. m_BlenderTimer keeps its value, so stirring
            // resumes from the same point.
            m_isOnBake = false;
        }

        /// <summary>
        /// Runs every frame from Update, but advances only while the spoon is stirring and the fire
        /// is on.
        /// </summary>
        private void BlenderProgress()
        {
            if (m_isBlenderFinish)
            {
                return;
            }
            if (m_isOnBlenderMix && m_isOnBake)
            {
                // Example: after 10 s of counted stirring, progress is 10 / 16 = 0.625. Past 16 s
                // it stays at 1 while the timer keeps growing.
                m_BlenderProcess = (m_BlenderTimer / m_BlenderTotalTime) >= 1 ? 1 : (m_BlenderTimer / m_BlenderTotalTime);

                if (progressSlider != null)
                {
                    if (progressSlider.GetComponent<Slider>())
                    {
                        progressSlider.GetComponent<Slider>().normalizedValue = m_BlenderProcess;
                    }
                }
                // Every 0.2 s the food sprite's x scale is negated, mirroring it back and forth.
                if (m_mixPicTimer >= m_mixPicTotalTime)
                {
                    m_mixPicTimer = 0;
                    if (m_mixFood != null)
                    {
                        m_mixFood.transform.localScale = new Vector3(-m_mixFood.transform.localScale.x, m_mixFood.transform.localScale.y, m_mixFood.transform.localScale.z);
                    }
                }

                // The y scale bounces between 1.1 and 1.2 at 0.5 per second, about 0.2 s per half
                // cycle.
                if (m_mixFood != null)
                {
                    if (m_mixFood.transform.localScale.x <= m_minScaleX)
                    {
                        m_scaleSpeedX = 0.5f;
                    }
                    if (m_mixFood.transform.localScale.x >= m_maxScaleX)
                    {
                        m_scaleSpeedX = -0.5f;
                    }
                    if (m_mixFood.transform.localScale.y <= m_minScaleY)
                    {
                        m_scaleSpeedY = 0.5f;
                    }
                    if (m_mixFood.transform.localScale.y >= m_maxScaleY)
                    {
                        m_scaleSpeedY = -0.5f;
                    }

                    m_mixFood.transform.localScale += new Vector3(m_scaleSpeedX * Time.deltaTime, m_scaleSpeedY * Time.deltaTime, 0);
                }

                // The timers advance after this frame's update, so the first counted frame shows
                // progress 0.
                m_mixPicTimer += Time.deltaTime;
                m_BlenderTimer += Time.deltaTime;
            }
        }
        //普通搅拌
        private void NormalBlenderMix()
        {
            // Called on each spoon hover over the pot, and works only with the fire on and
            // stirring not yet finished.
            if (m_isBlenderFinish)
            {
                return;
            }
            if (!m_isOnBake)
            {
                return;
            }

            m_normalBlenderPos = spoon.transform.Find("trigger").position;
            var seq = DOTween.Sequence();

            // The first qualifying hover only resets and shows the progress bar. m_isOnBlenderMix
            // stays false, so progress starts with the next hover.
            if (!m_isBlenderTrigger)
            {
                // 第一次放入食物
                m_isBlenderTrigger = true;
                //开始显示进度条
                if (progressSlider != null)
                {
                    if (progressSlider.GetComponent<Slider>())
                    {
                        progressSlider.GetComponent<Slider>().value = 0;
                        progressSlider.SetActive(true);
                    }
                }
            }
            else
            {
                // 触发食物放入后
                if (!string.IsNullOrEmpty(m_Blender1BowlSpriteStr))
                {
                    spoon.GetComponent<DynamicAsset>().url = m_Blender1BowlSpriteStr;
                }
                //尝试播放循环的音效
                //Sound Effect: Liquid mix
                AudioManager.Instance.PlayMusic(SoundConfig.Sound_liquid_mix, 1f, true, false, true);
                // Completion and stage images are checked only here, on a hover. Progress that
                // passes a threshold while the spoon stays in the pot takes effect at the next
                // hover.
                if (m_BlenderProcess >= 1)
                {
                    AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_liquid_mix);
                    AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_ding, 1f, 0, true);
                    //这里当进度完成关掉按钮
                    TurnOff();

                    // Set after TurnOff, whose guard would otherwise return early. m_mixFood is
                    // not null here, because stage 0 added an image on an earlier stirring hover.
                    m_isBlenderFinish = true;
                    m_mixFood.transform.localScale = Vector3.one * 1.2f;
                    StepEnd();
                    return;
                }
                // Stages are tested from highest to lowest and independently, so one hover can run
                // several pending stages. Each stage clears the pot with PourFood and adds the
                // next mixed image at scale 1.2.
                if (m_BlenderProcess >= 0.75f && !m_isBlenderStep3)
                {

                    if (m_sliderStar3 != null)
                    {
                        //Sound Effect: Magic_effect
                        AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_magic_effect, 1f, 0f, true);
                        m_sliderStar3.SetActive(true);
                    }
                    string foodUrl = "galvivex/2Waffle_Pops/12-14/mix/chocolate" + m_SelectChocolate + "_7.png";
                    Vector2 posOffset = new Vector2() + new Vector2(0, 0);
                    pot.GetComponent<Container>().PourFood(true, 0.5f);
                    m_mixFood = pot.GetComponent<Container>().AddFood(foodUrl, null, true, false, 0.1f, posOffset, new Vector3(1.2f, 1.2f, 1f));

                    m_isBlenderStep3 = true;
                }
                if (m_BlenderProcess >= 0.5f && !m_isBlenderStep2)
                {
                    if (m_sliderStar2 != null)
                    {
                        //Sound Effect: Magic_effect
                        AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_magic_effect, 1f, 0f, true);
                        m_sliderStar2.SetActive(true);
                    }

                    string foodUrl = "galvivex/2Waffle_Pops/12-14/mix/chocolate" + m_SelectChocolate + "_6.png";
                    Vector2 posOffset = new Vector2() + new Vector2(0, 0);
                    pot.GetComponent<Container>().PourFood(true, 0.5f);
                    m_mixFood = pot.GetComponent<Container>().AddFood(foodUrl, null, true, false, 0.1f, posOffset, new Vector3(1.2f, 1.2f, 1f));
                    //Vo:Keep stirring until it’s nice and smooth.
                    AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_keep_stirring_until_its_nice_and_smooth, 1f, 0f, true);
                    m_isBlenderStep2 = true;
                }
                if (m_BlenderProcess >= 0.25f && !m_isBlenderStep1)
                {
                    if (m_sliderStar1 != null)
                    {
                        //Sound Effect: Magic_effect
                        AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_magic_effect, 1f, 0f, true);
                        m_sliderStar1.SetActive(true);
                    }
                    string foodUrl = "galvivex/2Waffle_Pops/12-14/mix/chocolate" + m_SelectChocolate + "_5.png";
                    Vector2 posOffset = new Vector2() + new Vector2(0, 0);
                    pot.GetComponent<Container>().PourFood(true, 0.5f);
                    m_mixFood = pot.GetComponent<Container>().AddFood(foodUrl, null, true, false, 0.1f, posOffset, new Vector3(1.2f, 1.2f, 1f));
                    m_isBlenderStep1 = true;
                }
                // Stage 0 runs on the first stirring hover, since progress is never negative, and
                // gives m_mixFood its first image.
                if (m_BlenderProcess >= 0 && !m_isBlenderStep0)
                {
                    string foodUrl = "galvivex/2Waffle_Pops/12-14/mix/chocolate" + m_SelectChocolate + "_4.png";
                    Vector2 posOffset = new Vector2() + new Vector2(0, 0);
                    pot.GetComponent<Container>().PourFood(true, 0.5f);
                    m_mixFood = pot.GetComponent<Container>().AddFood(foodUrl, null, true, false, 0.1f, posOffset, new Vector3(1.2f, 1.2f, 1f));
                    m_isBlenderStep0 = true;
                }
                // Marks the spoon as stirring so that BlenderProgress counts time.
                m_isOnBlenderMix = true;
            }
        }

        /// <summary>
        /// Hides the bar, resets the spoon sprite, disables dragging, and slides the spoon out to x
        /// = 10 over 0.8 s before destroying it. base.StepEnd runs from that tween's completion, so
        /// it runs only when spoon is not null.
        /// </summary>
        protected override void StepEnd()
        {
            if (progressSlider)
            {
                progressSlider.SetActive(false);
            }
            if (spoon != null)
            {
                if (!string.IsNullOrEmpty(m_Blender1SpriteStr))
                {
                    spoon.GetComponent<DynamicAsset>().url = m_Blender1SpriteStr;
                }
                spoon.GetComponent<MySpriteDrag>().enabled = false;
                spoon.transform.DOMoveX(10f, 0.8f).SetEase(Ease.InOutBack).OnComplete(() =>
                {
                    GameObject.Destroy(spoon);
                    base.StepEnd();
                });
            }
        }

        //下一步
        void nextButtonClick()
        {
            // Step13 reads chocolateType in its Start to build its mixture, waffle and splash
            // paths, so the value is set on the sibling named Step13 before goStep(13). A missing
            // sibling makes Find return null.
            Transform step13 = this.transform.parent.Find("Step13");
            step13.GetComponent<Step13>().chocolateType = m_SelectChocolate;
            goStep(13);
        }
    }
}
