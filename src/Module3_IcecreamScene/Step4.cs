/*
 * Runs an assembly step where a tube, then a tool, then a cover must be brought over a freezer,
 * alongside three other draggable components that the freezer always sends back. Start subscribes
 * every draggable's MySpriteDrag events and the freezer's PutLogic hover event, then starts the
 * tube hint pulsing and plays the opening voice lines. OnFreezerHover routes each hover by
 * GameObject name to MoveTube, MoveTool or MoveCover. Each move waits for the previous part's
 * finish flag, so the order is fixed. Each finished animation reveals the next hint, and the
 * cover's finish calls MoveFinish, which slides the components out and ends the step.
 */
using UnityEngine;
using DG.Tweening;

namespace Module3_IcecreamScene
{
    public class Step4 : StepBase
    {
        public GameObject component1;
        public GameObject component2;
        public GameObject component3;
        public GameObject tube;
        public GameObject tool;
        public GameObject cover;
        
        /// <summary>
        /// Hint objects mark where each part lands: their world position is the end point of that
        /// part's move. Each pulses only while its part is the current target.
        /// </summary>
        public GameObject tubehint;
        public GameObject toolhint;
        public GameObject coverhint;


        /// <summary>
        /// Needs a PutLogic component. Its OnHoverEvent is the only path into MoveTube, MoveTool
        /// and MoveCover.
        /// </summary>
        public GameObject freezer;
        /// <summary>
        /// Each part has a pair of flags. The first is set as soon as its move starts, so repeated
        /// hover events are ignored during the animation. The Finish flag is set only in the
        /// sequence's last callback, and it gates the next part.
        /// </summary>
        private bool m_isMoveTube = false;
        private bool m_isMoveTubeFinish = false;
        private bool m_isMoveTool = false;
        private bool m_isMoveToolFinish = false;
        private bool m_isMoveCover = false;
        private bool m_isMoveCoverFinish = false;

        void Start()
        {
            // The null checks let any draggable be left unassigned. Every assigned one must carry
            // MySpriteDrag. All six share the same three handlers, which tell parts apart only by
            // GameObject name.
            if (component1)
            {
                component1.GetComponent<MySpriteDrag>().OnBeginDragAction += OnBeginDragActionFood;
                component1.GetComponent<MySpriteDrag>().OnEndDragAction += OnEndDragActionFood;
                component1.GetComponent<MySpriteDrag>().OnTweenBackAction += OnTweenBackActionFood;
            }
            if (component2)
            {
                component2.GetComponent<MySpriteDrag>().OnBeginDragAction += OnBeginDragActionFood;
                component2.GetComponent<MySpriteDrag>().OnEndDragAction += OnEndDragActionFood;
                component2.GetComponent<MySpriteDrag>().OnTweenBackAction += OnTweenBackActionFood;
            }            
            if (component3)
            {
                component3.GetComponent<MySpriteDrag>().OnBeginDragAction += OnBeginDragActionFood;
                component3.GetComponent<MySpriteDrag>().OnEndDragAction += OnEndDragActionFood;
                component3.GetComponent<MySpriteDrag>().OnTweenBackAction += OnTweenBackActionFood;
            }
            if (tube)
            {
                tube.GetComponent<MySpriteDrag>().OnBeginDragAction += OnBeginDragActionFood;
                tube.GetComponent<MySpriteDrag>().OnEndDragAction += OnEndDragActionFood;
                tube.GetComponent<MySpriteDrag>().OnTweenBackAction += OnTweenBackActionFood;
            }            
            if (tool)
            {
                tool.GetComponent<MySpriteDrag>().OnBeginDragAction += OnBeginDragActionFood;
                tool.GetComponent<MySpriteDrag>().OnEndDragAction += OnEndDragActionFood;
                tool.GetComponent<MySpriteDrag>().OnTweenBackAction += OnTweenBackActionFood;
            }
            if (cover)
            {
                cover.GetComponent<MySpriteDrag>().OnBeginDragAction += OnBeginDragActionFood;
                cover.GetComponent<MySpriteDrag>().OnEndDragAction += OnEndDragActionFood;
                cover.GetComponent<MySpriteDrag>().OnTweenBackAction += OnTweenBackActionFood;
            }
            if (freezer)
            {
                freezer.GetComponent<PutLogic>().OnHoverEvent += OnFreezerHover;
            }
            // Oops!What a mess!
            tubehint.GetComponent<SpriteRenderer>().DOFade(0, 2).SetLoops(-1, LoopType.Yoyo);
            // DOFade(0, 2) with SetLoops(-1, Yoyo) fades alpha to zero over 2 seconds and back
            // again, with no end, until MoveTube calls DOKill. Unlike the draggables, tubehint is
            // not null-checked, and the child must be named exactly "tubefronthint" for Find to
            // succeed.
            tubehint.transform.Find("tubefronthint").GetComponent<SpriteRenderer>().DOFade(0, 2).SetLoops(-1, LoopType.Yoyo);
            AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_oops_what_a_mess, 1.0f, 0, true);
            //I believe you can do it!
            AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_I_believe_you_can_do_it, 1.0f, 4.0f, true);

            // Subscribes to the inherited next-button event. The handler jumps to step 5 without
            // checking any of the finish flags.
            _nextButtonClick += nextButtonClick;

        }

        // Update is called once per frame
        void Update()
        {

        }
        protected override void OnBeginDragActionFood(MySpriteDrag spriteDrag)
        {
            // The base handler runs first, so the shared drag behaviour happens before the sound
            // plays.
            base.OnBeginDragActionFood(spriteDrag);
            // All six known names play the same drag sound. An object with any other name gets no
            // sound, so renaming scene objects silences it here and also changes its routing in
            // OnFreezerHover.
            switch (spriteDrag.gameObject.name)
            {
                case "component1":
                    AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_drag_corn, 1.0f, 0, true);
                    break;
                case "component2":
                    AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_drag_corn, 1.0f, 0, true);
                    break;
                case "component3":
                    AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_drag_corn, 1.0f, 0, true);
                    break;
                case "tube":
                    AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_drag_corn, 1.0f, 0, true);
                    break;
                case "tool":
                    AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_drag_corn, 1.0f, 0, true);
                    break;
                case "cover":
                    AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_drag_corn, 1.0f, 0, true);
                    break;
            }

        }
        private void OnFreezerHover(GameObject go)
        {
            // A tool or cover that arrives before its predecessor has finished reaches its Move
            // method and returns there. It is not sent back the way the default branch sends back
            // other objects.
            switch (go.name)
            {
                case "tube":
                    MoveTube();
                    break;
                case "tool":
                    MoveTool();
                    break;
                case "cover":
                    MoveCover();
                    break;

                // Every name other than the three parts, including component1 to component3, gets
                // the liquid-hit sound and is sent back to its start position.
                default:
                    AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_liquid_hit, 1.0f, 0, true);
                    go.GetComponent<MySpriteDrag>().BackPosition();
                    break;

            }
        }

        private void MoveTube()
        {
            // Hover events can repeat while the tube is still over the freezer. This guard makes
            // the move run once.
            if (m_isMoveTube)
                return;
            m_isMoveTube = true;

            // The looping fades are killed before deactivation. Otherwise the infinite tweens
            // would still be tracked on the hidden renderers.
            tubehint.GetComponent<SpriteRenderer>().DOKill();
            tubehint.transform.Find("tubefronthint").GetComponent<SpriteRenderer>().DOKill();
            tubehint.SetActive(false);

            // Stops any running tween on the tube, such as a tween back, so it cannot fight the
            // sequence. Disabling drag stops the player from grabbing the tube mid-animation.
            tube.transform.DOKill();
            tube.GetComponent<MySpriteDrag>().enabled = false;
            tube.GetComponent<MySpriteDrag>().SetDefaultRotation();
            tube.GetComponent<MySpriteDrag>().SetDefaultScale();
            Sequence mySequence = DOTween.Sequence();
            // Jumps to a point 2 units left of and 2 above the hint, with jump power 1, one jump,
            // over 1 second. The following move takes another second, so the finish callback runs
            // about 2 seconds after the hover.
            mySequence.Append(tube.transform.DOJump(tubehint.transform.position + new Vector3(-2, 2, 0), 1, 1, 1));
            // The sorting layer changes only after the jump, so the tube and its front child draw
            // on the item layer while they settle into place.
            mySequence.AppendCallback(() =>
            {
                tube.GetComponent<SpriteRenderer>().sortingLayerName = itemsortingLayerName;
                tube.transform.Find("tubefront").GetComponent<SpriteRenderer>().sortingLayerName = itemsortingLayerName;
            });
            mySequence.Append(tube.transform.DOMove(tubehint.transform.position, 1));
            // FastBeyond360 makes the -360 target spin one full turn. Without it, the target would
            // equal zero rotation and the tube would not turn at all.
            mySequence.Join(tube.transform.DORotate(new Vector3(0, 0, -360), 1, RotateMode.FastBeyond360));
            mySequence.Join(tube.transform.DOScale(Vector3.one, 1));
            mySequence.AppendCallback(() =>
            {

                Debug.Log("tubehint.transform.position======" + tubehint.transform.position + "======tube.transform.position===" + tube.transform.position);
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_magic_effect, 1.0f, 0, true);
                // Loads the Win prefab from a path built from AppConfigs.Product_Name. It is
                // parented under the tube at local origin and scaled to 0.02, and drawn on the UI
                // layer at order 100 so it shows above the scene sprites.
                GameObject go = GameObject.Instantiate(Resources.Load(AppConfigs.Product_Name + "/Prefab/Win") as GameObject);
                go.transform.SetParent(tube.transform);
                go.GetComponent<Particle2DSystem>().sortingLayerName = "UI";
                go.GetComponent<Particle2DSystem>().sortingOrder = 100;
                go.GetComponent<Particle2DSystem>().Play();
                go.GetComponent<Particle2DSystem>().transform.localPosition = Vector3.zero;
                go.GetComponent<Particle2DSystem>().transform.localScale = Vector3.one * 0.02f;

                AudioManager.Instance.PlaySoundEffect(SoundConfig.Great1_2(), 1.0f, 0, true);

                // Reveals and starts pulsing the tool hint before setting the finish flag that
                // MoveTool checks.
                toolhint.SetActive(true);
                toolhint.GetComponent<SpriteRenderer>().DOFade(0, 2).SetLoops(-1, LoopType.Yoyo);
                m_isMoveTubeFinish = true;
            });
        }

        private void MoveTool()
        {
            // The tool can only move after the tube's sequence has fully finished, not merely
            // started.
            if (!m_isMoveTubeFinish)
                return;
            if (m_isMoveTool)
                return;
            m_isMoveTool = true;
            toolhint.GetComponent<SpriteRenderer>().DOKill();
            toolhint.SetActive(false);

            tool.transform.DOKill();
            tool.GetComponent<MySpriteDrag>().enabled = false;
            tool.GetComponent<MySpriteDrag>().SetDefaultRotation();
            tool.GetComponent<MySpriteDrag>().SetDefaultScale();
            Sequence mySequence = DOTween.Sequence();
            // The tool rises straight above its hint, with an offset of 0 horizontally and 2
            // vertically. With the InQuart ease, the move then starts slowly and drops fast into
            // place, and there is no rotation step.
            mySequence.Append(tool.transform.DOJump(toolhint.transform.position + new Vector3(0, 2, 0), 1, 1, 1));
            mySequence.AppendCallback(() =>
            {
                tool.GetComponent<SpriteRenderer>().sortingLayerName = itemsortingLayerName;
            });
            mySequence.Append(tool.transform.DOMove(toolhint.transform.position, 1).SetEase(Ease.InQuart));
            mySequence.Join(tool.transform.DOScale(Vector3.one, 1));
            mySequence.AppendCallback(() =>
            {

                Debug.Log("tubehint.transform.position======" + toolhint.transform.position + "======tube.transform.position===" + tool.transform.position);
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_magic_effect, 1.0f, 0, true);
                GameObject go = GameObject.Instantiate(Resources.Load(AppConfigs.Product_Name + "/Prefab/Win") as GameObject);
                // As in all three sequences, the particle effect is parented under the tube
                // transform.
                go.transform.SetParent(tube.transform);
                go.GetComponent<Particle2DSystem>().sortingLayerName = "UI";
                go.GetComponent<Particle2DSystem>().sortingOrder = 100;
                go.GetComponent<Particle2DSystem>().Play();
                go.GetComponent<Particle2DSystem>().transform.localPosition = Vector3.zero;
                go.GetComponent<Particle2DSystem>().transform.localScale = Vector3.one * 0.02f;

                AudioManager.Instance.PlaySoundEffect(SoundConfig.Great1_2(), 1.0f, 0, true);

                // Both the cover hint and its front child pulse, just as the tube hint did in
                // Start.
                coverhint.SetActive(true);
                coverhint.GetComponent<SpriteRenderer>().DOFade(0, 2).SetLoops(-1, LoopType.Yoyo);
                coverhint.transform.Find("coverfronthint").GetComponent<SpriteRenderer>().DOFade(0, 2).SetLoops(-1, LoopType.Yoyo);
                m_isMoveToolFinish = true;
            });
        }
        private void MoveCover()
        {
            // Requires the tool's sequence to have finished, which in turn required the tube's.
            if (!m_isMoveToolFinish)
                return;
            if (m_isMoveCover)
                return;
            m_isMoveCover = true;
            coverhint.GetComponent<SpriteRenderer>().DOKill();
            coverhint.transform.Find("coverfronthint").GetComponent<SpriteRenderer>().DOKill();
            coverhint.SetActive(false);

            cover.transform.DOKill();
            cover.GetComponent<MySpriteDrag>().enabled = false;
            cover.GetComponent<MySpriteDrag>().SetDefaultRotation();
            cover.GetComponent<MySpriteDrag>().SetDefaultScale();
            Sequence mySequence = DOTween.Sequence();
            // The cover jumps to a point 2 units right of and 2 above its hint, mirroring the
            // tube's left-hand approach. No Great sound plays at the end, because MoveFinish plays
            // the closing voice lines.
            mySequence.Append(cover.transform.DOJump(coverhint.transform.position + new Vector3(2, 2, 0), 1, 1, 1));
            mySequence.AppendCallback(() =>
            {
                cover.GetComponent<SpriteRenderer>().sortingLayerName = itemsortingLayerName;
                cover.transform.Find("coverfront").GetComponent<SpriteRenderer>().sortingLayerName = itemsortingLayerName;
            });
            mySequence.Append(cover.transform.DOMove(coverhint.transform.position, 1).SetEase(Ease.InQuart));
            mySequence.Join(cover.transform.DOScale(Vector3.one, 1));
            mySequence.AppendCallback(() =>
            {

                Debug.Log("tubehint.transform.position======" + coverhint.transform.position + "======tube.transform.position===" + cover.transform.position);
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_magic_effect, 1.0f, 0, true);
                GameObject go = GameObject.Instantiate(Resources.Load(AppConfigs.Product_Name + "/Prefab/Win") as GameObject);
                go.transform.SetParent(tube.transform);
                go.GetComponent<Particle2DSystem>().sortingLayerName = "UI";
                go.GetComponent<Particle2DSystem>().sortingOrder = 100;
                go.GetComponent<Particle2DSystem>().Play();
                go.GetComponent<Particle2DSystem>().transform.localPosition = Vector3.zero;
                go.GetComponent<Particle2DSystem>().transform.localScale = Vector3.one * 0.02f;
                // The flag must be set before MoveFinish, because MoveFinish returns immediately
                // without it.
                m_isMoveCoverFinish = true;
                MoveFinish();
            });
        }


        private void MoveFinish()
        {
            // Only MoveCover's final callback reaches this method, and it sets the flag first.
            if (!m_isMoveCoverFinish)
                return;

            AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_clock_claps, 1.0f, 0, true);
            AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_well_done_icecream_maker_ready, 1.0f, 0, true);
            // Unlike the two calls above, which pass 0, the third argument here is 3.0f. This
            // matches the pattern of the second voice line in Start.
            AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_you_can_use_it_to_make_yummy_icecream, 1.0f, 3.0f, true);


            // Only the last Moveout call comes after _moveoutEndAction is set, so StepEnd is tied
            // to component3's slide-out; moving the assignment below that call would leave it unset
            // when that call is made.
            Moveout(component1, 0.8f, false, 10);
            Moveout(component2, 0.8f, false, 10);
            _moveoutEndAction = () =>
            {
                StepEnd();
            };
            Moveout(component3, 0.8f, false, 10);
        }

        private void nextButtonClick()
        {
            // Goes straight to step 5 whenever the inherited next-button event fires.
            goStep(5);
        }

    }
}
