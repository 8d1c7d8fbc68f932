/*
 * Runs the step where the player picks a stick design and pushes the stick into the chosen waffle.
 * Start selects one of four waffles by SelectMakerNum, makes the stick draggable, and fills a
 * scroll list with stick icons whose clicks call SelectStick. SelectStick slides the stick off
 * screen, swaps its sprite, brings it back, and blocks further picks until that finishes. Dragging
 * the stick hides the list the first time. When the stick hovers over the waffle, InsertStick
 * locks it into place once and ends the step.
 */
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;
using DG.Tweening.Core;

namespace Module2_WafflesScene {
    public class Step11 : StepBase {

        public GameObject waffle;
        public GameObject waffle1;
        public GameObject waffle2;
        public GameObject waffle3;
        public GameObject waffle4;
        public GameObject stick;

        public GameObject stickScroll;

        public int SelectMakerNum;

        /// <summary>
        /// The list entry currently marked with its "right" child; SelectStick uses it to ignore
        /// repeat clicks and to move the marker.
        /// </summary>
        private GameObject m_prevStick;

        private bool m_isInsertStick = false;
        private bool m_isSelectStick = false;
        private bool m_isNextReady = false;
        private bool m_isStickScrollDisappear = false;

        /// <summary>
        /// The stick's position after Start, where SelectStick returns it after each sprite swap.
        /// </summary>
        private Vector3 m_stickPos = Vector3.zero;

        /// <summary>
        /// Parsed from the clicked entry's name. It stays 0 until a pick succeeds, and it is handed
        /// to Step13 by nextButtonClick.
        /// </summary>
        private int m_SelectStick = 0;

        /// <summary>
        /// Counts accepted picks so that every second pick plays an extra sound.
        /// </summary>
        private int ClickCount;
        

        // Start is called before the first frame update
        void Start() {
            // Values outside 1 to 4 keep the scene-assigned waffle.
            switch (SelectMakerNum) {
                case 1:
                    waffle = waffle1;
                    break;
                case 2:
                    waffle = waffle2;
                    break;

                case 3:
                    waffle = waffle3;
                    break;
                case 4:
                    waffle = waffle4;
                    break;
            }

            if (waffle) {
                waffle.GetComponent<PutLogic>().OnHoverEvent += OnWaffleHover;
                waffle.SetActive(true);
            }


            if (stick && stick.GetComponent<MySpriteDrag>()) {
                stick.GetComponent<MySpriteDrag>().OnBeginDragAction += OnBeginDragActionFood;
                stick.GetComponent<MySpriteDrag>().OnEndDragAction += OnEndDragActionFood;
                stick.GetComponent<MySpriteDrag>().OnTweenBackAction += OnTweenBackActionFood;

                AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_tool_slide_in_and_out);
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_lets_remove_edges_waffle);

                // Taken before Movein(stick) runs.
                m_stickPos = stick.transform.position;

                _moveinEndAction = ()=> {
                    GuideManager.Instance.ShowGuideMove(stick.transform.position, waffle.transform.position, true);
                };
                Movein(stick);
            }

            if (stickScroll) {
                var count = stickScroll.transform.Find("ViewPoint").Find("Content").childCount;
                for (int i = 0; i < count; i++) {
                    stickScroll.transform.Find("ViewPoint").Find("Content").GetChild(i).Find("item").GetComponent<DynamicAsset>().url = AppConfigs.Product_Name + "/2Waffle_Pops/11/icon_stick/" + stickScroll.transform.Find("ViewPoint").Find("Content").GetChild(i).name + ".png";
                    stickScroll.transform.Find("ViewPoint").Find("Content").GetChild(i).Find("right").GetComponent<DynamicAsset>().url = AppConfigs.Product_Name + "/dec/right.png";

                    // A local declared inside the loop, so each click listener captures its own
                    // entry instead of the last one.
                    var go = stickScroll.transform.Find("ViewPoint").Find("Content").GetChild(i).gameObject;

                    stickScroll.transform.Find("ViewPoint").Find("Content").GetChild(i).Find("item").GetComponent<SpriteTouch>().onClick.AddListener(() => {
                        SelectStick(go);
                    });
                }
                var snap = stickScroll.GetComponent<ScrollRectExtends>();
                snap.Init(1.0f);
            }

            _nextButtonClick += nextButtonClick;
        }

        // Update is called once per frame
        void Update() {

        }

        /// <summary>
        /// Only the first drag of the stick hides the list; the flag stops DisappearFunc from being
        /// called again.
        /// </summary>
        protected override void OnBeginDragActionFood(MySpriteDrag spriteDrag) {
            base.OnBeginDragActionFood(spriteDrag);
            switch (spriteDrag.gameObject.name) {
                case "Stick":
                    if (!m_isStickScrollDisappear) {
                        m_isStickScrollDisappear = true;
                        stickScroll.GetComponent<ScrollRectExtends>().DisappearFunc();
                    }
                    break;
                default:
                    break;
            }
        }

        void OnWaffleHover(GameObject go) {
            switch (go.name) {
                case "Stick":
                    InsertStick();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Runs at most once. It disables dragging and moves the stick so that its trigger child
        /// lands on the waffle's pos child. For example, with the stick at (0,0), its trigger at
        /// (0,-2) and pos at (3,1), the offset is (3,3), which puts the trigger at (3,1).
        /// </summary>
        void InsertStick() {
            if (m_isInsertStick) {
                return;
            }

            m_isInsertStick = true;

            //delete the drag
            stick.GetComponent<MySpriteDrag>().enabled = false;

            stick.GetComponent<SpriteRenderer>().sortingLayerName = itemsortingLayerName;

            stick.GetComponent<MySpriteDrag>().SetDefaultRotation();
            stick.GetComponent<MySpriteDrag>().SetDefaultScale();

            Vector3 offset = stick.transform.position - stick.transform.Find("trigger").position + waffle.transform.Find("pos").position;

            Sequence seq = DOTween.Sequence();
            // The stick first moves 1.5 units to the right of the target, then eases in with
            // InOutBack before the sounds and StepEnd.
            seq.Append(stick.transform.DOMove(offset + new Vector3(1.5f, 0f, 0f), 1f));
            seq.Append(stick.transform.DOMove(offset, 1f).SetEase(Ease.InOutBack));

            seq.AppendCallback(() => {
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_bread_fall);
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_well_done);

                StepEnd();
            });
        }

        /// <summary>
        /// Repeat clicks on the marked entry return early. A RewardManager on the list can also
        /// claim the click when Requeset returns true, and then nothing changes.
        /// </summary>
        public void SelectStick(GameObject go) {
            if (m_prevStick != null) {
                if (m_prevStick.name == go.name) {
                    return;
                }
            }
            
            Debug.Log("======OnClickCallback");
			var rma = stickScroll.GetComponent<RewardManager>();
			if (rma != null) {
				bool unlock = rma.Requeset(go,0,true);
                Debug.Log("======request==="+ unlock);
                if (unlock) {
                    return;
                }
			}

            // Blocks a new pick while the previous swap animation is still running; the final
            // callback clears it.
            if (m_isSelectStick) {
                return;
            }

            m_isSelectStick = true;

            // The entry name must be an integer string, or int.Parse throws a FormatException.
            m_SelectStick = int.Parse(go.name);
            AudioManager.Instance.PlaySoundEffect(SoundConfig.LoadingSound());

            // Alternates between picks: the first pick raises ClickCount to 1, and the second
            // resets it to 0 and plays the extra sound.
            if (ClickCount >= 1) {
                ClickCount = 0;
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Great4_3());
            }
            else {
                ClickCount++;
            }

            if (m_prevStick!=null) {
                m_prevStick.transform.Find("right").gameObject.SetActive(false);
            }

            go.transform.Find("right").gameObject.SetActive(true);

            m_prevStick = go;

            string path = "galvivex/2Waffle_Pops/11/stick/" + m_SelectStick + ".png";

            stick.GetComponent<MySpriteDrag>().enabled = false;

            Sequence seq = DOTween.Sequence();

            // The stick leaves to x = 10, swaps its sprite URL at that point, then returns to
            // m_stickPos. Dragging is re-enabled only after it arrives.
            seq.Append(stick.transform.DOMoveX(10f, 1f).SetEase(Ease.InBack));
            seq.AppendCallback(() => {
                stick.GetComponent<DynamicAsset>().url = path;
            });

            seq.Append(stick.transform.DOMove(m_stickPos, 1f).SetEase(Ease.OutBack));

            seq.AppendCallback(() => {
                stick.GetComponent<MySpriteDrag>().enabled = true;
                m_isSelectStick = false;
            });
        }

        /// <summary>
        /// Finds the sibling named "Step13" and passes it the waffle choice and the stick number
        /// before calling goStep(12).
        /// </summary>
        private void nextButtonClick() {
            var step=transform.parent.Find("Step13");
            step.GetComponent<Step13>().SelectMakerNum=SelectMakerNum;
            step.GetComponent<Step13>().stickType=m_SelectStick;
            goStep(12);
        }

    }
}
