using UnityEngine;
using DG.Tweening;

namespace Module4_FrappuccinoScene
{
    /// <summary>
    /// Slushy hub, entered from Step1 and again from Step9 after each fruit slushy. The player drags
    /// the slushy of this visit (the blueberry one on the first visit) onto the cup, where it
    /// becomes the next layer. Next sends the next fruit through steps 3 to 9, or, once the dragon
    /// fruit and grape slushies are in, hands the cup and its layers to Step10.
    /// </summary>
    public class Step2 : StepBase
    {
        public GameObject cup;
        public GameObject slushy;
        public int cupType = -1;

        /// <summary>
        /// Set by Step9 and kept between visits.
        /// </summary>
        public bool isSlushy2Finish;
        public bool isSlushy3Finish;

        /// <summary>
        /// The slushy of this visit: 1 blueberry, 2 dragon fruit, 3 grapes. It also names the cup
        /// layer it fills, slusy1 to slusy3, from the bottom.
        /// </summary>
        int m_slushyType;
        bool m_isPour;
        int[] m_colorArray = new int[3];
        Vector3 m_slushyPos = Vector3.zero;

        void Start()
        {
            if (slushy)
            {
                slushy.GetComponent<MySpriteDrag>().OnBeginDragAction += OnBeginDragActionFood;
                slushy.GetComponent<MySpriteDrag>().OnEndDragAction += OnEndDragActionFood;
                slushy.GetComponent<MySpriteDrag>().OnTweenBackAction += OnTweenBackActionFood;
            }
            if (cup)
            {
                cup.GetComponent<PourLogic>().OnHoverEvent += OnCupHover;
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            _nextButtonClick += nextButtonClick;
            m_slushyType = isSlushy3Finish ? 3 : (isSlushy2Finish ? 2 : 1);
            m_isPour = false;
            if (cup)
            {
                cup.transform.Find("front").GetComponent<DynamicAsset>().url = "galvivex/4galaxy_frappuccino_cut/1/cup" + cupType + ".png";
            }
            if (slushy)
            {
                // OnDisable puts the slushy back here for the next visit.
                m_slushyPos = slushy.transform.position;
                slushy.GetComponent<DynamicAsset>().url = "galvivex/4galaxy_frappuccino_cut/3/blender_slushy" + m_slushyType + ".png";
                slushy.GetComponent<MySpriteDrag>().enabled = true;
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_tool_slide_in_and_out);
                _moveinEndAction = () =>
                {
                    GuideManager.Instance.ShowGuideMove(slushy.transform.position, cup.transform.position);
                };
                Movein(slushy);
            }
            AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_add_different_flavors);
        }

        protected override void OnDisable()
        {
            _nextButtonClick -= nextButtonClick;
            if (slushy)
            {
                slushy.SetActive(false);
                slushy.transform.position = m_slushyPos;
            }
            base.OnDisable();
        }

        void Update()
        {

        }

        void OnCupHover(GameObject go)
        {
            switch (go.name)
            {
                case "Slushy":
                    PourSlushy();
                    break;
            }
        }

        /// <summary>
        /// One pour per visit: the slushy tips over the cup, its layer appears, and the slushy
        /// leaves before the step ends.
        /// </summary>
        void PourSlushy()
        {
            if (m_isPour)
            {
                return;
            }
            m_isPour = true;
            slushy.GetComponent<MySpriteDrag>().enabled = false;
            GameObject layer = cup.transform.Find("slusy" + m_slushyType).gameObject;
            layer.GetComponent<DynamicAsset>().url = "galvivex/4galaxy_frappuccino_cut/4/cup_slushy" + m_slushyType + ".png";
            m_colorArray[m_slushyType - 1] = m_slushyType;
            // No other step makes the blue slushy, so its menu row is ticked here.
            if (m_slushyType == 1 && menuLayer)
            {
                menuLayer.MakeFinish(MenuLayer.blueberries500g);
            }
            AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_pouring_juice);
            Sequence seq = DOTween.Sequence();
            seq.Append(slushy.transform.DORotate(new Vector3(0, 0, 60), 0.5f));
            seq.AppendCallback(() =>
            {
                layer.SetActive(true);
            });
            seq.AppendInterval(1f);
            seq.Append(slushy.transform.DORotate(Vector3.zero, 0.5f));
            seq.AppendCallback(() =>
            {
                if (m_slushyType == 3)
                {
                    AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_wow_so_many_flavors_which_one_do_you_want_to_try);
                }
                else
                {
                    AudioManager.Instance.PlaySoundEffect(SoundConfig.Great1_2());
                }
                _moveoutEndAction = StepEnd;
                Moveout(slushy);
            });
        }

        void nextButtonClick()
        {
            if (isSlushy2Finish && isSlushy3Finish)
            {
                // Step10 reads both in its Start.
                transform.parent.Find("Step10").GetComponent<Step10>().cupType = cupType;
                transform.parent.Find("Step10").GetComponent<Step10>().colorArray = m_colorArray;
                goStep(10);
            }
            else
            {
                // Nothing else sets the fruit of the next round: 2 dragon fruit, then 3 grapes.
                transform.parent.Find("Step6").GetComponent<Step6>().fruitType = m_slushyType + 1;
                goStep(3);
            }
        }
    }
}
