/*
 * Tests for the step framework and the drag and hover tools. The popcorn controller runs over
 * eleven step objects. ProbeStep reaches StepBase's protected goStep and StepEnd. MySpriteDrag
 * handles press, drag, release and tween back, and the hover logics PourLogic, CutLogic,
 * PaintLogic, PutLogic and MixLogic react when a tool's "trigger" point is over their collider.
 * Helpers build sprites and tools at world positions and move the mouse through Host, converting
 * world points to screen points. Count hooks Messenger events to closures so that tests can check
 * how often the UI was told to show or hide buttons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class StepFrameworkTests : EngineTest
    {
        // A step the tests drive: it counts Next clicks and reaches the base's protected calls.
        public class ProbeStep : StepBase
        {
            /// <summary>
            /// Incremented by the Next handler installed in OnEnable. It shows which step actually
            /// received a Next click.
            /// </summary>
            public int nextClicks;

            protected override void OnEnable()
            {
                base.OnEnable();
                // Set after base.OnEnable so this handler is the one in place whenever the step is
                // enabled. Only the active step's counter rises on a Next click.
                _nextButtonClick = () => nextClicks++;
            }

            public void Go(int index)
            {
                // goStep and StepEnd are protected, so these wrappers let tests switch steps and
                // end the current step directly.
                goStep(index);
            }

            public void End()
            {
                StepEnd();
            }
        }

        // The popcorn controller over Step0..Step10 (Step1..10 saved inactive).
        static GameObject[] Module()
        {
            // The steps are parented before PopCornController is added. Even so, the controller
            // leaves only Step0 active, whatever was active beforehand.
            GameObject root = new GameObject("PopCorn");
            GameObject[] steps = new GameObject[11];
            for (int i = 0; i < steps.Length; i++)
            {
                steps[i] = new GameObject("Step" + i);
                steps[i].SetActive(i == 0);
                steps[i].transform.SetParent(root.transform);
            }
            root.AddComponent<PopCornController>();
            return steps;
        }

        static GameObject Sprite(string name, Vector3 pos, Vector2 size)
        {
            GameObject go = new GameObject(name);
            go.transform.position = pos;
            go.AddComponent<SpriteRenderer>();
            // The collider size sets the hit area that the mouse and hover checks use.
            go.AddComponent<BoxCollider2D>().size = size;
            return go;
        }

        static MySpriteDrag Tool(string name, Vector3 pos)
        {
            GameObject go = Sprite(name, pos, Vector2.one);
            // The "trigger" child sits at the tool's origin. Hover handlers read its position, as
            // the cut and paint test does.
            new GameObject("trigger").transform.SetParent(go.transform, false);
            return go.AddComponent<MySpriteDrag>();
        }

        static void Press(Vector3 world)
        {
            Host.MouseMove(Host.ScreenPoint(world));
            Host.MouseDown();
            // One frame after the press lets the drag see the mouse-down before any move.
            Host.Frame();
        }

        static void MoveTo(Vector3 world)
        {
            Host.MouseMove(Host.ScreenPoint(world));
            // Two frames per move let the drag follow the pointer and hover checks run at the new
            // spot.
            Host.Frame(2);
        }

        static void Release()
        {
            Host.MouseUp();
            Host.Frame();
        }

        static void Near(Vector3 expected, Vector3 actual)
        {
            // Dragged positions pass through screen conversion, so the check allows up to 0.02
            // world units of error.
            Assert.True((expected - actual).magnitude < 0.02f, expected + " != " + actual);
        }

        static Func<int> Count(string evt)
        {
            // Each call owns a counter captured by its closure. The listener is never removed, so
            // it counts for the rest of the test.
            int n = 0;
            Messenger.AddListener(evt, () => n++);
            return () => n;
        }

        [Fact]
        public void OpeningStepBringsTheIngredientsInOneByOneAndStartGoesToStep1()
        {
            GameObject[] steps = Module();
            GameObject canvas = new GameObject("Canvas");
            // The canvas is scaled to 0.01 in the same way as the scene's canvas.
            canvas.transform.localScale = Vector3.one * 0.01f;
            Step0 step0 = steps[0].AddComponent<Step0>();
            step0.canvas = canvas.AddComponent<CanvasScaler>();
            // The angular velocity ω is 2π/3 rad/s, so one third of a turn takes 1 s. Items start
            // at (10, 0, 0).
            step0.angleVelocity = 2 * 3.141592f / 3;
            step0.ingredientsList = Enumerable.Range(0, 3).Select(i => new GameObject("item" + i)).ToList();
            step0.ingredientsList.ForEach(go => go.AddComponent<EnterRotation>());
            foreach (GameObject step in steps.Skip(1))
            {
                step.AddComponent<ProbeStep>();
            }
            List<GameObject> items = step0.ingredientsList;
            Func<int> starts = Count(GameUIManager.EVENT_SHOW_START_BTN);

            // One interval is 2π/3/ω = 1 s; the first item leaves after 0.5 s.
            Host.Run(1f);
            Assert.NotEqual(new Vector3(10, 0, 0), items[0].transform.position);
            Assert.Equal(new Vector3(10, 0, 0), items[1].transform.position);
            Host.Run(1f);
            Assert.NotEqual(new Vector3(10, 0, 0), items[1].transform.position);
            Assert.Equal(new Vector3(10, 0, 0), items[2].transform.position);
            // At 4.4 s the start button has not been asked for, and by 4.7 s it has been asked for
            // exactly once.
            Host.Run(2.4f);
            Assert.Equal(0, starts());
            Host.Run(0.3f);
            Assert.Equal(1, starts());
            // All three have stopped on the circle of radius 2.3, evenly spaced.
            foreach (GameObject item in items)
            {
                Assert.Equal(2.3f, item.transform.position.magnitude, 2);
            }
            // Three points 120° apart on a circle of radius r are r√3 apart: 2.3 × 1.732 ≈ 3.98.
            Assert.Equal(2.3f * Mathf.Sqrt(3), (items[0].transform.position - items[1].transform.position).magnitude, 2);
            Assert.Equal(2.3f * Mathf.Sqrt(3), (items[1].transform.position - items[2].transform.position).magnitude, 2);

            Func<int> hides = Count(GameUIManager.EVENT_HIDE_START_BTN);
            // The start click hides the start button and switches from Step0 to Step1.
            Messenger.DispatchEvent(AppEvent.EVENT_CLICK_START_BTN);
            Assert.Equal(1, hides());
            Assert.False(steps[0].activeSelf);
            Assert.True(steps[1].activeSelf);
        }

        [Fact]
        public void InitStepsKeepsStep0AloneNextReachesTheActiveStepAndTheLastStepCountsTheDish()
        {
            GameObject[] steps = Module();
            ProbeStep[] probes = steps.Select(s => s.AddComponent<ProbeStep>()).ToArray();
            // Step3 is switched on before the first frame, yet after the controller starts only
            // Step0 is active.
            steps[3].SetActive(true);
            Host.Frame();
            Assert.Equal(new[] { true }.Concat(Enumerable.Repeat(false, 10)), steps.Select(s => s.activeSelf));

            Func<int> shows = Count(GameUIManager.EVENT_SHOW_NEXT_BTN);
            Func<int> hides = Count(GameUIManager.EVENT_HIDE_NEXT_BTN);
            // Ending a step asks for the Next button. The click then reaches only Step0, the
            // active step.
            probes[0].End();
            Assert.Equal(1, shows());
            Messenger.DispatchEvent(GameUIManager.EVENT_CLICK_NEXT_BTN);
            Assert.Equal(new[] { 1, 0, 0, 0 }, probes.Take(4).Select(p => p.nextClicks));

            // Jumping hides Next and leaves Step10 the only step of the two active. A later click
            // reaches Step10 alone.
            probes[0].Go(10);
            Assert.Equal(1, hides());
            Assert.False(steps[0].activeSelf);
            Assert.True(steps[10].activeSelf);
            Messenger.DispatchEvent(GameUIManager.EVENT_CLICK_NEXT_BTN);
            Assert.Equal(1, probes[0].nextClicks);
            Assert.Equal(1, probes[10].nextClicks);

            // Only the first end of the last step counts a finished dish.
            Assert.Equal(0, UnlockManager.instance.GetLvCompleteCount());
            probes[10].End();
            probes[10].End();
            Assert.Equal(1, UnlockManager.instance.GetLvCompleteCount());
            // A jump back to 0 from the last step works, reactivating Step0.
            probes[10].Go(0);
            Assert.True(steps[0].activeSelf);
        }

        [Fact]
        public void ReleasedDragTweensBackWithItsEventsAndADisabledDragDoesNotMove()
        {
            MySpriteDrag drag = Tool("Spoon", Vector3.zero);
            List<string> log = new List<string>();
            // Each handler appends to one log, so its order shows the order in which the drag
            // raised its events.
            drag.OnBeginDragAction += d => log.Add("begin");
            drag.OnEndDragAction += d => log.Add("end");
            drag.OnTweenBackAction += d => log.Add("back");
            Host.Frame();

            Press(Vector3.zero);
            MoveTo(new Vector3(2, 1, 0));
            Near(new Vector3(2, 1, 0), drag.transform.position);
            // Release raises end at once. The tween back raises back and finishes within 0.5 s at
            // the start point.
            Release();
            Assert.Equal(new[] { "begin", "end" }, log);
            Host.Run(0.5f);
            Assert.Equal(new[] { "begin", "end", "back" }, log);
            Near(Vector3.zero, drag.transform.position);

            // While disabled, the drag ignores press and move entirely and the tool stays put.
            drag.enabled = false;
            Press(Vector3.zero);
            MoveTo(new Vector3(2, 1, 0));
            Release();
            Near(Vector3.zero, drag.transform.position);

            // Disabled while held, it stops where it is and does not go back.
            drag.enabled = true;
            Press(Vector3.zero);
            MoveTo(new Vector3(1, 0, 0));
            drag.enabled = false;
            MoveTo(new Vector3(2, 0, 0));
            Release();
            Host.Run(0.5f);
            Near(new Vector3(1, 0, 0), drag.transform.position);
            // The held drag logs only begin: it neither ends nor tweens back after being disabled.
            Assert.Equal(new[] { "begin", "end", "back", "begin" }, log);
        }

        [Fact]
        public void ToolDraggedOverAPourTargetPoursWithItsCallbacksInOrder()
        {
            GameObject bucket = Sprite("Bucket", new Vector3(3, 0, 0), Vector2.one);
            MySpriteDrag bowl = Tool("Bowl", Vector3.zero);
            PourTool tool = bowl.gameObject.AddComponent<PourTool>();
            tool.target = bucket;
            // The pour spot is the target's position plus this offset, (3, 2, 0), where the bowl
            // is later found.
            tool.targetOffset = new Vector3(0, 2, 0);
            List<string> log = new List<string>();
            tool.onPourBegin = () => log.Add("begin");
            tool.onPouring = () => log.Add("pouring");
            tool.onPourFinish = () => log.Add("finish");
            tool.onPourFinishRotate = () => log.Add("rotate");
            tool.onPourEnd = () => log.Add("end");
            int hovers = 0;
            // The handler disables the drag and starts the pour, so the pour runs once and the
            // hover fires only once.
            bucket.AddComponent<PourLogic>().OnHoverEvent += go =>
            {
                hovers++;
                go.GetComponent<MySpriteDrag>().enabled = false;
                go.GetComponent<PourTool>().DoPourIngredient();
            };
            Host.Frame();

            Press(Vector3.zero);
            // Halfway to the bucket nothing has hovered, so no pour callback has fired yet.
            MoveTo(new Vector3(1.5f, 0, 0));
            Assert.Empty(log);
            MoveTo(new Vector3(3, 0, 0));
            Release();
            // 1.5 s after release the pour has begun and is pouring. 2 s later nothing more has
            // fired, and after a further 1.5 s it has finished, rotated back and ended.
            Host.Run(1.5f);
            Assert.Equal(1, hovers);
            Assert.Equal(new[] { "begin", "pouring" }, log);
            Near(new Vector3(3, 2, 0), bowl.transform.position);
            Host.Run(2f);
            Assert.Equal(2, log.Count);
            Host.Run(1.5f);
            Assert.Equal(new[] { "begin", "pouring", "finish", "rotate", "end" }, log);
            // The rotate-back leaves the bowl upright, at z ≈ 0°.
            Assert.Equal(0, bowl.transform.localEulerAngles.z, 1);
        }

        [Theory]
        [InlineData(typeof(CutLogic))]
        [InlineData(typeof(PaintLogic))]
        public void CuttingOrPaintingCompletesOnlyOnceTheAreaIsCovered(Type logic)
        {
            // A 2 × 1 hint area. The painter's canvas size matches it, so the painted fraction
            // maps onto the collider.
            GameObject hint = Sprite("hint", Vector3.zero, new Vector2(2, 1));
            RenderTexturePainter painter = hint.AddComponent<RenderTexturePainter>();
            painter.canvasSize = new Vector2(2, 1);
            PaintCompleteChecker checker = hint.AddComponent<PaintCompleteChecker>();
            bool done = false;
            ((HoverLogic)hint.AddComponent(logic)).OnHoverEvent += go =>
            {
                Vector3 p = Camera.main.WorldToScreenPoint(go.transform.Find("trigger").position);
                painter.Drawing(p);
                checker.Drawing(p);
                // Each hover paints at the trigger's screen point, and done latches once the
                // checker reports 90 %.
                done |= checker.Progress >= 0.9f;
            };
            Tool("Cutter", new Vector3(-3, 0, 0));
            Host.Frame();

            Press(new Vector3(-3, 0, 0));
            // The press is on the cutter at x = −3. Moving across x from −1 to 0 covers roughly
            // the left half, so progress lands between 0.3 and 0.8.
            for (float x = -1; x <= 0; x += 0.1f)
            {
                MoveTo(new Vector3(x, 0, 0));
            }
            Assert.InRange(checker.Progress, 0.3f, 0.8f);
            Assert.False(done);
            for (float x = 0; x <= 1; x += 0.1f)
            {
                MoveTo(new Vector3(x, 0, 0));
            }
            Assert.True(done);
        }

        [Fact]
        public void PutTargetHearsADropOverItOnce()
        {
            GameObject freezer = Sprite("freezer", new Vector3(3, 0, 0), Vector2.one);
            List<string> puts = new List<string>();
            freezer.AddComponent<PutLogic>().OnHoverEvent += go => puts.Add(go.name);
            MySpriteDrag tube = Tool("tube", Vector3.zero);
            Host.Frame();

            Press(Vector3.zero);
            MoveTo(new Vector3(3, 0, 0));
            MoveTo(new Vector3(1.5f, 0, 0));
            // The first drag crosses the freezer but is released at x = 1.5, so nothing is put. A
            // put needs the release to happen over the target.
            Release();
            Assert.Empty(puts);
            // 0.5 s lets the tube tween back to the origin so the second press finds it there.
            Host.Run(0.5f);
            Press(Vector3.zero);
            MoveTo(new Vector3(3, 0, 0));
            Release();
            Host.Frame(5);
            Assert.Equal(new[] { "tube" }, puts);
        }

        [Fact]
        public void MixingCountsOnlyWhileTheToolIsOverThePot()
        {
            GameObject pot = Sprite("pot", new Vector3(3, 0, 0), Vector2.one);
            MySpriteDrag spoon = Tool("Spoon", Vector3.zero);
            float mixed = 0;
            List<string> outs = new List<string>();
            // The pot's handler adds frame time on every hover frame, so mixed tracks seconds
            // spent over the pot.
            pot.AddComponent<MixLogic>().OnHoverEvent += go => mixed += Time.deltaTime;
            // The spoon's own MixLogic reports hover-out, passing the spoon itself, when it leaves
            // the pot.
            spoon.gameObject.AddComponent<MixLogic>().OnHoverOutEvent += go => outs.Add(go.name);
            Host.Frame();

            Press(Vector3.zero);
            MoveTo(new Vector3(3, 0, 0));
            Host.Run(0.5f);
            // 0.5 s over the pot adds between 0.45 and 0.6 s of mixing.
            Assert.InRange(mixed, 0.45f, 0.6f);
            MoveTo(new Vector3(1, 0, 0));
            Assert.Equal(new[] { "Spoon" }, outs);
            float before = mixed;
            Host.Run(0.5f);
            // Away from the pot, nothing more is added.
            Assert.Equal(before, mixed);
            MoveTo(new Vector3(3, 0, 0));
            Host.Run(0.6f);
            Assert.True(mixed >= 1f);
        }

        [Fact]
        public void PopcornIsEatenByBitesAfterThreeLoadsAndTheDishCounts()
        {
            GameObject[] steps = Module();
            ProbeStep step0 = steps[0].AddComponent<ProbeStep>();
            // Steps 1 to 9 get probes. Step10 gets the real popcorn eating step.
            foreach (GameObject step in steps.Skip(1).Take(9))
            {
                step.AddComponent<ProbeStep>();
            }
            Module1_PopCornScene.Step10 eat = steps[10].AddComponent<Module1_PopCornScene.Step10>();
            foreach (string name in new[] { "popcorn", "front", "syrup" })
            {
                GameObject layer = new GameObject(name);
                layer.AddComponent<SpriteRenderer>();
                // Each layer's load calls InitCount, so eating is set up once the art has loaded.
                layer.AddComponent<DynamicAsset>().onLoaded.AddListener(go => eat.InitCount());
                // The public fields popcorn, front and syrup are assigned by name through
                // reflection.
                typeof(Module1_PopCornScene.Step10).GetField(name).SetValue(eat, layer);
            }
            eat.deco = new GameObject("deco");
            eat.area = Sprite("area", Vector3.zero, new Vector2(2, 2));
            eat.finalFood = new GameObject("finalFood");
            eat.finalFood.SetActive(false);
            eat.finalFood.AddComponent<RenderTexturePainter>();
            PaintCompleteChecker checker = eat.finalFood.AddComponent<PaintCompleteChecker>();
            ScreenCapture capture = eat.finalFood.AddComponent<ScreenCapture>();
            capture.width = 200;
            capture.height = 200;
            Func<int> eatAgain = Count(GameUIManager.EVENT_SHOW_EATAGAIN_BTN);
            Host.Frame();
            step0.Go(10);
            Host.Frame(2);
            // Entering Step10 shows the final food and hides the popcorn layer.
            Assert.True(eat.finalFood.activeSelf);
            Assert.False(eat.popcorn.activeSelf);

            float[] at = { -0.75f, -0.25f, 0.25f, 0.75f };
            // Sixteen bites at ±0.25 and ±0.75 on both axes, one at the centre of each 0.5 cell of
            // the 2 × 2 area.
            Vector3[] bites = at.SelectMany(x => at.Select(y => new Vector3(x, y, 0))).ToArray();
            foreach (Vector3 bite in bites)
            {
                // Before the ninth bite, when half the cells are done, progress must be between
                // 0.4 and 0.7.
                if (bite == bites[8])
                {
                    Assert.InRange(checker.Progress, 0.4f, 0.7f);
                }
                Host.MouseMove(Host.ScreenPoint(bite));
                Host.MouseDown();
                Host.Frame();
                Host.MouseUp();
                Host.Frame();
            }
            Assert.True(checker.Progress >= 0.9f);
            // The eat-again button waits: it is not asked for at once but is asked for within 1.1
            // s, and the dish is then counted.
            Assert.Equal(0, eatAgain());
            Host.Run(1.1f);
            Assert.Equal(1, eatAgain());
            Assert.Equal(1, UnlockManager.instance.GetLvCompleteCount());

            Messenger.DispatchEvent(AppEvent.EVENT_CLICK_EATAGAIN_BTN);
            // Eating again clears the painted progress to 0.
            Assert.Equal(0, checker.Progress);
        }
    }
}
