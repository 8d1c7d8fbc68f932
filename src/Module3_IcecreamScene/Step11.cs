/*
 * Runs an ice-cream eating step: Start points sprites at assets chosen by SelectMakerNum and
 * SelectSyrup, hides the draggable spoon and guides the player to the paster. Tearout and Uncover
 * must run in that order; the end of Uncover captures the finished food into a paintable texture
 * and enables spoon dragging. Dropping the spoon on a bite point's PourLogic hover calls EatFood,
 * which erases a bite at that point and plays MoveSpoon to carry a mouthful back. Once the food
 * counts as eaten, StepEnd shows an eat-again button, and its message resets the canvas for
 * another round.
 */
using DG.Tweening;
using UnityEngine;

namespace Module3_IcecreamScene
{
    public class Step11 : StepBase
    {
        /// <summary>
        /// Set from outside before Start runs; it picks the cup, spoon and paster images, so a
        /// value left at -1 ends the asset paths in -1.png or cup-1.png.
        /// </summary>
        public int SelectMakerNum = -1;
        public int SelectSyrup = -1;
        public GameObject spoon;
        public GameObject spoonOnTop;
        public GameObject cover;
        public GameObject finalFood;
        public GameObject cup;
        public GameObject mask;
        public GameObject syrup;
        public GameObject paster;
        public GameObject pos1;
        public GameObject pos2;
        public GameObject pos3;
        public GameObject pos4;
        public GameObject pos5;
        /// <summary>
        /// Sprite of a mouthful shown on the spoon; CaptureFood fills it with a screenshot of the
        /// finished food.
        /// </summary>
        public GameObject spoonFood;
        public GameObject deco;
        public GameObject spoonPos;
        /// <summary>
        /// The cup's "icecream" child, hidden once the paintable finalFood takes its place.
        /// </summary>
        private GameObject m_food;
        /// <summary>
        /// True while bites may be taken; EatFood ignores hovers while it is false.
        /// </summary>
        private bool m_isEat = false;
        private bool m_isEatFinish = false;
        /// <summary>
        /// Guards the one-time showing and reset of finalFood in the first EatFood call; eating
        /// again does not clear it.
        /// </summary>
        private bool m_isInitEat = false;
        private bool m_eat1 = false;
        private bool m_eat2 = false;
        private bool m_eat3 = false;
        private bool m_eat4 = false;
        private bool m_eat5 = false;
        /// <summary>
        /// Tearout and Uncover each have a started flag, which blocks a second call, and Tearout
        /// also has a finished flag, which gates Uncover.
        /// </summary>
        private bool m_isTearout = false;
        private bool m_isTearoutFinish = false;
        private bool m_isUncover = false;
        private bool m_isUncoverFinish = false;
        /// <summary>
        /// Time added after each bite; a crumb burst is spawned when it reaches m_crumbTotalTime,
        /// and it then goes back to zero.
        /// </summary>
        private float m_crumbTimer;
        private float m_crumbTotalTime;
        private Vector3 m_eatPos = Vector3.zero;
        /// <summary>
        /// World position of spoonPos, where the spoon rests and jumps back to after each bite.
        /// </summary>
        private Vector3 m_spoonPos = Vector3.zero;

        void Start()
        {
            // The spoon is set up only if it has a MySpriteDrag, since every later step drives it
            // through that component.
            if (spoon && spoon.GetComponent<MySpriteDrag>())
            {
                spoon.GetComponent<DynamicAsset>().url = AppConfigs.Product_Name + "/" + "3Peanutbuttercup_icecream_cut" + "/" + "8" + "/" + SelectMakerNum + ".png";
                spoon.GetComponent<MySpriteDrag>().OnBeginDragAction += OnBeginDragActionFood;
                spoon.GetComponent<MySpriteDrag>().OnEndDragAction += OnEndDragActionFood;
                spoon.GetComponent<MySpriteDrag>().OnTweenBackAction += OnTweenBackActionFood;

                AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_tool_slide_in_and_out);
                m_spoonPos = spoonPos.transform.position;
                spoon.transform.position = m_spoonPos;
                // Dragging stays off and the spoon hidden until Tearout finishes and Uncover ends.
                spoon.GetComponent<MySpriteDrag>().enabled = false;
                spoon.SetActive(false);
            }

            if (spoonOnTop)
            {
                spoonOnTop.GetComponent<DynamicAsset>().url = AppConfigs.Product_Name + "/" + "3Peanutbuttercup_icecream_cut" + "/" + "8" + "/" + "cup" + SelectMakerNum + "_spoon.png";
                spoonOnTop.SetActive(true);
            }

            if (cover)
            {
                cover.transform.Find("paster").GetComponent<DynamicAsset>().url = AppConfigs.Product_Name + "/" + "3Peanutbuttercup_icecream_cut" + "/" + "8" + "/" + "cup" + SelectMakerNum + "_paster.png";
            }

            if (cup)
            {
                cup.GetComponent<DynamicAsset>().url = "galvivex/" + "3Peanutbuttercup_icecream_cut" + "/" + "8" + "/" + "cup" + SelectMakerNum + ".png";
                m_food = cup.transform.Find("icecream").gameObject;
            }

            if (syrup)
            {
                syrup.GetComponent<DynamicAsset>().url = AppConfigs.Product_Name + "/" + "1Rainbow_Popcorn_cut" + "/dec/syrup" + "/" + SelectSyrup + ".png";
                syrup.SetActive(true);
            }

            if (pos1)
            {
                pos1.GetComponent<PourLogic>().OnHoverEvent += OnPos1Hover;
            }

            if (pos2)
            {
                pos2.GetComponent<PourLogic>().OnHoverEvent += OnPos2Hover;
            }

            if (pos3)
            {
                pos3.GetComponent<PourLogic>().OnHoverEvent += OnPos3Hover;
            }

            if (pos4)
            {
                pos4.GetComponent<PourLogic>().OnHoverEvent += OnPos4Hover;
            }

            if (spoonFood)
            {
                spoonFood.SetActive(false);
            }

            if (deco)
            {
                // Places deco on the cup, so cup must be assigned whenever deco is.
                deco.transform.position = cup.transform.position;
            }

            // The inherited next-button event leads to nextButtonClick, which leaves for the
            // choose scene.
            _nextButtonClick += nextButtonClick;

            if (paster)
            {
                // The touch hint sits one unit above the paster, the first thing to tap.
                GuideManager.Instance.ShowGuideTouch(paster.transform.position + new Vector3(0, 1, 0));
            }
        }
        void Update()
        {

        }
        /// <summary>
        /// The eat-again listener exists only while the step is enabled; OnDisable removes the same
        /// delegate, so the two calls must stay paired.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();

            Messenger.AddListener("EVENT_CLICK_EATAGAIN_BTN", onEatAgainButtonClick);
        }
        protected override void OnDisable()
        {
            base.OnDisable();

            Messenger.RemoveListener("EVENT_CLICK_EATAGAIN_BTN", onEatAgainButtonClick);
        }
        /// <summary>
        /// Each bite point reacts only to an object named exactly "Spoon"; other objects hovering
        /// over it are ignored.
        /// </summary>
        void OnPos1Hover(GameObject go)
        {
            switch (go.name)
            {
                case "Spoon":
                    {
                        EatFood(pos1);
                    }
                    break;
                default:
                    break;
            }
        }
        void OnPos2Hover(GameObject go)
        {
            switch (go.name)
            {
                case "Spoon":
                    {
                        EatFood(pos2);
                    }
                    break;
                default:
                    break;
            }
        }
        void OnPos3Hover(GameObject go)
        {
            switch (go.name)
            {
                case "Spoon":
                    {
                        EatFood(pos3);
                    }
                    break;
                default:
                    break;
            }
        }
        void OnPos4Hover(GameObject go)
        {
            switch (go.name)
            {
                case "Spoon":
                    {
                        EatFood(pos4);
                    }
                    break;
                default:
                    break;
            }
        }
        void OnPos5Hover(GameObject go)
        {
            switch (go.name)
            {
                case "Spoon":
                    {
                        EatFood(pos5);
                    }
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// First stage: peels the paster and brings the spoon down; a repeat call returns at once.
        /// </summary>
        public void Tearout()
        {
            if (m_isTearout)
            {
                return;
            }
            m_isTearout = true;

            GuideManager.Instance.RemoveGuideTouch(-1);
            AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_paper_tear);
            AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_oh_yeah);

            // The paster rises 2 units in 0.5 s, slides 10 units right in 1 s, then the top spoon
            // makes one 0.5-high jump to the rest position in 1 s.
            Sequence seq = DOTween.Sequence();
            seq.Append(paster.transform.DOMoveY(paster.transform.position.y + 2, 0.5f));
            seq.Append(paster.transform.DOMoveX(paster.transform.position.x + 10, 1f).SetEase(Ease.InBack));
            seq.Append(spoonOnTop.transform.DOJump(m_spoonPos, 0.5f, 1, 1));
            // Swaps the decorative top spoon for the real draggable one at the same spot, then
            // moves the hint to the cover for Uncover.
            seq.AppendCallback(delegate ()
            {
                spoonOnTop.transform.SetParent(transform);
                spoonOnTop.SetActive(false);
                spoon.SetActive(true);
                paster.SetActive(false);
                m_isTearoutFinish = true;
                GuideManager.Instance.ShowGuideTouch(cover.transform.position);
            });
        }
        /// <summary>
        /// Second stage: ignored until Tearout's sequence has fully ended, and at most once.
        /// </summary>
        public void Uncover()
        {
            if (!m_isTearoutFinish)
            {
                return;
            }

            if (m_isUncover)
            {
                return;
            }
            m_isUncover = true;

            GuideManager.Instance.RemoveGuideTouch(-1);
            AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_soda_cup);
            AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_great);

            // The cover bounces 10 units right in four jumps over 2 s; only then is the food
            // captured and the spoon made draggable.
            cover.transform.DOJump(new Vector3(cover.transform.position.x + 10, cover.transform.position.y, cover.transform.position.z), 1.5f, 4, 2).OnComplete(delegate ()
            {
                cover.SetActive(false);
                onEatButtonClick();
                showEatButton();
                spoon.GetComponent<MySpriteDrag>().enabled = true;
                GuideManager.Instance.ShowGuideMove(spoon.transform.position, cup.transform.position);
            });
        }
        /// <summary>
        /// Starts eating: shows finalFood, captures it and opens bite input; the eat button is
        /// hidden five seconds later through a by-name Invoke.
        /// </summary>
        void onEatButtonClick()
        {
            hideNextButton();
            Invoke("hideEatButton", 5);

            finalFood.SetActive(true);
            CaptureFood();
            m_isEat = true;

            Debug.Log("到这里了！");
        }
        /// <summary>
        /// Starts a new round on the same captured image: the canvas and progress checker are
        /// reset, all five bite flags are cleared and input reopens.
        /// </summary>
        void onEatAgainButtonClick()
        {
            hideEatAgainButton();

            finalFood.GetComponent<RenderTexturePainter>().ResetCanvas();
            finalFood.GetComponent<PaintCompleteChecker>().Reset();
            m_isEatFinish = false;
            m_isEat = true;
            m_eat1 = false;
            m_eat2 = false;
            m_eat3 = false;
            m_eat4 = false;
            m_eat5 = false;

            Debug.Log("到这里了！");
        }
        /// <summary>
        /// Turns the plated food into a paintable texture and a spoon-sized sprite taken from the
        /// same finalFood.
        /// </summary>
        void CaptureFood()
        {
            // The spoon is hidden for both captures and shown again afterwards, so it should not
            // appear in them.
            spoon.SetActive(false);
            finalFood.GetComponent<RenderTexturePainter>().sourceTexture = finalFood.GetComponent<ScreenCapture>().CaptureTexture2D();
            spoonFood.GetComponent<SpriteRenderer>().sprite = finalFood.GetComponent<ScreenCapture>().CaptureSprite();
            finalFood.GetComponent<RenderTexturePainter>().Init();
            // deco is optional, as in Start.
            if (deco)
            {
                deco.SetActive(false);
            }
            spoon.SetActive(true);
            // The original ice cream is hidden so only the paintable copy is seen and eaten.
            m_food.SetActive(false);
        }
        /// <summary>
        /// Takes one bite at a named bite point, at most once per point per round, then checks
        /// whether the food is finished.
        /// </summary>
        void EatFood(GameObject eatPos)
        {
            if (m_isEatFinish)
            {
                return;
            }

            if (!m_isEat)
            {
                return;
            }

            // The first bite ever makes sure finalFood is visible and its progress starts from
            // zero.
            if (!m_isInitEat)
            {
                m_isInitEat = true;
                finalFood.SetActive(true);
                finalFood.GetComponent<PaintCompleteChecker>().Reset();
            }

            // The hovered point's name picks its flag; an unknown name or an already eaten point
            // returns before any drawing or sound.
            switch (eatPos.name)
            {
                case "pos1":
                    {
                        if (m_eat1)
                        {
                            return;
                        }
                        m_eat1 = true;
                        m_eatPos = pos1.transform.position;
                    }
                    break;
                case "pos2":
                    {
                        if (m_eat2)
                        {
                            return;
                        }
                        m_eat2 = true;
                        m_eatPos = pos2.transform.position;
                    }
                    break;
                case "pos3":
                    {
                        if (m_eat3)
                        {
                            return;
                        }
                        m_eat3 = true;
                        m_eatPos = pos3.transform.position;
                    }
                    break;
                case "pos4":
                    {
                        if (m_eat4)
                        {
                            return;
                        }
                        m_eat4 = true;
                        m_eatPos = pos4.transform.position;
                    }
                    break;
                case "pos5":
                    {
                        if (m_eat5)
                        {
                            return;
                        }
                        m_eat5 = true;
                        m_eatPos = pos5.transform.position;
                    }
                    break;
                default:
                    {
                    }
                    return;
            }

            // Both the painter and the progress checker get the same screen point, so the visible
            // bite and the measured progress match.
            finalFood.GetComponent<RenderTexturePainter>().ClickDraw(Camera.main.WorldToScreenPoint(m_eatPos));
            finalFood.GetComponent<PaintCompleteChecker>().ClickDraw(Camera.main.WorldToScreenPoint(m_eatPos));
            // Shifts the mouthful by the bite's offset from finalFood, then adds the spoon
            // trigger: finalFood at (0,0), bite at (1,-1) and trigger at (3,2) give (2.2,3), so
            // the bitten spot lands 0.2 right of the trigger.
            spoonFood.transform.position = finalFood.transform.position - m_eatPos + spoon.transform.Find("trigger").position + new Vector3(0.2f, 0, 0);
            AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_spoon_jam);

            // Eating ends when pos1 to pos4 are all bitten, or earlier when at least 97% of the
            // surface counts as erased.
            if ((m_eat1 && m_eat2 && m_eat3 && m_eat4) || finalFood.GetComponent<PaintCompleteChecker>().Progress >= 0.97f)
            {
                finalFood.GetComponent<RenderTexturePainter>().ShowScribbleComplete();

                Debug.Log("吃完了！");
                m_isEatFinish = true;
                m_isEat = false;
            }

            MoveSpoon();
        }
        /// <summary>
        /// Animates one mouthful; dragging is off for the whole sequence so the spoon cannot
        /// trigger another bite mid-animation.
        /// </summary>
        void MoveSpoon()
        {
            Sequence seq = DOTween.Sequence();
            seq.AppendCallback(delegate ()
            {
                spoon.GetComponent<MySpriteDrag>().enabled = false;
                spoonFood.SetActive(true);
            });
            seq.Append(spoonFood.GetComponent<SpriteRenderer>().DOFade(1, 0.5f));
            // The mouthful fades in over 0.5 s, then the spoon makes one 1-unit-high jump back to
            // its rest position in 1 s.
            seq.Append(spoon.transform.DOJump(m_spoonPos, 1f, 1, 1));
            seq.AppendCallback(delegate ()
            {
                   //播放吃冰淇淋的声音
                   AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_eat_cream);

                   // The crumb burst is parented next to finalFood and sorted at order 600 on the
                   // front layer, so it draws over the food.
                   if (m_crumbTimer >= m_crumbTotalTime)
                {
                    m_crumbTimer = 0;
                    GameObject crumb = Instantiate(Resources.Load(AppConfigs.Product_Name + "/Prefab/EatCrumb")) as GameObject;
                    crumb.transform.SetParent(finalFood.transform.parent);
                    crumb.transform.position = spoon.transform.Find("trigger").position;
                    crumb.GetComponent<ParticleSystem>().GetComponent<Renderer>().sortingLayerName = frontsortingLayerName;
                    crumb.GetComponent<ParticleSystem>().GetComponent<Renderer>().sortingOrder =  600;
                    crumb.GetComponent<ParticleSystem>().Play();
                }
                m_crumbTimer += Time.deltaTime;
            });
            // The mouthful fades out over 1 s with InCubic, ending before drag comes back.
            seq.Append(spoonFood.GetComponent<SpriteRenderer>().DOFade(0, 1).SetEase(Ease.InCubic));
            seq.AppendCallback(delegate ()
            {
                spoonFood.SetActive(false);
                spoon.GetComponent<MySpriteDrag>().enabled = true;

                // After the final bite's animation ends, StepEnd runs one second later, again
                // through a by-name Invoke.
                if (m_isEatFinish)
                {
                    Invoke("StepEnd", 1);
                }
            });
        }
        /// <summary>
        /// Adds a burp sound and the eat-again button after the base step end.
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
        /// Counts calls on the inherited m_initCount; the third and later calls each start eating
        /// through onEatButtonClick.
        /// </summary>
        public void InitCount()
        {
            m_initCount++;
            Debug.Log("m_initCount==========" + m_initCount);
            if (m_initCount >= 3)
            {
                onEatButtonClick();
            }
        }
    }
}
