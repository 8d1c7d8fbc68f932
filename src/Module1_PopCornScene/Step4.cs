/*
 * Runs one step of a popcorn-making scene: the player drags a bowl of kernels and then salt, olive
 * oil and caramel onto a bucket, and each pour plays its own animation, sound and particles. Start
 * picks the machine layout from machineType and preloads kernel textures from cornType. It then
 * routes hover events from the chosen bucket to the pour methods by the hovering object's name.
 * The bowl must be poured before PourNext brings in the three seasonings. Per-pour flags stop
 * repeats, and the last seasoning to finish either closes the door (machine 1) or ends the step
 * (machine 2). nextButtonClick frees the copied assets and hands both type values to Step5.
 */
using DG.Tweening;
using DG.Tweening.Core;
using UnityEngine;

namespace Module1_PopCornScene
{
    public class Step4 : StepBase
    {
        /// <summary>
        /// Only one of the two machines is shown, chosen by machineType in Start.
        /// </summary>
        public GameObject machine1;
        public GameObject machine2;

        public GameObject cover1;
        public GameObject cover2;
        public GameObject cover3;
        public GameObject cover4;

        /// <summary>
        /// Three door frames: OpenDoor shows them in the order 0, 1, 2 with half-second gaps, and
        /// CloseDoor reverses that order.
        /// </summary>
        public GameObject door0;
        public GameObject door1;
        public GameObject door2;

        public GameObject bowl;
        /// <summary>
        /// Set in Start to bucket1 (machine 1) or bucket2 (machine 2). Every pour moves toward it
        /// and takes its sorting order from its SpriteRenderer.
        /// </summary>
        public GameObject bucket;
        public GameObject bucket1;
        public GameObject bucket2;
        public GameObject food;
        public GameObject salt;
        public GameObject olive;
        public GameObject caramel;

        /// <summary>
        /// Both stay -1 until assigned, and Start reads them, so they must be set before Start
        /// runs. machineType 1 or 2 picks the layout; cornType 0 to 4 picks the kernel textures and
        /// the food image.
        /// </summary>
        public int cornType = -1;
        public int machineType = -1;

        /// <summary>
        /// One-shot guards: each is set on entry to its method, so repeated clicks or hovers are
        /// ignored after the first.
        /// </summary>
        bool m_isOpenDoor;
        bool m_isCloseDoor;


        bool m_isPourCornKernel;
        /// <summary>
        /// Completion flags for the three seasonings: every finish handler sets its own flag and
        /// then checks all three.
        /// </summary>
        bool m_isPourCornKernelFinish;

        bool m_isPourSalt;
        bool m_isPourSaltFinish;

        bool m_isPourOlive;
        bool m_isPourOliveFinish;

        bool m_isPourCaramel;
        bool m_isPourCaramelFinish;

        /// <summary>
        /// Set while kernels are pouring and cleared in onPourFinish; ChangeCornType counts time
        /// only while it is true.
        /// </summary>
        bool m_isChangeCornType;
        float m_ChangeCornTypeTimer;
        /// <summary>
        /// The timer wraps back to zero once it reaches this many seconds.
        /// </summary>
        float m_ChangeCornTypeTotalTime = 0.5f;

        /// <summary>
        /// Holds the kernel particle made in onPouring so that onPourFinish can detach, stop and
        /// destroy it.
        /// </summary>
        GameObject m_particle;

        /// <summary>
        /// Copies made in Start with Instantiate; nextButtonClick destroys every entry and clears
        /// both lists. texList is indexed by particle child in onPouring.
        /// </summary>
        System.Collections.Generic.List<Material> matList = new System.Collections.Generic.List<Material>();
        System.Collections.Generic.List<Texture> texList = new System.Collections.Generic.List<Texture>();



        private void Start()
        {
            // Each draggable ingredient gets the same three inherited drag handlers. An ingredient
            // that is null or has no MySpriteDrag is skipped.
            if (bowl != null && bowl.GetComponent<MySpriteDrag>() != null)
            {
                bowl.GetComponent<MySpriteDrag>().OnBeginDragAction += OnBeginDragActionFood;
                bowl.GetComponent<MySpriteDrag>().OnEndDragAction += OnEndDragActionFood;
                bowl.GetComponent<MySpriteDrag>().OnTweenBackAction += OnTweenBackActionFood;
                _moveinEndAction = () => { };
            }

            if (salt != null && salt.GetComponent<MySpriteDrag>() != null)
            {
                salt.GetComponent<MySpriteDrag>().OnBeginDragAction += OnBeginDragActionFood;
                salt.GetComponent<MySpriteDrag>().OnEndDragAction += OnEndDragActionFood;
                salt.GetComponent<MySpriteDrag>().OnTweenBackAction += OnTweenBackActionFood;
                _moveinEndAction = () => { };
            }

            if (olive != null && olive.GetComponent<MySpriteDrag>() != null)
            {
                olive.GetComponent<MySpriteDrag>().OnBeginDragAction += OnBeginDragActionFood;
                olive.GetComponent<MySpriteDrag>().OnEndDragAction += OnEndDragActionFood;
                olive.GetComponent<MySpriteDrag>().OnTweenBackAction += OnTweenBackActionFood;
                _moveinEndAction = () => { };
            }

            if (caramel != null && caramel.GetComponent<MySpriteDrag>() != null)
            {
                caramel.GetComponent<MySpriteDrag>().OnBeginDragAction += OnBeginDragActionFood;
                caramel.GetComponent<MySpriteDrag>().OnEndDragAction += OnEndDragActionFood;
                caramel.GetComponent<MySpriteDrag>().OnTweenBackAction += OnTweenBackActionFood;
                _moveinEndAction = () => { };
            }

            if (food != null)
            {
                // The image path embeds cornType, so cornType 3 loads Product_Name +
                // "/1Rainbow_Popcorn_cut/5/3.png". A missing DynamicAsset on food throws here.
                food.GetComponent<DynamicAsset>().url = AppConfigs.Product_Name + "/1Rainbow_Popcorn_cut/5/" + cornType + ".png";
            }

            // Machine 1 starts with the door closed and points the guide at door0. The bowl does
            // not appear until OpenDoor finishes.
            if (machineType == 1)
            {

                machine2.SetActive(false);
                machine1.SetActive(true);
                door0.SetActive(true);
                door1.SetActive(false);
                door2.SetActive(false);

                bucket = bucket1;
                if (bucket != null)
                {
                    // The bucket's PourLogic reports what hovers over it; OnBucketHover turns that
                    // into a pour.
                    bucket.GetComponent<PourLogic>().OnHoverEvent += OnBucketHover;
                }

                GuideManager.Instance.ShowGuideTouch(door0.transform.position, true);

            }
            // Machine 2 has no door step. Its guide hint is stored before Movein brings the bowl
            // in straight away.
            if (machineType == 2)
            {
                machine1.SetActive(false);
                machine2.SetActive(true);

                bucket = bucket2;
                if (bucket != null)
                {
                    bucket.GetComponent<PourLogic>().OnHoverEvent += OnBucketHover;
                }
                _moveinEndAction = () =>
                {
                    GuideManager.Instance.ShowGuideMove(bowl.transform.position, bucket.transform.position);
                };
                Movein(bowl, 0.8f, 10);
            }

            Texture texture1 = null;
            Texture texture2 = null;
            Material material1 = null;
            Material material2 = null;

            // Loads one texture per kernel colour, each paired with its own copy of CornKernelMat.
            // Case 0 uses folder 0, case 1 folder 1, case 2 folders 0 and 2, case 3 folders 3 and
            // 4, and case 4 folders 0 to 7. Any other value leaves both lists empty.
            switch (cornType)
            {
                case 0:
                    texture1 = Instantiate(Resources.Load(AppConfigs.Product_Name + "/popcorn/0/0")) as Texture;
                    material1 = Instantiate(Resources.Load(AppConfigs.Product_Name + "/popcorn/CornKernelMat")) as Material;
                    material1.mainTexture = texture1;
                    texList.Add(texture1);
                    matList.Add(material1);
                    break;
                case 1:
                    texture1 = Instantiate(Resources.Load(AppConfigs.Product_Name + "/popcorn/1/0")) as Texture;
                    material1 = Instantiate(Resources.Load(AppConfigs.Product_Name + "/popcorn/CornKernelMat")) as Material;
                    material1.mainTexture = texture1;
                    texList.Add(texture1);
                    matList.Add(material1);
                    break;
                case 2:
                    texture1 = Instantiate(Resources.Load(AppConfigs.Product_Name + "/popcorn/0/0")) as Texture;
                    material1 = Instantiate(Resources.Load(AppConfigs.Product_Name + "/popcorn/CornKernelMat")) as Material;
                    material1.mainTexture = texture1;
                    texList.Add(texture1);
                    matList.Add(material1);

                    texture2 = Instantiate(Resources.Load(AppConfigs.Product_Name + "/popcorn/2/0")) as Texture;
                    material2 = Instantiate(Resources.Load(AppConfigs.Product_Name + "/popcorn/CornKernelMat")) as Material;
                    material2.mainTexture = texture2;
                    texList.Add(texture2);
                    matList.Add(material2);

                    break;
                case 3:
                    texture1 = Instantiate(Resources.Load(AppConfigs.Product_Name + "/popcorn/3/0")) as Texture;
                    material1 = Instantiate(Resources.Load(AppConfigs.Product_Name + "/popcorn/CornKernelMat")) as Material;
                    material1.mainTexture = texture1;
                    texList.Add(texture1);
                    matList.Add(material1);

                    texture2 = Instantiate(Resources.Load(AppConfigs.Product_Name + "/popcorn/4/0")) as Texture;
                    material2 = Instantiate(Resources.Load(AppConfigs.Product_Name + "/popcorn/CornKernelMat")) as Material;
                    material2.mainTexture = texture2;
                    texList.Add(texture2);
                    matList.Add(material2);
                    break;
                case 4:
                    // Eight textures, so child i of the kernel particle prefab later reads
                    // texList[i]. That prefab must have no more than eight children.
                    for (int i = 0; i < 8; i++)
                    {
                        var texture = Instantiate(Resources.Load(AppConfigs.Product_Name + "/popcorn/" + i + "/0")) as Texture;
                        var material = Instantiate(Resources.Load(AppConfigs.Product_Name + "/popcorn/CornKernelMat")) as Material;
                        material.mainTexture = texture;
                        texList.Add(texture);
                        matList.Add(material);
                    }
                    break;
                default:
                    break;
            }

            // Asset cleanup and the hand-off to Step5 run when the next button is clicked.
            _nextButtonClick += nextButtonClick;

        }


        private void Update()
        {
            ChangeCornType();
        }

        void OnBucketHover(GameObject go)
        {
            // Dispatch is by exact GameObject name, so the scene objects must be named "Bowl",
            // "Salt", "Olive" and "Caramel". Any other name does nothing.
            switch (go.name)
            {
                case "Bowl":
                    PourCornKernel();
                    break;
                case "Salt":
                    PourSalt();
                    break;
                case "Olive":
                    PourOlive();
                    break;
                case "Caramel":
                    PourCaramel();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Door-opening sequence for machine 1, about 3 s: door1 at 0 s, door2 at 0.5 s, re-sort at
        /// 1 s, bucket grows over 1 to 2 s, cover rotates over 2 to 3 s, then the bowl slides in.
        /// </summary>
        public void OpenDoor()
        {
            if (m_isOpenDoor)
            {
                return;
            }
            m_isOpenDoor = true;

            // Removes the touch hint that Start placed on door0.
            GuideManager.Instance.RemoveGuideTouch();


            Sequence seq = DOTween.Sequence();

            AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_open_and_close_door);
            AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_uh);

            seq.AppendCallback(() =>
            {
                door0.SetActive(false);
                door1.SetActive(true);
            });

            seq.AppendInterval(0.5f);
            seq.AppendCallback(() =>
            {
                door1.SetActive(false);
                door2.SetActive(true);
            });


            seq.AppendInterval(0.5f);
            seq.AppendCallback(() =>
            {
                // Children go to order 20 and the bucket body to 15. During the kernel pour the
                // bowl, food and other bowl children take 12, 13 and 14 (bucket minus 3, 2 and 1),
                // so they draw behind the bucket.
                foreach (SpriteRenderer item in bucket.GetComponentsInChildren<SpriteRenderer>())
                {
                    item.sortingOrder = 20;
                }

                (bucket.GetComponent<SpriteRenderer>()).sortingOrder = 15;
            });

            // The bucket scales to 1.5 while the door is open; CloseDoor scales it back to 1.
            seq.Append(bucket.transform.DOScale(new Vector3(1.5f, 1.5f, 1f), 1f));


            seq.AppendCallback(() =>
            {
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_open_close_door);
            });

            // The cover turns to 60 degrees on z over 1 s; CloseDoor turns it back to 0.
            seq.Append(cover1.transform.DOLocalRotate(new Vector3(0, 0, 60), 1.0f));

            seq.AppendCallback(() =>
            {
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_tool_slide_in_and_out);
                // The bowl enters only after the door and cover animations, so it cannot be
                // dragged to a closed machine.
                _moveinEndAction = () =>
                {
                    GuideManager.Instance.ShowGuideMove(bowl.transform.position, bucket.transform.position);
                };
                Movein(bowl, 0.8f, 10);
            });
        }

        /// <summary>
        /// Hands the bowl to its PourTool. The bowl's drag is stopped and all three callbacks are
        /// assigned before DoPourIngredient begins.
        /// </summary>
        void PourCornKernel()
        {
            if (m_isPourCornKernel)
            {
                return;
            }
            m_isPourCornKernel = true;

            // Stops the bowl from returning to its start when released. DOKill halts any running
            // tween on its transform, such as a tween back, so it does not fight the pour
            // animation.
            bowl.GetComponent<MySpriteDrag>().releaseAutoBack = false;

            bowl.transform.DOKill();

            bowl.GetComponent<MySpriteDrag>().SetDefaultRotation();
            bowl.GetComponent<MySpriteDrag>().SetDefaultScale();

            bowl.GetComponent<MySpriteDrag>().enabled = false;




            if (machineType == 2)
            {
                // Only machine 2 overrides the pour offset; machine 1 uses whatever targetOffset
                // the PourTool already holds.
                bowl.GetComponent<PourTool>().targetOffset = new Vector3(1.2f, 3f, 0);
            }

            bowl.GetComponent<PourTool>().onPouring = () =>
            {
                bowl.GetComponent<SpriteRenderer>().sortingLayerName = itemsortingLayerName;
                AudioManager.Instance.PlayMusic(SoundConfig.Sound_spill_corn_kernal);
                // GetComponentsInChildren also returns the bowl's own renderer. The loop body
                // gives it bucket minus 1, and the last line in the loop puts it back to bucket
                // minus 3. With the bucket at 15, the bowl sits at 12, food at 13 and the other
                // children at 14.
                foreach (SpriteRenderer item in bowl.GetComponentsInChildren<SpriteRenderer>())
                {
                    item.sortingLayerName = itemsortingLayerName;
                    if (item.gameObject == food)
                    {
                        item.sortingOrder = bucket.GetComponent<SpriteRenderer>().sortingOrder - 2;
                    }
                    else
                    {
                        item.sortingOrder = bucket.GetComponent<SpriteRenderer>().sortingOrder - 1;
                    }
                    bowl.GetComponent<SpriteRenderer>().sortingOrder = bucket.GetComponent<SpriteRenderer>().sortingOrder - 3;
                }

                // The kernel particle is parented to the bowl at its direct child "trigger", so it
                // follows the bowl while tilting.
                m_particle = Instantiate(Resources.Load(AppConfigs.Product_Name + "/Prefab/PourColorCornKernel")) as GameObject;
                m_particle.transform.SetParent(bowl.transform);
                m_particle.transform.position = bowl.transform.Find("trigger").transform.position + new Vector3(0f, 0, 0);
                for (int i = 0; i < m_particle.transform.childCount; i++)
                {
                    m_particle.transform.GetChild(i).GetComponent<Particle2DSystem>().sortingLayerName = itemsortingLayerName;
                    m_particle.transform.GetChild(i).GetComponent<Particle2DSystem>().sortingOrder = bucket.GetComponent<SpriteRenderer>().sortingOrder - 1;

                    // Texture per particle child: cases 0 and 1 use texList[0] everywhere; cases 2
                    // and 3 give children 0 to 3 texList[0] and the rest texList[1]. Case 4 gives
                    // child i texList[i]. Other values keep the prefab's texture.
                    switch (cornType)
                    {
                        case 0:
                            m_particle.transform.GetChild(i).GetComponent<Particle2DSystem>().configValues.texture = texList[0];
                            break;
                        case 1:
                            m_particle.transform.GetChild(i).GetComponent<Particle2DSystem>().configValues.texture = texList[0];
                            break;
                        case 2:
                            if (i < 4)
                            {
                                m_particle.transform.GetChild(i).GetComponent<Particle2DSystem>().configValues.texture = texList[0];
                            }
                            else
                            {
                                m_particle.transform.GetChild(i).GetComponent<Particle2DSystem>().configValues.texture = texList[1];
                            }
                            break;
                        case 3:
                            if (i < 4)
                            {
                                m_particle.transform.GetChild(i).GetComponent<Particle2DSystem>().configValues.texture = texList[0];
                            }
                            else
                            {
                                m_particle.transform.GetChild(i).GetComponent<Particle2DSystem>().configValues.texture = texList[1];
                            }
                            break;
                        case 4:
                            m_particle.transform.GetChild(i).GetComponent<Particle2DSystem>().configValues.texture = texList[i];
                            break;
                    }
                }

                m_isChangeCornType = true;
                if (food != null)
                {
                    // The food sprite fades out over 3 s so the bowl looks emptied while the
                    // kernels fall.
                    food.GetComponent<SpriteRenderer>().DOFade(0, 3f);
                }
            };

            bowl.GetComponent<PourTool>().onPourFinish = () =>
            {
                AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_spill_corn_kernal);
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_talented);
                // Moving the particle up to the bowl's parent leaves it in place when the bowl
                // moves away. Destroy with 5 f removes it after five seconds.
                m_particle.transform.SetParent(bowl.transform.parent);



                m_isChangeCornType = false;


                for (int i = 0; i < m_particle.transform.childCount; i++)
                {
                    m_particle.transform.GetChild(i).GetComponent<Particle2DSystem>().Stop(false);
                }
                if (m_particle != null)
                {
                    Destroy(m_particle, 5f);
                }
            };

            bowl.GetComponent<PourTool>().onPourEnd = () =>
            {
                // Finishing the bowl is what starts the seasoning phase.
                m_isPourCornKernelFinish = true;
                if (m_isPourCornKernelFinish)
                {
                    PourNext();
                }
            };

            bowl.GetComponent<PourTool>().DoPourIngredient();
        }

        void ChangeCornType()
        {
            if (!m_isChangeCornType)
            {
                return;
            }

            if (m_ChangeCornTypeTimer >= m_ChangeCornTypeTotalTime)
            {
                m_ChangeCornTypeTimer = 0;
                if (m_particle)
                {

                }
            }
            m_ChangeCornTypeTimer += Time.deltaTime;
        }

        /// <summary>
        /// All three seasonings slide in at once and can be poured in any order. The stored guide
        /// hint only points from the salt to the bucket.
        /// </summary>
        void PourNext()
        {
            AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_tool_slide_in_and_out);
            AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_now_lets_add_5salt_30mloil);
            AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_100ml_caramel, 1,5);
            _moveinEndAction = () =>
            {
                GuideManager.Instance.ShowGuideMove(salt.transform.position, bucket.transform.position);
            };
            Movein(salt, 0.8f, 10);
            Movein(caramel, 0.8f, 10);
            Movein(olive, 0.8f, 10);
        }

        void PourSalt()
        {
            if (m_isPourSalt)
            {
                return;
            }
            m_isPourSalt = true;

            // Sorting order 200 keeps the shaker above everything while it travels to the bucket.
            // onPouring then lowers it to 40 in the item layer.
            salt.GetComponent<MySpriteDrag>().releaseAutoBack = false;

            (salt.GetComponent<SpriteRenderer>()).sortingOrder = 200;

            // Declared outside both callbacks so that onPourFinish can reach the particle that
            // onPouring creates.
            GameObject particle = null;

            salt.transform.DOKill();
            salt.GetComponent<MySpriteDrag>().SetDefaultRotation();
            salt.GetComponent<MySpriteDrag>().SetDefaultScale();

            if (salt.GetComponent<PourTool>())
            {
                if (machineType == 2)
                {
                    // Machine-2-specific pour position; machine 1 keeps the PourTool's existing
                    // offset.
                    salt.GetComponent<PourTool>().targetOffset = new Vector3(1.5f, 1.3f, 0);
                }
                salt.GetComponent<PourTool>().onPouring = () =>
                {
                    AudioManager.Instance.PlayMusic(SoundConfig.Sound_salt_shaker);

                    salt.GetComponent<SpriteRenderer>().sortingLayerName = itemsortingLayerName;
                    salt.GetComponent<SpriteRenderer>().sortingOrder = 40;
                    particle = Instantiate(Resources.Load(AppConfigs.Product_Name + "/Prefab/PourSalt")) as GameObject;
                    particle.transform.SetParent(salt.transform);
                    // Transform.Find searches direct children only, so the trigger's local
                    // position is in the same space as the particle's once it is parented to salt.
                    particle.transform.localPosition = salt.transform.Find("trigger").transform.localPosition + new Vector3(0f, 0, 0);
                    particle.GetComponent<Particle2DSystem>().sortingLayerName = itemsortingLayerName;
                    // One below the bucket, so the salt falls behind the bucket's rim.
                    particle.GetComponent<Particle2DSystem>().sortingOrder = bucket.GetComponent<SpriteRenderer>().sortingOrder - 1;
                };
                salt.GetComponent<PourTool>().onPourFinish = () =>
                {
                    AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_salt_shaker);
                    AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_ah_ha);
                    // Detached first so the shaker can leave while the last grains keep falling.
                    // It is destroyed after 5 s.
                    particle.transform.SetParent(salt.transform.parent);
                    particle.GetComponent<Particle2DSystem>().Stop(false);
                    if (particle != null)
                    {
                        Destroy(particle, 5f);
                    }
                    if (menuLayer)
                    {
                        menuLayer.MakeFinish(MenuLayer.salt5g);
                    }
                };

                salt.GetComponent<PourTool>().onPourEnd = () =>
                {
                    m_isPourSaltFinish = true;
                    // Whichever of salt, olive and caramel finishes last moves on. Machine 1
                    // closes the door first, and CloseDoor calls StepEnd; machine 2 calls StepEnd
                    // directly.
                    if (m_isPourSaltFinish && m_isPourOliveFinish && m_isPourCaramelFinish)
                    {
                        if (machineType == 1)
                        {
                            CloseDoor();
                        }
                        if (machineType == 2)
                        {
                            StepEnd();
                        }
                    }
                };

                salt.GetComponent<MySpriteDrag>().enabled = false;
                salt.GetComponent<PourTool>().DoPourIngredient();
            }
        }

        void PourOlive()
        {
            if (m_isPourOlive)
            {
                return;
            }
            m_isPourOlive = true;
            olive.GetComponent<MySpriteDrag>().releaseAutoBack = false;

            (olive.GetComponent<SpriteRenderer>()).sortingOrder = 200;

            // Declared outside both callbacks so onPourFinish can destroy the drops that onPouring
            // created.
            GameObject drop1 = null;
            GameObject drop2 = null;
            GameObject drop3 = null;

            olive.transform.DOKill();
            olive.GetComponent<MySpriteDrag>().SetDefaultRotation();
            olive.GetComponent<MySpriteDrag>().SetDefaultScale();
            if (olive.GetComponent<PourTool>())
            {
                if (machineType == 2)
                {
                    olive.GetComponent<PourTool>().targetOffset = new Vector3(1.3f, 1.8f, 0);
                }
                olive.GetComponent<PourTool>().onPouring = () =>
                {
                    AudioManager.Instance.PlayMusic(SoundConfig.Sound_water_drop);

                    olive.GetComponent<SpriteRenderer>().sortingLayerName = itemsortingLayerName;
                    olive.GetComponent<SpriteRenderer>().sortingOrder = 13;
                    drop1 = Instantiate(Resources.Load(AppConfigs.Product_Name + "/Prefab/oildrop")) as GameObject;
                    drop2 = Instantiate(Resources.Load(AppConfigs.Product_Name + "/Prefab/oildrop")) as GameObject;
                    drop3 = Instantiate(Resources.Load(AppConfigs.Product_Name + "/Prefab/oildrop")) as GameObject;
                    drop1.transform.SetParent(olive.transform);

                    drop1.GetComponent<SpriteRenderer>().sortingLayerName = olive.GetComponent<SpriteRenderer>().sortingLayerName;
                    drop1.GetComponent<SpriteRenderer>().sortingOrder = bucket.GetComponent<SpriteRenderer>().sortingOrder - 1;
                    // Zero scale hides each drop until its tween grows it to 1.2.
                    drop1.transform.localScale = Vector3.zero;

                    drop2.transform.SetParent(olive.transform);
                    drop2.GetComponent<SpriteRenderer>().sortingLayerName = olive.GetComponent<SpriteRenderer>().sortingLayerName;
                    drop2.GetComponent<SpriteRenderer>().sortingOrder = bucket.GetComponent<SpriteRenderer>().sortingOrder - 1;
                    drop2.transform.localScale = Vector3.zero;

                    drop3.transform.SetParent(olive.transform);
                    drop3.GetComponent<SpriteRenderer>().sortingLayerName = olive.GetComponent<SpriteRenderer>().sortingLayerName;
                    drop3.GetComponent<SpriteRenderer>().sortingOrder = bucket.GetComponent<SpriteRenderer>().sortingOrder - 1;
                    drop3.transform.localScale = Vector3.zero;

                    drop1.transform.position = olive.transform.Find("trigger").transform.position + new Vector3(0f, 0, 0);
                    drop2.transform.position = olive.transform.Find("trigger").transform.position + new Vector3(0f, 0, 0);
                    drop3.transform.position = olive.transform.Find("trigger").transform.position + new Vector3(0f, 0, 0);

                    Vector3 drop1Pos = drop1.transform.position;
                    // The target keeps the drop's x and takes the bucket's y, with z set to 0, so
                    // each drop falls straight down. All three start at the trigger, so they share
                    // this target.
                    Vector3 bucketNewPos = new Vector3(drop1Pos.x, bucket.transform.position.y, 0);


                    // Timing: drop1 falls over 0 to 0.5 s and fades over 0.5 to 0.7 s. Each Join
                    // after AppendInterval starts at that interval's start, so drop2 falls over
                    // 0.7 to 1.2 s and fades by 1.4 s. drop3 falls over 1.4 to 1.9 s and fades by
                    // 2.1 s.
                    Sequence seq = DOTween.Sequence();

                    seq.Append(drop1.transform.DOMove(bucketNewPos, 0.5f));
                    seq.Join(drop1.transform.DOScale(new Vector3(1.2f, 1.2f, 1.2f), 0.5f));
                    seq.AppendCallback(() =>
                    {
                        AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_water_drop);
                    });
                    seq.Append(drop1.GetComponent<SpriteRenderer>().DOFade(0, 0.2f));
                    seq.AppendInterval(0.2f);

                    // Join aligns with the interval just appended, so this drop starts as soon as
                    // the previous fade ends.
                    seq.Join(drop2.transform.DOMove(bucketNewPos, 0.5f));
                    seq.Join(drop2.transform.DOScale(new Vector3(1.2f, 1.2f, 1.2f), 0.5f));
                    seq.AppendCallback(() =>
                    {
                        AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_water_drop);
                    });
                    seq.Append(drop2.GetComponent<SpriteRenderer>().DOFade(0, 0.2f));
                    seq.AppendInterval(0.2f);

                    seq.Join(drop3.transform.DOMove(bucketNewPos, 0.5f));
                    seq.Join(drop3.transform.DOScale(new Vector3(1.2f, 1.2f, 1.2f), 0.5f));
                    seq.AppendCallback(() =>
                    {
                        AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_water_drop);
                    });
                    seq.Append(drop3.GetComponent<SpriteRenderer>().DOFade(0, 0.2f));
                };

                olive.GetComponent<PourTool>().onPourFinish = () =>
                {
                    AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_water_drop);
                    AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_wonderful);

                    // Each drop is destroyed after 5 s; a drop that onPouring never created is
                    // skipped.
                    if (drop1 != null)
                    {
                        Destroy(drop1, 5f);
                    }
                    if (drop2 != null)
                    {
                        Destroy(drop2, 5f);
                    }
                    if (drop3 != null)
                    {
                        Destroy(drop3, 5f);
                    }
                    if (menuLayer)
                    {
                        menuLayer.MakeFinish(MenuLayer.oliveoil30ml);
                    }
                };

                olive.GetComponent<PourTool>().onPourEnd = () =>
                {
                    m_isPourOliveFinish = true;
                    if (m_isPourSaltFinish && m_isPourOliveFinish && m_isPourCaramelFinish)
                    {
                        if (machineType == 1)
                        {
                            CloseDoor();
                        }
                        if (machineType == 2)
                        {
                            StepEnd();
                        }
                    }
                };

                olive.GetComponent<MySpriteDrag>().enabled = false;
                olive.GetComponent<PourTool>().DoPourIngredient();
            }
        }

        /// <summary>
        /// Caramel does not use PourTool. Its own sequence moves the bottle over 1 s, swaps to the
        /// pouring image for 3 s, swaps back, and then slides the bottle out.
        /// </summary>
        void PourCaramel()
        {
            if (m_isPourCaramel)
            {
                return;
            }
            m_isPourCaramel = true;

            caramel.GetComponent<MySpriteDrag>().releaseAutoBack = false;

            // Drag is disabled before the tween so the player cannot pull the bottle off its path.
            caramel.GetComponent<MySpriteDrag>().enabled = false;

            (caramel.GetComponent<SpriteRenderer>()).sortingOrder = 200;

            caramel.transform.DOKill();

            caramel.GetComponent<MySpriteDrag>().SetDefaultRotation();
            caramel.GetComponent<MySpriteDrag>().SetDefaultScale();

            Sequence seq = DOTween.Sequence();

            // DynamicAsset's url swaps the bottle between its pouring image and its resting image.
            string pathpour = AppConfigs.Product_Name + "/1Rainbow_Popcorn_cut/6/caramel1.png";
            string pathnormal = AppConfigs.Product_Name + "/1Rainbow_Popcorn_cut/6/caramel0.png";

            // The bottle's position beside the bucket depends on the machine. Any other
            // machineType leaves a zero offset, so the bottle moves onto the bucket's position.
            Vector3 offvec = Vector3.zero;
            if (machineType == 1)
            {
                offvec = new Vector3(1.7f, 1.5f, 0f);
            }
            if (machineType == 2)
            {
                offvec = new Vector3(0.8f, 2.0f, 0f);
            }
            seq.Append(caramel.transform.DOMove(bucket.transform.position + offvec, 1f));

            seq.AppendCallback(() =>
            {
                caramel.GetComponent<SpriteRenderer>().sortingLayerName = itemsortingLayerName;
                // One below the bucket so the caramel stream draws behind the rim.
                caramel.GetComponent<SpriteRenderer>().sortingOrder = bucket.GetComponent<SpriteRenderer>().sortingOrder - 1;
                caramel.GetComponent<DynamicAsset>().url = pathpour;
                AudioManager.Instance.PlayMusic(SoundConfig.Sound_pouring_sauce);
            });
            seq.AppendInterval(3f);
            seq.AppendCallback(() =>
            {
                caramel.GetComponent<DynamicAsset>().url = pathnormal;
                AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_pouring_sauce);
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_it_smells_so_good);
                if (menuLayer)
                {
                    menuLayer.MakeFinish(MenuLayer.caramel100ml);
                }
                // Caramel counts as finished only after it has slid out, so the door never
                // closes while the bottle is still moving, whichever pour ends last.
                _moveoutEndAction = () => {
                    m_isPourCaramelFinish = true;
                    if (m_isPourSaltFinish && m_isPourOliveFinish && m_isPourCaramelFinish)
                    {
                        if (machineType == 1)
                        {
                            CloseDoor();
                        }
                        if (machineType == 2)
                        {
                            StepEnd();
                        }
                    }
                };
                Moveout(caramel, 0.8f);
            });
        }

        /// <summary>
        /// Reverses OpenDoor over about 3 s: cover back over 0 to 1 s, bucket back to scale 1 over
        /// 1 to 2 s, re-sort, then door1 and door0 half a second apart. StepEnd follows 0.5 s
        /// later. The guard means a second caller cannot replay the animation.
        /// </summary>
        void CloseDoor()
        {
            if (m_isCloseDoor)
            {
                return;
            }
            m_isCloseDoor = true;

            Sequence seq = DOTween.Sequence();

            AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_open_close_door);

            seq.Append(cover1.transform.DOLocalRotate(new Vector3(0, 0, 0), 1.0f));

            seq.Append(bucket.transform.DOScale(new Vector3(1f, 1f, 1f), 1f));
            seq.AppendCallback(() =>
            {
                // Lowers the bucket to 9 and 8 for its children and body, taking it back below the
                // door frames.
                foreach (SpriteRenderer item in bucket.GetComponentsInChildren<SpriteRenderer>())
                {
                    item.sortingOrder = 9;
                }

                (bucket.GetComponent<SpriteRenderer>()).sortingOrder = 8;
            });

            seq.AppendCallback(() =>
            {
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_open_and_close_door);
                door2.SetActive(false);
                door1.SetActive(true);
            });

            seq.AppendInterval(0.5f);

            seq.AppendCallback(() =>
            {
                door1.SetActive(false);
                door0.SetActive(true);
            });

            seq.AppendInterval(0.5f);
            seq.AppendCallback(() =>
            {
                StepEnd();
            });
        }
        /// <summary>
        /// Materials and textures made with Instantiate are standalone assets, so they are
        /// destroyed here by hand. Both lists are then cleared so no stale references remain.
        /// </summary>
        void nextButtonClick()
        {
            for (int i = 0; i < matList.Count; i++)
            {
                Destroy(matList[i]);
            }
            for (int i = 0; i < texList.Count; i++)
            {
                Destroy(texList[i]);
            }

            // Step5 must be a sibling named "Step5" with a Step5 component, or this throws. Both
            // values are copied before goStep(5) so Step5 reads them when it starts.
            transform.parent.Find("Step5").GetComponent<Step5>().cornType = this.cornType;
            transform.parent.Find("Step5").GetComponent<Step5>().machineType = this.machineType;

            matList.Clear();
            texList.Clear();

            goStep(5);
        }

    }
}
