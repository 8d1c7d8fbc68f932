/*
 * Runs a second pouring step like Step6, but fills a popcorn sprite behind a box front instead of
 * adding bowl images. Start styles the shovel, drawer, box front and popcorn from cornType and
 * cupType. It also clones the particle textures chosen by cornType and waits for the spoon to
 * hover over the bowl. Each pour raises the popcorn sprite; after the second pour the drawer and
 * spoon slide out and StepEnd follows. The next button frees the textures and passes both types to
 * Step9.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Module1_PopCornScene
{
    public class Step8 : StepBase
    {
        public GameObject spoon;
        public GameObject bowl;
        public GameObject drawer;
        public GameObject popcorn;
        public GameObject front;//包装盒正面
        /// <summary>
        /// cornType picks the corn images and particle textures; -1 matches no texture case.
        /// </summary>
        public int cornType = -1;
        /// <summary>
        /// Picks the box front image.
        /// </summary>
        public int cupType = -1;

        /// <summary>
        /// Set when a pour starts and cleared only after the first pour ends, so hovers after the
        /// second pour do nothing.
        /// </summary>
        private bool m_isPourFlour;
        private bool m_isPourFlourFinish;
        /// <summary>
        /// Pours started. The first raises the popcorn to local y 0.75, the second to 1.5, and
        /// reaching 2 ends the step.
        /// </summary>
        private int m_PourCount;
        /// <summary>
        /// Texture clones used by the pour particles, destroyed in nextButtonClick.
        /// </summary>
        private List<Texture> texList = new List<Texture>();

        // Start is called before the first frame update
        void Start()
        {
            // The spoon's callbacks, sound, overlay, guide and slide-in all require a MySpriteDrag
            // on it.
            if (spoon && spoon.GetComponent<MySpriteDrag>())
            {
                spoon.GetComponent<MySpriteDrag>().OnBeginDragAction += OnBeginDragActionFood;
                spoon.GetComponent<MySpriteDrag>().OnEndDragAction += OnEndDragActionFood;
                spoon.GetComponent<MySpriteDrag>().OnTweenBackAction += OnTweenBackActionFood;
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_tool_slide_in_and_out, 1);

                // The shovel overlay follows cornType, as in the earlier pouring step.
                spoon.transform.Find("sugar").GetComponent<DynamicAsset>().url = "galvivex/1Rainbow_Popcorn_cut/7/shovel_coloring" + cornType + ".png";
                _moveinEndAction = () =>
                {
                    GuideManager.Instance.ShowGuideMove(spoon.transform.position,bowl.transform.position);
                };
                Movein(spoon, 0.8f, 10);
            }
            if (drawer)
            {
                // Here the corn image sits under a mask child of the drawer.
                drawer.transform.Find("mask").Find("corn").GetComponent<DynamicAsset>().url = "galvivex/1Rainbow_Popcorn_cut/7/machine" + cornType + "_1.png";
            }
            if (front)
            {
                // Box front by cupType; for example, cupType 2 gives box_2.png.
                front.GetComponent<DynamicAsset>().url = "galvivex/1Rainbow_Popcorn_cut/12/popcorn_box/box_" + cupType + ".png";
            }
            if (bowl)
            {
                Movein(bowl, 0.8f, -10);
                bowl.GetComponent<PourLogic>().OnHoverEvent += OnBowlHover;
            }
            if (popcorn)
            {
                // The popcorn sprite follows cornType; for example, type 4 loads 11/4.png.
                popcorn.GetComponent<DynamicAsset>().url = "galvivex/1Rainbow_Popcorn_cut/11/"+ cornType + ".png";
            }
            // Texture clones by type: one for types 0 and 1, two for types 2 and 3, eight for type
            // 4, and none otherwise.
            Texture tex = null;
            switch (cornType)
            {
                case 0:
                    tex = GameObject.Instantiate(Resources.Load(AppConfigs.Product_Name + "/popcorn/0/4")) as Texture;
                    texList.Add(tex);
                    break;
                case 1:
                    tex = GameObject.Instantiate(Resources.Load(AppConfigs.Product_Name + "/popcorn/1/4")) as Texture;
                    texList.Add(tex);
                    break;
                case 2:
                    tex = GameObject.Instantiate(Resources.Load(AppConfigs.Product_Name + "/popcorn/0/4")) as Texture;
                    texList.Add(tex);
                    tex = GameObject.Instantiate(Resources.Load(AppConfigs.Product_Name + "/popcorn/2/4")) as Texture;
                    texList.Add(tex);
                    break;
                case 3:
                    tex = GameObject.Instantiate(Resources.Load(AppConfigs.Product_Name + "/popcorn/3/4")) as Texture;
                    texList.Add(tex);
                    tex = GameObject.Instantiate(Resources.Load(AppConfigs.Product_Name + "/popcorn/4/4")) as Texture;
                    texList.Add(tex);
                    break;
                case 4:
                    for (int i = 0; i < 8; i++)
                    {
                        tex = GameObject.Instantiate(Resources.Load(AppConfigs.Product_Name + "/popcorn/" + i + "/4")) as Texture;
                        texList.Add(tex);
                    }
                    break;
                default:
                    break;
            }
            // Hooks the handler that leaves this step.
            _nextButtonClick += nextButtonClick;
        }

        // Update is called once per frame
        void Update()
        {

        }

        /// <summary>
        /// Returns the spoon and its children to the item layer and restores full alpha at once
        /// after the pour fade.
        /// </summary>
        protected override void OnTweenBackActionFood(MySpriteDrag spriteDrag)
        {
            base.OnTweenBackActionFood(spriteDrag);
            switch (spriteDrag.gameObject.name)
            {
                case "Spoon":
                    spriteDrag.GetComponent<SpriteRenderer>().sortingLayerName = itemsortingLayerName;
                    SpriteRenderer[] srArr = spriteDrag.GetComponentsInChildren<SpriteRenderer>();
                    foreach(SpriteRenderer sr in srArr)
                    {
                        sr.sortingLayerName = itemsortingLayerName;
                        sr.DOFade(1, 0f);
                    }
                    break;

            }
        }

        /// <summary>
        /// Only an object named Spoon over the bowl triggers a pour.
        /// </summary>
        void OnBowlHover(GameObject go)
        {
            switch (go.name)
            {
                case "Spoon":
                    PourFlour();
                    break;

            }
        }

        /// <summary>
        /// Performs one pour and rebuilds PourTool's callbacks, so each pour captures its own
        /// particle object.
        /// </summary>
        private void PourFlour()
        {
            if (m_isPourFlour) return;
            m_isPourFlour = true;
            m_PourCount++;

            // Draws the spoon above other sprites, with its children one order higher, until
            // pouring begins.
            spoon.GetComponent<SpriteRenderer>().sortingOrder = 200;
            SpriteRenderer[] srArr = spoon.GetComponentsInChildren<SpriteRenderer>();
            foreach (SpriteRenderer sr in srArr)
            {
                if (sr.gameObject != spoon)
                {
                    sr.sortingOrder = 201;
                }
            }
            GameObject popCornGo = null;
            spoon.GetComponent<PourTool>().onPouring = delegate ()
            {
                spoon.GetComponent<SpriteRenderer>().sortingLayerName = itemsortingLayerName;
                spoon.GetComponent<SpriteRenderer>().sortingOrder = 50;

                // Looping pour sound, stopped in onPourFinish.
                AudioManager.Instance.PlayMusic(SoundConfig.Sound_spill_corn_kernal, 1, true);
                srArr = spoon.GetComponentsInChildren<SpriteRenderer>();
                foreach (SpriteRenderer sr in srArr)
                {
                    if (sr.gameObject != spoon)
                    {
                        sr.sortingOrder = 51;

                        // Empties the spoon visually by fading its children out over 3 seconds.
                        Sequence seq = DOTween.Sequence();
                        seq.Append(sr.DOFade(0, 3));
                    }
                }
                // Particles spawn at the spoon's trigger position and move with the spoon while
                // pouring.
                popCornGo = GameObject.Instantiate(Resources.Load(AppConfigs.Product_Name + "/Prefab/PourColorPopCorn")) as GameObject;
                popCornGo.transform.SetParent(spoon.transform);
                popCornGo.transform.localPosition = spoon.transform.Find("trigger").transform.localPosition + new Vector3(0, 0);
                for (int i = 0; i < popCornGo.transform.childCount; i++)
                {
                    popCornGo.transform.GetChild(i).GetComponent<Particle2DSystem>().sortingLayerName = itemsortingLayerName;
                    popCornGo.transform.GetChild(i).GetComponent<Particle2DSystem>().sortingOrder = 52;

                    // Same texture rule as before: types 2 and 3 split at child 4, and type 4
                    // indexes texList by child, so the prefab needs at most eight children.
                    switch (cornType)
                    {
                        case 0:
                            popCornGo.transform.GetChild(i).GetComponent<Particle2DSystem>().configValues.texture = texList[0];
                            break;
                        case 1:
                            popCornGo.transform.GetChild(i).GetComponent<Particle2DSystem>().configValues.texture = texList[0];
                            break;
                        case 2:
                            if (i < 4)
                            {
                                popCornGo.transform.GetChild(i).GetComponent<Particle2DSystem>().configValues.texture = texList[0];
                            }
                            else
                            {
                                popCornGo.transform.GetChild(i).GetComponent<Particle2DSystem>().configValues.texture = texList[1];
                            }
                            break;
                        case 3:
                            if (i < 4)
                            {
                                popCornGo.transform.GetChild(i).GetComponent<Particle2DSystem>().configValues.texture = texList[0];
                            }
                            else
                            {
                                popCornGo.transform.GetChild(i).GetComponent<Particle2DSystem>().configValues.texture = texList[1];
                            }
                            break;
                        case 4:
                            popCornGo.transform.GetChild(i).GetComponent<Particle2DSystem>().configValues.texture = texList[i];
                            break;
                    }
                }
                // Raises the popcorn over 3 seconds; any other count leaves it where it is.
                if (m_PourCount == 1)
                {
                    popcorn.transform.DOLocalMoveY(0.75f, 3);
                }
                if (m_PourCount == 2)
                {
                    popcorn.transform.DOLocalMoveY(1.5f, 3);
                }
            };
            // Stops the pour loop, plays a voice line and returns the spoon to the front layer.
            spoon.GetComponent<PourTool>().onPourFinish = delegate ()
            {
                //播音效
                AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_spill_corn_kernal);
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_uh, 1);

                spoon.GetComponent<SpriteRenderer>().sortingLayerName = frontsortingLayerName;
                // Detached particles stay in place as the spoon leaves, then are stopped and
                // destroyed after 5 seconds.
                popCornGo.transform.SetParent(spoon.transform.parent);
                Particle2DSystem[] prefabArr = popCornGo.transform.GetComponentsInChildren<Particle2DSystem>();
                foreach (Particle2DSystem p in prefabArr)
                {
                    p.Stop();
                }
                if (popCornGo != null)
                {
                    GameObject.Destroy(popCornGo, 5);
                }
            };
            // After two pours, the drawer and spoon slide out and StepEnd runs from the slide-out
            // callback. Otherwise the spoon is made draggable again and sent back.
            spoon.GetComponent<PourTool>().onPourEnd = delegate ()
            {
                m_isPourFlourFinish = true;
                if (m_PourCount >= 2)
                {
                    if (m_isPourFlourFinish)
                    {
                        _moveoutEndAction = delegate ()
                        {
                            StepEnd();
                        };
                        Moveout(drawer, 0.8f);
                        Moveout(spoon, 0.8f);
                    }
                }
                else
                {
                    spoon.GetComponent<MySpriteDrag>().enabled = true;
                    spoon.GetComponent<MySpriteDrag>().BackPosition();
                    m_isPourFlour = false;
                }

            };

            // Kills spoon tweens, resets pose and disables drag so PourTool has full control
            // during the pour.
            spoon.transform.DOKill();
            spoon.GetComponent<MySpriteDrag>().SetDefaultRotation();
            spoon.GetComponent<MySpriteDrag>().SetDefaultScale();
            spoon.GetComponent<MySpriteDrag>().enabled = false;
            spoon.GetComponent<PourTool>().DoPourIngredient();
        }

        private void nextButtonClick()
        {
            // Frees the texture clones before moving on.
            for (int i = 0; i < texList.Count; i++)
            {
                GameObject.Destroy(texList[i]);
            }
            texList.Clear();
            // Passes cornType, and cupType as SelectCupNum, to the sibling named Step9, then calls
            // goStep(9).
            transform.parent.Find("Step9").GetComponent<Step9>().cornType = cornType;
            transform.parent.Find("Step9").GetComponent<Step9>().SelectCupNum = cupType;
            goStep(9);
        }
    }
}
