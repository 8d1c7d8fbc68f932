/*
 * Runs the sauce-painting step of the hotdog scene. Start loads fifteen pen textures, points the
 * box, cheese, meat and vegetable sprites at assets chosen by the Select fields, slides the
 * painter in with a drag guide, and fills the sauce scroll with icons whose clicks call
 * SelectPainter. Picking a sauce swaps the painter's pen texture and sprite in a slide-out,
 * slide-in sequence. While the painter hovers over the hotdog, PaintCream draws into both the
 * hotdog's RenderTexturePainter and its PaintCompleteChecker and ends the step at one percent
 * coverage. The next button copies the selections and the painted texture into Step7, then moves
 * to step 7.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.Events;
using System.IO;

namespace Module5_HotdogScene
{
    public class Step6 : StepBase
    {
        /// <summary>
        /// Needs PaintLogic, PaintCompleteChecker and RenderTexturePainter components; Start,
        /// PaintCream, SelectPainter and nextButtonClick all fetch them from this object.
        /// </summary>
        public GameObject hotdog;

        public GameObject box;
        public GameObject boxfront;

        public GameObject cheese;
        public GameObject meat;
        public GameObject vegetable;
        public GameObject painter;

        public GameObject stickScroll;

        /// <summary>
        /// Read in Start to build asset paths and copied onto Step7 in nextButtonClick, so they
        /// must be set before this step's Start runs.
        /// </summary>
        public int SelectBoxType = 1;
        public int SelectMeatType = 0;
        public int SelectCheeseType = 0;
        public int SelectVeggieType = 0;

        /// <summary>
        /// The scroll item chosen last; lets SelectPainter ignore a repeat click and hide that
        /// item's "right" mark when another is picked.
        /// </summary>
        private GameObject m_prevStick;
        private bool m_isInsertStick = false;
        /// <summary>
        /// True while the sauce swap sequence plays; further selections are ignored until the last
        /// callback clears it.
        /// </summary>
        private bool m_isSelectStick = false;
        /// <summary>
        /// The painter's position before it slides in; every sauce swap returns the painter here.
        /// </summary>
        private Vector3 m_stickPos = Vector3.zero;
        private bool m_isNextReady = false;
        /// <summary>
        /// Makes the scroll bar disappear only on the first drag of the painter.
        /// </summary>
        private bool m_isStickScrollDisappear = false;
        private bool m_isPaintCreamFinish = false;
        /// <summary>
        /// Lets the first paint call activate the hotdog and reset the checker, so coverage counts
        /// from zero.
        /// </summary>
        private bool m_painterInit = false;
        /// <summary>
        /// Keeps the sound, voice line, menu tick and StepEnd from repeating once the threshold is
        /// passed.
        /// </summary>
        private bool m_isPaintDrawLineFinish = false;

        /// <summary>
        /// Index i holds the resource named i + 1, so the sauce item named "3" paints with
        /// penlist[2].
        /// </summary>
        Texture[] penlist = new Texture[15];

        private int m_SelectStick;

        /// <summary>
        /// Counts accepted selections so that the praise sound plays on every second one.
        /// </summary>
        private int ClickCount = 0;

        void Start()
        {
            if (hotdog)
            {
                hotdog.GetComponent<PaintLogic>().OnHoverEvent += OnCreamHover;
                hotdog.SetActive(true);

                for (int i = 0; i < 15; i++)
                {
                    // Resources are named 1 to 15 and stored at indexes 0 to 14.
                    penlist[i] = Instantiate(Resources.Load(AppConfigs.Product_Name + "/sauce1/" + (i + 1))) as Texture;
                }

            }

            if (box)
            {
                string path = AppConfigs.Product_Name + "/5hotdog_cut/decoration/box/down/" + SelectBoxType + ".png";
                string frontbg = AppConfigs.Product_Name + "/5hotdog_cut/decoration/box/on/" + SelectBoxType + ".png";

                // Box types 1 to 9 share one bottom image and 11 to 13 share another, while the
                // front image always uses the type's own number; for example, type 12 gives bottom
                // "11_13.png" and front "12.png", and type 10 keeps "10.png" for both.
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
                // Children "1" and "2" both get the same image, so the topping shows on both
                // halves.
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



            if (painter && painter.GetComponent<MySpriteDrag>())
            {
                painter.GetComponent<MySpriteDrag>().OnBeginDragAction += OnBeginDragActionFood;
                painter.GetComponent<MySpriteDrag>().OnEndDragAction += OnEndDragActionFood;
                painter.GetComponent<MySpriteDrag>().OnTweenBackAction += OnTweenBackActionFood;

                AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_tool_slide_in_and_out, 1f, 0f, true);
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_lets_remove_edges_waffle);
                // Recorded before Movein starts, so SelectPainter has a fixed point to return the
                // painter to.
                m_stickPos = painter.transform.position;
                // Set before Movein is called; it shows a repeating guide that drags from the
                // painter to the hotdog.
                _moveinEndAction = delegate ()
                {
                    GuideManager.Instance.ShowGuideMove(painter.transform.position, hotdog.transform.position, isRepeat: true);
                };
                Movein(painter, 0.8f, 10f, Vector3.zero);
            }

            if (stickScroll)
            {
                // Each Content child is named by its sauce number; the name builds the icon path
                // here and is parsed as an int in SelectPainter, so names must be numbers from 1
                // to 15 to index penlist.
                int count = stickScroll.transform.Find("ViewPoint").Find("Content").childCount;
                for (int i = 0; i < count; i++)
                {
                    stickScroll.transform.Find("ViewPoint").Find("Content").GetChild(i).Find("item").GetComponent<DynamicAsset>().url = AppConfigs.Product_Name + "/5hotdog_cut/decoration/sauce_icon/" + stickScroll.transform.Find("ViewPoint").Find("Content").GetChild(i).name + ".png";
                    stickScroll.transform.Find("ViewPoint").Find("Content").GetChild(i).Find("right").GetComponent<DynamicAsset>().url = AppConfigs.Product_Name + "/dec/right.png";

                    // Captured in a local for each pass, so every click listener selects its own
                    // item.
                    var go = stickScroll.transform.Find("ViewPoint").Find("Content").GetChild(i).gameObject;

                    stickScroll.transform.Find("ViewPoint").Find("Content").GetChild(i).Find("item").GetComponent<SpriteTouch>().onClick.AddListener(delegate
                    {
                        SelectPainter(go);
                    });

                }
                // Called only after every icon url and listener is in place.
                stickScroll.GetComponent<ScrollRectExtends>().Init();
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_selection_bar_move_in);

            }
           
            _nextButtonClick += nextButtonClick;
        }

        void Update()
        {
        }

        /// <summary>
        /// Hiding the scroll on the first drag clears the view for painting; later drags skip it.
        /// </summary>
        override protected void OnBeginDragActionFood(MySpriteDrag spriteDrag)
        {
            base.OnBeginDragActionFood(spriteDrag);
            switch (spriteDrag.gameObject.name)
            {
                case "Painter":
                    if (m_isStickScrollDisappear == false)
                    {
                        m_isStickScrollDisappear = true;
                        stickScroll.GetComponent<ScrollRectExtends>().DisappearFunc(true);
                    }
                    break;
            }
        }

     

        /// <summary>
        /// Raised by PaintLogic on the hotdog; only the object named "Painter" paints.
        /// </summary>
        void OnCreamHover(GameObject go)
        {
            switch (go.name)
            {
                case "Painter":
                    PaintCream();
                    break;
            }
        }

        void OnCreamHoverOut(GameObject go)
        {
            switch (go.name)
            {
                case "Painter":
                    AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_pouring_sauce);
                    break;
            }
        }

        /// <summary>
        /// Runs on each hover event, drawing at the screen position of the painter's "trigger"
        /// child into both the visible texture and the checker, so Progress follows what is drawn.
        /// </summary>
        void PaintCream()
        {
            if (m_isPaintCreamFinish) return;
            if (m_painterInit == false)
            {
                m_painterInit = true;
                hotdog.SetActive(true);
                hotdog.GetComponent<PaintCompleteChecker>().Reset();
            }
            AudioManager.Instance.PlayMusic(SoundConfig.Sound_pouring_sauce, 1f, false, false, true);
            hotdog.GetComponent<RenderTexturePainter>().Drawing(Camera.main.WorldToScreenPoint(painter.transform.Find("trigger").position));

            hotdog.GetComponent<PaintCompleteChecker>().Drawing(Camera.main.WorldToScreenPoint(painter.transform.Find("trigger").position));

            if (m_isPaintDrawLineFinish == false)
            {
                // A threshold of 0.01 means about one percent of the area; drawing still goes on
                // after this, and the flag only stops the finishing actions from repeating.
                if (hotdog.GetComponent<PaintCompleteChecker>().Progress >= 0.01f)
                {
                    AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_pouring_sauce);
                    AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_it_smells_so_good);
                    m_isPaintDrawLineFinish = true;

                    if (menuLayer)
                    {
                        menuLayer.MakeFinish(MenuLayer.sauces30ml);
                    }

                    StepEnd();

                }
            }


        }

        public void SelectPainter(GameObject go)
        {
            // Clicking the item that is already selected does nothing.
            if (m_prevStick != null && m_prevStick.name == go.name)
            {
                return;
            }
            Debug.Log("======OnClickCallback");
            // RewardManager may take over the click; when Requeset returns true, selection stops
            // before any state changes.
            var rewardmgr = stickScroll.GetComponent<RewardManager>();
            if (rewardmgr != null)
            {
                var requestAd = rewardmgr.Requeset(go, 0, true);
                Debug.Log("======request===" + requestAd);
                if (requestAd)
                    return;
            }


            // This guard comes after the reward check, so a click made during a swap can still
            // reach RewardManager.
            if (m_isSelectStick) return;
            m_isSelectStick = true;
            // int.Parse throws a FormatException if the item name is not a number.
            m_SelectStick = int.Parse(go.name);
            AudioManager.Instance.PlaySoundEffect(SoundConfig.LoadingSound());

            // Example: the first accepted click moves ClickCount from 0 to 1 with no praise, and
            // the second resets it to 0 and plays Great4_3.
            if (ClickCount >= 1)
            {
                ClickCount = 0;
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Great4_3());
            }
            else
            {
                ClickCount++;
            }
            
            if (m_prevStick != null)
            {
                m_prevStick.transform.Find("right").gameObject.SetActive(false);
            }
            go.transform.Find("right").gameObject.SetActive(true);

            m_prevStick = go;

            string path = "galvivex/5hotdog_cut/decoration/sauce2/" + m_SelectStick + ".png";

            Sequence seq = DOTween.Sequence();
            // Dragging stays off until the sequence ends, so the painter can't be grabbed
            // mid-slide.
            painter.GetComponent<MySpriteDrag>().enabled = false;
           
            // The pen changes at once, before the sprite swap; item "1" uses penlist[0].
            hotdog.GetComponent<RenderTexturePainter>().penTex = penlist[m_SelectStick - 1];

            // The painter slides to x = 10 over 1 s, its sprite url is swapped there, it eases
            // back to m_stickPos over 1 s, and then drag and selection are enabled again; about 2
            // s in all.
            seq.Append(painter.transform.DOMoveX(10f, 1f).SetEase(Ease.InBack));
            seq.AppendCallback(delegate ()
            {
                painter.GetComponent<DynamicAsset>().url = path;
            });
            seq.Append(painter.transform.DOMove(m_stickPos, 1f).SetEase(Ease.OutBack));
            seq.AppendCallback(delegate ()
            {
                painter.GetComponent<MySpriteDrag>().enabled = true;
                m_isSelectStick = false;
            });
        }

    
        void nextButtonClick()
        {
            //保存涂抹结果，跳到下一个场景
            AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_clock_claps);
            AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_voila_cant_wait_to_try);
            // Step7 is found as a sibling named "Step7"; its Start builds the same decoration
            // paths from these copied values.
            Transform step = transform.parent.Find("Step7");
            step.GetComponent<Step7>().SelectBoxType = SelectBoxType;
            step.GetComponent<Step7>().SelectMeatType = SelectMeatType;
            step.GetComponent<Step7>().SelectCheeseType = SelectCheeseType;
            step.GetComponent<Step7>().SelectVeggieType = SelectVeggieType;

            Texture2D tex2d = new Texture2D(hotdog.GetComponent<RenderTexturePainter>().renderTexture.width, hotdog.GetComponent<RenderTexturePainter>().renderTexture.height);
            // ReadPixels copies from RenderTexture.active, so the painter's texture must be active
            // first, and active is cleared to null afterwards.
            RenderTexture.active = hotdog.GetComponent<RenderTexturePainter>().renderTexture;
            Rect rex = new Rect(0, 0, hotdog.GetComponent<RenderTexturePainter>().renderTexture.width, hotdog.GetComponent<RenderTexturePainter>().renderTexture.height);
            tex2d.ReadPixels(rex, 0, 0);
            tex2d.Apply();
            RenderTexture.active = null;

            // The pivot is at the center; the sprite carries the painted sauce into Step7's
            // sausage renderer.
            Sprite sp = Sprite.Create(tex2d, rex, Vector2.one * 0.5f);
            step.GetComponent<Step7>().sausage.GetComponent<SpriteRenderer>().sprite = sp;

            goStep(7);
        }

    }
}
