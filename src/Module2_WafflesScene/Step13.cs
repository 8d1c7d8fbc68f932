/*
 * Runs the dipping step: it fills the pot with the mixture chosen in Step12, shows the waffle for
 * the chosen maker and the chosen stick, and slides them in. Dragging the stick over the pot fires
 * the pot's MixLogic hover, which starts a one-shot DOTween sequence. The sequence dips the stick,
 * plays a splash, fades in the waffle's chocolate coating and ends the step. Start reads
 * chocolateType, SelectMakerNum and stickType to build every asset path, and the next button
 * passes all three on to Step14.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Module2_WafflesScene
{
    public class Step13 : StepBase
    {
        public GameObject plate;
        public GameObject pot;
        public GameObject stick;
        public GameObject waffle;
        public GameObject waffle1;
        public GameObject waffle2;
        public GameObject waffle3;
        public GameObject waffle4;
        public GameObject splash;
        /// <summary>
        /// Maker number from 1 to 4. It picks which waffle object is used and forms part of the
        /// coating path.
        /// </summary>
        public int SelectMakerNum;
        public int stickType;
        /// <summary>
        /// Set by Step12 before this step starts; stays -1 otherwise.
        /// </summary>
        public int chocolateType = -1;

        /// <summary>
        /// Makes the dip run only once.
        /// </summary>
        bool m_isDipChocolate;
        /// <summary>
        /// Stick's starting position, where it returns after dipping.
        /// </summary>
        Vector3 m_stickPos = Vector3.zero;
        // Use this for initialization
        void Start()
        {
            //pot
            if (pot)
            {
                string path = "galvivex/2Waffle_Pops/12-14/mixture/chocolate" + chocolateType + "_mixture.png";
                pot.GetComponent<Container>().AddFood(path);
                pot.GetComponent<MixLogic>().OnHoverEvent += OnPotHover;
                Movein(pot, 0.8f, -10f, Vector3.zero);
            }

            // Values outside 1 to 4 leave waffle as assigned in the inspector.
            switch (SelectMakerNum)
            {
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
                default:
                    break;
            }
            //waffle
            if (waffle)
            {
                // Example: maker 2 with chocolate 3 gives the path ending in 12-14/2/2_3.png.
                waffle.transform.Find("chocolate").GetComponent<DynamicAsset>().url = "galvivex/2Waffle_Pops/12-14/" + SelectMakerNum + "/" + SelectMakerNum + "_" + chocolateType + ".png";
                waffle.SetActive(true);
            }
            //splash
            if (splash)
            {
                // The splash frames share the mixture image's base name, without the .png
                // extension.
                string path = "galvivex/2Waffle_Pops/12-14/mixture/chocolate" + chocolateType + "_mixture";
                splash.GetComponent<AnimationHelp>().SetAnimationList(path, 0, 3, true);
            }
            //stick
            if (stick && stick.GetComponent<MySpriteDrag>())
            {
                stick.GetComponent<MySpriteDrag>().OnBeginDragAction += OnBeginDragActionFood;
                stick.GetComponent<MySpriteDrag>().OnEndDragAction += OnEndDragActionFood;
                stick.GetComponent<MySpriteDrag>().OnTweenBackAction += OnTweenBackActionFood;
                stick.GetComponent<DynamicAsset>().url = "galvivex/2Waffle_Pops/11/stick/" + stickType + ".png";
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_tool_slide_in_and_out, 1, 0, true);
                m_stickPos = stick.transform.position;
                // The drag guide from stick to waffle is stored before the stick slides in from an
                // x offset of 10.
                _moveinEndAction = () =>
                {
                    GuideManager.Instance.ShowGuideMove(stick.transform.position, waffle.transform.position, true, 0);
                };
                Movein(stick, .8f, 10f, Vector3.zero);
            }
            //plate
            if (plate)
            {
                Movein(plate, 0.8f, 10f, Vector3.zero);
            }
            //next
            _nextButtonClick += nextButtonClick;
        }

        // Update is called once per frame
        void Update()
        {

        }

        #region Interface - OnBowlHover
        /// <summary>
        /// Only an object named Stick triggers the dip.
        /// </summary>
        private void OnPotHover(GameObject go)
        {
            switch (go.name)
            {
                case "Stick":
                    DipChocolate();
                    break;
                default:
                    break;
            }
        }
        #endregion

        //蘸巧克力
        void DipChocolate()
        {
            if (m_isDipChocolate)
            {
                return;
            }
            m_isDipChocolate = true;
            // Dragging is disabled and the stick's rotation and scale are reset, so the scripted
            // motion starts from a fixed pose.
            stick.GetComponent<MySpriteDrag>().enabled = false;
            stick.GetComponent<SpriteRenderer>().sortingLayerName = itemsortingLayerName;
            stick.GetComponent<MySpriteDrag>().SetDefaultRotation();
            stick.GetComponent<MySpriteDrag>().SetDefaultScale();
            // Places the stick so its trigger child lands at the pot plus (-0.5, 1). Example:
            // trigger at stick + (0, -1) and pot at (2, 0) gives pos = (0, 1) + (2, 0) + (-0.5, 1)
            // = (1.5, 2), putting the trigger at (1.5, 1).
            Vector3 pos = stick.transform.position - stick.transform.Find("trigger").position + pot.transform.position + new Vector3(-.5f, 1f, 0);
            var seq = DOTween.Sequence();
            // Jumps up and to the right over 1 s while tilting to -60 degrees, then drops into pos
            // over 1 s with InBack easing.
            seq.Append(stick.transform.DOJump(pos + new Vector3(1f, 2f, 0), 1f, 1, 1f));
            seq.Join(stick.transform.DORotate(new Vector3(0, 0, -60), 1f, RotateMode.Fast));
            seq.Append(stick.transform.DOMove(pos, 1f).SetEase(Ease.InBack));
            seq.AppendCallback(() =>
            {
                //Sound Effect: Liquid hit
                splash.transform.position = waffle.transform.Find("pos").position + new Vector3(-.2f, .8f, 0);
                splash.GetComponent<AnimationHelp>().PlayAnimation();
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_liquid_hit, 1f, 0f, true);
            });
            // Two small bounces over 1 s while the waffle's coating fades to full opacity.
            seq.Append(stick.transform.DOJump(pos, 0.5f, 2, 1f));
            seq.Join(waffle.transform.Find("chocolate").GetComponent<SpriteRenderer>().DOFade(1, 1));
            // Returns to m_stickPos over 1 s while rotating to -90 degrees. The whole sequence
            // lasts 4 s before the voice line and StepEnd.
            seq.Append(stick.transform.DOMove(m_stickPos, 1f));
            seq.Join(stick.transform.DORotate(new Vector3(0, 0, -90), 1f, RotateMode.Fast));

            seq.AppendCallback(() =>
            {
                //Sound Effect: Vo_it_smells_so_good
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_it_smells_so_good, 1f, 0, true);
                StepEnd();
            });

        }
        //下一步
        void nextButtonClick()
        {
            // Step14 must exist as a sibling, and all three choices are copied to it before
            // goStep(14).
            Transform step14 = this.transform.parent.Find("Step14");
            step14.GetComponent<Step14>().SelectMakerNum = SelectMakerNum;
            step14.GetComponent<Step14>().stickType = stickType;
            step14.GetComponent<Step14>().chocolateType = chocolateType;
            goStep(14);
        }
    }
}
