/*
 * Runs the mixing step. The blender stick slides in, and while it is dragged over the cup, the
 * first hover shows the progress slider and later hovers mix, moving the stick to the item sorting
 * layer and looping the mixing sound. Update advances progress only while mixing is flagged, so
 * progress pauses whenever the stick leaves the cup or is released. Thresholds at 0, 0.25, 0.5 and
 * 0.75 each fire once, lighting slider stars and swapping the cup's food sprite. At full progress
 * a win effect plays, and StepEnd slides the stick off before the base step end runs.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;

namespace Module4_FrappuccinoScene
{
    /// <summary>
    /// Step10
    /// </summary>
    public class Step10 : StepBase
    {
        public GameObject normalBlender;

        public GameObject progressSlider;

        public GameObject bowl;
        public GameObject mask;
        /// <summary>
        /// m_isOnBlenderMix gates the timer in BlenderProgress. m_isBlenderTrigger marks that the
        /// first hover has happened, and m_isBlenderFinish freezes everything once progress reaches
        /// 1.
        /// </summary>
        bool m_isOnBlenderMix;
        bool m_isBlenderFinish;
        bool m_isBlenderTrigger;
        bool m_isBlenderStep0;
        bool m_isBlenderStep1;
        bool m_isBlenderStep2;
        bool m_isBlenderStep3;
        /// <summary>
        /// Defaults to -1. It selects the cup's front sprite and is passed on to Step11.
        /// </summary>
        public int cupType=-1;

        float m_BlenderProcess;
        float m_BlenderTimer;
        /// <summary>
        /// Seconds of active mixing needed to fill the bar. m_mixPicTotalTime is the interval
        /// between sprite flips and particle bursts.
        /// </summary>
        float m_BlenderTotalTime = 10f;
        float m_mixPicTimer = 0;
        float m_mixPicTotalTime = 0.2f;
        GameObject m_normalparticle;

        GameObject m_mixFood;

        GameObject m_particle;
        /// <summary>
        /// Three slushy numbers, one per mask layer (slusy1 to slusy3), each inserted into that
        /// layer's sprite path.
        /// </summary>
        public int[] colorArray = new int[3];

        GameObject m_sliderStar1;

        GameObject m_sliderStar2;

        GameObject m_sliderStar3;

        string m_Blender1SpriteStr = "galvivex/4galaxy_frappuccino_cut/5/mix_stick1.png";
        string m_Blender1BowlSpriteStr = "galvivex/4galaxy_frappuccino_cut/5/mix_stick2.png";


        void Start()
        {
            if (mask)
            {
                // The mask shows the layered slushy until mixing starts, when the 0 threshold
                // hides it.
                mask.SetActive(true);
                mask.transform.Find("slusy1").GetComponent<DynamicAsset>().url = "galvivex/4galaxy_frappuccino_cut/4/cup_slushy" + colorArray[0] + ".png";
                mask.transform.Find("slusy2").GetComponent<DynamicAsset>().url = "galvivex/4galaxy_frappuccino_cut/4/cup_slushy" + colorArray[1] + ".png";
                mask.transform.Find("slusy3").GetComponent<DynamicAsset>().url = "galvivex/4galaxy_frappuccino_cut/4/cup_slushy" + colorArray[2] + ".png";
            }
            if (normalBlender)
            {
                normalBlender.GetComponent<MySpriteDrag>().OnBeginDragAction += OnBeginDragActionFood;
                normalBlender.GetComponent<MySpriteDrag>().OnEndDragAction += OnEndDragActionFood;
                normalBlender.GetComponent<MySpriteDrag>().OnTweenBackAction += OnTweenBackActionFood;
                normalBlender.GetComponent<MixLogic>().OnHoverOutEvent += OnBowlHoverOut;
                // The blender's own particle is stored here and only copied into m_particle on the
                // first hover.
                m_normalparticle = normalBlender.transform.Find("CreamBit").gameObject;
                // The guide hint from blender to cup is attached as the move-in end action before
                // the blender's Movein call.
                _moveinEndAction = () =>
                {
                    GuideManager.Instance.ShowGuideMove(normalBlender.transform.position,bowl.transform.position);
                };
                Movein(normalBlender, 0.8f, 10, Vector3.zero);
            }
            if (progressSlider != null && progressSlider.GetComponent<Slider>())
            {
                m_sliderStar1 = progressSlider.transform.Find("Star1").gameObject;
                m_sliderStar2 = progressSlider.transform.Find("Star2").gameObject;
                m_sliderStar3 = progressSlider.transform.Find("Star3").gameObject;
                m_sliderStar1.SetActive(false);
                m_sliderStar2.SetActive(false);
                m_sliderStar3.SetActive(false);
                progressSlider.GetComponent<Slider>().normalizedValue = 0;
            }
            if (bowl)
            {
                bowl.GetComponent<PourLogic>().OnHoverEvent += OnBowlHover;
                bowl.transform.Find("front").GetComponent<DynamicAsset>().url = "galvivex/4galaxy_frappuccino_cut/1/cup" + cupType + ".png";
            }

            AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_tool_slide_in_and_out);
            Movein(bowl, 0.8f, -10, Vector3.zero);
            _nextButtonClick += nextButtonClick;
        }

        // Update is called once per frame
        void Update()
        {
            BlenderProgress();
        }
        protected override void OnEndDragActionFood(MySpriteDrag spriteDrag)
        {
            base.OnEndDragActionFood(spriteDrag);
            switch (spriteDrag.gameObject.name)
            {
                case "NormalBlender":
                    // Releasing the stick stops progress, restores the stick sprite and stops the
                    // mixing loop sound; the step stays unfinished.
                    m_isOnBlenderMix = false;
                    if (!string.IsNullOrEmpty(m_Blender1SpriteStr))
                    {
                        normalBlender.GetComponent<DynamicAsset>().url = m_Blender1SpriteStr;
                    }

                    AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_liquid_mix);
                    break;
            }
        }

        protected override void OnBeginDragActionFood(MySpriteDrag spriteDrag)
        {
            base.OnBeginDragActionFood(spriteDrag);

            switch (spriteDrag.gameObject.name)
            {
                case "NormalBlender":
                    break;
            }
        }




        protected override void OnTweenBackActionFood(MySpriteDrag spriteDrag)
        {
            base.OnTweenBackActionFood(spriteDrag);
            switch (spriteDrag.gameObject.name)
            {
                case "NormalBlender":
                    break;
            }
        }

        /// <summary>
        /// 打蛋器进度
        /// </summary>
        private void BlenderProgress()
        {
            // Once finished, nothing changes here, so the food sprite stops flipping.
            if (m_isBlenderFinish) return;
            if (m_isOnBlenderMix)
            {
                // Progress is the timer divided by the total time, clamped to 1: 2.5 of 10 seconds
                // gives 0.25, and 12 gives 1. It is read before the timer advances, so it trails
                // by one frame.
                m_BlenderProcess = m_BlenderTimer / m_BlenderTotalTime >= 1f ? 1f : m_BlenderTimer / m_BlenderTotalTime;
                if (progressSlider != null && progressSlider.GetComponent<Slider>())
                {
                    progressSlider.GetComponent<Slider>().normalizedValue = m_BlenderProcess;
                }
                if (m_mixPicTimer >= m_mixPicTotalTime)
                {
                    m_mixPicTimer = 0;
                    if (m_mixFood != null)
                    {
                        // Every 0.2 seconds the food sprite is mirrored by negating its X scale
                        // and a particle burst plays. m_particle is set on the first hover, before
                        // mixing can be flagged.
                        m_mixFood.transform.localScale = new Vector3(-m_mixFood.transform.localScale.x, m_mixFood.transform.localScale.y, m_mixFood.transform.localScale.z);
                    }
                    m_particle.GetComponent<Particle2DSystem>().Play();

                }
                m_mixPicTimer += Time.deltaTime;
                m_BlenderTimer += Time.deltaTime;
            }

        }


        /// <summary>
        /// Leaving the cup restores the stick sprite, puts the stick and all its child sprites back
        /// on the front layer, and pauses progress.
        /// </summary>
        void NormalBlenderHoverOut()
        {
            if (!string.IsNullOrEmpty(m_Blender1SpriteStr))
            {
                normalBlender.GetComponent<DynamicAsset>().url = m_Blender1SpriteStr;
            }
            normalBlender.GetComponent<SpriteRenderer>().sortingLayerName = frontsortingLayerName;
            SpriteRenderer[] sprs = normalBlender.GetComponentsInChildren<SpriteRenderer>();
            foreach (SpriteRenderer spr in sprs)
            {
                spr.sortingLayerName = frontsortingLayerName;
            }
            m_isOnBlenderMix = false;
            AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_liquid_mix);
        }

        /// <summary>
        /// Hover events come from the cup's PourLogic; only the object named NormalBlender reacts.
        /// </summary>
        void OnBowlHover(GameObject go)
        {
            switch (go.name)
            {
                case "NormalBlender":
                    NormalBlenderMix();
                    break;
                default:
                    break;
            }
        }
        void OnBowlHoverOut(GameObject go)
        {
            switch (go.name)
            {
                case "NormalBlender":
                    NormalBlenderHoverOut();
                    break;
                default:
                    break;
            }
        }
        void NormalBlenderMix()
        {
            if (m_isBlenderFinish) return;
            // The first hover only arms the step: it resets and shows the slider and picks the
            // particle. Mixing starts on later hovers.
            if (!m_isBlenderTrigger)
            {
                m_isBlenderTrigger = true;
                if (progressSlider != null && progressSlider.GetComponent<Slider>())
                {
                    progressSlider.GetComponent<Slider>().value = 0;
                    progressSlider.SetActive(true);
                }
                m_particle = m_normalparticle;
            }
            else
            {


                // Each later hover swaps the stick to its in-cup sprite and moves it and its
                // children to the item layer while mixing.
                if (!string.IsNullOrEmpty(m_Blender1BowlSpriteStr))
                {
                    normalBlender.GetComponent<DynamicAsset>().url = m_Blender1BowlSpriteStr;
                }
                normalBlender.GetComponent<SpriteRenderer>().sortingLayerName = itemsortingLayerName;
                SpriteRenderer[] sprs = normalBlender.GetComponentsInChildren<SpriteRenderer>();
                foreach (SpriteRenderer spr in sprs)
                {
                    spr.sortingLayerName = itemsortingLayerName;
                }
                AudioManager.Instance.PlayMusic(SoundConfig.Sound_liquid_mix, 1, true);
                // Completion is checked on a hover rather than in Update, so the step ends on the
                // first hover after progress reaches 1.
                if (m_BlenderProcess >= 1f)
                {
                    AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_liquid_mix);
                    AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_ding);
                    m_isBlenderFinish = true;
                    // Mathf.Abs undoes any mirroring from the flip loop, so the finished food
                    // faces its normal way.
                    m_mixFood.transform.localScale = new Vector3(Mathf.Abs(m_mixFood.transform.localScale.x), m_mixFood.transform.localScale.y, m_mixFood.transform.localScale.z);

                    AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_sparkle_pop_bonus);
                    // A win particle is spawned under the cup at its centre, scaled to 0.02 and
                    // drawn on the UI layer at order 100.
                    GameObject particle = GameObject.Instantiate(Resources.Load(AppConfigs.Product_Name + "/Prefab/Win")) as GameObject;
                    particle.transform.SetParent(bowl.transform);
                    particle.GetComponent<Particle2DSystem>().sortingLayerName = "UI";
                    particle.GetComponent<Particle2DSystem>().sortingOrder = 100;
                    particle.GetComponent<Particle2DSystem>().Play();
                    particle.GetComponent<Particle2DSystem>().transform.localPosition = Vector3.zero;
                    particle.GetComponent<Particle2DSystem>().transform.localScale = Vector3.one * 0.02f;
                    StepEnd();
                }
                else
                {
                    // Thresholds are tested from highest to lowest, and each fires once behind its
                    // flag. A call that finds progress past several unmet marks fires them all.
                    if (m_BlenderProcess >= 0.75f && !m_isBlenderStep3)
                    {
                        if (m_sliderStar3 != null)
                        {
                            AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_magic_effect);
                            m_sliderStar3.SetActive(true);
                        }

                        m_isBlenderStep3 = true;
                    }
                    if (m_BlenderProcess >= 0.5f && !m_isBlenderStep2)
                    {
                        if (m_sliderStar2 != null)
                        {
                            AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_magic_effect);
                            m_sliderStar2.SetActive(true);
                        }
                        // At half progress the food sprite changes to its second mix image and a
                        // voice prompt plays.
                        bowl.transform.Find("food").GetComponent<DynamicAsset>().url = "galvivex/4galaxy_frappuccino_cut/5/mix2.png";
                        AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_keep_stirring_until_its_nice_and_smooth);
                        m_isBlenderStep2 = true;
                    }
                    if (m_BlenderProcess >= 0.25f && !m_isBlenderStep1)
                    {
                        if (m_sliderStar1 != null)
                        {
                            AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_magic_effect);
                            m_sliderStar1.SetActive(true);
                        }
                        m_isBlenderStep1 = true;
                    }
                    // The 0 mark fires on the first mixing hover: it hides the slushy mask and
                    // shows the cup's food object, which m_mixFood keeps for flipping.
                    if (m_BlenderProcess >= 0f && !m_isBlenderStep0)
                    {
                        mask.SetActive(false);
                        m_mixFood = bowl.transform.Find("food").gameObject;
                        m_mixFood.GetComponent<DynamicAsset>().url = "galvivex/4galaxy_frappuccino_cut/5/mix1.png";
                        m_mixFood.SetActive(true);
                        m_isBlenderStep0 = true;
                    }
                    // Setting this last lets Update advance the timer from now on.
                    m_isOnBlenderMix = true;
                }
            }
        }
        protected override void StepEnd()
        {
            // Ending hides the slider, restores the stick sprite and disables dragging, then
            // slides the stick to X 10 over 0.8 seconds. base.StepEnd runs only after that slide
            // completes and the stick is destroyed.
            if (progressSlider)
            {
                progressSlider.SetActive(false);
            }
            if (normalBlender != null )
            {
                if (!string.IsNullOrEmpty(m_Blender1SpriteStr))
                {
                    normalBlender.GetComponent<DynamicAsset>().url = m_Blender1SpriteStr;
                }
                normalBlender.GetComponent<MySpriteDrag>().enabled = false;
                normalBlender.transform.DOMoveX(10f, 0.8f).SetEase(Ease.InOutBack).OnComplete(delegate ()
                {
                    GameObject.Destroy(normalBlender);
                    base.StepEnd();
                });
            }
        }
        void nextButtonClick()
        {
            // Hands the cup number to the sibling Step11 before switching steps, so Step11 must
            // exist under the same parent.
            transform.parent.Find("Step11").GetComponent<Step11>().cupType = cupType;
            goStep(11);
        }
    }
}
