/*
 * Runs a popcorn-pouring step. The spoon and bowl slide in, and the player drags the spoon over
 * the bowl; each hover by the object named Spoon pours once through PourTool. Start clones the
 * particle textures chosen by cornType into texList. PourFlour hands those textures to a spawned
 * particle prefab and adds the bowl image that matches the pour count. After the second pour the
 * drawer and spoon slide out and StepEnd runs; after the first, the spoon goes back to be dragged
 * again. The next button frees the texture copies and passes cornType on to the Step8 sibling.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Module1_PopCornScene
{
    public class Step6 : StepBase
    {
        public GameObject spoon;
        public GameObject bowl;
        public GameObject drawer;
        /// <summary>
        /// Picks the image suffixes and which textures Start loads. The default -1 matches no
        /// texture case, so texList stays empty.
        /// </summary>
        public int cornType = -1;

        /// <summary>
        /// Re-entry guard for PourFlour. It is set when a pour starts and cleared only when the
        /// first pour ends, so after the second pour any further hover is ignored.
        /// </summary>
        private bool m_isPourFlour;
        private bool m_isPourFlourFinish;
        /// <summary>
        /// Counts pours started. Values 1 and 2 pick the bowl image, and reaching 2 ends the step.
        /// </summary>
        private int m_PourCount;
        /// <summary>
        /// Instantiated texture copies owned by this step, read by the particle children in
        /// PourFlour and destroyed in nextButtonClick.
        /// </summary>
        private List<Texture> texList = new List<Texture>();

        // Start is called before the first frame update
        void Start()
        {
            // The sounds, guide hint and slide-in all depend on the spoon having a MySpriteDrag.
            if (spoon && spoon.GetComponent<MySpriteDrag>())
            {
                spoon.GetComponent<MySpriteDrag>().OnBeginDragAction += OnBeginDragActionFood;
                spoon.GetComponent<MySpriteDrag>().OnEndDragAction += OnEndDragActionFood;
                spoon.GetComponent<MySpriteDrag>().OnTweenBackAction += OnTweenBackActionFood;
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_tool_slide_in_and_out, 1);
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_the_popcorn_is_done, 1);

                // The shovel overlay follows cornType; for example, cornType 2 gives
                // shovel_coloring2.png.
                spoon.transform.Find("sugar").GetComponent<DynamicAsset>().url = "galvivex/1Rainbow_Popcorn_cut/7/shovel_coloring" + cornType + ".png";

                // Shows a drag hint from the spoon to the bowl. It is assigned before Movein is
                // called on the spoon.
                _moveinEndAction = () =>
                {
                    GuideManager.Instance.ShowGuideMove(spoon.transform.position,bowl.transform.position);
                };
                Movein(spoon, 0.8f, 10);
            }
            if (drawer)
            {
                drawer.transform.Find("corn").GetComponent<DynamicAsset>().url = "galvivex/1Rainbow_Popcorn_cut/7/machine"+ cornType + "_1.png";
            }
            if (bowl)
            {
                Movein(bowl, 0.8f, -10);
                // Pouring is started by the bowl's hover event rather than by the spoon being
                // dropped.
                bowl.GetComponent<PourLogic>().OnHoverEvent += OnBowlHover;
            }
            // Each texture is cloned with Instantiate so nextButtonClick can destroy the copy.
            // Types 2 and 3 load two textures and type 4 loads eight, paths 0/4 to 7/4, which
            // PourFlour indexes per particle child.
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
                    for(int i=0;i<8;i++)
                    {
                        tex = GameObject.Instantiate(Resources.Load(AppConfigs.Product_Name + "/popcorn/"+ i + "/4")) as Texture;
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
        /// When the spoon tweens back, it and its children return to the item layer. Their alpha is
        /// reset to 1 instantly, undoing the 3 second fade started while pouring.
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
        /// Only an object named Spoon over the bowl starts a pour.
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
        /// Performs one pour. It locks out re-entry, replaces PourTool's three callbacks for this
        /// pour, then freezes the spoon and starts DoPourIngredient. Because the callbacks are
        /// rebuilt each call, each set captures its own popCornGo.
        /// </summary>
        private void PourFlour()
        {
            if (m_isPourFlour) return;
            m_isPourFlour = true;
            m_PourCount++;

            // Lifts the spoon above other sprites, with its children one order higher, until
            // pouring actually begins.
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

                // Looping pour sound; onPourFinish stops it.
                AudioManager.Instance.PlayMusic(SoundConfig.Sound_spill_corn_kernal, 1, true);
                srArr = spoon.GetComponentsInChildren<SpriteRenderer>();
                foreach (SpriteRenderer sr in srArr)
                {
                    if (sr.gameObject != spoon)
                    {
                        sr.sortingOrder = 51;

                        // Fades the spoon's contents to transparent over 3 seconds so the spoon
                        // looks emptied.
                        Sequence seq = DOTween.Sequence();
                        seq.Append(sr.DOFade(0, 3));
                    }
                }
                // The particle prefab is parented to the spoon at the trigger child's local
                // position, so it follows the spoon while pouring.
                popCornGo = GameObject.Instantiate(Resources.Load(AppConfigs.Product_Name + "/Prefab/PourColorPopCorn")) as GameObject;
                popCornGo.transform.SetParent(spoon.transform);
                popCornGo.transform.localPosition = spoon.transform.Find("trigger").transform.localPosition + new Vector3(0, 0);
                for (int i = 0; i < popCornGo.transform.childCount; i++)
                {
                    popCornGo.transform.GetChild(i).GetComponent<Particle2DSystem>().sortingLayerName = itemsortingLayerName;
                    popCornGo.transform.GetChild(i).GetComponent<Particle2DSystem>().sortingOrder = 52;

                    // Texture per child. Types 0 and 1 use the single texture. Types 2 and 3 give
                    // children 0 to 3 texList[0] and the rest texList[1]. Type 4 gives child i
                    // texList[i], so the prefab needs at most eight children. Any other type
                    // leaves the prefab's texture as is.
                    switch (cornType)
                    {
                        case 0:
                            popCornGo.transform.GetChild(i).GetComponent<Particle2DSystem>().configValues.texture = texList[0];
                            break;
                        case 1:
                            popCornGo.transform.GetChild(i).GetComponent<Particle2DSystem>().configValues.texture = texList[0];
                            break;
                        case 2:
                            if(i<4)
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
                // Bowl fill image by pour number; for example, cornType 3 on the second pour gives
                // bowl3_2.png. Any other count leaves url empty.
                string url = string.Empty;
                if (m_PourCount==1)
                {
                    url = "galvivex/1Rainbow_Popcorn_cut/7/bowl"+cornType+"_1.png";
                }
                if (m_PourCount == 2)
                {
                    url = "galvivex/1Rainbow_Popcorn_cut/7/bowl" + cornType + "_2.png";
                }
                // The offset (0, -0.7) and a 1.5 scale are passed to the bowl's Container together
                // with the image.
                Vector2 offset = new Vector2(0,0)+new Vector2(0, -0.7f);
                bowl.GetComponent<Container>().AddFood(url, null, true, false, 3f, offset, new Vector3(1.5f, 1.5f));
            };
            spoon.GetComponent<PourTool>().onPourFinish = delegate ()
            {
                //播音效
                AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_spill_corn_kernal);
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_kids_laughing_2, 1);

                // Moving the particles to the spoon's parent leaves them where they are while the
                // spoon moves away. They are stopped, then destroyed 5 seconds later.
                spoon.GetComponent<SpriteRenderer>().sortingLayerName = frontsortingLayerName;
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
            // After the second pour, the drawer and spoon slide out and StepEnd runs from the
            // slide-out callback. After the first, the spoon is made draggable, sent back and the
            // guard cleared for another pour.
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

            // Stops running spoon tweens and resets its pose. Disabling drag keeps the player from
            // moving it while PourTool animates.
            spoon.transform.DOKill();
            spoon.GetComponent<MySpriteDrag>().SetDefaultRotation();
            spoon.GetComponent<MySpriteDrag>().SetDefaultScale();
            spoon.GetComponent<MySpriteDrag>().enabled = false;
            spoon.GetComponent<PourTool>().DoPourIngredient();
        }

        private void nextButtonClick()
        {
            // Frees the instantiated texture copies before leaving the step.
            for(int i=0;i<texList.Count;i++)
            {
                GameObject.Destroy(texList[i]);
            }
            texList.Clear();

            // Hands cornType to the sibling named Step8 under the same parent, then calls
            // goStep(7).
            transform.parent.Find("Step8").GetComponent<Step8>().cornType = cornType;
            goStep(7);
        }

    }
}
