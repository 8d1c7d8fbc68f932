/*
 * Lets the player drink the finished frappuccino by tapping it. The second call to InitCount
 * starts the drink: a texture captured by finalFood's ScreenCapture becomes the painter's picture,
 * and the real drink is hidden. Each frame, EatFood turns a tap whose topmost hit is the drink
 * area into a stroke on both the painter and the progress checker. Once progress reaches 0.9, the
 * round ends, and a second later StepEnd burps and offers drink again. The m_isEat and
 * m_isEatFinish flags keep EatFood idle before the start and between rounds; drink again resets
 * the canvas and progress and sets the flags back.
 */
using UnityEngine;

namespace Module4_FrappuccinoScene
{
    /// <summary>
    /// Final step: the player drinks the frappuccino by tapping; at 90% drunk it burps and offers
    /// drink again. Next goes back to the dish choice.
    /// </summary>
    public class Step15 : StepBase
    {
        public GameObject cup;
        public GameObject drink;
        public GameObject area;
        public GameObject finalFood;
        /// <summary>
        /// -1 sets every bit, so by default taps test colliders on all layers.
        /// </summary>
        public LayerMask FoodLayerMask = -1;

        /// <summary>
        /// Both are read only in Start, where they pick the cup and straw images, so they must be
        /// set before this step starts.
        /// </summary>
        public int cupType = -1;
        public int strawType = -1;

        /// <summary>
        /// Drinking runs only while m_isEat is set and m_isEatFinish is clear; m_isInitEat keeps
        /// the first-frame setup to a single run.
        /// </summary>
        bool m_isEat;
        bool m_isEatFinish;
        bool m_isInitEat;

        void Start()
        {
            if (cup)
            {
                cup.transform.Find("front").GetComponent<DynamicAsset>().url = "galvivex/4galaxy_frappuccino_cut/1/cup" + cupType + ".png";
                cup.transform.Find("straw").GetComponent<DynamicAsset>().url = AppConfigs.Product_Name + "/4galaxy_frappuccino_cut/6/straw" + strawType + ".png";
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
            // The eat button stays shown for 5 s after drinking starts, then hides.
            Invoke("hideEatButton", 5);
            finalFood.SetActive(true);
            CaptureFood();
            m_isEat = true;
        }

        void onEatAgainButtonClick()
        {
            hideEatAgainButton();
            // Drink again restores the full picture and progress before drinking resumes.
            finalFood.GetComponent<RenderTexturePainter>().ResetCanvas();
            finalFood.GetComponent<PaintCompleteChecker>().Reset();
            m_isEatFinish = false;
            m_isEat = true;
        }

        /// <summary>
        /// The captured drink goes into the painter and the drink itself is hidden, so the drunk
        /// picture replaces it.
        /// </summary>
        void CaptureFood()
        {
            finalFood.GetComponent<RenderTexturePainter>().sourceTexture = finalFood.GetComponent<ScreenCapture>().CaptureTexture2D();
            finalFood.GetComponent<RenderTexturePainter>().Init();
            drink.SetActive(false);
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
                // The mouse point is turned into world space and tested only against colliders in
                // FoodLayerMask.
                var targetTouchArr = Physics2D.OverlapPointAll(Camera.main.ScreenToWorldPoint(Input.mousePosition), FoodLayerMask);
                // Only counts if the topmost hit on the food layer is the drink area.
                if (targetTouchArr == null || targetTouchArr.Length == 0 || targetTouchArr[0].gameObject != area)
                {
                    return;
                }
                finalFood.GetComponent<RenderTexturePainter>().ClickDraw(Input.mousePosition);
                finalFood.GetComponent<PaintCompleteChecker>().ClickDraw(Input.mousePosition);
                AudioManager.Instance.PlayMusic(SoundConfig.Sound_drink);
            }
            // Checked every frame, not only on taps; a progress of 0.9 or more, such as 0.92, ends
            // the round.
            if (finalFood.GetComponent<PaintCompleteChecker>().Progress >= 0.9f)
            {
                finalFood.GetComponent<RenderTexturePainter>().ShowScribbleComplete();
                // Set before StepEnd is invoked, so the frames during the one-second wait skip
                // EatFood.
                m_isEatFinish = true;
                m_isEat = false;
                Invoke("StepEnd", 1f);
            }
        }

        protected override void StepEnd()
        {
            // Each finished round ends the step again: the base counts the dish only on the first
            // end but shows Next every time.
            base.StepEnd();
            AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_burp);
            showEatAgainButton();
        }

        void nextButtonClick()
        {
            ShowAD();
            MySceneManager.Instance.ReplaceScene("0_3_ChooseScene");
        }

        /// <summary>
        /// Drinking starts once the cup and the straw have loaded.
        /// </summary>
        public void InitCount()
        {
            // The count is not reset in the code shown; the second call starts drinking.
            m_initCount++;
            if (m_initCount >= 2)
            {
                onEatButtonClick();
            }
        }
    }
}
