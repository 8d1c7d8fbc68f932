using UnityEngine;

namespace Module4_FrappuccinoScene
{
    /// <summary>
    /// Straw step: the player taps a straw in a scrolling list and it goes into the lidded cup.
    /// The cup and the chosen straw are passed to Step15.
    /// </summary>
    public class Step14 : StepBase
    {
        public GameObject strawScroll;
        public GameObject cup;
        public int cupType = -1;

        GameObject m_prevStraw;
        int m_SelectStrawType = -1;
        bool m_isNextReady;
        int ClickCount;

        void Start()
        {
            if (cup)
            {
                cup.transform.Find("front").GetComponent<DynamicAsset>().url = "galvivex/4galaxy_frappuccino_cut/1/cup" + cupType + ".png";
            }
            if (strawScroll)
            {
                int count = strawScroll.transform.Find("ViewPoint").Find("Content").childCount;
                for (int i = 0; i < count; i++)
                {
                    // The item's name is the straw number, used in the sprite path and parsed as
                    // the straw type.
                    GameObject go = strawScroll.transform.Find("ViewPoint").Find("Content").GetChild(i).gameObject;
                    go.transform.Find("straw").GetComponent<DynamicAsset>().url = AppConfigs.Product_Name + "/4galaxy_frappuccino_cut/6/straw" + go.name + ".png";
                    go.transform.Find("straw").GetComponent<SpriteTouch>().onClick.AddListener(() =>
                    {
                        SelectStraw(go);
                    });
                }
                strawScroll.GetComponent<ScrollRectExtends>().Init(2f);
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_slide_sight);
            }
            AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_choose_favourite_straw);
            _nextButtonClick += nextButtonClick;
        }

        void Update()
        {

        }

        /// <summary>
        /// A repeat tap on the chosen straw does nothing; a RewardManager may take the tap for a
        /// locked straw.
        /// </summary>
        public void SelectStraw(GameObject go)
        {
            if (m_prevStraw != null && m_prevStraw.name == go.name)
            {
                return;
            }
            RewardManager manager = strawScroll.GetComponent<RewardManager>();
            if (manager != null && manager.Requeset(go))
            {
                return;
            }
            AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_slushy_cup);
            m_SelectStrawType = int.Parse(go.name);
            m_prevStraw = go;
            GameObject straw = cup.transform.Find("straw").gameObject;
            straw.GetComponent<DynamicAsset>().url = AppConfigs.Product_Name + "/4galaxy_frappuccino_cut/6/straw" + m_SelectStrawType + ".png";
            straw.SetActive(true);
            if (ClickCount >= 1)
            {
                ClickCount = 0;
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Great1_2());
            }
            else
            {
                ClickCount++;
            }
            if (!m_isNextReady)
            {
                m_isNextReady = true;
                StepEnd();
            }
        }

        void nextButtonClick()
        {
            if (strawScroll)
            {
                strawScroll.GetComponent<ScrollRectExtends>().DisappearFunc(true);
            }
            transform.parent.Find("Step15").GetComponent<Step15>().cupType = cupType;
            transform.parent.Find("Step15").GetComponent<Step15>().strawType = m_SelectStrawType;
            goStep(15);
        }
    }
}
