/*
 * Runs the popcorn decorating stage. At start it sets the images for the cup, the popcorn and
 * every picker icon, wires each icon's touch to a select handler, and opens the syrup picker.
 * Corner toggles swap which picker strip is shown; every switch disables all toggles for 1.2
 * seconds and disarms placement, and Update polls that lock before running the three placement
 * routines. Picking candy, fruit or sprinkles arms placement, so later taps on the popcorn spawn
 * Deco prefabs under the deco object, while picking syrup only swaps the syrup image. The first
 * pick of any kind calls StepEnd once, a reset message clears placed pieces and the syrup pick,
 * and the next button hides the pickers, hands the corn, box and syrup choices to Step10 and moves
 * on.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;

namespace Module1_PopCornScene
{
    public class Step9 : StepBase
    {
        /// <summary>
        /// Its child named front gets the box image chosen by SelectCupNum in Start.
        /// </summary>
        public GameObject cup;
        [Header("----puzzle------")]
        public GameObject sprincleScroll;
        public GameObject candyScroll;
        public GameObject fruitsScroll;
        public GameObject syrupScroll;
        public GameObject toggleGroup;
        /// <summary>
        /// CloseToggle disables these toggles and OpenToggle re-enables them; with an empty list
        /// the 1.2-second lock never starts, because m_isOnToggleWait is only set when the list has
        /// entries.
        /// </summary>
        public List<Toggle> toggleList;

        /// <summary>
        /// The tap target for every placement and the anchor of the touch guide; its image is
        /// chosen by cornType.
        /// </summary>
        public GameObject popcorn;
        public GameObject syrup;
        /// <summary>
        /// The parent of every placed piece: reset destroys its children, and its child count sets
        /// each new piece's depth.
        /// </summary>
        public GameObject deco;
        /// <summary>
        /// A second tap target, accepted only for sprinkles.
        /// </summary>
        public GameObject area;

        //参考工场，setup
        public int cornType = -1;
        /// <summary>
        /// The box number used for the cup front image and handed to Step10 as boxType.
        /// </summary>
        public int SelectCupNum = 3;

        /// <summary>
        /// The entry currently marked in each picker, whose child named right is shown as its mark;
        /// null means nothing has been picked yet in that category.
        /// </summary>
        private GameObject m_prevSprincle;
        private GameObject m_prevCandy;
        private GameObject m_prevFruits;
        private GameObject m_prevSyrup;

        /// <summary>
        /// WaitToggle advances this lock with scaled Time.deltaTime; once it reaches 1.2 seconds
        /// the toggles are re-enabled and the timer starts again from zero.
        /// </summary>
        private float m_ToggleTimer = 0, m_ToggleTotalTime = 1.2f;
        private bool m_isOnToggleWait = false;
        //当前开启的开关
        private bool m_isOnSprincle = false;
        private bool m_isOnCandy = false;
        private bool m_isOnFruits = false;
        /// <summary>
        /// Starts true because Start opens the syrup strip, so a first SwitchSyrup call with the
        /// toggle still on returns early.
        /// </summary>
        private bool m_isOnSyrup = true;
        /// <summary>
        /// Shared by all four pickers, so StepEnd is called only once.
        /// </summary>
        private bool m_isNextReady = false;//下一步准备，至少点击一次

        /// <summary>
        /// Set at the start of a pick and cleared at its end; a pick that arrives while its flag is
        /// set returns with no effect.
        /// </summary>
        private bool m_isSelectSprincle = false;
        private bool m_isSelectCandy = false;
        private bool m_isSelectFruits = false;
        private bool m_isSelectSyrup = false;
        /// <summary>
        /// Each flag limits the matching MakeFinish call to the first placement or first syrup
        /// pick; reset sets them back to true.
        /// </summary>
        private bool m_isFirstCreateSprincle = true;
        private bool m_isFirstCreateCandy = true;
        private bool m_isFirstCreateFruits = true;
        private bool m_isFirstSelectSyrup = true;

        /// <summary>
        /// The numeric names of the picked entries, -1 until a pick is made; they build the
        /// decoration image paths, and the syrup value is also handed to Step10.
        /// </summary>
        private int m_SelectSprincle = -1;
        private int m_SelectCandy = -1;
        private int m_SelectFruits = -1;
        private int m_SelectSyrup = -1;

        /// <summary>
        /// -1 sets every bit of the mask, so by default hits on all layers count.
        /// </summary>
        public LayerMask FoodLayerMask = -1;

        /// <summary>
        /// Shared by all four pickers: every second applied pick plays the praise sound and resets
        /// the count. For example, a candy pick makes it 1, then a syrup pick plays the sound and
        /// sets it back to 0.
        /// </summary>
        private int ClickCount = 0;

        /// <summary>
        /// Placement arms, set by picks and by the candy, sprinkle and fruit toggles once that
        /// category has a pick; StopCreate clears all three together.
        /// </summary>
        private bool m_isCreateSprincle = false;
        private bool m_isCreateCandy = false;
        private bool m_isCreateFruits = false;

        /// <summary>
        /// Set by the first candy, fruit or sprinkle pick and never cleared here, so the guide is
        /// shown once and every later successful placement asks GuideManager to remove it.
        /// </summary>
        private bool m_touchGuide = false;//点击提示
        /// <summary>
        /// The time of the last placement of each kind, read from realtimeSinceStartup so that the
        /// 0.3-second gap ignores time scale.
        /// </summary>
        private float m_CreateSprincleTime = 0.0f;
        private float m_CreateCandyTime = 0.0f;
        private float m_CreateFruitsTime = 0.0f;

        void Start()
        {
            if (cup)
            {
                // SelectCupNum picks the file; with the default of 3 this loads box_3.
                cup.transform.Find("front").GetComponent<DynamicAsset>().url = "galvivex/1Rainbow_Popcorn_cut/12/popcorn_box/box_" + SelectCupNum + ".png";
            }
            //效果transform,匹配layer
            if (deco)
            {
                // Moves the decoration parent onto the popcorn so that placed pieces share its
                // position.
                deco.transform.position = popcorn.transform.position;
            }
            if (popcorn)
            {
                popcorn.GetComponent<DynamicAsset>().url = "galvivex/1Rainbow_Popcorn_cut/11/" + cornType + ".png";
            }
            if (syrupScroll)
            {
                // Each strip expects ViewPoint/Content, whose children each hold an item and a
                // right child; the entry's name is both its icon file name and the number parsed
                // when it is picked.
                var content = syrupScroll.transform.Find("ViewPoint").Find("Content");
                for (int i = 0, imax = content.childCount; i < imax; ++i)
                {
                    var entry =
                        content.GetChild(i);
                    var item = entry.Find("item");
                    var right = entry.Find("right");
                    item.GetComponent<DynamicAsset>().url =
                     AppConfigs.Product_Name + "/1Rainbow_Popcorn_cut/dec/icon_syrup/"
                     + entry.name + ".png";
                    // Every entry's right child gets the same mark image; the select handlers show
                    // or hide it.
                    right.GetComponent<DynamicAsset>().url =
                     AppConfigs.Product_Name + "/dec/right.png";
                    // This variable is declared inside the loop body, so each listener captures
                    // its own entry rather than the last one.
                    GameObject go = entry.gameObject;
                    item.GetComponent<SpriteTouch>().onClick.AddListener(delegate
                    {
                        SelectSyrup(go);
                    });
                }
            }

            if (candyScroll)
            {
                var content = candyScroll.transform.Find("ViewPoint").Find("Content");
                for (int i = 0, imax = content.childCount; i < imax; ++i)
                {
                    var entry = content.GetChild(i);
                    var item = entry.Find("item");
                    var right = entry.Find("right");
                    item.GetComponent<DynamicAsset>().url =
                     AppConfigs.Product_Name + "/1Rainbow_Popcorn_cut/dec/icon_candy/"
                     + entry.name + ".png";
                    right.GetComponent<DynamicAsset>().url =
                     AppConfigs.Product_Name + "/dec/right.png";
                    GameObject go = entry.gameObject;
                    item.GetComponent<SpriteTouch>().onClick.AddListener(delegate
                    {
                        SelectCandy(go);
                    });
                }
            }

            if (fruitsScroll)
            {
                var content = fruitsScroll.transform.Find("ViewPoint").Find("Content");
                for (int i = 0, imax = content.childCount; i < imax; ++i)
                {
                    var entry = content.GetChild(i);
                    var item = entry.Find("item");
                    var right = entry.Find("right");
                    item.GetComponent<DynamicAsset>().url =
                     AppConfigs.Product_Name + "/1Rainbow_Popcorn_cut/dec/icon_fruits/"
                     + entry.name + ".png";
                    right.GetComponent<DynamicAsset>().url =
                     AppConfigs.Product_Name + "/dec/right.png";
                    GameObject go = entry.gameObject;
                    item.GetComponent<SpriteTouch>().onClick.AddListener(delegate
                    {
                        SelectFruits(go);
                    });
                }
            }

            if (sprincleScroll)
            {
                var content = sprincleScroll.transform.Find("ViewPoint").Find("Content");
                for (int i = 0, imax = content.childCount; i < imax; ++i)
                {
                    var entry = content.GetChild(i);
                    var item = entry.Find("item");
                    var right = entry.Find("right");
                    item.GetComponent<DynamicAsset>().url =
                     AppConfigs.Product_Name + "/1Rainbow_Popcorn_cut/dec/icon_sprinkles/"
                     + entry.name + ".png";
                    right.GetComponent<DynamicAsset>().url =
                     AppConfigs.Product_Name + "/dec/right.png";
                    GameObject go = entry.gameObject;
                    item.GetComponent<SpriteTouch>().onClick.AddListener(delegate
                    {
                        SelectSprincle(go);
                    });
                }
            }
            // The toggle group also gates the opening: the lock starts, the syrup strip slides in,
            // and the entry sound and voice line play.
            if (toggleGroup)
            {
                toggleGroup.SetActive(true);
                CloseToggle();
                syrupScroll.GetComponent<ScrollRectExtends>().Init();
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_selection_bar_move_in);
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_time_to_decorate);
            }

            showResetButton();
            // nextButtonClick is subscribed only here, so the hand-off to Step10 depends on Start
            // having run.
            this._nextButtonClick += this.nextButtonClick;
        }

        /// <summary>
        /// The toggle lock advances first. The three placement routines then run independently of
        /// each other, so when more than one arm is set, a single tap can place more than one kind.
        /// </summary>
        void Update()
        {
            WaitToggle();

            CreateCandy();

            CreateFruits();

            CreateSprincle();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // Adding the listener in OnEnable and removing it in OnDisable means reset messages
            // are handled only while this step is enabled.
            Messenger.AddListener("EVENT_CLICK_RESET_BTN", onResetButtonClick);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            Messenger.RemoveListener("EVENT_CLICK_RESET_BTN", onResetButtonClick);
        }
        void onResetButtonClick()
        {
            // Destroy takes effect at the end of the frame, so childCount stays fixed during this
            // loop and indexing by i reaches every child.
            for (int i = 0, imax = deco.transform.childCount;
             i < imax; ++i)
            {
                Destroy(deco.transform.GetChild(i).gameObject);
            }
            // Emptying the syrup image keeps the display in line with the syrup pick that is
            // cleared below.
            syrup.GetComponent<DynamicAsset>().url = string.Empty;//清掉

            // Clears all four finish marks; the first-time flags below are reset with them, so the
            // next placement marks them again.
            if (menuLayer)
            {
                menuLayer.ResetFinish(MenuLayer.sprincles30g);
                menuLayer.ResetFinish(MenuLayer.candies30g);
                menuLayer.ResetFinish(MenuLayer.syrup20g);
                menuLayer.ResetFinish(MenuLayer.fruits30g);
            }

            m_isFirstCreateCandy = true;
            m_isFirstCreateFruits = true;
            m_isFirstCreateSprincle = true;
            m_isFirstSelectSyrup = true;

            // Only the syrup pick is cleared, because it is the only pick handed to the next
            // step; its mark goes too, so the same syrup can be picked again.
            m_SelectSyrup = -1;
            if (m_prevSyrup != null)
            {
                m_prevSyrup.transform.Find("right").gameObject.SetActive(false);
            }
            m_prevSyrup = null;
        }

        void CreateSprincle()
        {
            if (!m_isCreateSprincle)
                return;

            // The cooldown is checked before input, so a tap within 0.3 seconds of the last burst
            // is dropped, not queued.
            if ((Time.realtimeSinceStartup - m_CreateSprincleTime) < 0.3f)
                return;

            if (Input.GetMouseButtonDown(0))
            {
                Collider2D[] colliders = null;
                bool canCreate = false;
                // Only the first collider returned is tested; for sprinkles it may be either the
                // popcorn or the area.
                colliders = Physics2D.OverlapPointAll(Camera.main.ScreenToWorldPoint(Input.mousePosition), FoodLayerMask);
                if (colliders != null && colliders.Length > 0)
                {
                    if (colliders[0].gameObject == popcorn || colliders[0].gameObject == area)
                    {
                        canCreate = true;
                    }
                }

                if (!canCreate) return;

                //点击提示
                if (m_touchGuide)
                {
                    GuideManager.Instance.RemoveGuideTouch();
                }

                // The cooldown time is stamped only after a valid hit, so missed taps do not delay
                // the next burst.
                m_CreateSprincleTime = Time.realtimeSinceStartup;
                string str = AppConfigs.Product_Name + "/1Rainbow_Popcorn_cut/dec/sprinkles/" + m_SelectSprincle + ".png";
                // Each tap drops seven sprinkles at half scale, scattered up to 0.8 world units on
                // each axis around the tap and set to fall.
                for (int i = 0, max = 7; i < max; ++i)
                {
                    GameObject go = null;
                    go = Instantiate(Resources.Load(AppConfigs.Product_Name + "/Prefab/Deco")) as GameObject;
                    go.transform.SetParent(deco.transform);
                    go.transform.localScale = Vector3.one * 0.5f;
                    go.GetComponent<DecoTool>().isAutoFall = true;//自由落体
                    Vector3 vecMouse = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                    //equal desition Z
                    go.transform.position = new Vector3(vecMouse.x + UnityEngine.Random.Range(-0.8f, 0.8f), vecMouse.y + UnityEngine.Random.Range(-0.8f, 0.8f), -deco.transform.childCount / 10000.0f);
                    go.GetComponent<DynamicAsset>().url = str;
                }
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_sprinkles);

                //奖杯
                if (m_isFirstCreateSprincle)
                {
                    m_isFirstCreateSprincle = false;
                    if (menuLayer)
                    {
                        menuLayer.MakeFinish(MenuLayer.sprincles30g);
                    }
                }
            }
        }

        void CreateCandy()
        {
            if (!m_isCreateCandy)
                return;

            if ((Time.realtimeSinceStartup - m_CreateCandyTime) < 0.3f)
                return;

            if (Input.GetMouseButtonDown(0))
            {
                Collider2D[] colliders = null;
                bool canCreate = false;
                colliders = Physics2D.OverlapPointAll(Camera.main.ScreenToWorldPoint(Input.mousePosition), FoodLayerMask);
                if (colliders != null && colliders.Length > 0)
                {
                    // Candy needs the first hit to be the popcorn itself; a hit on the area alone
                    // does not count.
                    if (colliders[0].gameObject == popcorn)
                    {
                        canCreate = true;
                    }
                }

                if (!canCreate) return;

                //点击提示
                if (m_touchGuide)
                {
                    GuideManager.Instance.RemoveGuideTouch();
                }
                m_CreateCandyTime = Time.realtimeSinceStartup;
                GameObject go = null;
                // One piece per tap, at 0.66 scale and exactly at the tap point.
                go = Instantiate(Resources.Load(AppConfigs.Product_Name + "/Prefab/Deco")) as GameObject;

                go.transform.SetParent(deco.transform);
                //效果调整
                go.transform.localScale = Vector3.one * 0.66f;
                Vector3 vecMouse = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                //equal decoration Z
                go.transform.position = new Vector3(vecMouse.x, vecMouse.y, -(deco.transform.childCount / 10000.0f));
                // m_SelectCandy was parsed from the picked entry's name; candy placement is armed
                // only after a candy pick has set it.
                string str = AppConfigs.Product_Name + "/1Rainbow_Popcorn_cut/dec/candy/" + m_SelectCandy + ".png";
                go.GetComponent<DynamicAsset>().url = str;

                AudioManager.Instance.PlaySoundEffect(SoundConfig.LoadingSound());
                //奖杯
                if (m_isFirstCreateCandy)
                {
                    m_isFirstCreateCandy = false;
                    if (menuLayer)
                    {
                        menuLayer.MakeFinish(MenuLayer.candies30g);
                    }
                }
            }
        }


        // 创建水果
        void CreateFruits()
        {
            // Same flow as candy placement, using the fruit images, the fruit cooldown and the
            // fruit finish mark.
            if (!m_isCreateFruits)
                return;

            if ((Time.realtimeSinceStartup - m_CreateFruitsTime) < 0.3f)
                return;

            if (Input.GetMouseButtonDown(0))
            {
                Collider2D[] colliders = null;
                bool canCreate = false;
                colliders = Physics2D.OverlapPointAll(Camera.main.ScreenToWorldPoint(Input.mousePosition), FoodLayerMask);
                if (colliders != null && colliders.Length > 0)
                {
                    if (colliders[0].gameObject == popcorn)
                    {
                        canCreate = true;
                    }
                }

                if (!canCreate) return;

                //点击提示
                if (m_touchGuide)
                {
                    GuideManager.Instance.RemoveGuideTouch();
                }

                m_CreateFruitsTime = Time.realtimeSinceStartup;
                GameObject go = null;
                go = Instantiate(Resources.Load(AppConfigs.Product_Name + "/Prefab/Deco")) as GameObject;

                go.transform.SetParent(deco.transform);
                //效果调整
                go.transform.localScale = Vector3.one * 0.66f;
                Vector3 vecMouse = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                //equal decoration Z
                go.transform.position = new Vector3(vecMouse.x, vecMouse.y, -(deco.transform.childCount / 10000.0f));
                string str = AppConfigs.Product_Name + "/1Rainbow_Popcorn_cut/dec/fruits/" + m_SelectFruits + ".png";
                go.GetComponent<DynamicAsset>().url = str;

                AudioManager.Instance.PlaySoundEffect(SoundConfig.LoadingSound());

                //trigger
                if (m_isFirstCreateFruits)
                {
                    m_isFirstCreateFruits = false;
                    if (menuLayer)
                    {
                        menuLayer.MakeFinish(MenuLayer.fruits30g);
                    }
                }
            }
        }


        //******************************switch area tooglse**************************
        //角落三个开启toggle
        public void SwitchSyrup(Toggle tog)
        {
            // Returns when the state has not changed, so a repeated callback with the same value
            // neither restarts the lock nor replays the strip animation.
            if (tog.isOn == m_isOnSyrup) return;
            m_isOnSyrup = tog.isOn;
            // CloseToggle clears every placement arm, and the syrup switch re-arms none, so after
            // it taps place nothing until a candy, fruit or sprinkle toggle or pick arms one
            // again.
            CloseToggle();
            if (tog.isOn)
            {
                syrupScroll.GetComponent<ScrollRectExtends>().Init();
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_selection_bar_move_in);
            }
            else
            {
                syrupScroll.GetComponent<ScrollRectExtends>().DisappearFunc();
            }
        }

        public void SwitchCandy(Toggle tog)
        {
            if (tog.isOn == m_isOnCandy) return;
            m_isOnCandy = tog.isOn;
            CloseToggle();
            if (tog.isOn)
            {
                candyScroll.GetComponent<ScrollRectExtends>().Init();
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_selection_bar_move_in);
            }
            else
            {
                candyScroll.GetComponent<ScrollRectExtends>().DisappearFunc();
            }

            // Runs whether the toggle went on or off, so an earlier candy pick re-arms candy
            // placement right after CloseToggle cleared it.
            if (m_prevCandy != null)//当前已选择材料
            {
                m_isCreateCandy = true;
            }
        }

        public void SwitchSprincle(Toggle tog)
        {
            if (tog.isOn == m_isOnSprincle) return;
            m_isOnSprincle = tog.isOn;
            CloseToggle();
            if (tog.isOn)
            {
                sprincleScroll.GetComponent<ScrollRectExtends>().Init();
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_selection_bar_move_in);
            }
            else
            {
                sprincleScroll.GetComponent<ScrollRectExtends>().DisappearFunc();
            }
            if (m_prevSprincle != null)//当前已选择材料
            {
                m_isCreateSprincle = true;
            }
        }

        public void SwitchFruits(Toggle tog)
        {
            if (tog.isOn == m_isOnFruits) return;
            m_isOnFruits = tog.isOn;
            CloseToggle();
            if (tog.isOn)
            {
                fruitsScroll.GetComponent<ScrollRectExtends>().Init();
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_selection_bar_move_in);
            }
            else
            {
                fruitsScroll.GetComponent<ScrollRectExtends>().DisappearFunc();
            }

            if (m_prevFruits != null)//当前已选择材料
            {
                m_isCreateFruits = true;
            }
        }
        /// <summary>
        /// Placement is stopped first; then every toggle is disabled and the lock starts, which
        /// WaitToggle lifts later.
        /// </summary>
        void CloseToggle()
        {
            StopCreate();
            if (toggleList.Count > 0)
            {
                for (int i = 0; i < toggleList.Count; i++)
                {
                    toggleList[i].enabled = false;
                }
                //wait
                m_isOnToggleWait = true;
            }
        }
        void OpenToggle()
        {
            if (toggleList.Count > 0)
            {
                for (int i = 0; i < toggleList.Count; i++)
                {
                    toggleList[i].enabled = true;
                }
            }
        }
        void WaitToggle()
        {
            if (!m_isOnToggleWait) return;
            // At 60 frames per second, about 72 frames pass before OpenToggle runs.
            if (m_ToggleTimer < m_ToggleTotalTime)
            {
                m_ToggleTimer += Time.deltaTime;
            }
            else
            {
                m_isOnToggleWait = false;
                m_ToggleTimer = 0;
                OpenToggle();
            }
        }

        //******************Select Selector***********************
        //CallBack Select
        public void SelectCandy(GameObject go)
        {
            //存在对象，且执行对话框
            if (m_prevCandy != null && m_prevCandy.name == go.name) return;
            Debug.Log("======OnClickCallback");
            // Tapping the entry that is already marked does nothing. Otherwise the strip's
            // RewardManager, when present, goes first: a true result ends the call, leaving the
            // previous pick and all state unchanged.
            RewardManager rm = candyScroll.GetComponent<RewardManager>();
            if (rm != null)
            {
                bool requeset = rm.Requeset(go, 0);//0经验值
                Debug.Log("======request===" + requeset);
                if (requeset) return;
            }
            if (m_isSelectCandy) return;
            m_isSelectCandy = true;
            // The entry name must be a whole number; a non-numeric name makes int.Parse throw a
            // FormatException here.
            m_SelectCandy = int.Parse(go.name);


            AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_click_button);
            if (ClickCount >= 1)
            {
                ClickCount = 0;
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Great4_3());
            }
            else
            {
                ClickCount++;
            }
            // Moves the mark by hiding the old entry's right child before showing the new one's.
            if (m_prevCandy != null)
            {
                m_prevCandy.transform.Find("right").gameObject.SetActive(false);
            }
            go.transform.Find("right").gameObject.SetActive(true);
            m_prevCandy = go;

            // Arms candy placement, so taps on the popcorn now reach CreateCandy from Update.
            m_isCreateCandy = true;
            //点击提示
            if (!m_touchGuide)
            {
                m_touchGuide = true;
                GuideManager.Instance.ShowGuideTouch(popcorn.transform.position);
            }

            //可以下一步
            if (!m_isNextReady)
            {
                m_isNextReady = true;
                // Because m_isNextReady is shared, StepEnd runs only on the first pick made across
                // all four pickers.
                StepEnd();
            }

            m_isSelectCandy = false;
        }

        // 选择糖浆
        public void SelectSyrup(GameObject go)
        {
            //存在对象，且执行对话框
            if (m_prevSyrup != null && m_prevSyrup.name == go.name) return;
            Debug.Log("======OnClickCallback");
            RewardManager rm = syrupScroll.GetComponent<RewardManager>();
            if (rm != null)
            {
                bool requeset = rm.Requeset(go, 0);//0经验值
                Debug.Log("======request===" + requeset);
                if (requeset) return;
            }
            if (m_isSelectSyrup) return;
            m_isSelectSyrup = true;
            m_SelectSyrup = int.Parse(go.name);

            AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_click_button);

            if (ClickCount >= 1)
            {
                ClickCount = 0;
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Great4_3());
            }
            else
            {
                ClickCount++;
            }
            if (m_prevSyrup != null)
            {
                m_prevSyrup.transform.Find("right").gameObject.SetActive(false);
            }
            go.transform.Find("right").gameObject.SetActive(true);
            m_prevSyrup = go;
            //糖浆更替
            string str = AppConfigs.Product_Name + "/1Rainbow_Popcorn_cut/dec/syrup/" + m_SelectSyrup + ".png";
            // Syrup is not placed by tapping: the pick swaps the syrup image directly, so its
            // finish mark is made here rather than on a placement.
            syrup.GetComponent<DynamicAsset>().url = str;

            //trigger
            if (m_isFirstSelectSyrup)
            {
                m_isFirstSelectSyrup = false;
                if (menuLayer)
                {
                    menuLayer.MakeFinish(MenuLayer.syrup20g);
                }
            }

            //可以下一步
            if (!m_isNextReady)
            {
                m_isNextReady = true;
                StepEnd();
            }
            m_isSelectSyrup = false;
        }

        // 选择水果
        public void SelectFruits(GameObject go)
        {
            //存在对象，且执行对话框
            if (m_prevFruits != null && m_prevFruits.name == go.name) return;
            Debug.Log("======OnClickCallback");
            RewardManager rm = fruitsScroll.GetComponent<RewardManager>();
            if (rm != null)
            {
                bool requeset = rm.Requeset(go, 0);//0经验值
                Debug.Log("======request===" + requeset);
                if (requeset) return;
            }
            if (m_isSelectFruits) return;
            m_isSelectFruits = true;
            // Same rule as the other pickers: the entry name must parse as a whole number.
            m_SelectFruits = int.Parse(go.name);

            AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_click_button);

            if (ClickCount >= 1)
            {
                ClickCount = 0;
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Great4_3());
            }
            else
            {
                ClickCount++;
            }
            if (m_prevFruits != null)
            {
                m_prevFruits.transform.Find("right").gameObject.SetActive(false);
            }
            go.transform.Find("right").gameObject.SetActive(true);
            m_prevFruits = go;

            m_isCreateFruits = true;

            //点击提示
            if (!m_touchGuide)
            {
                m_touchGuide = true;
                GuideManager.Instance.ShowGuideTouch(popcorn.transform.position);
            }

            //可以下一步
            if (!m_isNextReady)
            {
                m_isNextReady = true;
                StepEnd();
            }

            m_isSelectFruits = false;
        }

        //选在配饰
        public void SelectSprincle(GameObject go)
        {
            //存在对象，且执行对话框
            if (m_prevSprincle != null && m_prevSprincle.name == go.name) return;
            Debug.Log("======OnClickCallback");
            RewardManager rm = sprincleScroll.GetComponent<RewardManager>();
            if (rm != null)
            {
                bool requeset = rm.Requeset(go, 0);//0经验值
                Debug.Log("======request===" + requeset);
                if (requeset) return;
            }
            if (m_isSelectSprincle) return;
            m_isSelectSprincle = true;

            m_SelectSprincle = int.Parse(go.name);

            AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_click_button);

            if (ClickCount >= 1)
            {
                ClickCount = 0;
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Great4_3());
            }
            else
            {
                ClickCount++;
            }
            if (m_prevSprincle != null)
            {
                m_prevSprincle.transform.Find("right").gameObject.SetActive(false);
            }
            go.transform.Find("right").gameObject.SetActive(true);
            m_prevSprincle = go;
            // Unlike candy and fruit, sprinkle placement also accepts taps on the area around the
            // popcorn.
            m_isCreateSprincle = true;
            //点击提示
            if (!m_touchGuide)
            {
                m_touchGuide = true;
                GuideManager.Instance.ShowGuideTouch(popcorn.transform.position);
            }
            if (!m_isNextReady)
            {
                m_isNextReady = true;
                StepEnd();
            }
            m_isSelectSprincle = false;
        }
        //停止创建元素
        void StopCreate()
        {
            // Clears only the arms; picks and marks stay, so a later toggle switch can re-arm from
            // the m_prev values.
            m_isCreateCandy = false;
            m_isCreateFruits = false;
            m_isCreateSprincle = false;
        }


        void nextButtonClick()
        {
            hideResetButton();
            //hide
            if (toggleGroup)
            {
                // Hides and locks the toggles, then dismisses each strip that is still active,
                // passing true to DisappearFunc.
                toggleGroup.SetActive(false);
                CloseToggle();
                if (sprincleScroll.activeSelf)
                {
                    sprincleScroll.GetComponent<ScrollRectExtends>().DisappearFunc(true);
                }
                if (candyScroll.activeSelf)
                {
                    candyScroll.GetComponent<ScrollRectExtends>().DisappearFunc(true);
                }
                if (fruitsScroll.activeSelf)
                {
                    fruitsScroll.GetComponent<ScrollRectExtends>().DisappearFunc(true);
                }
                if (syrupScroll.activeSelf)
                {
                    syrupScroll.GetComponent<ScrollRectExtends>().DisappearFunc(true);
                }
            }

            //参数传递
            transform.parent.Find("Step10").GetComponent<Step10>().cornType = cornType;
            // Step10 is found as a sibling under the same parent; m_SelectSyrup is -1 if no syrup
            // was picked or a reset has cleared it.
            transform.parent.Find("Step10").GetComponent<Step10>().boxType = SelectCupNum;
            transform.parent.Find("Step10").GetComponent<Step10>().SelectSyrup = m_SelectSyrup;

            AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_clock_claps);
            AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_voila_cant_wait_to_try);

            // Called last, so Step10 already holds the corn, box and syrup values when the move
            // happens.
            goStep(10);
        }
    }
}
