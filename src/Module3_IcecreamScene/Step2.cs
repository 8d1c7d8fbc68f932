/*
 * Runs the step where the player drags milk and cream onto a bowl. Start slides both tools in,
 * hooks their drag events and listens for hover events from the bowl. A hover by an object named
 * "Milk" or "Cream" starts that tool's pour once, and the pour is wired through PourTool
 * callbacks. onPouring spawns a stretching drop, adds a texture to the bowl and records it on
 * Step3's bowl. onPourFinish shrinks the drop and ticks the menu item, and onPourEnd sets a finish
 * flag. StepEnd runs only once both flags are set, in either order, and the next button goes to
 * step 3.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Module3_IcecreamScene
{
    public class Step2 : StepBase
    {

        /// <summary>
        /// Its transform scale and reference resolution turn the drop's fall distance and stretched
        /// height into world units, and the pour lambdas read it without a null check, so it must
        /// be assigned.
        /// </summary>
        public CanvasScaler    referenceCanvas;

        /// <summary>
        /// Needs a PourLogic, which Start subscribes to without a null check, and a Container that
        /// receives the poured layers.
        /// </summary>
        public GameObject bowl;
        public GameObject milk;
        public GameObject cream; // cream
        public GameObject peanut1; // 花生1
        public GameObject peanut2; // 花生2



        /// <summary>
        /// Each start flag is set on the first matching hover, so later hover events neither rebind
        /// callbacks nor restart the pour. The finish flags are set in onPourEnd.
        /// </summary>
        private bool m_isPourMilk;
        private bool m_isPourMilkFinish;
        private bool m_isPourCream;
        private bool m_isPourCreamFinish;


        private static PourTool.VoidDelegate mw;

        private void Start()
        {
            if (milk && milk.GetComponent<MySpriteDrag>())
            {
                milk.GetComponent<MySpriteDrag>().OnBeginDragAction += OnBeginDragActionFood;
                milk.GetComponent<MySpriteDrag>().OnEndDragAction += OnEndDragActionFood;
                milk.GetComponent<MySpriteDrag>().OnTweenBackAction += OnTweenBackActionFood;

                // Assigned before Movein so that the guide hand from milk to bowl can run once the
                // slide-in ends. It is set only in the milk branch.
                _moveinEndAction = ()=>{
                    GuideManager.Instance.ShowGuideMove(milk.transform.position,bowl.transform.position,true,0f);
                };
                Movein (milk, 0.8f, 10, Vector3.zero);
               
              


                AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_tool_slide_in_and_out);
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_Then_need_100ml_milk);
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_100ml_heavycream,1f,3f);
               
            }


            if (cream && cream.GetComponent<MySpriteDrag>())
            {
                cream.GetComponent<MySpriteDrag>().OnBeginDragAction += OnBeginDragActionFood;
                cream.GetComponent<MySpriteDrag>().OnEndDragAction += OnEndDragActionFood;
                cream.GetComponent<MySpriteDrag>().OnTweenBackAction += OnTweenBackActionFood;
              
                Movein (cream, 0.8f, 10, Vector3.zero);
                
            }
            // Unlike milk and cream, bowl is not null-checked here.
            bowl.GetComponent<PourLogic>().OnHoverEvent += OnBowlHover;

            _nextButtonClick += nextButtonClick;
        }

        void Update(){


		}

        /// <summary>
        /// Matches the hovering object's name exactly and case-sensitively. Any other name is
        /// ignored.
        /// </summary>
        private void OnBowlHover(GameObject go)
        {
            switch (go.name)
            {
                case "Milk":

                    PourMilk();

                    break;

                case "Cream":

                    PourCream();
                    break;
            }
        }

        private void PourMilk()
        {
            if (m_isPourMilk) 
                return;

            m_isPourMilk = true;
            // The tool is lifted to sortingOrder 200 while it is being handled. onPouring later
            // moves it to itemsortingLayerName at order 40.
            milk.GetComponent<MySpriteDrag>().releaseAutoBack = false;
            milk.GetComponent<SpriteRenderer>().sortingOrder = 200;
            // These locals are captured by the lambdas below. onPourFinish uses go and endPos, so
            // it depends on onPouring having run first, or go is still null.
            Vector3 startPos = new Vector3(), endPos = new Vector3(), dropOffset = new Vector3();
            GameObject go = null;
            
            if (milk.GetComponent<PourTool>())
            {
                

                milk.GetComponent<PourTool>().onPouring = () =>
                {
                    milk.GetComponent<SpriteRenderer>().sortingLayerName = itemsortingLayerName;
                    milk.GetComponent<SpriteRenderer>().sortingOrder = 40;

                    Sequence sequence = DOTween.Sequence();
                    sequence.AppendCallback(() =>
                    {

                        // The prefab path is built from AppConfigs.Product_Name. The `as` cast
                        // yields null if the loaded asset is not a GameObject.
                        go = Instantiate(Resources.Load(AppConfigs.Product_Name+"/Prefab/milkdrop")) as GameObject;
                        {
							
                            go.transform.SetParent(milk.transform);

                            // A Y scale of 0 makes the drop start flat, so the sequence below
                            // appears to pour it out.
                            go.transform.localScale = new Vector3(1f,0f,1f);
                          
                            // Positions the drop at the child named "trigger", shifted 0.08 left.
                            // Find returns null, and this line throws, if the tool has no such
                            // child.
                            go.transform.position = milk.transform.Find("trigger").transform.position
                                                                + new Vector3(-0.08f,0,0f);
                          
                            dropOffset = bowl.transform.position - milk.transform.Find("trigger").transform.position;

                            startPos = go.transform.position;
                            // The drop falls 1 divided by the canvas Y scale, divided by 100. For
                            // example, a canvas scale of 0.01 gives 1 / 0.01 / 100 = 1 world unit
                            // down.
                            endPos = startPos + new Vector3(0, -1*(1f/referenceCanvas.transform.localScale.y)/100f, 0);

                            Debug.Log("startPos      "+ startPos+"     endPos      " +endPos);

                            AudioManager.Instance.PlayMusic(SoundConfig.Sound_pouring_juice, 1f, true, false, true);
                            go.GetComponent<AnimationHelp>().PlayAnimation();

							peanut1.GetComponent<SpriteRenderer>().DOFade(0,2f);
							peanut2.GetComponent<SpriteRenderer>().DOFade(0,2f);


                            // Adds the milk layer to this step's bowl.
                            bowl.GetComponent<Container>().AddFood(
                                "galvivex/3Peanutbuttercup_icecream_cut/2/bowl_milk.png",
                                null,
                                true,
                                false,
                                3f,
                                new Vector2(0.2f,0.2f),
                                new Vector3());

							// Finds the sibling Step3 and its Bowl by name and appends the same
							// texture and position to its Container lists, so the next step's bowl
							// carries this layer. It throws if either object is missing.
							Transform bowlStep3 = transform.parent.Find("Step3").Find("Bowl");
							bowlStep3.GetComponent<Container>().m_foodTextureArr.Add ("galvivex/3Peanutbuttercup_icecream_cut/2/bowl_milk.png");
							bowlStep3.GetComponent<Container>().m_foodTexturePos.Add (new Vector2(0.2f,0.2f));


                            Sequence sequence1 = DOTween.Sequence();
                            sequence1.Append(go.transform.DOMoveY(endPos.y, 1f));

                            // The target Y scale is 0.83 times (canvas rect height / reference
                            // height) / canvas Y scale / 100. With a height ratio of 1 and a scale
                            // of 0.01, it is 0.83 * 1 / 0.01 / 100 = 0.83, reached over the same 1
                            // second as the fall.
                            sequence1.Join(go.transform.DOScale(new Vector3(go.transform.localScale.x, 0.83f * ((referenceCanvas.GetComponent<RectTransform>().rect.height / referenceCanvas.referenceResolution.y) / referenceCanvas.transform.localScale.y / 100f), 1f), 1f));
                         
                            sequence1.AppendCallback(() =>
                            {
                            });
                        };

                        
                    });
                };




                milk.GetComponent<PourTool>().onPourFinish = () =>
                {
                    // Reparents the drop to the milk's parent, so that later motion of the tool no
                    // longer carries the drop.
                    go.transform.SetParent(milk.transform.parent);
                     go.GetComponent<AnimationHelp>().StopAnimation(true);

					AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_pouring_juice);
					AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_delicious);

					if (menuLayer) {
						// Marks the milk entry done on the menu when a menu layer exists.
						menuLayer.MakeFinish (MenuLayer.milk100ml);	
					}

                    Sequence sequence = DOTween.Sequence();
                    // Slides the drop one more fall distance below endPos while flattening its Y
                    // scale to 0 over 0.5 seconds.
                    sequence.Append(go.transform.DOMove(endPos + new Vector3(0, -1 * (1f / referenceCanvas.transform.localScale.y) / 100f, 0), 0.5f));
                    sequence.Join(go.transform.DOScale(new Vector3(1f, 0, 1), 0.5f));
                    sequence.AppendCallback(() =>
                    {
                      

                       
                    });
                };

                 //pour finish
                milk.GetComponent<PourTool>().onPourEnd = () =>
                {
                    // Whichever pour ends second sees both flags set and calls StepEnd. The first
                    // one to end only records its own flag.
                    m_isPourMilkFinish = true;

                    if (m_isPourMilkFinish && m_isPourCreamFinish)
                    {
                        StepEnd();
                    }
                  
                };

              

                // Dragging is switched off so the player cannot move the tool while PourTool runs
                // its pour.
                milk.GetComponent<MySpriteDrag>().enabled = false;


                // Called only after every callback has been assigned, so they are in place when
                // the pour starts.
                milk.GetComponent<PourTool>().DoPourIngredient();
            }
           
        }

        /// <summary>
        /// Mirrors PourMilk for the cream tool. It uses a 0.05 left shift, the sauce sound and the
        /// heavy-cream menu entry. It adds and records the same bowl texture path as the milk pour.
        /// </summary>
        private void PourCream()
        {
            if (m_isPourCream) 
                return;

            m_isPourCream = true;
            cream.GetComponent<MySpriteDrag>().releaseAutoBack = false;
            cream.GetComponent<SpriteRenderer>().sortingOrder = 200;
            Vector3 startPos = new Vector3(), endPos = new Vector3(), dropOffset = new Vector3();
            GameObject go = null;
           
          
            if (cream.GetComponent<PourTool>())
            {
                // Assigned an empty body, unlike the milk pour, which leaves onPourBegin
                // untouched.
                cream.GetComponent<PourTool>().onPourBegin = () =>
                {
                 
                };
                cream.GetComponent<PourTool>().onPouring = () =>
                {
                    cream.GetComponent<SpriteRenderer>().sortingLayerName = itemsortingLayerName;
                    cream.GetComponent<SpriteRenderer>().sortingOrder = 40;

                    Sequence sequence = DOTween.Sequence();
                    sequence.AppendCallback(() =>
                    {

                        go = Instantiate(Resources.Load(AppConfigs.Product_Name+"/Prefab/milkdrop")) as GameObject;
                        {
                            go.transform.SetParent(cream.transform);

                            go.transform.localScale = new Vector3(1f,0f,1f);
                            // The drop starts at the cream's "trigger" child, shifted 0.05 left.
                            // Find throws here if that child is missing.
                            go.transform.position = cream.transform.Find("trigger").transform.position
                            + new Vector3(-0.05f,0,0f);
                            dropOffset = bowl.transform.position - cream.transform.Find("trigger").transform.position;

                            startPos = go.transform.position;
                            // Uses the same fall distance as the milk drop, 1 / canvas Y scale /
                            // 100.
                            endPos = startPos + new Vector3(0, -1*(1f/referenceCanvas.transform.localScale.y)/100f, 0);
                            Debug.Log("startPos      "+ startPos+"     endPos      " +endPos);

                            AudioManager.Instance.PlayMusic(SoundConfig.Sound_pouring_sauce, 1f, true, false, true);
                            go.GetComponent<AnimationHelp>().PlayAnimation();

							peanut1.GetComponent<SpriteRenderer>().DOFade(0,2f);
							peanut2.GetComponent<SpriteRenderer>().DOFade(0,2f);


                            bowl.GetComponent<Container>().AddFood(
                                "galvivex/3Peanutbuttercup_icecream_cut/2/bowl_milk.png",
                                null,
                                true,
                                false,
                                3f,
                                new Vector2(0.2f,0.2f),
                                new Vector3());

							// Records the cream pour on Step3's bowl in the same way, so its lists
							// gain a second entry once both pours have run.
							Transform bowlStep3 = transform.parent.Find("Step3").Find("Bowl");
							bowlStep3.GetComponent<Container>().m_foodTextureArr.Add ("galvivex/3Peanutbuttercup_icecream_cut/2/bowl_milk.png");
							bowlStep3.GetComponent<Container>().m_foodTexturePos.Add (new Vector2(0.2f,0.2f));


                            Sequence sequence1 = DOTween.Sequence();
                            sequence1.Append(go.transform.DOMoveY(endPos.y, 1f));

                            // The stretch matches the milk drop's formula, so both drops reach the
                            // same length for the same canvas.
                            sequence1.Join(go.transform.DOScale(new Vector3(go.transform.localScale.x, 0.83f * ((referenceCanvas.GetComponent<RectTransform>().rect.height / referenceCanvas.referenceResolution.y) / referenceCanvas.transform.localScale.y / 100f), 1f), 1f));
                         
                            sequence1.AppendCallback(() =>
                            {
                            });
                        };

                        
                    });
                };




                cream.GetComponent<PourTool>().onPourFinish = () =>
                {
                    // The drop is detached from the cream tool before it shrinks away.
                    go.transform.SetParent(cream.transform.parent);
                    go.GetComponent<AnimationHelp>().StopAnimation(true);

					AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_pouring_sauce);
					AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_delicious);

					if (menuLayer) {
						menuLayer.MakeFinish (MenuLayer.heavycream100ml);	
					}

                    Sequence sequence = DOTween.Sequence();
                    // Moves down one more fall distance and flattens to zero height over 0.5
                    // seconds.
                    sequence.Append(go.transform.DOMove(endPos + new Vector3(0, -1 * (1f / referenceCanvas.transform.localScale.y) / 100f, 0), 0.5f));
                    sequence.Join(go.transform.DOScale(new Vector3(1f, 0, 1), 0.5f));
                    sequence.AppendCallback(() =>
                    {
                      

                       
                    });
                };

                 //pour finish
                cream.GetComponent<PourTool>().onPourEnd = () =>
                {
                    // Same completion check as the milk pour, so the two pours can finish in
                    // either order.
                    m_isPourCreamFinish = true;

                    if (m_isPourMilkFinish && m_isPourCreamFinish)
                    {
                        StepEnd();
                    }
                  
                };

              

                // Dragging is turned off before the pour starts.
                cream.GetComponent<MySpriteDrag>().enabled = false;


                // Starts the pour once all callbacks are bound.
                cream.GetComponent<PourTool>().DoPourIngredient();
            }
         
              
        }


        /// <summary>
        /// Subscribed to _nextButtonClick in Start, and moves to step 3.
        /// </summary>
        private void nextButtonClick(){
			goStep (3);
        }


    }
}
