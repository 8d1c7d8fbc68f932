/*
 * Runs the eating step that ends the hotdog scene. Start repeats the decoration setup from the
 * selections Step6 copied, places the salt-and-pepper layer over the hotdog and shows the eat
 * button. Once InitCount has been called five times, eating starts: the screen is captured into
 * finalFood's painter and the hotdog and deco are hidden. Update calls EatFood each frame; clicks
 * inside area erase bites, spawn crumbs and raise progress until 90 percent, when StepEnd runs
 * after a second and shows the eat-again button. Eat-again clears the canvas to start over, and
 * the next button shows an ad and loads the choose scene.
 */
using DG.Tweening;
using UnityEngine;
using System;
using UnityEngine.UI;


namespace Module5_HotdogScene
{
    public class Step7 : StepBase
    {
        public GameObject hotdog;
        /// <summary>
        /// Its sprite is set by Step6's nextButtonClick to the painted hotdog texture.
        /// </summary>
        public GameObject sausage;          //用来存传过来的涂抹效果用的

        public GameObject front;     //前景热狗
        public GameObject box;

        public GameObject boxfront;

        public GameObject cheese;
        public GameObject meat;
        public GameObject vegetable;
        public GameObject deco;      //盐和胡椒

        public GameObject area;

        public GameObject finalFood;            //碗一样的东西，用来噶热狗屑

        public int SelectBoxType = 1;
        public int SelectMeatType = 0;
        public int SelectCheeseType = 0;
        public int SelectVeggieType = 0;

        /// <summary>
        /// The default of -1 includes every layer.
        /// </summary>
        public LayerMask FoodLayerMask = -1;    //用来限定能噶热狗的区域的Layermask

        /// <summary>
        /// Turned on by the eat and eat-again buttons; EatFood does nothing while it is false.
        /// </summary>
        private bool m_isEat = false;
        private bool m_isEatFinish = false;
        /// <summary>
        /// Makes the first eating frame activate finalFood and reset its checker only once.
        /// </summary>
        private bool m_isInitEat = false;
        public int cornType = -1;

        void Start()
        {
            if (hotdog)
            {
            }

            if (box)
            {
                string path = AppConfigs.Product_Name + "/5hotdog_cut/decoration/box/down/" + SelectBoxType + ".png";
                string frontbg = AppConfigs.Product_Name + "/5hotdog_cut/decoration/box/on/" + SelectBoxType + ".png";

                // Same box mapping as Step6, so both steps show the same images.
                if (SelectBoxType >= 1 && SelectBoxType <= 9)
                    path = AppConfigs.Product_Name + "/5hotdog_cut/decoration/box/down/" + "1_9" + ".png";

                if (SelectBoxType >= 11 && SelectBoxType <= 13)
                    path = AppConfigs.Product_Name + "/5hotdog_cut/decoration/box/down/" + "11_13" + ".png";

                box.GetComponent<DynamicAsset>().url = path;
                boxfront.GetComponent<DynamicAsset>().url = frontbg;
            }

            if (cheese)
            {
                string path = AppConfigs.Product_Name + "/5hotdog_cut/decoration/cheese/" + SelectCheeseType + ".png";
                cheese.transform.Find("1").GetComponent<DynamicAsset>().url = path;
                cheese.transform.Find("2").GetComponent<DynamicAsset>().url = path;
            }

            if (meat)
            {
                string path = AppConfigs.Product_Name + "/5hotdog_cut/decoration/meat/" + SelectMeatType + ".png";
                meat.transform.Find("1").GetComponent<DynamicAsset>().url = path;
                meat.transform.Find("2").GetComponent<DynamicAsset>().url = path;
            }

            if (vegetable)
            {
                string path = AppConfigs.Product_Name + "/5hotdog_cut/decoration/vegetables/" + SelectVeggieType + ".png";
                vegetable.transform.Find("1").GetComponent<DynamicAsset>().url = path;
                vegetable.transform.Find("2").GetComponent<DynamicAsset>().url = path;
            }




            if (deco)
            {
                // Puts the salt-and-pepper layer over the hotdog before the eat capture includes
                // it.
                deco.transform.position = hotdog.transform.position;
            }

            _nextButtonClick += nextButtonClick;

            showEatButton();
        }

        void Update()
        {
            // Runs every frame but returns at once unless eating is on and not finished.
            EatFood();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // Paired with the RemoveListener in OnDisable using the same handler.
            Messenger.AddListener("EVENT_CLICK_EATAGAIN_BTN", onEatAgainButtonClick);   //click reeat button
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            Messenger.RemoveListener("EVENT_CLICK_EATAGAIN_BTN", onEatAgainButtonClick); //click reeat button
        }

        void onEatButtonClick()
        {

            hideNextButton();
            // Invoke calls hideEatButton by name after 5 seconds.
            Invoke("hideEatButton", 5f);
            finalFood.SetActive(true);
            CaptureFood();
            m_isEat = true;
            Debug.Log("到这里了！");
        }

        void onEatAgainButtonClick()
        {
            // Canvas and checker are reset here because m_isInitEat stays true, so EatFood won't
            // reset them again.
            hideEatAgainButton();
            finalFood.GetComponent<RenderTexturePainter>().ResetCanvas();
            finalFood.GetComponent<PaintCompleteChecker>().Reset();
            m_isEatFinish = false;
            m_isEat = true;
            Debug.Log("到这里了！");
        }

        void CaptureFood()
        {
            // The capture happens before hotdog and deco are hidden, so the painter's source image
            // still shows them.
            finalFood.GetComponent<RenderTexturePainter>().sourceTexture = finalFood.GetComponent<ScreenCapture>().CaptureTexture2D(false);
            finalFood.GetComponent<RenderTexturePainter>().Init();
            hotdog.SetActive(false);
            deco.SetActive(false);
        }


        void EatFood()
        {
            if (m_isEatFinish) return;
            if (m_isEat == false) return;
            if (!m_isInitEat)
            {
                m_isInitEat = true;
                finalFood.SetActive(true);
                finalFood.GetComponent<PaintCompleteChecker>().Reset();
            }

            if (Input.GetMouseButtonDown(0))
            {
                Collider2D[] hits = null;
                bool isClickArea = false;

                // Only hits[0] is compared with area; if another collider comes first in the
                // array, the click is ignored.
                hits = Physics2D.OverlapPointAll(Camera.main.ScreenToWorldPoint(Input.mousePosition), FoodLayerMask);

                if (hits != null && hits.Length > 0 && hits[0].gameObject == area)
                {
                    isClickArea = true;
                }
                if (!isClickArea)
                    return;
                // The same screen point goes to the painter and the checker, so Progress matches
                // the bites that are shown.
                finalFood.GetComponent<RenderTexturePainter>().ClickDraw(Input.mousePosition);
                finalFood.GetComponent<PaintCompleteChecker>().ClickDraw(Input.mousePosition);

                // Crumbs are placed at the click's world point on the front sorting layer with
                // order 400.
                GameObject effect = Instantiate(Resources.Load(AppConfigs.Product_Name + "/Prefab/EatCrumb")) as GameObject; ;
                effect.transform.SetParent(finalFood.transform.parent);
                effect.transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                effect.GetComponent<ParticleSystem>().GetComponent<Renderer>().sortingLayerName = frontsortingLayerName;
                effect.GetComponent<ParticleSystem>().GetComponent<Renderer>().sortingOrder = 400;

                effect.GetComponent<ParticleSystem>().Play();
                AudioManager.Instance.PlayMusic(SoundConfig.Sound_monster_eat);
            }

            // Checked every eating frame, not only on clicks; at 0.9, 90 percent of the area is
            // eaten.
            if (finalFood.GetComponent<PaintCompleteChecker>().Progress >= 0.9f)
            {
                //如果吃完了，就把这个drawcanvas全部设成白色，然后使得里面的texture脱离，否则绘图时一直在帮忙计算，比较耗性能（好像）
                finalFood.GetComponent<RenderTexturePainter>().ShowScribbleComplete();
                Debug.Log("吃完了！");
                m_isEatFinish = true;
                m_isEat = false;

                // StepEnd runs one second later through Invoke.
                if (m_isEatFinish)
                    Invoke("StepEnd", 1f);
            }
        }

        /// <summary>
        /// After the base StepEnd, plays a burp and offers the eat-again button.
        /// </summary>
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

        /// <summary>
        /// Counts calls in the inherited m_initCount; once the counter reaches 5, this call and
        /// every later one start eating.
        /// </summary>
        public void InitCount(GameObject go)
        {
            m_initCount++;

            Debug.Log("m_initCount==========" + m_initCount+"go.name == "+go.name);


            if (m_initCount >= 5)
            {
                onEatButtonClick();
            }
        }
    }
}
