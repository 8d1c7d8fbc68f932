/*
 * Runs one cooking step in which a salt shaker, a block of butter and a kettle are dropped onto a
 * bowl. Start slides the tools in and wires their drag events. The bowl's PourLogic hover event is
 * routed by GameObject name to PourSalt, MoveButter or PourWater. Each of these runs once: it
 * turns off dragging and leaves the animation to PourTool callbacks or DOTween sequences. The
 * butter lands above the bowl and then moves forward one stage per CrackButter call. Each
 * completion path checks the three finish flags, so StepEnd runs from whichever task finishes
 * last, and the next button opens step 4.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Module2_WafflesScene
{
    public class Step3 : StepBase
    {
        /// <summary>
        /// Turns water heights into world units. Offsets are divided by localScale.y*100, and the
        /// stream's scale is also multiplied by rect height over reference resolution height.
        /// </summary>
        public CanvasScaler referenceCanvas;

        public GameObject bowl;   //三明治碗
        public GameObject kettle;   //水壺
        public GameObject butter;
        public GameObject salt;
        public GameObject plate;

        /// <summary>
        /// Found in Start as the salt's child named "shadow". It fades when a salt drag begins and
        /// comes back when the salt tweens home.
        /// </summary>
        GameObject m_saltshadow; //鹽巴對應的影子
        /// <summary>
        /// Once-only guard for PourSalt. Repeated hovers of the salt over the bowl do nothing after
        /// the first.
        /// </summary>
        bool m_isPourSalt;   //鹽巴是否倒掉
        /// <summary>
        /// Set in the salt's onPourEnd. This flag and the water and butter finish flags must all be
        /// true before StepEnd is called.
        /// </summary>
        bool m_isPourSaltFinish;
        bool m_isPourWater;
        bool m_isPourWaterFinish;
        /// <summary>
        /// Once-only guard for MoveButter, so only the first butter hover makes the butter jump.
        /// </summary>
        bool m_isButterReady;
        /// <summary>
        /// Set only when the jump to m_crackButterPos has landed. CrackButter ignores calls until
        /// then.
        /// </summary>
        bool m_isButterCrack;  //奶油块碰撞后
        bool m_isButterCrackFinish; //奶油全部放入碗內后

        /// <summary>
        /// Blocks CrackButter while a hit's one-second sequence runs. It is cleared after each of
        /// the first three hits and left set after the fourth, so later calls are ignored.
        /// </summary>
        bool m_isCrack; //奶油块碰撞後跳動，不再允許下一次放入碗內
        /// <summary>
        /// Set in Start to the bowl position plus (0, 2, -1). For a bowl at (3, 1, 0) the butter
        /// jumps to (3, 3, -1).
        /// </summary>
        Vector3 m_crackButterPos = Vector3.zero;
        /// <summary>
        /// Counts accepted hits and picks the sprite suffixes. The butter uses ButterCount+1 and
        /// the bowl layer uses ButterCount. The fourth hit ends the butter task.
        /// </summary>
        int ButterCount = 0; //奶油碰撞壕侵的次数

        private void Start()
        { 
            // Each tool is wired only if it exists and has a MySpriteDrag. A missing salt also
            // skips the voice lines and the guide hand.
            if (salt && salt.GetComponent<MySpriteDrag>()) { 
                salt.GetComponent<MySpriteDrag>().OnBeginDragAction += OnBeginDragActionFood;
                salt.GetComponent<MySpriteDrag>().OnEndDragAction += OnEndDragActionFood;
                salt.GetComponent<MySpriteDrag>().OnTweenBackAction += OnTweenBackActionFood; 
                m_saltshadow =  salt.transform.Find("shadow").gameObject;
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_tool_slide_in_and_out);
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_now_lets_add_30water_40butter);
                // The guide hand from salt to bowl is set as the move-in end action before the
                // salt's Movein call.
                _moveinEndAction = () =>
                {
                    GuideManager.Instance.ShowGuideMove(salt.transform.position, bowl.transform.position);
                };
                Movein(salt,0.8f,10);
            }
            if (butter && butter.GetComponent<MySpriteDrag>()) { 
                butter.GetComponent<MySpriteDrag>().OnBeginDragAction += OnBeginDragActionFood;
                butter.GetComponent<MySpriteDrag>().OnEndDragAction += OnEndDragActionFood;
                butter.GetComponent<MySpriteDrag>().OnTweenBackAction += OnTweenBackActionFood; 
                Movein(butter, 0.8f, 10);
            }
            if (plate) { 
                Movein(plate, 0.8f, 10);
            }
            if (kettle && kettle.GetComponent<MySpriteDrag>()) { 
                kettle.GetComponent<MySpriteDrag>().OnBeginDragAction += OnBeginDragActionFood;
                kettle.GetComponent<MySpriteDrag>().OnEndDragAction += OnEndDragActionFood;
                kettle.GetComponent<MySpriteDrag>().OnTweenBackAction += OnTweenBackActionFood; 
                Movein(kettle, 0.8f, 10); 
            } 
            if (bowl)
            {
                bowl.GetComponent<PourLogic>().OnHoverEvent += OnBowlHover; 
                // The butter target depends on the bowl, so MoveButter relies on the bowl being
                // set when Start runs.
                m_crackButterPos = bowl.transform.position + new Vector3(0,2f,-1);
            }
            _nextButtonClick += nextButtonClick;
        }

        void Update()
        { 
        }
        /// <summary>
        /// The base class does the shared drag handling. Only an object named exactly "Salt" also
        /// fades its shadow.
        /// </summary>
        protected override void OnBeginDragActionFood(MySpriteDrag spriteDrag)
        {
            base.OnBeginDragActionFood(spriteDrag);
            switch (spriteDrag.gameObject.name)
            {
                case "Salt":   
                    ShadowFade(m_saltshadow, true); 
                    break; 
                default:
                    break;
            }


        }
        /// <summary>
        /// Reverses the salt shadow fade when the salt is sent back instead of being poured.
        /// </summary>
        protected override void OnTweenBackActionFood(MySpriteDrag spriteDrag)
        {
            base.OnTweenBackActionFood(spriteDrag);
            switch (spriteDrag.gameObject.name)
            {
                case "Salt":  
                    ShadowFade(m_saltshadow, false);  
                    break;
                default:
                    break;
            }
        } 
        /// <summary>
        /// 当碗与某Food碰撞
        /// </summary>
        /// <param name="go"></param>
        void OnBowlHover(GameObject go)
        {
            // Dispatches on the exact GameObject names "Salt", "Butter" and "Kettle"; any other
            // object is ignored. The handlers' own guards make repeated hovers harmless.
            switch (go.name)
            {
                case "Salt":  //倒鹽巴
                    PourSalt();
                    break;
                case "Butter":  //奶油
                    MoveButter();   //奶油移动
                    break;
                case "Kettle":
                    PourWater();  //倒水
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// 倒入鹽巴
        /// </summary>
        void PourSalt()
        {
            if (m_isPourSalt) { return; }
            m_isPourSalt = true;
            // Auto-back is turned off and the sort order raised before pouring. DOKill stops any
            // tween still running on the salt, then its rotation and scale are reset.
            salt.GetComponent<MySpriteDrag>().releaseAutoBack = false;
            salt.GetComponent<SpriteRenderer>().sortingOrder = 200;
            // Captured by the closures below. It is created in onPouring and used in onPourFinish,
            // so the pour callbacks must run in that order.
            GameObject particle = null;
            salt.transform.DOKill();
            salt.GetComponent<MySpriteDrag>().SetDefaultRotation();
            salt.GetComponent<MySpriteDrag>().SetDefaultScale();
            if (salt.GetComponent<PourTool>())
            {
                // When pouring starts, the salt drops to sort order 40, the particle prefab is
                // attached at the "trigger" child's local position, and a salt layer is added to
                // the bowl.
                salt.GetComponent<PourTool>().onPouring = () =>
                {
                    AudioManager.Instance.PlayMusic(SoundConfig.Sound_salt_shaker, delay: true);
                    salt.GetComponent<SpriteRenderer>().sortingLayerName = itemsortingLayerName;
                    salt.GetComponent<SpriteRenderer>().sortingOrder = 40;
                    particle = Instantiate(Resources.Load(AppConfigs.Product_Name + "/Prefab/PourSalt")) as GameObject;
                    particle.transform.SetParent(salt.transform);
                    particle.transform.localPosition = salt.transform.Find("trigger").transform.localPosition + new Vector3(0, 0, 0);
                    particle.GetComponent<Particle2DSystem>().sortingLayerName = itemsortingLayerName;
                    particle.GetComponent<Particle2DSystem>().sortingOrder = 40;
                    string url = "galvivex/1Rainbow_Popcorn_cut/6/bowl_salt.png";
                    bowl.GetComponent<Container>().AddFood(url, null, true, false, 3, new Vector2());
                };
                // The particle is moved to the salt's parent and stopped. It is destroyed 5
                // seconds later, which lets particles already emitted play out, and the menu entry
                // is then marked done.
                salt.GetComponent<PourTool>().onPourFinish = () =>
                {
                    salt.GetComponent<SpriteRenderer>().sortingLayerName = itemsortingLayerName;
                    salt.GetComponent<SpriteRenderer>().sortingOrder = 140;
                    AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_salt_shaker);
                    AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_delicious);
                    particle.transform.SetParent(salt.transform.parent);
                    particle.GetComponent<Particle2DSystem>().Stop();
                    if (particle != null)
                    {
                        Destroy(particle, 5f);
                    }

                    if (menuLayer)
                    {
                        menuLayer.MakeFinish(MenuLayer.salt10g);
                    }

                };
                // Marks the salt done. StepEnd runs here only if the water and butter tasks have
                // already finished.
                salt.GetComponent<PourTool>().onPourEnd = () =>
                {
                    m_isPourSaltFinish = true;
                    if (m_isButterCrackFinish && m_isPourWaterFinish && m_isPourSaltFinish)
                    {
                        StepEnd();
                    }
                };
                // Dragging is disabled before DoPourIngredient starts, so the user cannot move the
                // shaker mid-pour.
                salt.GetComponent<MySpriteDrag>().enabled = false;
                salt.GetComponent<PourTool>().DoPourIngredient();
            }
        }
        /// <summary>
        /// 倒水
        /// </summary>
        void PourWater()
        {
            // Once-only guard; the kettle setup mirrors PourSalt.
            if (m_isPourWater) { return; }
            m_isPourWater = true;
            kettle.GetComponent<MySpriteDrag>().releaseAutoBack = false;
            kettle.GetComponent<SpriteRenderer>().sortingOrder = 200;

            // Shared by the closures. startPos and endPos are filled when pouring starts and read
            // again in onPourFinish.
            Vector3 startPos = new Vector3();
            Vector3 endPos = new Vector3();
            Vector3 dropOffset = new Vector3();
            GameObject waterDrop = null;

            if (kettle.GetComponent<PourTool>())
            {
                kettle.GetComponent<PourTool>().onPouring = () => {
                    //关键
                    kettle.transform.Rotate(new Vector3(0, 0, 1), -90);
                    kettle.GetComponent<DynamicAsset>().url = "galvivex/2Waffle_Pops/2-6/water1.png";
                    kettle.GetComponent<SpriteRenderer>().sortingLayerName = itemsortingLayerName;
                    kettle.GetComponent<SpriteRenderer>().sortingOrder = 40;
                    Sequence sequence = DOTween.Sequence();
                    sequence.AppendCallback(() =>
                    {
                        waterDrop = Instantiate(Resources.Load(AppConfigs.Product_Name + "/Prefab/waterdrop")) as GameObject;
                        waterDrop.transform.SetParent(kettle.transform);
                        waterDrop.GetComponent<SpriteRenderer>().sortingLayerName = itemsortingLayerName;
                        waterDrop.transform.localScale = new Vector3(1, 0, 1);
                        waterDrop.transform.position = kettle.transform.Find("trigger").transform.position + new Vector3(0, 0, 0);
                        dropOffset = bowl.transform.position - kettle.transform.Find("trigger").transform.position;
                        startPos = waterDrop.transform.position;
                        //配合canvas中的高度偏移
                        endPos = startPos + new Vector3(0, -0.85f / (referenceCanvas.transform.localScale.y * 100), 0); //水的高度
                        Debug.Log("startPos      " + startPos + "     endPos      " + endPos);
                        AudioManager.Instance.PlayMusic(SoundConfig.Sound_pouring_juice);
                        waterDrop.GetComponent<AnimationHelp>().PlayAnimation();
                        //倒入碗内的水有一个往下弹动的效果
                        Sequence sequence1 = DOTween.Sequence();
                        sequence1.Append(waterDrop.transform.DOMoveY(endPos.y, 1f));
                        // The stream grows to y scale 1.3 × (rect height / reference height) /
                        // (localScale.y*100). A 1920 rect, a 1920 reference and scale 0.01 give
                        // 1.3.
                        sequence1.Join(waterDrop.transform.DOScale(new Vector3(1.2f, 1.3f* (referenceCanvas.GetComponent<RectTransform>().rect.height / referenceCanvas.referenceResolution.y) / (referenceCanvas.transform.localScale.y*100), 1), 1f));
                        // The water layer is added to the bowl only after the one-second stream
                        // growth has finished.
                        sequence1.AppendCallback(() =>
                            {
                                bowl.GetComponent<Container>().AddFood("galvivex/2Waffle_Pops/2-6/bowl_water.png", null, true, false, 2.5f, new Vector2(0, 0 * (referenceCanvas.GetComponent<RectTransform>().rect.height / referenceCanvas.referenceResolution.y)), new Vector3(1.5f, 1f,1f)); 
                            }); 
                        
                    
                    });
                };
                kettle.GetComponent<PourTool>().onPourFinish = () =>
                {
                    // The stream is moved to the kettle's parent first, so the kettle's return
                    // rotation does not carry it along.
                    waterDrop.transform.SetParent(kettle.transform.parent);
                    waterDrop.GetComponent<AnimationHelp>().StopAnimation(true);
                    AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_pouring_juice);
                    AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_nice);

                    if (menuLayer)
                    {
                        menuLayer.MakeFinish(MenuLayer.water300ml);
                    }

                    Sequence sequence2 = DOTween.Sequence();
                    // The stream slides a further 1.2/(localScale.y*100) below endPos while its y
                    // scale shrinks to 0 over 0.5 s.
                    sequence2.Append(waterDrop.transform.DOMove(endPos + new Vector3(0, -1.2f / (referenceCanvas.transform.localScale.y * 100), 0), 0.5f));//水滴落下动画
                    sequence2.Join(waterDrop.transform.DOScale(new Vector3(1, 0, 1), 0.5f));


                };
                kettle.GetComponent<PourTool>().onPourFinishRotate = () =>
                {
                    kettle.transform.Rotate(new Vector3(0, 0, 1), 90);
                    kettle.GetComponent<DynamicAsset>().url = "galvivex/2Waffle_Pops/2-6/water0.png"; 
                };
                // Marks the water done and runs StepEnd if salt and butter are already finished.
                kettle.GetComponent<PourTool>().onPourEnd = () =>
                {
                    m_isPourWaterFinish = true;
                    if (m_isButterCrackFinish && m_isPourWaterFinish && m_isPourSaltFinish)
                    {
                        StepEnd();
                    }
                };
                kettle.transform.DOKill();
                kettle.GetComponent<MySpriteDrag>().SetDefaultRotation();
                kettle.GetComponent<MySpriteDrag>().SetDefaultScale();
                kettle.GetComponent<MySpriteDrag>().enabled = false;
                kettle.GetComponent<PourTool>().DoPourIngredient();
            }


        }
        /// <summary>
        /// 奶油移动
        /// </summary>
        void MoveButter()
        {
            if (m_isButterReady) { return; }
            m_isButterReady = true;
            if (butter && butter.GetComponent<MySpriteDrag>())
            {
                // Same hand-off as the pour tools: auto-back off, tweens killed, default rotation
                // and scale restored, dragging disabled.
                butter.GetComponent<MySpriteDrag>().releaseAutoBack = false;
                butter.transform.DOKill();
                butter.GetComponent<MySpriteDrag>().SetDefaultRotation();
                butter.GetComponent<MySpriteDrag>().SetDefaultScale();
                butter.GetComponent<MySpriteDrag>().enabled = false;

                Sequence sequence = DOTween.Sequence();
                // One jump of height 1 lasting 0.5 s to the spot above the bowl. After that the
                // butter no longer follows the drag.
                sequence.Append(butter.transform.DOJump(m_crackButterPos, 1, 1, 0.5f));
                // Only after landing can CrackButter accept hits.
                sequence.AppendCallback(() =>
                {
                    //当奶油块碰撞后
                    m_isButterCrack = true;
                });
            }
        }
        /// <summary>
        /// 奶油块的碰撞
        /// </summary>
        public void CrackButter()
        {
            // Accepts a hit only after the butter has landed and while no earlier hit is still
            // running.
            if (!m_isButterCrack) { return; }
            if (m_isCrack) { return; }
            m_isButterCrack = true;
            m_isCrack = true;
            ButterCount++;
            Debug.Log("ButterCount         " + ButterCount);
            Sequence sequence = DOTween.Sequence();
            // The first hit gives ButterCount 1, which selects butter2 for the block and
            // bowl_butter1 for the bowl.
            string url = "galvivex/2Waffle_Pops/2-6/butter" + (ButterCount + 1) + ".png";
            string bowlUrl = "galvivex/2Waffle_Pops/2-6/bowl_butter" + ButterCount + ".png";
            sequence.AppendCallback(() =>
            {
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_click_button);
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_liquid_hit);
                //当奶油碰撞后
                butter.GetComponent<DynamicAsset>().url = url;
                //资源碗内添加
                if (ButterCount < 4) { 
                    bowl.GetComponent<Container>().AddFood(bowlUrl, null, true, false, 0.5f, new Vector2(), new Vector3());
             
                }
           
            });
            // During this one-second pause m_isCrack stays true, so extra hits are dropped.
            sequence.AppendInterval(1);
            sequence.AppendCallback(() =>
            {
                // On the fourth hit the butter is hidden and destroyed, the plate slides out, the
                // butter task is marked done and StepEnd is checked.
                if (ButterCount >= 4)
                {
                    AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_good_job);
                    //当奶油碰撞完成后

                    butter.SetActive(false);
                    Destroy(butter);
                    //盘子移出动画   //继续下一步
                    if (plate)
                    {
                        Moveout(plate, 0.8f, offsetX: 10);
                    }
                    m_isButterCrackFinish = true;
                    if (menuLayer)
                    {
                        menuLayer.MakeFinish(MenuLayer.butter40g);
                    }
                    if (m_isButterCrackFinish && m_isPourWaterFinish && m_isPourSaltFinish)
                    {
                        StepEnd();
                    }
                }
                else { 
                    // Reopens CrackButter for the next hit.
                    m_isCrack = false;;
                }
            });
        }
        /// <summary>
        /// Adds nothing to the base StepEnd.
        /// </summary>
        protected override void StepEnd()
        {
            base.StepEnd();
        }

        /// <summary>
        /// Registered in Start on _nextButtonClick, and moves the scene to step 4.
        /// </summary>
        private void nextButtonClick()
        {
            goStep(4);
        }
    }
}
