/*
 * Runs the final eating step. Start builds image paths from the chosen syrup, corn and box values,
 * and InitCount starts eating on its third call by capturing the plated food into a
 * RenderTexturePainter and hiding the live sprites. Each frame, EatFood turns clicks on the area
 * collider into bites that erase the painter, add to PaintCompleteChecker, spawn crumbs and play a
 * sound. At 90% progress it stops and calls StepEnd after one second, which plays a burp and
 * offers eat-again, resetting both painter and checker. The next button shows an ad and loads the
 * choose scene.
 */
using UnityEngine;


namespace Module1_PopCornScene
{
    public class Step10 : StepBase
    {
        public GameObject popcorn;
        public GameObject front;
        public GameObject deco;
        public GameObject area;
        public GameObject finalFood;
        public int boxType;

        /// <summary>
        /// -1 sets every bit of the LayerMask, so by default the click test sees colliders on all
        /// layers.
        /// </summary>
        public LayerMask FoodLayerMask = -1;
        public GameObject syrup;
        public int SelectSyrup;

        public int cornType = -1;

        /// <summary>
        /// Set when eating is active, set together with m_isEatFinish when the food is eaten, and
        /// reset by eat-again.
        /// </summary>
        bool m_isEat;
        bool m_isEatFinish;
        /// <summary>
        /// Makes the reset in EatFood happen only on the first active frame; eat-again resets the
        /// checker itself.
        /// </summary>
        bool m_isInitEat;
        void Start()
        {
            if (syrup)
            {
                // The path ends in the syrup index, so SelectSyrup 2 loads ".../dec/syrup/2.png".
                var syrupUrl = AppConfigs.Product_Name + "/1Rainbow_Popcorn_cut/dec/syrup/" + SelectSyrup + ".png";
                syrup.GetComponent<DynamicAsset>().url = syrupUrl;
                syrup.SetActive(true);
            }
            if (popcorn)
            {
                popcorn.GetComponent<DynamicAsset>().url = "galvivex/1Rainbow_Popcorn_cut/11/" + cornType + ".png";
            }
            if (front)
            {
                front.GetComponent<DynamicAsset>().url = "galvivex/1Rainbow_Popcorn_cut/12/popcorn_box/box_" + boxType + ".png";
            }
            if (deco)
            {
                // Puts deco on the popcorn's position, so popcorn must be assigned whenever deco
                // is.
                deco.transform.position = popcorn.transform.position;
            }

            _nextButtonClick += nextButtonClick;
            showEatButton();
        }

        void Update()
        {
            EatFood();
        }
        protected override void OnEnable()
        {
            base.OnEnable();
            // Listens only while enabled and unsubscribes in OnDisable, so a disabled step ignores
            // eat-again clicks.
            Messenger.AddListener(AppEvent.EVENT_CLICK_EATAGAIN_BTN, onEatAgainButtonClick);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            Messenger.RemoveListener(AppEvent.EVENT_CLICK_EATAGAIN_BTN, onEatAgainButtonClick);
        }

        void onEatButtonClick()
        {
            hideNextButton();
            // Invoke finds the method by its name string, so renaming hideEatButton quietly stops
            // it from running.
            Invoke("hideEatButton", 5);
            finalFood.SetActive(true);
            // Capture runs before m_isEat is set, so the first eating frame already has a texture
            // to erase.
            CaptureFood();
            m_isEat = true;
            Debug.Log("到这里了！");
        }
        void onEatAgainButtonClick()
        {
            hideEatAgainButton();
            // Eat-again clears the bites and the progress, then turns eating on again.
            finalFood.GetComponent<RenderTexturePainter>().ResetCanvas();
            finalFood.GetComponent<PaintCompleteChecker>().Reset();
            m_isEatFinish = false;
            m_isEat = true;
            Debug.Log("到这里了！");

        }
        void CaptureFood()
        {
            // The capture becomes the painter's source image, and the live popcorn is hidden only
            // after it so that it shows in the capture.
            finalFood.GetComponent<RenderTexturePainter>().sourceTexture = finalFood.GetComponent<ScreenCapture>().CaptureTexture2D();
            finalFood.GetComponent<RenderTexturePainter>().Init();
            popcorn.SetActive(false);
            // Syrup and deco are optional, as in Start.
            if (syrup)
            {
                syrup.SetActive(false);
            }
            if (deco)
            {
                deco.SetActive(false);
            }
        }
        void EatFood()
        {
            if (m_isEatFinish)
            {
                return;
            }
            if (!m_isEat)
            {
                return;
            }
            if (!m_isInitEat)
            {
                m_isInitEat = true;
                finalFood.SetActive(true);
                finalFood.GetComponent<PaintCompleteChecker>().Reset();

            }
            if (Input.GetMouseButtonDown(0))
            {
                var targetTouchArr = Physics2D.OverlapPointAll(Camera.main.ScreenToWorldPoint(Input.mousePosition), FoodLayerMask);

                bool isTouch = false;
                // Only the first collider returned is compared with area, so a tap counts only
                // when area is the first hit on the mask.
                if (targetTouchArr!=null && targetTouchArr.Length>0 && targetTouchArr[0].gameObject == area)
                {
                    isTouch = true;
                }

                if (!isTouch)
                {
                    return;
                }
                // Painter and checker get the same screen point, so the visible bite and the
                // progress count match.
                finalFood.GetComponent<RenderTexturePainter>().ClickDraw(Input.mousePosition);
                finalFood.GetComponent<PaintCompleteChecker>().ClickDraw(Input.mousePosition);

                GameObject EatCrumbGo = GameObject.Instantiate(Resources.Load(AppConfigs.Product_Name + "/Prefab/EatCrumb")) as GameObject;
                EatCrumbGo.transform.SetParent(finalFood.transform.parent);
                EatCrumbGo.transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                EatCrumbGo.GetComponent<ParticleSystem>().GetComponent<Renderer>().sortingLayerName = frontsortingLayerName;
                // Crumbs go on the front sorting layer at order 400 so they show above the food.
                EatCrumbGo.GetComponent<ParticleSystem>().GetComponent<Renderer>().sortingOrder = 400;
                EatCrumbGo.GetComponent<ParticleSystem>().Play();

                AudioManager.Instance.PlayMusic(SoundConfig.Sound_monster_eat);
             }
            // This runs every active frame, even with no click, and 0.9 means 90% of the food is
            // eaten.
            if (finalFood.GetComponent<PaintCompleteChecker>().Progress >= 0.9f)
            {
                finalFood.GetComponent<RenderTexturePainter>().ShowScribbleComplete();
                Debug.Log("吃完了！");

                //吃完了
                m_isEatFinish = true;
                m_isEat = false;

                if (m_isEatFinish)
                {
                    // Both flags changed above make EatFood return early until eat-again, so
                    // StepEnd is only scheduled once per meal.
                    Invoke("StepEnd", 1f);
                }
            }
        }
        protected override void StepEnd()
        {
            base.StepEnd();
            AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_burp);

            showEatAgainButton();
        }

        void nextButtonClick()
        {
            ShowAD();
            MySceneManager.Instance.ReplaceScene("0_3_ChooseScene");

        }

        public void InitCount()
        {
            m_initCount++;
            Debug.Log("m_initCount=========="+m_initCount);
            // The third call starts eating; because the test is >=, any later call starts it
            // again.
            if (m_initCount>=3)
            {
                onEatButtonClick();
            }
        }
    }
}
