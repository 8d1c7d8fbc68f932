/*
 * Runs one blending step. OnEnable resets the step and shows the chosen machine's cup, setting its
 * fruit and ice pictures from the fruit and ice types. It also shows a touch guide. Machine 1
 * blends from a single tap; machine 2 blends only while it is held and the pointer keeps moving.
 * While blending, BakeProgress runs each frame to advance a 10-second timer, fill the slider,
 * light three stars, flip and jiggle the cup contents and turn the handle toward the pointer. At
 * full progress it shows the finished picture, marks the menu entry and ends the step. The next
 * button then sets a flag on the sibling Step2 and goes to step 2.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;

namespace Module4_FrappuccinoScene
{
    public class Step9 : StepBase
    {
        /// <summary>
        /// A value of 1 or 2 picks machine1 or machine2 in ResetItem; any other value shows neither
        /// machine and leaves m_cup as it was.
        /// </summary>
        public int selectMachine;
        /// <summary>
        /// Appended to the ice picture path, so 2 selects a picture named ice2.png.
        /// </summary>
        public int iceType;
        /// <summary>
        /// Values 2 and 3 swap the fruit and food pictures and choose a menu entry to finish; 1
        /// keeps the pictures already set on the objects. The finished slushy picture name also
        /// ends in this number.
        /// </summary>
        public int fruitType = 1;
        public GameObject progressSlider;
        public GameObject machine1;
        public GameObject machine2;
        public GameObject handle;

        /// <summary>
        /// Lets OnTouchMachine1 act only once per visit; ResetItem clears it.
        /// </summary>
        bool m_isTouchMachine1;

        GameObject m_sliderStar1;
        GameObject m_sliderStar2;
        GameObject m_sliderStar3;


        GameObject m_cup;
        GameObject m_food;
        GameObject m_prevfood;

        GameObject m_mask;

        /// <summary>
        /// Once set, BakeProgress returns immediately and the machine 2 handlers ignore input.
        /// </summary>
        bool m_isBakeFinish;
        /// <summary>
        /// Machine 1 blending: it stays on from the tap until full progress.
        /// </summary>
        bool m_isOnBake1;
        /// <summary>
        /// Machine 2 blending: it is on only between OnTouchMachine2 and OnLeaveMachine2.
        /// </summary>
        bool m_isOnBake2;
        /// <summary>
        /// Each flag makes its stage fire once. Stage 0 hides the fruit and ice behind the mask;
        /// stages 1 to 3 light the stars at 25 %, 50 % and 75 %.
        /// </summary>
        bool m_isBakeStep0;
        bool m_isBakeStep1;
        bool m_isBakeStep2;
        bool m_isBakeStep3;
        /// <summary>
        /// Seconds of blending needed for full progress, so the stars light at 2.5 s, 5 s and 7.5
        /// s.
        /// </summary>
        float m_BakeTotalTime = 10;
        float m_BakeProcess;
        float m_BakeTimer;
        /// <summary>
        /// Seconds between mirror flips of the food picture while blending.
        /// </summary>
        float m_mixPicTotalTime = 0.1f;
        float m_mixPicTimer;
        /// <summary>
        /// Seconds between moving the cup off its rest point and moving it back.
        /// </summary>
        float m_shakeTotalTime = 0.1f;
        float m_shakeTimer;
        Vector3 mousePosLastFrame = Vector3.zero;

        Vector3 m_fromVec = Vector3.zero;//鼠标按着的点和圆心点的连线
        Vector3 m_toVec = Vector3.zero;//鼠标移动到的点和圆心点的连线
        Vector3 m_tempVec = Vector3.zero;
        /// <summary>
        /// Sets how fast the handle turns: its speed in degrees per second is the angle to the
        /// pointer times this value.
        /// </summary>
        float m_rotateSpeed = 20f;

        /// <summary>
        /// Rest position of the cup, recorded in ResetItem; the jiggle returns the cup here.
        /// </summary>
        private Vector3 m_oriCupVec = Vector3.zero;

        // Use this for initialization
        void Start ()
        {
        }
        protected override void OnEnable()
        {
            base.OnEnable();
            // Subscribed here and removed in OnDisable, so the handler is attached only while the
            // step is active.
            _nextButtonClick += nextButtonClick;

            // Runs on every enable, so returning to this step starts blending from zero.
            ResetItem();
        }
        protected override void OnDisable()
        {
            _nextButtonClick -= nextButtonClick;
            base.OnDisable();

        }
        void ResetItem()
        {
            // The stars are looked up by child name, and only when the slider object has a Slider
            // component.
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

            // Both machines are hidden first, so only the chosen one ends up shown.
            machine1.SetActive(false);
            machine2.SetActive(false);
            if (selectMachine == 1)
            {
                machine1.SetActive(true);
                m_cup = machine1.transform.Find("cup").gameObject;
                m_food = m_cup.transform.Find("mask").Find("food").gameObject;
                m_mask = m_cup.transform.Find("mask").gameObject;
                m_mask.SetActive(false);
                m_oriCupVec = m_cup.transform.position;

                // 添加引导  点击
                GuideManager.Instance.ShowGuideTouch(machine1.transform.Find("switch").position);
            }
            if (selectMachine == 2)
            {
                machine2.SetActive(true);
                m_cup = machine2.transform.Find("cup").gameObject;
                m_food = m_cup.transform.Find("mask").Find("food").gameObject;
                m_mask = m_cup.transform.Find("mask").gameObject;
                m_mask.SetActive(false);
                m_oriCupVec = m_cup.transform.position;

                // 添加引导  点击
                GuideManager.Instance.ShowGuideTouch(machine2.transform.Find("handle").position);
            }

            if (m_cup)
            {
                // For fruit 2 all six pieces use one picture; for fruit 3 two pictures alternate
                // between the pieces.
                if (fruitType == 2)
                {
                    m_cup.transform.Find("fruit1").GetComponent<DynamicAsset>().url = "galvivex/4galaxy_frappuccino_cut/2/fruit2_4.png";
                    m_cup.transform.Find("fruit2").GetComponent<DynamicAsset>().url = "galvivex/4galaxy_frappuccino_cut/2/fruit2_4.png";
                    m_cup.transform.Find("fruit3").GetComponent<DynamicAsset>().url = "galvivex/4galaxy_frappuccino_cut/2/fruit2_4.png";
                    m_cup.transform.Find("fruit4").GetComponent<DynamicAsset>().url = "galvivex/4galaxy_frappuccino_cut/2/fruit2_4.png";
                    m_cup.transform.Find("fruit5").GetComponent<DynamicAsset>().url = "galvivex/4galaxy_frappuccino_cut/2/fruit2_4.png";
                    m_cup.transform.Find("fruit6").GetComponent<DynamicAsset>().url = "galvivex/4galaxy_frappuccino_cut/2/fruit2_4.png";

                    m_food.GetComponent<DynamicAsset>().url = "galvivex/4galaxy_frappuccino_cut/3/crushed_fruit2.png";
                }
                if (fruitType == 3)
                {
                    m_cup.transform.Find("fruit1").GetComponent<DynamicAsset>().url = "galvivex/4galaxy_frappuccino_cut/2/fruit3_1.png";
                    m_cup.transform.Find("fruit2").GetComponent<DynamicAsset>().url = "galvivex/4galaxy_frappuccino_cut/2/fruit3_2.png";
                    m_cup.transform.Find("fruit3").GetComponent<DynamicAsset>().url = "galvivex/4galaxy_frappuccino_cut/2/fruit3_1.png";
                    m_cup.transform.Find("fruit4").GetComponent<DynamicAsset>().url = "galvivex/4galaxy_frappuccino_cut/2/fruit3_2.png";
                    m_cup.transform.Find("fruit5").GetComponent<DynamicAsset>().url = "galvivex/4galaxy_frappuccino_cut/2/fruit3_1.png";
                    m_cup.transform.Find("fruit6").GetComponent<DynamicAsset>().url = "galvivex/4galaxy_frappuccino_cut/2/fruit3_2.png";

                    m_food.GetComponent<DynamicAsset>().url = "galvivex/4galaxy_frappuccino_cut/3/crushed_fruit3.png";
                }
                m_cup.transform.Find("ice1").GetComponent<DynamicAsset>().url = "galvivex/4galaxy_frappuccino_cut/mode/ice" + iceType + ".png";
                m_cup.transform.Find("ice2").GetComponent<DynamicAsset>().url = "galvivex/4galaxy_frappuccino_cut/mode/ice" + iceType + ".png";
                m_cup.transform.Find("ice3").GetComponent<DynamicAsset>().url = "galvivex/4galaxy_frappuccino_cut/mode/ice" + iceType + ".png";
                m_cup.transform.Find("ice4").GetComponent<DynamicAsset>().url = "galvivex/4galaxy_frappuccino_cut/mode/ice" + iceType + ".png";
            }


            m_isTouchMachine1 = false;

            m_isBakeFinish = false;
            m_isOnBake1 = false;
            m_isOnBake2 = false;
            m_isBakeStep0 = false;
            m_isBakeStep1 = false;
            m_isBakeStep2 = false;
            m_isBakeStep3 = false;
            m_BakeProcess = 0;
            m_BakeTimer = 0;
            m_mixPicTimer = 0;
            m_shakeTimer = 0;
            // Shows the fruit and ice again, because the first blending frame of the last run hid
            // them.
            OpenFruitandIce();

        }
        // Update is called once per frame
        void Update ()
        {
            BakeProgress ();
        }

        void OpenFruitandIce()
        {
            m_cup.transform.Find("fruit1").gameObject.SetActive(true);
            m_cup.transform.Find("fruit2").gameObject.SetActive(true);
            m_cup.transform.Find("fruit3").gameObject.SetActive(true);
            m_cup.transform.Find("fruit4").gameObject.SetActive(true);
            m_cup.transform.Find("fruit5").gameObject.SetActive(true);
            m_cup.transform.Find("fruit6").gameObject.SetActive(true);

            m_cup.transform.Find("ice1").gameObject.SetActive(true);
            m_cup.transform.Find("ice2").gameObject.SetActive(true);
            m_cup.transform.Find("ice3").gameObject.SetActive(true);
            m_cup.transform.Find("ice4").gameObject.SetActive(true);
        }

        void CloseFruitandIce()
        {
            m_cup.transform.Find("fruit1").gameObject.SetActive(false);
            m_cup.transform.Find("fruit2").gameObject.SetActive(false);
            m_cup.transform.Find("fruit3").gameObject.SetActive(false);
            m_cup.transform.Find("fruit4").gameObject.SetActive(false);
            m_cup.transform.Find("fruit5").gameObject.SetActive(false);
            m_cup.transform.Find("fruit6").gameObject.SetActive(false);
            m_cup.transform.Find("ice1").gameObject.SetActive(false);
            m_cup.transform.Find("ice2").gameObject.SetActive(false);
            m_cup.transform.Find("ice3").gameObject.SetActive(false);
            m_cup.transform.Find("ice4").gameObject.SetActive(false);

        }

        void BakeProgress()
        {
            if(m_isBakeFinish == true)
                return;

            // Machine 1 advances on every frame once it is tapped. Machine 2 advances only on
            // frames where the pointer moved more than 10 pixels, so holding still pauses the
            // timer.
            if (m_isOnBake1 || (m_isOnBake2 && Vector3.Distance(mousePosLastFrame, Input.mousePosition) > 10))
            {
                // Progress is the timer over the total, capped at 1, and it is read before this
                // frame's time is added. For example, 4 s gives 0.4 and 12 s gives 1.
                m_BakeProcess = m_BakeTimer / m_BakeTotalTime >= 1 ? 1 : m_BakeTimer / m_BakeTotalTime;
                if (progressSlider != null && progressSlider.GetComponent<Slider>())
                {
                    progressSlider.GetComponent<Slider>().normalizedValue = m_BakeProcess;
                }
                if (m_BakeProcess >= 1)
                {
                    AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_food_blender_running);
                    AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_handeled_ice_crusher);
                    AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_ding, 1,0,true);
                    AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_good_job, 1,0,true);
                    // Forces a positive x scale, because the flipping below may have left the food
                    // picture mirrored.
                    m_food.transform.localScale = new Vector3(Mathf.Abs(m_food.transform.localScale.x), m_food.transform.localScale.y, m_food.transform.localScale.z);
                    m_food.GetComponent<DynamicAsset>().url ="galvivex/4galaxy_frappuccino_cut/3/blender_slushy"+fruitType+".png";
                    // Stops the looping shake started by OnTouchMachine1.
                    m_cup.transform.DOKill();
                    // The cup goes back to its resting spot, which ResetItem records again on the
                    // next visit.
                    m_cup.transform.position = m_oriCupVec;
                    progressSlider.SetActive(false);
                    m_isBakeFinish = true;
                    m_isOnBake1 = false;
                    m_isOnBake2 = false;
                    // Only fruits 2 and 3 mark a menu entry as done; fruit 1 marks none.
                    if (fruitType == 2)
                    {
                        if (menuLayer)
                        {
                            menuLayer.MakeFinish(MenuLayer.pitaya500g);
                        }
                    }
                    if (fruitType == 3)
                    {
                        if (menuLayer)
                        {
                            menuLayer.MakeFinish(MenuLayer.grapes500g);
                        }
                    }

                    StepEnd();
                }
                else
                {
                    // The thresholds are checked from highest to lowest, each on its own, so a
                    // frame that crosses several of them lights every one it crosses.
                    if (m_BakeProcess >= 0.75f && m_isBakeStep3 == false)
                    {
                        m_sliderStar3.SetActive(true);
                        AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_magic_effect,1,0,true);
                        m_isBakeStep3 = true;
                    }
                    if (m_BakeProcess >= 0.5f && m_isBakeStep2 == false)
                    {
                        m_sliderStar2.SetActive(true);
                        AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_magic_effect,1,0,true);
                        m_isBakeStep2 = true;
                    }
                    if (m_BakeProcess >= 0.25f && m_isBakeStep1 == false)
                    {
                        m_sliderStar1.SetActive(true);
                        AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_magic_effect,1,0,true);
                        m_isBakeStep1 = true;
                    }
                    // Progress is never below 0, so this fires on the first blending frame and
                    // swaps the fruit and ice for the mask.
                    if (m_BakeProcess >= 0 && m_isBakeStep0 == false)
                    {
                        m_mask.SetActive(true);
                        CloseFruitandIce();
                        m_isBakeStep0 = true;
                    }

                    // At 60 fps the 0.1 s interval mirrors the food picture about every 6 frames.
                    if (m_mixPicTimer >= m_mixPicTotalTime)
                    {
                        m_mixPicTimer = 0;
                        if (m_food)
                        {
                            m_food.transform.localScale = new Vector3(-m_food.transform.localScale.x, m_food.transform.localScale.y, m_food.transform.localScale.z);
                        }
                    }
                    if (m_shakeTimer >= m_shakeTotalTime)
                    {
                        m_shakeTimer = 0;
                        if (m_cup)
                        {
                            // The cup alternates between its rest point and a random spot up to
                            // 0.1 away on x and y, and z is set to 0.
                            if (m_cup.transform.position == m_oriCupVec)
                            {
                                m_cup.transform.position = new Vector3(m_cup.transform.position.x + UnityEngine.Random.Range(-0.1f, 0.1f), m_cup.transform.position.y + UnityEngine.Random.Range(-0.1f, 0.1f), 0);
                            }
                            else
                            {
                                m_cup.transform.position = m_oriCupVec;
                            }
                        }
                    }

                    // The timers advance after the checks, so each check sees the totals from up
                    // to the previous frame.
                    m_mixPicTimer += Time.deltaTime;
                    m_BakeTimer += Time.deltaTime;
                    m_shakeTimer += Time.deltaTime;

                    // While the pointer is held, the handle turns toward it by the signed angle
                    // between the handle's trigger child and the pointer, both measured from the
                    // handle's centre. For example, 90° with 0.02 s frames turns the handle 90 ×
                    // 0.02 × 20 = 36° in that frame.
                    if (Input.GetMouseButton(0))
                    {
                        m_fromVec = handle.transform.Find("trigger").position - handle.transform.position;
                        m_tempVec = Camera.main.ScreenToWorldPoint(Input.mousePosition) - handle.transform.position;
                        // Dropping z keeps the angle in the screen plane.
                        m_toVec = new Vector3(m_tempVec.x, m_tempVec.y, 0);
                        float angle = Vector3.Angle(m_fromVec, m_toVec);
                        Vector3 cross = Vector3.Cross(m_fromVec, m_toVec);
                        Debug.Log("CrossY============" + cross.z);
                        angle = angle * Mathf.Sign(cross.z);//根据正负值确定方向
                        handle.transform.Rotate(Vector3.forward, angle * Time.deltaTime * m_rotateSpeed);
                    }
                    // This is updated only on frames that advance, so the machine 2 movement test
                    // compares against the last frame that advanced.
                    mousePosLastFrame = Input.mousePosition;
                }
            }
            
        }

        public void OnTouchMachine1()
        {
            // Later taps are ignored until ResetItem clears the flag, so the sounds and the shake
            // start only once.
            if(m_isTouchMachine1)
                return;
            AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_press_keyboard,1,0,true);
            AudioManager.Instance.PlayMusic(SoundConfig.Sound_food_blender_running,1,true,false,true);
            Debug.Log("开始搅拌了！！===================");
            GuideManager.Instance.RemoveGuideTouch(-1);
            m_isTouchMachine1 = true;
            progressSlider.SetActive(true);
            // An endless shake on top of the per-frame jiggle; BakeProgress kills it at
            // completion.
            m_cup.transform.DOShakePosition(0.5f, 0.1f, 10, 90, false, true).SetLoops(-1, LoopType.Restart);
            m_isOnBake1 = true;
        }
        public void OnTouchMachine2()
        {
            if(m_isBakeFinish)
                return;
            // Starts the crusher sound loop and lets progress run while the handle is held;
            // OnLeaveMachine2 stops both.
            AudioManager.Instance.PlayMusic(SoundConfig.Sound_handeled_ice_crusher,1,true,false,true);
            progressSlider.SetActive(true);
            Debug.Log("开始搅拌了！！===================");
            GuideManager.Instance.RemoveGuideTouch(-1);
            m_isOnBake2 = true;
        }
        public void OnLeaveMachine2()
        {
            if(m_isBakeFinish)
                return;
            AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_handeled_ice_crusher);
            m_cup.transform.DOKill();
            m_isOnBake2 = false;
        }

        void nextButtonClick()
        {
            // Records on the sibling Step2 which slushy is done before going to step 2; fruit 1
            // sets no flag.
            if (fruitType == 2)
            {
                transform.parent.Find("Step2").GetComponent<Step2>().isSlushy2Finish = true;
            }
            if (fruitType == 3)
            {
                transform.parent.Find("Step2").GetComponent<Step2>().isSlushy3Finish = true;
            }
            goStep(2);
        }
    }
}
