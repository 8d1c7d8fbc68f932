/*
 * Runs the ice cream decorating step. Start fills four scroll lists (syrup, candy, fruits,
 * sprinkles) with icons and tap listeners. Picking an entry passes an optional RewardManager
 * check, moves the "right" mark to it, and then either sets the syrup image at once or turns on a
 * tap-to-place mode. While a mode is on, Update watches for mouse presses and spawns Deco prefabs
 * under `deco` where the tap hits the ice cream. Switching lists by toggle stops placement and
 * locks the toggles for 1.2 seconds. The first pick of any kind calls StepEnd once. The next
 * button hands the cup number and syrup index to the sibling Step10.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Module3_IcecreamScene
{
    public class Step9 : StepBase
    {
        public GameObject cup;
        public GameObject sprincleScroll;
        public GameObject candyScroll;
        public GameObject fruitsScroll;
        public GameObject syrupScroll;
        public GameObject icecream;
        public GameObject syrup;
        public GameObject deco;
        public GameObject area;
        public GameObject toggleGroup;
        public List<Toggle> toggleList;

        /// <summary>
        /// The time in seconds that the toggles stay disabled after any switch; WaitToggle adds
        /// Time.deltaTime until this is reached.
        /// </summary>
        private float m_ToggleTotalTime = 1.2f;
        private float m_ToggleTimer = 0;
        bool m_isOnToggleWait = false;

        /// <summary>
        /// Tracks each toggle's last known state so that Switch calls which change nothing are
        /// ignored; syrup starts true because Start opens the syrup list.
        /// </summary>
        bool m_isOnSyrup = true, m_isOnSprincle = false, m_isOnCandy = false, m_isOnFruits = false;

        /// <summary>
        /// Shared by all four Select methods so that StepEnd is called only once, on whichever
        /// first pick comes first.
        /// </summary>
        bool m_isNextReady = false;

        /// <summary>
        /// Each flag is set at the start of its Select body and cleared at its end.
        /// </summary>
        bool m_isSelectSyrup = false, m_isSelectCandy = false, m_isSelectFruits = false, m_isSelectSprincle = false;
        bool m_isCreateSprincle = false;
        /// <summary>
        /// The last chosen list entry per kind. It is used to hide the old mark, to ignore a repeat
        /// tap on the same name and, for candy, fruits and sprinkles, to turn placement back on
        /// when their toggle changes.
        /// </summary>
        GameObject m_prevSyrup, m_prevCandy, m_prevFruits, m_prevSprincle;

        /// <summary>
        /// Makes the MenuLayer finish call happen once per kind; reset sets these flags back to
        /// true.
        /// </summary>
        bool m_isFirstCreateSprincle = true, m_isFirstCreateCandy = true, m_isFirstCreateFruits = true, m_isFirstSelectSyrup = true;
        bool m_isCreateCandy = false;
        bool m_isCreateFruits = false;
        /// <summary>
        /// Item indices parsed from entry names, where -1 means none picked. Each index builds its
        /// image path; for example, a candy index of 4 gives ".../dec/candy/4.png".
        /// </summary>
        int m_SelectSyrup = -1, m_SelectSprincle = -1, m_SelectCandy = -1, m_SelectFruits = -1;

        /// <summary>
        /// Once set, this is never cleared, so every later accepted placement calls
        /// RemoveGuideTouch.
        /// </summary>
        bool m_touchGuide = false; 
        /// <summary>
        /// Shared across all kinds: picks alternate 0→1 and then 1→0, so every second successful
        /// pick also plays Great4_3.
        /// </summary>
        int ClickCount;

        /// <summary>
        /// The cup number, used for the cup image path (3 gives ".../cup3.png") and passed on to
        /// Step10.
        /// </summary>
        public int SelectMakerNum = 3;
        public LayerMask FoodLayerMask = -1;
        /// <summary>
        /// Realtime stamps of the last accepted placement per kind; presses within 0.3 s of one are
        /// ignored.
        /// </summary>
        private float m_CreateSprincleTime = 0,m_CreateCandyTime = 0 , m_CreateFruitsTime = 0;

        void Start()
        {
            if (cup)
            {
                cup.GetComponent<DynamicAsset>().url = "galvivex/3Peanutbuttercup_icecream_cut/8/cup"+SelectMakerNum+".png";
            }

            if (deco)
            {
                deco.transform.position = icecream.transform.position;
            }

            //syrup
            if (syrupScroll)
            {
                // Each child of ViewPoint/Content is one entry. Its name serves as the icon file
                // name and is later parsed with int.Parse, so entry names must be integers. For
                // example, an entry named "4" loads icon_syrup/4.png and selects syrup 4.
                int count = syrupScroll.transform.Find("ViewPoint").Find("Content").childCount;
                for (int i = 0; i < count; i++)
                {
                    syrupScroll.transform.Find("ViewPoint").Find("Content").GetChild(i).Find("item").GetComponent<DynamicAsset>().url = AppConfigs.Product_Name + "/1Rainbow_Popcorn_cut/dec/icon_syrup/" + syrupScroll.transform.Find("ViewPoint").Find("Content").GetChild(i).name + ".png";
                    syrupScroll.transform.Find("ViewPoint").Find("Content").GetChild(i).Find("right").GetComponent<DynamicAsset>().url = AppConfigs.Product_Name + "/dec/right.png";
                    // `go` is declared inside the loop body, so each lambda captures its own entry
                    // rather than the last one.
                    var go = syrupScroll.transform.Find("ViewPoint").Find("Content").GetChild(i).gameObject;
                    syrupScroll.transform.Find("ViewPoint").Find("Content").GetChild(i).Find("item").GetComponent<SpriteTouch>().onClick.AddListener(() =>
                    {
                        SelectSyrup(go);
                    });
                }
            }

            //candies
            if (candyScroll)
            {
                // Same pattern as the syrup list, using icons from icon_candy.
                int count = candyScroll.transform.Find("ViewPoint").Find("Content").childCount;
                for (int i = 0; i < count; i++)
                {
                    candyScroll.transform.Find("ViewPoint").Find("Content").GetChild(i).Find("item").GetComponent<DynamicAsset>().url = AppConfigs.Product_Name + "/1Rainbow_Popcorn_cut/dec/icon_candy/" + candyScroll.transform.Find("ViewPoint").Find("Content").GetChild(i).name + ".png";
                    candyScroll.transform.Find("ViewPoint").Find("Content").GetChild(i).Find("right").GetComponent<DynamicAsset>().url = AppConfigs.Product_Name + "/dec/right.png";
                    var go = candyScroll.transform.Find("ViewPoint").Find("Content").GetChild(i).gameObject;
                    candyScroll.transform.Find("ViewPoint").Find("Content").GetChild(i).Find("item").GetComponent<SpriteTouch>().onClick.AddListener(() =>
                    {
                        SelectCandy(go);
                    });
                }
            }

            //fruits
            if (fruitsScroll)
            {
                // Same pattern, using icons from icon_fruits.
                int count = fruitsScroll.transform.Find("ViewPoint").Find("Content").childCount;
                for (int i = 0; i < count; i++)
                {
                    fruitsScroll.transform.Find("ViewPoint").Find("Content").GetChild(i).Find("item").GetComponent<DynamicAsset>().url = AppConfigs.Product_Name + "/1Rainbow_Popcorn_cut/dec/icon_fruits/" + fruitsScroll.transform.Find("ViewPoint").Find("Content").GetChild(i).name + ".png";
                    fruitsScroll.transform.Find("ViewPoint").Find("Content").GetChild(i).Find("right").GetComponent<DynamicAsset>().url = AppConfigs.Product_Name + "/dec/right.png";
                    var go = fruitsScroll.transform.Find("ViewPoint").Find("Content").GetChild(i).gameObject;
                    fruitsScroll.transform.Find("ViewPoint").Find("Content").GetChild(i).Find("item").GetComponent<SpriteTouch>().onClick.AddListener(() =>
                    {
                        SelectFruits(go);
                    });
                    
                }
            }

            //sprincle
            if (sprincleScroll)
            {
                // Same pattern, using icons from icon_sprinkles.
                int count = sprincleScroll.transform.Find("ViewPoint").Find("Content").childCount;
                for (int i = 0; i < count; i++)
                {
                    sprincleScroll.transform.Find("ViewPoint").Find("Content").GetChild(i).Find("item").GetComponent<DynamicAsset>().url = AppConfigs.Product_Name + "/1Rainbow_Popcorn_cut/dec/icon_sprinkles/" + sprincleScroll.transform.Find("ViewPoint").Find("Content").GetChild(i).name + ".png";
                    sprincleScroll.transform.Find("ViewPoint").Find("Content").GetChild(i).Find("right").GetComponent<DynamicAsset>().url = AppConfigs.Product_Name + "/dec/right.png";
                    var go = sprincleScroll.transform.Find("ViewPoint").Find("Content").GetChild(i).gameObject;
                    sprincleScroll.transform.Find("ViewPoint").Find("Content").GetChild(i).Find("item").GetComponent<SpriteTouch>().onClick.AddListener(() =>
                    {
                        SelectSprincle(go);
                    });
                }
            }

            // Matches the initial m_isOnSyrup = true. The toggles are shown and then locked for
            // 1.2 s, and the syrup list is opened. Without `toggleGroup`, no list is opened here.
            if (toggleGroup)
            {
                toggleGroup.SetActive(true);
                CloseToggle();
                syrupScroll.GetComponent<ScrollRectExtends>().Init(1f);

                AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_selection_bar_move_in);

                AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_time_to_decorate);
                
            }
            showResetButton();
            
            // nextButtonClick runs when the base class raises the next button event.
            _nextButtonClick += nextButtonClick;
        }

        void Update()
        {
            // WaitToggle counts down the lock first; each Create method then returns at once
            // unless its placement mode is on.
            WaitToggle();

            CreateCandy();
            CreateFruits();
            CreateSprincle();
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            // Reset is handled only while this step is enabled, because the listener is removed
            // again in OnDisable.
            Messenger.AddListener("EVENT_CLICK_RESET_BTN", onResetButtonClick);
        }
        protected override void OnDisable()
        {
            base.OnDisable();

            Messenger.RemoveListener("EVENT_CLICK_RESET_BTN", onResetButtonClick);
        }

        /// <summary>
        /// Reset clears placed decorations and syrup, but keeps the other selections and
        /// placement modes, so tapping again uses the same item.
        /// </summary>
        private void onResetButtonClick()
        {
            // Destroy is deferred to the end of the frame, so childCount does not shrink during
            // the loop and every placed piece is removed.
            for (int i = 0; i < deco.transform.childCount; i++)
            {
                Destroy(deco.transform.GetChild(i).gameObject);
            }
            syrup.GetComponent<DynamicAsset>().url = string.Empty;

            if (menuLayer)
            {
                // Together with the m_isFirst flags set below, this lets the next placement or
                // syrup pick mark each kind finished again.
                menuLayer.ResetFinish(MenuLayer.sprincles20g);
                menuLayer.ResetFinish(MenuLayer.candies50g);
                menuLayer.ResetFinish(MenuLayer.syrup10g);
                menuLayer.ResetFinish(MenuLayer.fruits50g);
            }

            m_isFirstCreateCandy = true;
            m_isFirstCreateFruits = true;
            m_isFirstCreateSprincle = true;
            m_isFirstSelectSyrup = true;
            // The other kinds keep their indices. Only syrup is cleared, with its mark, so Step10
            // receives -1 unless syrup is picked again, and the same syrup can be picked again.
            m_SelectSyrup = -1;
            if (m_prevSyrup != null)
            {
                m_prevSyrup.transform.Find("right").gameObject.SetActive(false);
            }
            m_prevSyrup = null;
        }

        void CreateSprincle()
        {
            if (m_isCreateSprincle == false) return;

            // Uses realtimeSinceStartup, so the 0.3 s throttle ignores Time.timeScale.
            if (Time.realtimeSinceStartup - m_CreateSprincleTime < 0.3f) return;

            // Only the frame of the press counts; holding the button places nothing more.
            if (Input.GetMouseButtonDown(0))
            {
                Collider2D[] cols = null;
                bool can = false;
                // Only the first collider that was hit is checked. Sprinkles accept the ice cream
                // or `area`, while candy and fruits accept only the ice cream.
                cols = Physics2D.OverlapPointAll(Camera.main.ScreenToWorldPoint(Input.mousePosition), FoodLayerMask);
                Debug.Log("cols is            " + cols.Length);
                if (cols != null && cols.Length > 0) if (cols[0].gameObject == icecream || cols[0].gameObject == area) can = true;
                if (!can) return;

                if (m_touchGuide) GuideManager.Instance.RemoveGuideTouch();


                // The stamp is taken only after a hit is accepted, so a missed tap does not start
                // the 0.3 s wait.
                m_CreateSprincleTime = Time.realtimeSinceStartup;

                string str = AppConfigs.Product_Name + "/1Rainbow_Popcorn_cut/dec/sprinkles/" + m_SelectSprincle + ".png";
                // Each accepted tap scatters seven half-scale pieces, each offset at random by up
                // to ±0.8 in x and y and set to fall on its own.
                for (int i = 0; i < 7; i++)
                {
                    GameObject go = null;
                    go = Instantiate(Resources.Load(AppConfigs.Product_Name + "/Prefab/Deco")) as GameObject;
                    go.transform.SetParent(deco.transform);
                    go.transform.localScale = Vector3.one * 0.5f;
                    go.GetComponent<DecoTool>().isAutoFall = true;
                    Vector3 tmpPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                    // The z value is -childCount/10000, taken after SetParent, so each new piece
                    // sits slightly nearer the camera. The first piece gets -0.0001; with 20
                    // children, z is -0.002.
                    go.transform.position = new Vector3(tmpPos.x + UnityEngine.Random.Range(-0.8f, 0.8f), tmpPos.y + UnityEngine.Random.Range(-0.8f, 0.8f), -(float)deco.transform.childCount/10000f);
                    go.GetComponent<DynamicAsset>().url = str;
                }
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_sprinkles);

                // Only the first sprinkle placement since Start or reset marks sprinkles finished.
                if (m_isFirstCreateSprincle)
                {
                    m_isFirstCreateSprincle = false;
                    if (menuLayer)
                    {
                        menuLayer.MakeFinish(MenuLayer.sprincles20g);
                    }
                }
            }
        }

        void CreateCandy()
        {
            // Candy places one 0.66-scale piece at the tap point and uses the same throttle and
            // stamping rules as sprinkles.
            if (m_isCreateCandy == false) return;

            if (Time.realtimeSinceStartup - m_CreateCandyTime < 0.3f) return;

            if (Input.GetMouseButtonDown(0))
            {
                Collider2D[] cols = null;
                bool can = false;
                cols = Physics2D.OverlapPointAll(Camera.main.ScreenToWorldPoint(Input.mousePosition), FoodLayerMask);
                // Candy is accepted only when the first collider hit is the ice cream itself.
                if (cols != null && cols.Length > 0) if (cols[0].gameObject == icecream) can = true;
                if (!can) return;

                if (m_touchGuide) GuideManager.Instance.RemoveGuideTouch();

                m_CreateCandyTime = Time.realtimeSinceStartup;

                GameObject go = null;
                go = Instantiate(Resources.Load(AppConfigs.Product_Name + "/Prefab/Deco")) as GameObject;
                go.transform.SetParent(deco.transform);
                go.transform.localScale = Vector3.one * 0.66f;
                Vector3 tmpPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                // Uses the same depth stacking as sprinkles, so later pieces draw in front.
                go.transform.position = new Vector3(tmpPos.x, tmpPos.y, -(float)deco.transform.childCount / 10000f);
                string str = AppConfigs.Product_Name + "/1Rainbow_Popcorn_cut/dec/candy/" + m_SelectCandy + ".png";
                go.GetComponent<DynamicAsset>().url = str;
                AudioManager.Instance.PlaySoundEffect(SoundConfig.LoadingSound());

                if (m_isFirstCreateCandy)
                {
                    m_isFirstCreateCandy = false;
                    if (menuLayer)
                    {
                        menuLayer.MakeFinish(MenuLayer.candies50g);
                    }
                }
            }
        }

        void CreateFruits()
        {
            // Works the same as CreateCandy, but with the fruits index, folder and finish mark.
            if (m_isCreateFruits == false) return;

            if (Time.realtimeSinceStartup - m_CreateFruitsTime < 0.3f) return;

            if (Input.GetMouseButtonDown(0))
            {
                Collider2D[] cols = null;
                bool can = false;
                cols = Physics2D.OverlapPointAll(Camera.main.ScreenToWorldPoint(Input.mousePosition), FoodLayerMask);
                // Like candy, fruit is accepted only on the ice cream itself.
                if (cols != null && cols.Length > 0) if (cols[0].gameObject == icecream) can = true;
                if (!can) return;

                if (m_touchGuide) GuideManager.Instance.RemoveGuideTouch();

                m_CreateFruitsTime = Time.realtimeSinceStartup;

                GameObject go = null;
                go = Instantiate(Resources.Load(AppConfigs.Product_Name + "/Prefab/Deco")) as GameObject;
                go.transform.SetParent(deco.transform);
                go.transform.localScale = Vector3.one * 0.66f;
                Vector3 tmpPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                go.transform.position = new Vector3(tmpPos.x, tmpPos.y, -(float)deco.transform.childCount / 10000f);
                string str = AppConfigs.Product_Name + "/1Rainbow_Popcorn_cut/dec/fruits/" + m_SelectFruits + ".png";
                go.GetComponent<DynamicAsset>().url = str;
                AudioManager.Instance.PlaySoundEffect(SoundConfig.LoadingSound());

                if (m_isFirstCreateFruits)
                {
                    m_isFirstCreateFruits = false;
                    if (menuLayer)
                    {
                        menuLayer.MakeFinish(MenuLayer.fruits50g);
                    }
                }
            }
        }

        public void SwitchSyrup(Toggle tog)
        {
            // Ignores calls where the toggle's state matches the stored one, so a repeated
            // callback does not replay the list animation.
            if (tog.isOn == m_isOnSyrup)
            {
                return;
            }

            m_isOnSyrup = tog.isOn;
            // CloseToggle stops all placement modes and locks every toggle before the list opens
            // or hides. Syrup has no placement mode, so nothing is turned back on here.
            CloseToggle();
            if (tog.isOn)
            {
                syrupScroll.GetComponent<ScrollRectExtends>().Init(1f);
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_selection_bar_move_in);
            }
            else
            {
                syrupScroll.GetComponent<ScrollRectExtends>().DisappearFunc();
            }
        }

        public void SwitchCandy(Toggle tog)
        {
            if (tog.isOn == m_isOnCandy)
            {
                return;
            }

            m_isOnCandy = tog.isOn;
            CloseToggle();
            if (tog.isOn)
            {
                candyScroll.GetComponent<ScrollRectExtends>().Init(1f);
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_selection_bar_move_in);
            }
            else
            {
                candyScroll.GetComponent<ScrollRectExtends>().DisappearFunc();
            }

            // This runs after StopCreate and whether the toggle went on or off. If a candy was
            // picked before, candy placement becomes active again.
            if (m_prevCandy != null)
            {
                m_isCreateCandy = true;
            }
        }

        public void SwitchSprincle(Toggle tog)
        {
            if (tog.isOn == m_isOnSprincle)
            {
                return;
            }

            m_isOnSprincle = tog.isOn;
            CloseToggle();
            if (tog.isOn)
            {
                sprincleScroll.GetComponent<ScrollRectExtends>().Init(1f);

                AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_selection_bar_move_in);
            }
            else
            {
                sprincleScroll.GetComponent<ScrollRectExtends>().DisappearFunc();
            }

            // As with candy, a sprinkle picked earlier turns sprinkle placement back on after this
            // switch.
            if (m_prevSprincle != null)
            {
                
                m_isCreateSprincle = true;
                
            }
        }

        public void SwitchFruits(Toggle tog)
        {
            if (tog.isOn == m_isOnFruits)
            {
                return;
            }

            m_isOnFruits = tog.isOn;
            CloseToggle();
            if (tog.isOn)
            {
                fruitsScroll.GetComponent<ScrollRectExtends>().Init(1f);
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_selection_bar_move_in);
            }
            else
            {
                fruitsScroll.GetComponent<ScrollRectExtends>().DisappearFunc();
            }

            // As with candy, a fruit picked earlier turns fruit placement back on after this
            // switch.
            if (m_prevFruits != null)
            {
                m_isCreateFruits = true;
            }
        }

        void CloseToggle()
        {
            // Placement stops even when the toggle list is empty; in that case no lock timer
            // starts.
            StopCreate();
            if (toggleList.Count > 0)
            {
                for (int i = 0; i < toggleList.Count; i++)
                {
                    toggleList[i].enabled = false;
                }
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
            if (!m_isOnToggleWait)
            {
                return;
            }

            // Counts scaled frame time. At 60 fps, the timer reaches 1.2 after about 72 frames,
            // and the toggles are re-enabled on the next call.
            if (m_ToggleTimer >= m_ToggleTotalTime)
            {
                m_isOnToggleWait = false;
                m_ToggleTimer = 0;
                OpenToggle();
            }
            else
            {
                m_ToggleTimer += Time.deltaTime;
            }
        }

        public void SelectCandy(GameObject go)
        {
            // Tapping the entry that is already chosen does nothing.
            if (m_prevCandy != null && m_prevCandy.name == go.name)
                return;
            Debug.Log("======OnClickCallback");
            RewardManager rm = candyScroll.GetComponent<RewardManager>();
            if (rm != null)
            {
                // When Requeset returns true, the pick stops here; the selection goes on only when
                // it returns false or there is no RewardManager.
                bool freeToDo = rm.Requeset(go, 0);
                Debug.Log("======request===" + freeToDo);
                if (freeToDo)
                {
                    return;
                }
            }

            if (m_isSelectCandy)
            {
                return;
            }

            m_isSelectCandy = true;

            // int.Parse throws if the entry name is not an integer.
            m_SelectCandy = int.Parse(go.name);

            AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_click_button);
            if (ClickCount >= 1)
            {
                ClickCount = 0;
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Great4_3());
            }
            else
                ClickCount++;

            // Moves the "right" mark from the previous candy entry to this one.
            if (m_prevCandy != null)
            {
                m_prevCandy.transform.Find("right").gameObject.SetActive(false);
            }
            go.transform.Find("right").gameObject.SetActive(true);
            m_prevCandy = go;

            // Later taps on the ice cream will place this candy.
            m_isCreateCandy = true;

            // The touch guide appears at the ice cream only on the first pick of candy, fruits or
            // sprinkles.
            if (!m_touchGuide)
            {
                m_touchGuide = true;
                GuideManager.Instance.ShowGuideTouch(icecream.transform.position, true);
            }

            if (!m_isNextReady)
            {
                m_isNextReady = true;
                StepEnd();
            }

            m_isSelectCandy = false;
        }

        public void SelectSyrup(GameObject go)
        {
            // Same gate and repeat check as candy, but syrup is applied straight away instead of
            // through tap placement.
            if (m_prevSyrup != null && m_prevSyrup.name == go.name)
                return;
            Debug.Log("======OnClickCallback");
            RewardManager rm = syrupScroll.GetComponent<RewardManager>();
            if (rm != null)
            {
                bool freeToDo = rm.Requeset(go, 0);
                Debug.Log("======request===" + freeToDo);
                if (freeToDo)
                {
                    return;
                }
            }

            if (m_isSelectSyrup)
            {
                return;
            }

            m_isSelectSyrup = true;

            m_SelectSyrup = int.Parse(go.name);

            AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_click_button);
            if (ClickCount >= 1)
            {
                ClickCount = 0;
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Great4_3());
            }
            else
                ClickCount++;

            if (m_prevSyrup != null)
            {
                m_prevSyrup.transform.Find("right").gameObject.SetActive(false);
            }
            go.transform.Find("right").gameObject.SetActive(true);
            m_prevSyrup = go;

            // Points the syrup sprite at the chosen image; for example, index 2 gives
            // ".../dec/syrup/2.png".
            string str = AppConfigs.Product_Name + "/1Rainbow_Popcorn_cut/dec/syrup/" + m_SelectSyrup + ".png";
            syrup.GetComponent<DynamicAsset>().url = str;

            // Marks syrup finished once, until reset.
            if (m_isFirstSelectSyrup)
            {
                m_isFirstSelectSyrup = false;
                if (menuLayer)
                {
                    menuLayer.MakeFinish(MenuLayer.syrup10g);
                }
            }

            if (!m_isNextReady)
            {
                m_isNextReady = true;
                StepEnd();
            }

            m_isSelectSyrup = false;
        }

        public void SelectFruits(GameObject go)
        {
            // Same flow as SelectCandy, for the fruit list and fruit placement.
            if (m_prevFruits != null && m_prevFruits.name == go.name)
                return;
            Debug.Log("======OnClickCallback");
            RewardManager rm = fruitsScroll.GetComponent<RewardManager>();
            if (rm != null)
            {
                bool freeToDo = rm.Requeset(go, 0);
                Debug.Log("======request===" + freeToDo);
                if (freeToDo)
                {
                    return;
                }
            }

            if (m_isSelectFruits)
            {
                return;
            }

            m_isSelectFruits = true;

            m_SelectFruits = int.Parse(go.name);

            AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_click_button);
            if (ClickCount >= 1)
            {
                ClickCount = 0;
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Great4_3());
            }
            else
                ClickCount++;

            if (m_prevFruits != null)
            {
                m_prevFruits.transform.Find("right").gameObject.SetActive(false);
            }
            go.transform.Find("right").gameObject.SetActive(true);
            m_prevFruits = go;

            m_isCreateFruits = true;

            if (!m_touchGuide)
            {
                m_touchGuide = true;
                GuideManager.Instance.ShowGuideTouch(icecream.transform.position, true);
            }

            if (!m_isNextReady)
            {
                m_isNextReady = true;
                StepEnd();
            }

            m_isSelectFruits = false;
        }

        public void SelectSprincle(GameObject go)
        {
            // Same flow as SelectCandy, for the sprinkle list and sprinkle placement.
            if (m_prevSprincle != null && m_prevSprincle.name == go.name)
                return;
            Debug.Log("======OnClickCallback");
            RewardManager rm = sprincleScroll.GetComponent<RewardManager>();
            if (rm != null)
            {
                bool freeToDo = rm.Requeset(go, 0);
                Debug.Log("======request===" + freeToDo);
                if (freeToDo)
                {
                    return;
                }
            }

            if (m_isSelectSprincle)
            {
                return;
            }

            m_isSelectSprincle = true;

            m_SelectSprincle = int.Parse(go.name);

            AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_click_button);
            if (ClickCount >= 1)
            {
                ClickCount = 0;
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Great4_3());
            }
            else
                ClickCount++;

            if (m_prevSprincle != null)
            {
                m_prevSprincle.transform.Find("right").gameObject.SetActive(false);
            }
            go.transform.Find("right").gameObject.SetActive(true);
            m_prevSprincle = go;

            m_isCreateSprincle = true;

            if (!m_touchGuide)
            {
                m_touchGuide = true;
                GuideManager.Instance.ShowGuideTouch(icecream.transform.position, true);
            }

            if (!m_isNextReady)
            {
                m_isNextReady = true;
                StepEnd();
            }

            m_isSelectSprincle = false;
        }

        void StopCreate()
        {
            // Turns off all three tap placement modes; syrup has none.
            m_isCreateCandy = false;
            m_isCreateFruits = false;
            m_isCreateSprincle = false;
        }

        void nextButtonClick()
        {
            // Only lists that are still active are told to hide. DisappearFunc is given true here.
            hideResetButton();
            if (toggleGroup)
            {
                toggleGroup.SetActive(false);
                CloseToggle();

                if( sprincleScroll.activeSelf ) sprincleScroll.GetComponent<ScrollRectExtends>().DisappearFunc(true);
                if( candyScroll.activeSelf ) candyScroll.GetComponent<ScrollRectExtends>().DisappearFunc(true);
                if( fruitsScroll.activeSelf )  fruitsScroll.GetComponent<ScrollRectExtends>().DisappearFunc(true);
                if( syrupScroll.activeSelf )  syrupScroll.GetComponent<ScrollRectExtends>().DisappearFunc(true);
            }

            // Step10 is looked up as a sibling named "Step10". It receives the cup number and the
            // syrup index, which is -1 if no syrup was picked or if it was reset.
            Transform step10_trans = transform.parent.Find("Step10");
            step10_trans.GetComponent<Step10>().SelectMakerNum = SelectMakerNum;
            step10_trans.GetComponent<Step10>().SelectSyrup = m_SelectSyrup;

            AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_clock_claps);
            AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_voila_cant_wait_to_try);

            goStep(10);
        }

    }
}
