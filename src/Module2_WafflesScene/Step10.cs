/*
 * Runs the waffle edge-cutting step: the player drags a cutter along hint lines painted over the
 * chosen waffle. Start picks one of three waffle/hint pairs by SelectMakerNum, subscribes the
 * per-line hover handlers and the cutter's drag and hover-out events, then slides the cutter in.
 * Each hover over an unfinished line paints at the cutter's trigger point, throttles crumb
 * particles and runs the cutting animation and sound. When a line's paint progress reaches 0.8 the
 * line is marked finished, and any piece whose two bordering lines are both finished tweens away.
 * Once every piece has moved, the cutter slides out and the step ends.
 */
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;
using DG.Tweening.Core;
using UnityEngine.UI;

namespace Module2_WafflesScene {
    public class Step10 : StepBase {

        /// <summary>
        /// Set in Start to waffle1, waffle2 or waffle3; it must contain children piece1..pieceN and
        /// pos1..posN for MovePiece1..5 to find.
        /// </summary>
        public GameObject waffle;
        public GameObject waffle1;
        public GameObject waffle2;
        public GameObject waffle3;
        public GameObject cutter;
        public GameObject scroll;
        /// <summary>
        /// Set in Start to hint1, hint2 or hint3; its children line1..line5 each carry CutLogic,
        /// RenderTexturePainter and PaintCompleteChecker.
        /// </summary>
        public GameObject hint;
        public GameObject hint1;
        public GameObject hint2;
        public GameObject hint3;

        /// <summary>
        /// Value 1 uses five lines and five pieces, and values 2 and 3 use four of each. Any other
        /// value leaves waffle and hint as assigned in the scene and registers no line handlers.
        /// </summary>
        public int SelectMakerNum;

        /// <summary>
        /// One flag per hint line, set once that line's paint progress reaches 0.8 and never
        /// cleared afterwards.
        /// </summary>
        private bool m_isCuttingFinish1 = false;
        private bool m_isCuttingFinish2 = false;
        private bool m_isCuttingFinish3 = false;
        private bool m_isCuttingFinish4 = false;
        private bool m_isCuttingFinish5 = false;
        /// <summary>
        /// True while the scroll animation and looping rolling-pin sound run, so repeated hovers
        /// start them only once; drag end, hover-out and any piece release clear it.
        /// </summary>
        private bool m_isOnCutting = false;
        /// <summary>
        /// One flag per waffle piece. It stops a piece from tweening twice, and MovePieceEnd reads
        /// it to detect that every piece has moved.
        /// </summary>
        private bool m_isMoving1 = false;
        private bool m_isMoving2 = false;
        private bool m_isMoving3 = false;
        private bool m_isMoving4 = false;
        private bool m_isMoving5 = false;

        private bool m_isInitPaint = false;

        /// <summary>
        /// Real time of the last crumb burst; PlayCrumb spawns at most one burst per
        /// m_crumbTotalTime seconds.
        /// </summary>
        private float m_crumbTimer = 0f;
        private float m_crumbTotalTime = 0.3f;

        // Start is called before the first frame update
        void Start() {
            // Only values 1 to 3 replace the scene-assigned hint and waffle.
            if (SelectMakerNum == 1) {
                hint = hint1;
                waffle = waffle1;
            }
            if (SelectMakerNum == 2) {
                hint = hint2;
                waffle = waffle2;
            }
            if (SelectMakerNum == 3) {
                hint = hint3;
                waffle = waffle3;
            }

            // Lines are looked up by name under the hint, so a missing child such as line5 under
            // hint2 is never touched, because its case does not subscribe it.
            if (hint) {
                switch (SelectMakerNum) {
                    case 1:
                        hint.transform.Find("line1").GetComponent<CutLogic>().OnHoverEvent += OnEdgeHover1;
                        hint.transform.Find("line2").GetComponent<CutLogic>().OnHoverEvent += OnEdgeHover2;
                        hint.transform.Find("line3").GetComponent<CutLogic>().OnHoverEvent += OnEdgeHover3;
                        hint.transform.Find("line4").GetComponent<CutLogic>().OnHoverEvent += OnEdgeHover4;
                        hint.transform.Find("line5").GetComponent<CutLogic>().OnHoverEvent += OnEdgeHover5;

                        break;
                    case 2:
                        hint.transform.Find("line1").GetComponent<CutLogic>().OnHoverEvent += OnEdgeHover1;
                        hint.transform.Find("line2").GetComponent<CutLogic>().OnHoverEvent += OnEdgeHover2;
                        hint.transform.Find("line3").GetComponent<CutLogic>().OnHoverEvent += OnEdgeHover3;
                        hint.transform.Find("line4").GetComponent<CutLogic>().OnHoverEvent += OnEdgeHover4;

                        break;
                    case 3:
                        hint.transform.Find("line1").GetComponent<CutLogic>().OnHoverEvent += OnEdgeHover1;
                        hint.transform.Find("line2").GetComponent<CutLogic>().OnHoverEvent += OnEdgeHover2;
                        hint.transform.Find("line3").GetComponent<CutLogic>().OnHoverEvent += OnEdgeHover3;
                        hint.transform.Find("line4").GetComponent<CutLogic>().OnHoverEvent += OnEdgeHover4;

                        break;
                }
                
                hint.SetActive(true);
            }

            if (waffle) {
                waffle.SetActive(true);
            }

            // Only the MySpriteDrag component is null-checked; the cutter must also carry a
            // CutLogic or the hover-out subscription throws.
            if (cutter)
                if (cutter.GetComponent<MySpriteDrag>()) {
                    cutter.GetComponent<MySpriteDrag>().OnBeginDragAction += OnBeginDragActionFood;
                    cutter.GetComponent<MySpriteDrag>().OnEndDragAction += OnEndDragActionFood;
                    cutter.GetComponent<MySpriteDrag>().OnTweenBackAction += OnTweenBackActionFood;

                    cutter.GetComponent<CutLogic>().OnHoverOutEvent += OnWaffleHoverOut;

                    AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_tool_slide_in_and_out);
                    AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_lets_remove_edges_waffle);

                    // Stored before Movein(cutter) is called; it shows a guide from the cutter to
                    // the waffle and reads both positions when it runs, not when it is assigned.
                    _moveinEndAction = ()=> {
                        GuideManager.Instance.ShowGuideMove(cutter.transform.position, waffle.transform.position, true);
                    };
                    Movein(cutter);
            }

            // The next button jumps to step 11 through nextButtonClick.
            _nextButtonClick += nextButtonClick;
        }

        // Update is called once per frame
        void Update() {

        }

        /// <summary>
        /// Releasing the cutter stops the cutting feedback just as hovering off does, so the next
        /// hover over an unfinished line restarts it.
        /// </summary>
        protected override void OnEndDragActionFood(MySpriteDrag spriteDrag) {
            base.OnEndDragActionFood(spriteDrag);
            switch (spriteDrag.gameObject.name) {
                case "Cutter":
                    if (scroll) {
                        scroll.GetComponent<AnimationHelp>().StopAnimation();
                    }
                    m_isOnCutting = false;

                    AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_rolling_pin);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Every line handler ignores objects other than the one named "Cutter", so other
        /// draggables crossing a line have no effect.
        /// </summary>
        void OnEdgeHover1(GameObject go) {
            switch (go.name) {
                case "Cutter":
                    CutterHover1();
                    break;
                default:
                    break;
            }
        }

        void OnEdgeHover2(GameObject go) {
            switch (go.name) {
                case "Cutter":
                    CutterHover2();
                    break;
                default:
                    break;
            }
        }

        void OnEdgeHover3(GameObject go) {
            switch (go.name) {
                case "Cutter":
                    CutterHover3();
                    break;
                default:
                    break;
            }
        }

        void OnEdgeHover4(GameObject go) {
            switch (go.name) {
                case "Cutter":
                    CutterHover4();
                    break;
                default:
                    break;
            }
        }

        void OnEdgeHover5(GameObject go) {
            switch (go.name) {
                case "Cutter":
                    CutterHover5();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Raised by the cutter's own CutLogic when it leaves a hovered target; it ends the cutting
        /// feedback without touching any line's progress.
        /// </summary>
        void OnWaffleHoverOut(GameObject go) {
            switch (go.name) {
                case "Cutter":
                    CutterHoverOut();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Each hover tick on line1 does one painting step. Finished lines return at once, so they
        /// gain no paint, crumbs or sound.
        /// </summary>
        void CutterHover1() {
            if (m_isCuttingFinish1) {
                return;
            }

            if (!m_isOnCutting) {
                m_isOnCutting = true;
                if (scroll) {
                    scroll.GetComponent<AnimationHelp>().PlayAnimation();
                }
                AudioManager.Instance.PlayMusic(SoundConfig.Sound_rolling_pin, 1, true);
            }

            // Called on every tick but throttled by time inside PlayCrumb.
            PlayCrumb();

            // The painter and the completion checker both get the same screen point of the
            // cutter's trigger child, so the visible stroke and the measured progress stay in
            // step.
            hint.transform.Find("line1").GetComponent<RenderTexturePainter>().Drawing(Camera.main.WorldToScreenPoint(cutter.transform.Find("trigger").position));
            hint.transform.Find("line1").GetComponent<PaintCompleteChecker>().Drawing(Camera.main.WorldToScreenPoint(cutter.transform.Find("trigger").position));
            // The line counts as cut when its checker reports at least 0.8. For example, a
            // progress of 0.79 keeps painting, and 0.8 finishes it.
            if (hint.transform.Find("line1").GetComponent<PaintCompleteChecker>().Progress >= 0.8f) {
                hint.transform.Find("line1").GetComponent<RenderTexturePainter>().ShowScribbleComplete();
                Debug.Log("画完了！");
                m_isCuttingFinish1 = true;
                // Deactivating the line also stops its hover events, so it gets no further paint
                // calls.
                hint.transform.Find("line1").gameObject.SetActive(false);

                // The flag was set just above, so MovePiece always runs here; it decides which
                // pieces the new cut has freed.
                if (m_isCuttingFinish1) {
                    MovePiece();
                }
            }
        }

        /// <summary>
        /// Same sequence as CutterHover1 for line2 and m_isCuttingFinish2.
        /// </summary>
        void CutterHover2() {
            if (m_isCuttingFinish2) {
                return;
            }

            if (!m_isOnCutting) {
                m_isOnCutting = true;
                if (scroll) {
                    scroll.GetComponent<AnimationHelp>().PlayAnimation();
                }
                AudioManager.Instance.PlayMusic(SoundConfig.Sound_rolling_pin, 1, true);
            }

            PlayCrumb();

            hint.transform.Find("line2").GetComponent<RenderTexturePainter>().Drawing(Camera.main.WorldToScreenPoint(cutter.transform.Find("trigger").position));
            hint.transform.Find("line2").GetComponent<PaintCompleteChecker>().Drawing(Camera.main.WorldToScreenPoint(cutter.transform.Find("trigger").position));
            if (hint.transform.Find("line2").GetComponent<PaintCompleteChecker>().Progress >= 0.8f) {
                hint.transform.Find("line2").GetComponent<RenderTexturePainter>().ShowScribbleComplete();
                Debug.Log("画完了！");
                m_isCuttingFinish2 = true;
                hint.transform.Find("line2").gameObject.SetActive(false);

                if (m_isCuttingFinish2) {
                    MovePiece();
                }
            }
        }

        /// <summary>
        /// Same sequence as CutterHover1 for line3 and m_isCuttingFinish3.
        /// </summary>
        void CutterHover3() {
            if (m_isCuttingFinish3) {
                return;
            }

            if (!m_isOnCutting) {
                m_isOnCutting = true;
                if (scroll) {
                    scroll.GetComponent<AnimationHelp>().PlayAnimation();
                }
                AudioManager.Instance.PlayMusic(SoundConfig.Sound_rolling_pin, 1, true);
            }

            PlayCrumb();

            hint.transform.Find("line3").GetComponent<RenderTexturePainter>().Drawing(Camera.main.WorldToScreenPoint(cutter.transform.Find("trigger").position));
            hint.transform.Find("line3").GetComponent<PaintCompleteChecker>().Drawing(Camera.main.WorldToScreenPoint(cutter.transform.Find("trigger").position));
            if (hint.transform.Find("line3").GetComponent<PaintCompleteChecker>().Progress >= 0.8f) {
                hint.transform.Find("line3").GetComponent<RenderTexturePainter>().ShowScribbleComplete();
                Debug.Log("画完了！");
                m_isCuttingFinish3 = true;
                hint.transform.Find("line3").gameObject.SetActive(false);

                if (m_isCuttingFinish3) {
                    MovePiece();
                }
            }
        }

        /// <summary>
        /// Same sequence as CutterHover1 for line4 and m_isCuttingFinish4.
        /// </summary>
        void CutterHover4() {
            if (m_isCuttingFinish4) {
                return;
            }

            if (!m_isOnCutting) {
                m_isOnCutting = true;
                if (scroll) {
                    scroll.GetComponent<AnimationHelp>().PlayAnimation();
                }
                AudioManager.Instance.PlayMusic(SoundConfig.Sound_rolling_pin, 1, true);
            }

            PlayCrumb();

            hint.transform.Find("line4").GetComponent<RenderTexturePainter>().Drawing(Camera.main.WorldToScreenPoint(cutter.transform.Find("trigger").position));
            hint.transform.Find("line4").GetComponent<PaintCompleteChecker>().Drawing(Camera.main.WorldToScreenPoint(cutter.transform.Find("trigger").position));
            if (hint.transform.Find("line4").GetComponent<PaintCompleteChecker>().Progress >= 0.8f) {
                hint.transform.Find("line4").GetComponent<RenderTexturePainter>().ShowScribbleComplete();
                Debug.Log("画完了！");
                m_isCuttingFinish4 = true;
                hint.transform.Find("line4").gameObject.SetActive(false);

                if (m_isCuttingFinish4) {
                    MovePiece();
                }
            }
        }

        /// <summary>
        /// Same sequence as CutterHover1 for line5, which only exists when SelectMakerNum is 1.
        /// </summary>
        void CutterHover5() {
            if (m_isCuttingFinish5) {
                return;
            }

            if (!m_isOnCutting) {
                m_isOnCutting = true;
                if (scroll) {
                    scroll.GetComponent<AnimationHelp>().PlayAnimation();
                }
                AudioManager.Instance.PlayMusic(SoundConfig.Sound_rolling_pin, 1, true);
            }

            PlayCrumb();

            hint.transform.Find("line5").GetComponent<RenderTexturePainter>().Drawing(Camera.main.WorldToScreenPoint(cutter.transform.Find("trigger").position));
            hint.transform.Find("line5").GetComponent<PaintCompleteChecker>().Drawing(Camera.main.WorldToScreenPoint(cutter.transform.Find("trigger").position));
            if (hint.transform.Find("line5").GetComponent<PaintCompleteChecker>().Progress >= 0.8f) {
                hint.transform.Find("line5").GetComponent<RenderTexturePainter>().ShowScribbleComplete();
                Debug.Log("画完了！");
                m_isCuttingFinish5 = true;
                hint.transform.Find("line5").gameObject.SetActive(false);

                if (m_isCuttingFinish5) {
                    MovePiece();
                }
            }

            
        }

        /// <summary>
        /// The same teardown as the cutter's drag end, without playing any sound.
        /// </summary>
        void CutterHoverOut() {
            if (scroll) {
                scroll.GetComponent<AnimationHelp>().StopAnimation();
            }
            m_isOnCutting = false;

            AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_rolling_pin);
        }

        /// <summary>
        /// A piece is freed when the two lines that border it are both finished, and the lines wrap
        /// around. For example, with five lines, finishing line3 after line2 frees piece2, and
        /// finishing line1 after line5 frees piece5. All pairs are rechecked on every call, so the
        /// guards in MovePiece1..5 stop freed pieces from moving again.
        /// </summary>
        void MovePiece() {
            switch (SelectMakerNum) {
                case 1:
                    if (m_isCuttingFinish1 && m_isCuttingFinish2) {
                        MovePiece1();
                    }
                    if (m_isCuttingFinish2 && m_isCuttingFinish3) {
                        MovePiece2();
                    }
                    if (m_isCuttingFinish3 && m_isCuttingFinish4) {
                        MovePiece3();
                    }
                    if (m_isCuttingFinish4 && m_isCuttingFinish5) {
                        MovePiece4();
                    }
                    // Wrap-around pair for the five-line layout: piece5 lies between line5 and
                    // line1.
                    if (m_isCuttingFinish5 && m_isCuttingFinish1) {
                        MovePiece5();
                    }
                    break;
                case 2:
                    if (m_isCuttingFinish1 && m_isCuttingFinish2) {
                        MovePiece1();
                    }
                    if (m_isCuttingFinish2 && m_isCuttingFinish3) {
                        MovePiece2();
                    }
                    if (m_isCuttingFinish3 && m_isCuttingFinish4) {
                        MovePiece3();
                    }
                    // In the four-line layouts piece4 lies between line4 and line1.
                    if (m_isCuttingFinish4 && m_isCuttingFinish1) {
                        MovePiece4();
                    }
                    break;
                case 3:
                    if (m_isCuttingFinish1 && m_isCuttingFinish2) {
                        MovePiece1();
                    }
                    if (m_isCuttingFinish2 && m_isCuttingFinish3) {
                        MovePiece2();
                    }
                    if (m_isCuttingFinish3 && m_isCuttingFinish4) {
                        MovePiece3();
                    }
                    if (m_isCuttingFinish4 && m_isCuttingFinish1) {
                        MovePiece4();
                    }
                    break;
            }
           
        }

        /// <summary>
        /// Sets its moving flag, cuts off the cutting feedback, plays a voice line, tweens piece1
        /// to pos1 over one second and then checks for step completion.
        /// </summary>
        void MovePiece1() {
            Debug.Log("MovePiece1!");
            // Later calls to MovePiece still find line1 and line2 finished, so without this guard
            // the piece would tween again and the sound would replay.
            if (m_isMoving1) {
                return;
            }

            m_isMoving1 = true;
            // Releasing a piece interrupts the cutting feedback even if the cutter is still over a
            // line; the next unfinished line it cuts starts it again.
            if (scroll) {
                scroll.GetComponent<AnimationHelp>().StopAnimation();
            }

            AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_rolling_pin);
            m_isOnCutting = false;
            AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_uh);

            // The tween targets pos1's world position at the moment of the call; it is not awaited
            // before MovePieceEnd runs.
            waffle.transform.Find("piece1").DOMove(waffle.transform.Find("pos1").position, 1f);

            MovePieceEnd();
        }

        /// <summary>
        /// Same as MovePiece1 for piece2, which lies between line2 and line3.
        /// </summary>
        void MovePiece2() {
            Debug.Log("MovePiece2!");
            if (m_isMoving2) {
                return;
            }

            m_isMoving2 = true;
            if (scroll) {
                scroll.GetComponent<AnimationHelp>().StopAnimation();
            }

            AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_rolling_pin);
            m_isOnCutting = false;
            AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_uh);

            waffle.transform.Find("piece2").DOMove(waffle.transform.Find("pos2").position, 1f);

            MovePieceEnd();
        }

        /// <summary>
        /// Same as MovePiece1 for piece3, which lies between line3 and line4.
        /// </summary>
        void MovePiece3() {
            Debug.Log("MovePiece3!");
            if (m_isMoving3) {
                return;
            }

            m_isMoving3 = true;
            if (scroll) {
                scroll.GetComponent<AnimationHelp>().StopAnimation();
            }

            AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_rolling_pin);
            m_isOnCutting = false;
            AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_uh);

            waffle.transform.Find("piece3").DOMove(waffle.transform.Find("pos3").position, 1f);

            MovePieceEnd();
        }

        /// <summary>
        /// Same as MovePiece1 for piece4, which lies between line4 and either line5 or line1,
        /// depending on the layout.
        /// </summary>
        void MovePiece4() {
            Debug.Log("MovePiece4!");
            if (m_isMoving4) {
                return;
            }

            m_isMoving4 = true;

            if (scroll) {
                scroll.GetComponent<AnimationHelp>().StopAnimation();
            }

            AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_rolling_pin);
            m_isOnCutting = false;
            AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_uh);

            waffle.transform.Find("piece4").DOMove(waffle.transform.Find("pos4").position, 1f);

            MovePieceEnd();
        }

        /// <summary>
        /// Same as MovePiece1 for piece5, which is reached only in the five-line layout.
        /// </summary>
        void MovePiece5() {
            Debug.Log("MovePiece5!");
            if (m_isMoving5) {
                return;
            }

            m_isMoving5 = true;
            if (scroll) {
                scroll.GetComponent<AnimationHelp>().StopAnimation();
            }

            AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_rolling_pin);
            m_isOnCutting = false;
            AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_uh);

            waffle.transform.Find("piece5").DOMove(waffle.transform.Find("pos5").position, 1f);

            MovePieceEnd();
        }

        /// <summary>
        /// Ends the step only after every piece for the current layout has started moving: five for
        /// layout 1 and four for layouts 2 and 3. Each moving flag is set once, so this passes on
        /// exactly one call.
        /// </summary>
        void MovePieceEnd() {
            switch (SelectMakerNum) {
                case 1:
                    if (m_isMoving1 && m_isMoving2 && m_isMoving3 && m_isMoving4 && m_isMoving5) {
                        // Stored before Moveout(cutter) is called so that StepEnd runs from the
                        // move-out callback.
                        _moveoutEndAction = () => {
                            StepEnd();
                        };
                        Moveout(cutter);
                    }
                    break;
                case 2:
                    if (m_isMoving1 && m_isMoving2 && m_isMoving3 && m_isMoving4) {
                        _moveoutEndAction = () => {
                            StepEnd();
                        };
                        Moveout(cutter);
                    }
                    break;
                case 3:
                    if (m_isMoving1 && m_isMoving2 && m_isMoving3 && m_isMoving4) {
                        _moveoutEndAction = () => {
                            StepEnd();
                        };
                        Moveout(cutter);
                    }
                    break;
            }
        }

        /// <summary>
        /// Spawns a crumb particle burst at most every 0.3 s of real time. For example, with the
        /// last burst at 5.0 s, a tick at 5.2 s is skipped and one at 5.31 s spawns. Real time is
        /// used, so the throttle also holds when timeScale changes.
        /// </summary>
        void PlayCrumb() {
            if (Time.realtimeSinceStartup - m_crumbTimer >= m_crumbTotalTime) {
                m_crumbTimer = Time.realtimeSinceStartup;

                // The prefab is loaded from Resources under the product-name folder on each burst;
                // the instance is parented beside the cutter.
                var effect = Instantiate(Resources.Load(AppConfigs.Product_Name + "/Prefab/EatCrumb")) as GameObject;
                effect.transform.SetParent(cutter.transform.parent);

                effect.transform.position = cutter.transform.Find("trigger").position;
                // Placed on the front sorting layer at order 400 so the crumbs draw over the
                // waffle and hint.
                effect.GetComponent<ParticleSystem>().GetComponent<Renderer>().sortingLayerName = frontsortingLayerName;
                effect.GetComponent<ParticleSystem>().GetComponent<Renderer>().sortingOrder = 400;

                effect.GetComponent<ParticleSystem>().Play();
            }
        }

        /// <summary>
        /// Jumps to step 11 directly.
        /// </summary>
        private void nextButtonClick() {
            goStep(11);
        }
    }
}
