/*
 * Tests for the waffle scene, one step at a time. WaffleScene holds the state a test shares (the
 * 16 step objects, the recipe menu and the count of Next prompts) and builds sprites, tools, trays
 * and sliders in code. Each test calls Module, adds the step components it needs with Step<T>,
 * then calls Begin, which fills the other steps with plain StepBase, starts the controller and
 * jumps to the step under test. Input is driven through Hold, Drag and Tap, which move the mouse
 * through Host one frame at a time. Results are read from menu ticks, Shown, the active step and
 * the values each step hands to the next, such as SelectMakerNum.
 */
using System;
using System.Linq;
using System.Reflection;
using Module2_WafflesScene;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.WaffleScene;

namespace Game.Tests
{
    // What the waffle scene holds for a step, and the player's hand.
    static class WaffleScene
    {
        /// <summary>
        /// Indexed by step number and replaced by each Module call.
        /// </summary>
        public static GameObject[] Steps;
        /// <summary>
        /// The recipe menu, built from the MenuLayer prefab in Resources. Ticked reads its
        /// ingredient rows.
        /// </summary>
        public static MenuLayer Menu;
        // Times Next was shown.
        public static int Shown;

        public class Jump : StepBase
        {
            /// <summary>
            /// Exposes the protected goStep, so that Step0 can jump to the step under test.
            /// </summary>
            public void Go(int i)
            {
                goStep(i);
            }
        }

        // The controller over Step0..Step15 with the recipe menu; Step0 can jump to a step.
        public static WaffleController Module()
        {
            GameObject root = new GameObject("Waffle");
            Steps = Enumerable.Range(0, 16).Select(i => Obj("Step" + i, root)).ToArray();
            // Only Step0 starts active.
            Array.ForEach(Steps, s => s.SetActive(s == Steps[0]));
            Steps[0].AddComponent<Jump>();
            // The menu comes from a prefab, so its ingredient rows and their "right" ticks exist
            // before any step runs.
            Menu = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("galvivex/Prefab/MenuLayer")).GetComponent<MenuLayer>();
            Shown = 0;
            // The listener increments the static Shown on every show-Next event.
            Messenger.AddListener(GameUIManager.EVENT_SHOW_NEXT_BTN, () => Shown++);
            WaffleController ctrl = root.AddComponent<WaffleController>();
            // menuLayer is a non-public instance field declared on ModuleBase, so it is set
            // through reflection on the controller.
            typeof(ModuleBase).GetField("menuLayer", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(ctrl, Menu);
            return ctrl;
        }

        public static T Step<T>(int i) where T : StepBase
        {
            // Must be called before Begin, because Begin gives a plain StepBase to each step that
            // still lacks one.
            return Steps[i].AddComponent<T>();
        }

        // Starts the module, goes to step i and lets its tools slide in.
        public static void Begin(int i)
        {
            // Each step without a StepBase gets a plain one, so every step object carries a step
            // component.
            Array.ForEach(Steps, s => { if (!s.GetComponent<StepBase>()) s.AddComponent<StepBase>(); });
            Host.Frame();
            // The jump happens after the first frame, once the controller has started.
            Steps[0].GetComponent<Jump>().Go(i);
            Host.Run(1f);
        }

        public static GameObject Obj(string name, GameObject parent, params Type[] types)
        {
            GameObject go = new GameObject(name);
            // A null parent leaves the object at the root. The given component types are added in
            // order.
            if (parent)
            {
                go.transform.SetParent(parent.transform, false);
            }
            Array.ForEach(types, t => go.AddComponent(t));
            return go;
        }

        // A sprite with loadable art and a square collider at (x, y).
        public static GameObject Spr(string name, GameObject parent, float x, float y, float size = 1, params Type[] types)
        {
            GameObject go = Obj(name, parent, typeof(SpriteRenderer), typeof(DynamicAsset));
            go.transform.position = new Vector3(x, y, 0);
            // The collider is a square with side size, in world units.
            go.AddComponent<BoxCollider2D>().size = Vector2.one * size;
            Array.ForEach(types, t => go.AddComponent(t));
            return go;
        }

        // A draggable tool with its "trigger" point.
        public static GameObject Tool(string name, GameObject parent, float x, float y, params Type[] types)
        {
            GameObject go = Spr(name, parent, x, y, 1, types);
            // The "trigger" child sits at the tool's origin until a test moves it. The extra
            // component types are added before MySpriteDrag.
            Obj("trigger", go);
            go.AddComponent<MySpriteDrag>();
            return go;
        }

        // A tray with ViewPoint/Content items named by number, each with its tappable part and a hidden "right" tick.
        public static GameObject Tray(string name, GameObject parent, float y, string part, params string[] items)
        {
            GameObject tray = Obj(name, parent, typeof(RectTransform));
            ScrollRectExtends scroll = tray.AddComponent<ScrollRectExtends>();
            // The hierarchy is tray/ViewPoint/Content/item, which is the path tests later use to
            // find the ticks.
            GameObject content = Obj("Content", Obj("ViewPoint", tray, typeof(RectTransform)), typeof(RectTransform));
            scroll.content = content.GetComponent<RectTransform>();
            for (int i = 0; i < items.Length; i++)
            {
                GameObject item = Obj(items[i], content);
                // Items sit at x = 2i − 3: with four items, x = −3, −1, 1 and 3. Tap(At(−1, y))
                // therefore hits the second item and At(3, y) the fourth.
                item.transform.position = At(2 * i - 3, y);
                Spr(part, item, 2 * i - 3, y, 1, typeof(SpriteTouch));
                // Each item's "right" tick starts hidden.
                Art("right", item).SetActive(false);
            }
            return tray;
        }

        public static Vector3 At(float x, float y)
        {
            return new Vector3(x, y, 0);
        }

        // Presses on the tool and moves through the points one frame each, still holding.
        public static void Hold(GameObject tool, params Vector3[] path)
        {
            // The press lands on the tool's current world position, and then each path point gets
            // one frame.
            Host.MouseMove(Host.ScreenPoint(tool.transform.position));
            Host.MouseDown();
            Host.Frame();
            foreach (Vector3 p in path)
            {
                Host.MouseMove(Host.ScreenPoint(p));
                Host.Frame();
            }
        }

        // Holds, waits a frame and releases.
        public static void Drag(GameObject tool, params Vector3[] path)
        {
            Hold(tool, path);
            // An extra frame after the last point lets hover checks run before the release.
            Host.Frame();
            Host.MouseUp();
            Host.Frame();
        }

        // A sprite with loadable art and no collider.
        public static GameObject Art(string name, GameObject parent)
        {
            return Obj(name, parent, typeof(SpriteRenderer), typeof(DynamicAsset));
        }

        public static Vector3[] Line(Vector3 a, Vector3 b, int n)
        {
            // Gives n + 1 evenly spaced points from a to b inclusive. For example, n = 20 yields
            // 21 points, 1/20 of the way apart.
            return Enumerable.Range(0, n + 1).Select(i => Vector3.Lerp(a, b, (float)i / n)).ToArray();
        }

        public static void Tap(Vector3 world)
        {
            Host.MouseMove(Host.ScreenPoint(world));
            Host.MouseDown();
            Host.Frame();
            Host.MouseUp();
            Host.Frame();
        }

        public static bool Ticked(string row)
        {
            // Looks up row/right under the menu's ingredientsGroup. A missing row makes Find
            // return null, and .gameObject then throws.
            return Menu.ingredientsGroup.transform.Find(row + "/right").gameObject.activeSelf;
        }

        public static Func<int> Count(string evt)
        {
            // Each call owns a counter captured by its closure, and the listener stays registered
            // for the rest of the test.
            int n = 0;
            Messenger.AddListener(evt, () => n++);
            return () => n;
        }

        public static void Next()
        {
            Messenger.DispatchEvent(GameUIManager.EVENT_CLICK_NEXT_BTN);
        }
    }

    public class WaffleTests : EngineTest
    {
        /// <summary>
        /// A short alias for the current step objects.
        /// </summary>
        static GameObject[] S => Steps;

        // Step i is the active one, alone.
        static void Now(int i)
        {
            // Compares all 16 activeSelf flags against "only index i".
            Assert.Equal(Enumerable.Range(0, 16).Select(k => k == i), S.Select(s => s.activeSelf));
        }

        [Fact]
        public void ControllerShowsStep0TheTenRowsAndTheButtonsAndUnlocksLiftTheScreenLock()
        {
            GameObject ui = Obj("GameUI", null, typeof(GameUIManager));
            GameObject[] buttons = new[] { "Btn_Home", "Btn_Menu", "Btn_Shop" }.Select(n => Obj(n, ui, typeof(Image))).ToArray();
            // The three buttons start hidden, so the controller must be the one that shows them.
            Array.ForEach(buttons, b => b.SetActive(false));
            WaffleController ctrl = Module();
            Image lockImage = Obj("ScreenLock", null, typeof(Image)).GetComponent<Image>();
            // ScreenLock is a non-public field on ModuleBase, set through reflection to the lock
            // image.
            typeof(ModuleBase).GetField("ScreenLock", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(ctrl, lockImage.gameObject);
            // Step5 is switched on before Begin, yet the controller still leaves Step0 as the only
            // active step.
            S[5].SetActive(true);
            Begin(0);

            Now(0);
            Assert.True(GameData.instance.isShowAd);
            // Exactly these ten ingredient rows are active, in this order.
            Assert.Equal(new[] { "sugar10g", "eggsx2", "flour300g", "water300ml", "butter40g", "salt10g", "fruits50g", "syrup10g", "sprincles20g", "candies50g" },
                Menu.ingredientsGroup.transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name));
            // The menu stays hidden until the menu click event opens it.
            Assert.False(Menu.gameObject.activeSelf);
            Assert.All(buttons, b => Assert.True(b.activeSelf));
            Messenger.DispatchEvent("EVENT_CLICK_MENU_BTN");
            Assert.True(Menu.gameObject.activeSelf);

            // A decoration unlock leaves the screen lock image enabled, while a cornmeal unlock
            // disables it.
            Messenger.DispatchEvent("event_unlock_decoration", 1);
            Assert.True(lockImage.enabled);
            Messenger.DispatchEvent("event_unlock_cornmeal", 1);
            Assert.False(lockImage.enabled);
        }

        [Fact]
        public void Step1CracksTwoEggsAndPoursSugarThenGoesOnWithoutNext()
        {
            Module();
            Step1 step = Step<Step1>(1);
            GameObject s = S[1];
            // A 2 × 2 bowl at (0, −1) is both the pour target and the container. Eggs start at
            // (−4, ±2) and the spoon at (4, 2).
            step.bowl = Spr("Bowl", s, 0, -1, 2, typeof(PourLogic), typeof(Container));
            step.egg1 = Tool("Egg1", s, -4, 2, typeof(AnimationHelp));
            step.egg2 = Tool("Egg2", s, -4, -2, typeof(AnimationHelp));
            step.sugar = Spr("Sugar", s, 4, -2);
            step.spoon = Tool("Spoon", s, 4, 2, typeof(PourTool));
            Obj("sugar", step.spoon, typeof(SpriteRenderer));
            // A Container named Bowl on Step2, which should receive what this step puts in its own
            // bowl.
            Container next = Obj("Bowl", S[2], typeof(Container)).GetComponent<Container>();
            Begin(1);

            Drag(step.egg1, At(0, -1));
            // The second egg waits while the first is on the crack spot.
            Drag(step.egg2, At(0, -1));
            Host.Run(0.5f);
            // The cracks are called directly after the egg reaches the bowl. 3 s later the first
            // egg is gone.
            step.CrackEgg1();
            Host.Run(3f);
            Assert.True(step.egg1 == null);
            Drag(step.egg2, At(0, -1));
            Host.Run(0.5f);
            step.CrackEgg2();
            Host.Run(3f);
            Assert.True(Ticked("eggsx2"));
            Assert.False(Ticked("sugar10g"));
            Now(1);

            Drag(step.spoon, At(0, -1));
            Host.Run(4.5f);
            Assert.True(Ticked("sugar10g"));
            Now(2);
            // Step1 moves on to Step2 by itself, without ever asking for Next.
            Assert.Equal(0, Shown);
            string egg = "galvivex/2Waffle_Pops/2-6/bowl_egg.png";
            // The next bowl gets two egg textures and one sugar texture, in the order added, with
            // these offsets.
            Assert.Equal(new[] { egg, egg, "galvivex/2Waffle_Pops/2-6/bowl_sugar.png" }, next.m_foodTextureArr);
            Assert.Equal(new[] { new Vector2(0, -0.1f), new Vector2(-0.2f, -0.1f), new Vector2(0, -0.1f) }, next.m_foodTexturePos);
        }

        [Fact]
        public void Step2PoursFlourInTheSieveAndTwoShakesFillTheBowlForStep3()
        {
            Module();
            Step2 step = Step<Step2>(2);
            GameObject s = S[2];
            step.spoon = Tool("Spoon", s, 4, 2, typeof(PourTool));
            step.flour = Spr("Flour", s, 4, -2);
            step.sieve = Spr("Sieve", s, 0, 1, 2, typeof(PourLogic), typeof(Container), typeof(FlourFall));
            step.bowl = Spr("Bowl", s, 0, -2, 2, typeof(Container));
            Container next = Obj("Bowl", S[3], typeof(Container)).GetComponent<Container>();
            Begin(2);

            // The sieve shakes only once the flour is in it.
            step.OnShakeSieve();
            Drag(step.spoon, At(0, 1));
            Host.Run(4.5f);
            // The pour uses up the flour, which is destroyed within 4.5 s.
            Assert.True(step.flour == null);
            step.OnShakeSieve();
            step.OnShakeSieve();
            Host.Run(4f);
            // After the shakes above and 4 s, the step still has not asked for Next.
            Assert.Equal(0, Shown);
            step.OnShakeSieve();
            Host.Run(4.5f);
            // The later shake finishes the step: the sieve is destroyed, flour is ticked and Next
            // is shown once.
            Assert.True(step.sieve == null);
            Assert.True(Ticked("flour300g"));
            Assert.Equal(1, Shown);

            Next();
            Now(3);
            // Assert.Same checks that Step3's bowl receives the same texture array instance as
            // Step2's bowl, not a copy.
            Assert.Same(step.bowl.GetComponent<Container>().m_foodTextureArr, next.m_foodTextureArr);
            Assert.Equal(new[] { "galvivex/2Waffle_Pops/2-6/bowl_flour.png", "galvivex/2Waffle_Pops/2-6/bowl_flour.png" }, next.m_foodTextureArr);
            Assert.Equal(new[] { new Vector2(0, -0.4f), new Vector2(0, -0.4f) }, next.m_foodTexturePos);
        }

        static CanvasScaler Canvas(GameObject parent)
        {
            GameObject go = Obj("Canvas", parent, typeof(RectTransform), typeof(CanvasScaler));
            // A scale of 0.01 on an 800 × 600 rect gives 8 × 6 world units.
            go.transform.localScale = Vector3.one * 0.01f;
            go.GetComponent<RectTransform>().sizeDelta = new Vector2(800, 600);
            return go.GetComponent<CanvasScaler>();
        }

        [Fact]
        public void Step3PoursSaltAndWaterAndCracksTheButterFourTimes()
        {
            Module();
            Step3 step = Step<Step3>(3);
            GameObject s = S[3];
            step.referenceCanvas = Canvas(s);
            step.bowl = Spr("Bowl", s, 0, -1, 2, typeof(PourLogic), typeof(Container));
            step.salt = Tool("Salt", s, -4, 2, typeof(PourTool));
            Obj("shadow", step.salt, typeof(SpriteRenderer));
            step.kettle = Tool("Kettle", s, 4, 2, typeof(PourTool));
            step.butter = Tool("Butter", s, -4, -2);
            step.plate = Spr("Plate", s, 4, -2);
            Begin(3);

            Drag(step.salt, At(0, -1));
            Drag(step.kettle, At(0, -1));
            Drag(step.butter, At(0, -1));
            // Salt, water and butter all go into the bowl, and then 0.6 s passes before the
            // cracking starts.
            Host.Run(0.6f);
            for (int i = 0; i < 4; i++)
            {
                // Each round makes two crack calls in a row and waits 1.1 s. Four rounds use up
                // the butter, which is gone 3 s later.
                step.CrackButter();
                step.CrackButter();
                Host.Run(1.1f);
            }
            Host.Run(3f);
            Assert.True(step.butter == null);
            Assert.Equal(new[] { true, true, true }, new[] { "salt10g", "water300ml", "butter40g" }.Select(Ticked));
            Assert.Equal(1, Shown);
            Next();
            Now(4);
        }

        // The whisk counts only while it keeps moving over the bowl; the mixer counts while it stays.
        [Theory]
        [InlineData("NormalBlender", 8f, false)]
        [InlineData("ElecBlender", 12f, true)]
        public void Step4MixesTheBatterWithTheChosenToolForItsTime(string tool, float seconds, bool stillCounts)
        {
            Module();
            Step4 step = Step<Step4>(4);
            GameObject s = S[4];
            // A 3 × 3 bowl at the origin. The whisk starts at (−4, 2) and the mixer at (4, 2).
            step.bowl = Spr("Bowl", s, 0, 0, 3, typeof(PourLogic), typeof(Container));
            step.normalBlender = Tool("NormalBlender", s, -4, 2, typeof(MixLogic));
            step.elecBlender = Tool("ElecBlender", s, 4, 2, typeof(MixLogic));
            Obj("CreamBit", step.normalBlender, typeof(Particle2DSystem));
            Obj("CreamBit", step.elecBlender, typeof(Particle2DSystem));
            Obj("mixer", step.elecBlender, typeof(SpriteRenderer), typeof(DynamicAsset), typeof(AnimationHelp));
            step.m_normalshadow = Obj("shadow1", s, typeof(SpriteRenderer));
            step.m_elecshadow = Obj("shadow2", s, typeof(SpriteRenderer));
            step.progressSlider = Slider(s, "Star1", "Star2", "Star3");
            Slider slider = step.progressSlider.GetComponent<Slider>();
            Begin(4);
            GameObject used = tool == "NormalBlender" ? step.normalBlender : step.elecBlender;
            GameObject other = tool == "NormalBlender" ? step.elecBlender : step.normalBlender;

            Host.MouseMove(Host.ScreenPoint(used.transform.position));
            Host.MouseDown();
            Host.Frame();
            int frame = 0;
            // frame++ % 2 * 0.6 alternates x between 0 and 0.6 on each call, so the tool keeps
            // moving over the bowl. frame also counts the stir frames.
            Action stir = () => { Host.MouseMove(Host.ScreenPoint(At(frame++ % 2 * 0.6f, 0))); Host.Frame(); };
            // 60 × seconds / 2 frames is half the set time at 60 frames per second: 240 frames for
            // 8 s and 360 for 12 s, so the slider sits near 0.5.
            for (int i = 0; i < 60 * seconds / 2; i++)
            {
                stir();
            }
            Assert.InRange(slider.value, 0.45f, 0.5f);
            // Picking one tool removes the other.
            Assert.True(other == null);
            Host.Run(1f);
            // During a 1 s pause the whisk adds nothing, but the mixer keeps counting: 1/12 ≈
            // 0.083 takes it past 0.55.
            Assert.Equal(stillCounts, slider.value > 0.55f);
            // Stirring goes on until Next is shown, capped at twice the set time in frames.
            while (Shown == 0 && frame < 60 * seconds * 2)
            {
                stir();
            }
            // Done at the set time of counting, then the tool slides out for 0.8 s.
            float left = frame / 60f + (stillCounts ? 1 : 0) - seconds - 0.8f;
            // Worked example for the whisk: Next appears after about 528 stir frames, and 528 / 60
            // − 8 − 0.8 = 0.
            Assert.InRange(left, 0f, 0.1f);
            Assert.True(used == null);
            Next();
            Now(5);
        }

        [Fact]
        public void Step5PickedMouldIsHandedToStep6()
        {
            Module();
            Step5 step = Step<Step5>(5);
            step.makerScroll = Tray("MakerScroll", S[5], 0, "maker", "1", "2", "3", "4");
            Step6 step6 = Step<Step6>(6);
            Begin(5);

            // The taps hit items 2 and then 4. Only the last pick stays ticked, and Step6 receives
            // 4.
            Tap(At(-1, 0));
            Tap(At(3, 0));
            Transform content = step.makerScroll.transform.Find("ViewPoint/Content");
            Assert.Equal(new[] { false, false, false, true }, content.Cast<Transform>().Select(t => t.Find("right").gameObject.activeSelf));
            Assert.Equal(1, Shown);
            Next();
            Now(6);
            Assert.Equal(4, step6.SelectMakerNum);
        }

        // Step6's maker with its "oil" layer, the two butters and the plate.
        static Step6 Grease()
        {
            Step6 step = Step<Step6>(6);
            GameObject s = S[6];
            step.referenceCanvas = Canvas(s);
            step.maker = Spr("Maker", s, 0, 0, 3, typeof(PourLogic));
            // The maker's "oil" layer starts hidden.
            Art("oil", step.maker).SetActive(false);
            step.solidButter = Tool("SolidButter", s, -4, 2, typeof(AnimationHelp));
            step.liquidButter = Tool("LiquidButter", s, 4, 2, typeof(PourTool));
            Obj("shadow", step.liquidButter, typeof(SpriteRenderer));
            Obj("spray", step.liquidButter).SetActive(false);
            step.plate = Spr("Plate", s, -4, -2);
            // Preset as if Step5 had chosen mould 3.
            step.SelectMakerNum = 3;
            return step;
        }

        [Theory]
        [InlineData("SolidButter", 3f)]
        [InlineData("LiquidButter", 4f)]
        public void Step6GreasesTheMakerWithEitherButterAndHandsTheMouldOn(string tool, float seconds)
        {
            Module();
            Step6 step = Grease();
            Step7 step7 = Step<Step7>(7);
            Begin(6);
            GameObject used = tool == "SolidButter" ? step.solidButter : step.liquidButter;

            Drag(used, At(0, 0));
            // Next is not shown 0.2 s before the set time but is shown by 0.1 s after it: 3 s for
            // solid butter and 4 s for liquid butter.
            Host.Run(seconds - 0.2f);
            Assert.Equal(0, Shown);
            Host.Run(0.3f);
            Assert.Equal(1, Shown);
            Assert.NotNull(step.maker.GetComponentInChildren<Particle2DSystem>());
            // Only liquid butter shows the oil layer on the maker.
            Assert.Equal(tool == "LiquidButter", step.maker.transform.Find("oil").gameObject.activeSelf);
            // Using solid butter removes the liquid one, while using liquid butter slides the
            // solid one off past x = 5.
            Assert.True(tool == "SolidButter" ? step.liquidButter == null : step.solidButter.transform.position.x > 5);
            Next();
            Now(7);
            Assert.Equal(3, step7.SelectMakerNum);
        }

        [Fact]
        public void Step7SpoonsTheBatterTwiceAndHandsTheMouldOn()
        {
            Module();
            Step7 step = Step<Step7>(7);
            GameObject s = S[7];
            step.maker = Spr("Maker", s, 0, 0, 3, typeof(PourLogic));
            Art("oil", step.maker);
            step.spoon = Tool("Spoon", s, 4, 2, typeof(PourTool));
            Obj("batter", step.spoon, typeof(SpriteRenderer));
            step.bowl = Spr("Bowl", s, 4, -2);
            step.mixture1 = Obj("mixture1", s, typeof(SpriteRenderer));
            step.mixture2 = Obj("mixture2", s, typeof(SpriteRenderer));
            step.mixture1.SetActive(false);
            step.mixture2.SetActive(false);
            GameObject[] pos = Enumerable.Range(1, 4).Select(i => Obj("pos" + i, s)).ToArray();
            // Only the second and fourth spots are placed, at x = −0.5 and x = 0.5. The others
            // stay at the origin.
            pos[1].transform.position = At(-0.5f, 0);
            pos[3].transform.position = At(0.5f, 0);
            step.pos1 = pos[0];
            step.pos2 = pos[1];
            step.pos3 = pos[2];
            step.pos4 = pos[3];
            step.SelectMakerNum = 2;
            Step8 step8 = Step<Step8>(8);
            Begin(7);

            Drag(step.spoon, At(0, 0));
            Host.Run(5f);
            // After the first spoonful the spoon is back at its start, (4, 2), and only the first
            // batter layer shows.
            Assert.Equal(At(4, 2), step.spoon.transform.position);
            Assert.True(step.mixture1.activeSelf);
            Assert.False(step.mixture2.activeSelf);
            Drag(step.spoon, At(0, 0));
            Host.Run(5.5f);
            Assert.True(Shown > 0);
            // The second batter layer sits on the fourth spot, and the spoon leaves past x = 9.
            Assert.Equal(pos[3].transform.position, step.mixture2.transform.position);
            Assert.True(step.spoon.transform.position.x > 9);
            Next();
            Now(8);
            Assert.Equal(2, step8.SelectMakerNum);
        }

        [Fact]
        public void Step8ClosesBakesTenSecondsWhileSwitchedOnAndOpens()
        {
            Module();
            Step8 step = Step<Step8>(8);
            GameObject s = S[8];
            foreach (string n in new[] { "maker", "makerbefore", "makefinish", "waffle", "cover", "switchOn", "switchOff", "indicatelight", "finishlight" })
            {
                // The nine public fields are set by name through reflection, each to a sprite at
                // the origin.
                typeof(Step8).GetField(n).SetValue(step, Spr(n, s, 0, 0));
            }
            Art("oil", step.makerbefore);
            Art("edge", step.waffle);
            step.waffle.SetActive(false);
            step.progressSlider = Slider(s, "Star1", "Star2", "Right");
            step.SelectMakerNum = 1;
            Step9 step9 = Step<Step9>(9);
            Begin(8);

            step.Cover();
            Host.Run(0.2f);
            Assert.True(step.cover.activeSelf);
            Assert.False(step.makerbefore.activeSelf);
            step.TurnOn();
            // Worked example: 6 s on, then 5 s off, leaves progress near 0.6, since only the 6 s
            // with the switch on count toward the 10 s bake.
            Host.Run(6f);
            step.TurnOff();
            Host.Run(5f);
            Assert.InRange(step.progressSlider.GetComponent<Slider>().value, 0.59f, 0.61f);
            Assert.True(step.switchOff.activeSelf);
            step.TurnOn();
            // The remaining 4 s with the switch on lights the finish light. The waffle appears
            // about a second later, when the cover goes away.
            Host.Run(4.1f);
            Assert.True(step.finishlight.activeSelf);
            Assert.False(step.waffle.activeSelf);
            Host.Run(1f);
            Assert.True(step.waffle.activeSelf);
            Assert.False(step.cover.activeSelf);
            Assert.Equal(1, Shown);
            Next();
            Now(9);
            Assert.Equal(1, step9.SelectMakerNum);
        }

        static GameObject Slider(GameObject parent, params string[] marks)
        {
            GameObject go = Obj("Slider", parent, typeof(Slider));
            // Each mark is a plain child of the slider, named as given.
            Array.ForEach(marks, n => Obj(n, go));
            return go;
        }

        // A paintable sprite: painter and checker over its square.
        static GameObject Paint(string name, GameObject parent, float x, float y, float size)
        {
            GameObject go = Spr(name, parent, x, y, size, typeof(CutLogic), typeof(RenderTexturePainter), typeof(PaintCompleteChecker));
            // The painter canvas matches the square collider, so painted area maps onto the hint.
            go.GetComponent<RenderTexturePainter>().canvasSize = Vector2.one * size;
            return go;
        }

        // Mould 4 shrinks the hint to 0.35 and skips the line cutting.
        [Theory]
        [InlineData(1, 1f, 10)]
        [InlineData(4, 0.35f, 11)]
        public void Step9TrimsTheEdgeWithTheCutterAndGoesOnByMould(int mould, float k, int nextStep)
        {
            Module();
            Step9 step = Step<Step9>(9);
            GameObject s = S[9];
            step.cutter = Tool("Cutter", s, -4, 2, typeof(CutLogic), typeof(AnimationHelp));
            step.waffle = Spr("Waffle", s, 0, 0);
            step.edge = Spr("Edge", s, 0, 0);
            step.hint1 = Paint("hint1", s, 0, 0, 2);
            step.progressSlider = Slider(s, "Star1", "Star2", "Star3");
            step.SelectMakerNum = mould;
            Step10 step10 = Step<Step10>(10);
            Step11 step11 = Step<Step11>(11);
            Begin(9);

            // Two horizontal strokes at y = ±k/2 from x = −k to k. For mould 1 on the 2 × 2 hint,
            // the first stroke covers about half of it.
            Drag(step.cutter, Line(At(-k, -k / 2), At(k, -k / 2), 20));
            Assert.InRange(step.hint1.GetComponent<PaintCompleteChecker>().Progress, 0.4f, 0.6f);
            Assert.Equal(0, Shown);
            Drag(step.cutter, Line(At(-k, k / 2), At(k, k / 2), 20));
            Assert.Equal(1, Shown);
            Assert.False(step.hint1.activeSelf);
            Host.Run(1f);
            Assert.True(step.cutter.transform.position.x > 5);
            Next();
            // Mould 1 goes on to Step10. Mould 4 goes straight to Step11.
            Now(nextStep);
            // Both later steps receive the mould number.
            Assert.Equal(new[] { mould, mould }, new[] { step10.SelectMakerNum, step11.SelectMakerNum });
        }

        [Fact]
        public void Step10CutsAlongEachLineAndEveryPieceMovesOff()
        {
            Module();
            Step10 step = Step<Step10>(10);
            GameObject s = S[10];
            step.cutter = Tool("Cutter", s, -4, 3, typeof(CutLogic));
            step.scroll = Obj("Scroll", s, typeof(SpriteRenderer), typeof(AnimationHelp));
            step.hint2 = Obj("hint2", s);
            step.waffle2 = Obj("waffle2", s);
            step.waffle2.SetActive(false);
            Vector3[] at = { At(-1.5f, 1), At(1.5f, 1), At(1.5f, -1), At(-1.5f, -1) };
            for (int i = 0; i < 4; i++)
            {
                // Four 1 × 1 line hints at (±1.5, ±1). Each piece's target spot is three times its
                // line position.
                Paint("line" + (i + 1), step.hint2, at[i].x, at[i].y, 1);
                Obj("piece" + (i + 1), step.waffle2);
                Obj("pos" + (i + 1), step.waffle2).transform.position = at[i] * 3;
            }
            step.SelectMakerNum = 2;
            Begin(10);
            Assert.True(step.waffle2.activeSelf);

            // Each cut is a horizontal stroke of 11 points through a line's centre, from x − 0.5
            // to x + 0.5.
            Func<int, Vector3[]> cut = i => Line(at[i] - At(0.5f, 0), at[i] + At(0.5f, 0), 10);
            Drag(step.cutter, cut(0).Concat(cut(2)).ToArray());
            Assert.False(step.hint2.transform.Find("line1").gameObject.activeSelf);
            Assert.Equal(Vector3.zero, step.waffle2.transform.Find("piece1").position);
            // Released at once after the last line: the cutter's slide-out still ends the step.
            Drag(step.cutter, cut(1).Concat(cut(3)).ToArray());
            Host.Run(1f);
            // After a second, every piece has moved to its spot at three times its line position.
            Assert.Equal(at.Select(p => p * 3), Enumerable.Range(1, 4).Select(i => step.waffle2.transform.Find("piece" + i).position));
            Assert.Equal(1, Shown);
            Next();
            Now(11);
        }

        [Fact]
        public void Step11PicksAStickAndPutsItInTheWaffle()
        {
            Module();
            Step11 step = Step<Step11>(11);
            GameObject s = S[11];
            step.waffle1 = Spr("waffle1", s, 0, 1, 2, typeof(PutLogic));
            // The waffle's "pos" spot is at (0, 0.5).
            Obj("pos", step.waffle1).transform.position = At(0, 0.5f);
            step.waffle1.SetActive(false);
            step.stick = Tool("Stick", s, 4, 1);
            // The stick's trigger sits 0.4 above its origin.
            step.stick.transform.Find("trigger").localPosition = At(0, 0.4f);
            step.stickScroll = Tray("StickScroll", s, -3, "item", "1", "2");
            step.SelectMakerNum = 1;
            Step13 step13 = Step<Step13>(13);
            Begin(11);
            Assert.True(step.waffle1.activeSelf);

            // The tray's items lie at x = −3 and −1, so this tap picks stick 2. The stick stays at
            // (4, 1) afterwards.
            Tap(At(-1, -3));
            Host.Run(2.1f);
            Assert.Equal(At(4, 1), step.stick.transform.position);
            // Dropped at (0, 0.6), the stick puts its trigger at (0, 1.0), over the waffle.
            Drag(step.stick, At(0, 0.6f));
            Host.Run(2.1f);
            Assert.Equal(1, Shown);
            // The stick is placed so that its trigger lands on the spot: 0.5 − 0.4 = 0.1.
            Assert.True((At(0, 0.1f) - step.stick.transform.position).magnitude < 0.001f);
            Assert.False(step.stickScroll.activeSelf);
            Next();
            Now(12);
            // Step11 leads to Step12, yet Step13 already holds the mould and the stick type.
            Assert.Equal(new[] { 1, 2 }, new[] { step13.SelectMakerNum, step13.stickType });
        }

        [Fact]
        public void Step12PicksAChocolateCracksItInFourAndStirsItWithTheHeatOn()
        {
            Module();
            Step12 step = Step<Step12>(12);
            GameObject s = S[12];
            step.chocolateScroll = Tray("ChocolateScroll", s, -3, "item", "1", "2");
            step.chocolate = Spr("Chocolate", s, -3, 1, 1, typeof(SpriteTouch));
            GameObject crack = Obj("crack", step.chocolate);
            // The crack holds four pieces named 1 to 4 and starts hidden.
            Array.ForEach(new[] { "1", "2", "3", "4" }, n => Art(n, crack));
            crack.SetActive(false);
            Obj("trigger", step.chocolate);
            step.pot = Spr("Pot", s, 2, 0, 2, typeof(MixLogic), typeof(Container));
            step.fire = Art("Fire", s);
            step.spoon = Tool("Spoon", s, 5, 2, typeof(MixLogic));
            step.spoon.SetActive(false);
            step.switchOn = Obj("On", s);
            step.switchOff = Obj("Off", s);
            step.progressSlider = Slider(s, "Star1", "Star2", "Star3");
            Step13 step13 = Step<Step13>(13);
            Begin(12);

            Tap(At(-1, -3));
            Host.Run(1.3f);
            Assert.True(step.chocolate.activeSelf);
            // The heat stays off until the four pieces are in the pot.
            step.TurnOn();
            Assert.False(step.spoon.activeSelf);
            for (int i = 0; i < 4; i++)
            {
                // Each round makes two crack calls and waits 2.1 s. Four rounds put four pieces in
                // the pot and use up the chocolate.
                step.CrackBlackChocolate(step.chocolate);
                step.CrackBlackChocolate(step.chocolate);
                Host.Run(2.1f);
            }
            Assert.True(step.chocolate == null);
            Assert.Equal(4, step.pot.transform.childCount);
            step.TurnOn();
            Host.Run(1f);
            Hold(step.spoon, At(2, 0));
            Host.Run(8f);
            step.TurnOff();
            Host.Run(2f);
            // 8 s of stirring with the heat on reaches about 0.5, while the 2 s with the heat off
            // add nothing.
            Assert.InRange(step.progressSlider.GetComponent<Slider>().value, 0.49f, 0.51f);
            step.TurnOn();
            Host.Run(8.1f);
            Host.MouseUp();
            Host.Run(1f);
            Assert.True(step.spoon == null);
            Assert.Equal(1, Shown);
            Next();
            Now(13);
            // Step13 receives chocolate type 2, the tray item that was tapped.
            Assert.Equal(2, step13.chocolateType);
        }

        // A waffle with its chocolate and syrup layers.
        static GameObject Waffle(string name, GameObject parent)
        {
            // A hidden 2 × 2 waffle at (0, 1) with chocolate, syrup and "pos" children.
            GameObject go = Spr(name, parent, 0, 1, 2);
            Art("chocolate", go);
            Art("syrup", go);
            Obj("pos", go);
            go.SetActive(false);
            return go;
        }

        [Fact]
        public void Step13DipsTheStickInThePotAndHandsTheChoicesOn()
        {
            Module();
            Step13 step = Step<Step13>(13);
            GameObject s = S[13];
            step.pot = Spr("Pot", s, 3, -1, 2, typeof(MixLogic), typeof(Container));
            step.stick = Tool("Stick", s, -3, 1);
            // With the trigger at local (0, −1), dragging the stick to (3, 0) puts the trigger on
            // the pot at (3, −1).
            step.stick.transform.Find("trigger").localPosition = At(0, -1);
            step.waffle2 = Waffle("waffle2", s);
            SpriteRenderer chocolate = step.waffle2.transform.Find("chocolate").GetComponent<SpriteRenderer>();
            // The chocolate layer starts transparent.
            chocolate.color = new Color(1, 1, 1, 0);
            step.splash = Obj("Splash", s, typeof(SpriteRenderer), typeof(AnimationHelp));
            step.SelectMakerNum = 2;
            step.stickType = 3;
            step.chocolateType = 1;
            Step14 step14 = Step<Step14>(14);
            Begin(13);
            Assert.True(step.waffle2.activeSelf);

            Drag(step.stick, At(3, 0));
            Host.Run(4.1f);
            // After dipping, the chocolate layer is fully opaque, and Next is shown once.
            Assert.Equal(1, chocolate.color.a);
            Assert.Equal(1, Shown);
            Next();
            Now(14);
            Assert.Equal(new[] { 2, 3, 1 }, new[] { step14.SelectMakerNum, step14.stickType, step14.chocolateType });
        }

        [Fact]
        public void Step14DecoratesFromTheTraysResetsAndHandsTheSyrupOn()
        {
            Module();
            Step14 step = Step<Step14>(14);
            GameObject s = S[14];
            step.waffle1 = Waffle("waffle1", s);
            step.stick = Art("Stick", s);
            step.deco = Obj("Deco", s);
            step.toggleGroup = Obj("Toggles", s);
            // Four toggles. The first switches the syrup tray and the second the candy tray.
            step.toggleList = Enumerable.Range(0, 4).Select(i => Obj("t" + i, step.toggleGroup, typeof(Toggle)).GetComponent<Toggle>()).ToList();
            step.syrupScroll = Tray("Syrup", s, -3, "item", "1", "2");
            step.candyScroll = Tray("Candy", s, -3, "item", "1", "2");
            step.fruitsScroll = Tray("Fruits", s, -3, "item", "1");
            step.sprincleScroll = Tray("Sprincle", s, -3, "item", "1");
            Array.ForEach(new[] { step.candyScroll, step.fruitsScroll, step.sprincleScroll }, t => t.SetActive(false));
            step.SelectMakerNum = 1;
            step.stickType = 2;
            step.chocolateType = 3;
            Step15 step15 = Step<Step15>(15);
            Func<int> resets = Count(GameUIManager.EVENT_SHOW_RESET_BTN);
            Begin(14);
            Toggle syrup = step.toggleList[0];
            Toggle candy = step.toggleList[1];
            Action<Toggle, bool> turn = (t, on) =>
            {
                t.isOn = on;
                // Setting isOn alone calls nothing here, so the step's switch method is called by
                // hand for the toggle changed.
                if (t == syrup) step.SwitchSyrup(t); else step.SwitchCandy(t);
            };

            // The trays' items lie at x = −3 and −1 on y = −3. The first pick shows Next and Reset
            // once each and ticks the syrup.
            Tap(At(-1, -3));
            Assert.Equal(1, Shown);
            Assert.Equal(1, resets());
            Assert.True(Ticked("syrup10g"));
            turn(syrup, false);
            turn(candy, true);
            // 1.3 s lets the trays swap, leaving the syrup tray hidden.
            Host.Run(1.3f);
            Assert.False(step.syrupScroll.activeSelf);
            Tap(At(-3, -3));
            // Candy 1 is placed by taps on the waffle, with a 0.4 s wait between taps. Two taps
            // add two deco children.
            Tap(At(0, 1));
            Host.Run(0.4f);
            Tap(At(0.5f, 1));
            Assert.Equal(2, step.deco.transform.childCount);
            Assert.True(Ticked("candies50g"));

            // Reset removes all deco and clears both ticks.
            Messenger.DispatchEvent("EVENT_CLICK_RESET_BTN");
            Host.Frame();
            Assert.Equal(0, step.deco.transform.childCount);
            Assert.False(Ticked("candies50g") || Ticked("syrup10g"));
            // A tray turned off and on again can be picked from (S2).
            turn(candy, false);
            turn(syrup, true);
            Host.Run(1.3f);
            Tap(At(-3, -3));
            Assert.True(Ticked("syrup10g"));
            // Picking again after the reset does not ask for Next a second time.
            Assert.Equal(1, Shown);
            // The same syrup picked again after a reset goes back on the waffle, ticked.
            Transform tick = step.syrupScroll.transform.Find("ViewPoint/Content/1/right");
            Messenger.DispatchEvent("EVENT_CLICK_RESET_BTN");
            Host.Frame();
            Assert.False(tick.gameObject.activeSelf);
            Tap(At(-3, -3));
            Assert.True(tick.gameObject.activeSelf && Ticked("syrup10g"));
            // The syrup layer on the waffle receives a url for its art.
            Assert.NotEmpty(step.waffle1.transform.Find("syrup").GetComponent<DynamicAsset>().url);

            Next();
            Now(15);
            Assert.False(step.toggleGroup.activeSelf);
            // Step15 receives the mould, stick and chocolate choices and the last syrup picked, 1.
            Assert.Equal(new[] { 1, 2, 3, 1 }, new[] { step15.SelectMakerNum, step15.stickType, step15.chocolateType, step15.SelectSyrup });
        }

        // Eating starts by itself once the shown parts have loaded: the waffle's scene url, the
        // chocolate and, when chosen, the syrup.
        // A scene may hold no deco.
        [Theory]
        [InlineData(0, true)]
        [InlineData(2, true)]
        [InlineData(2, false)]
        public void Step15EatsTo90PercentEatsAgainAndNextGoesToTheChooseScene(int syrup, bool deco)
        {
            Module();
            Step15 step = Step<Step15>(15);
            GameObject s = S[15];
            step.waffle1 = Waffle("waffle1", s);
            step.waffle2 = Waffle("waffle2", s);
            step.waffle3 = Waffle("waffle3", s);
            step.waffle4 = Waffle("waffle4", s);
            // Step15 needs a ScribbleCheckData to read, so a default one is assigned.
            step.waffle3Data = new ScribbleCheckData();
            step.deco = deco ? Obj("Deco", s) : null;
            step.area = Spr("Area", s, 0, 0, 2);
            step.finalFood = Obj("FinalFood", s, typeof(RenderTexturePainter), typeof(PaintCompleteChecker), typeof(ScreenCapture));
            step.finalFood.SetActive(false);
            step.finalFood.GetComponent<ScreenCapture>().width = 200;
            step.finalFood.GetComponent<ScreenCapture>().height = 200;
            PaintCompleteChecker checker = step.finalFood.GetComponent<PaintCompleteChecker>();
            step.SelectMakerNum = 3;
            step.SelectSyrup = syrup;
            // m_url is a non-public field, set through reflection before the step starts.
            FieldInfo url = typeof(DynamicAsset).GetField("m_url", BindingFlags.NonPublic | BindingFlags.Instance);
            int loads = 0;
            foreach (GameObject w in new[] { step.waffle1, step.waffle2, step.waffle3, step.waffle4 })
            {
                url.SetValue(w.GetComponent<DynamicAsset>(), "galvivex/2Waffle_Pops/12-14/" + w.name + ".png");
                // The listeners go on every DynamicAsset, including those under inactive children,
                // and count each load.
                Array.ForEach(w.GetComponentsInChildren<DynamicAsset>(true), a => a.onLoaded.AddListener(_ => { loads++; step.InitCount(); }));
            }
            Func<int> eatAgain = Count(GameUIManager.EVENT_SHOW_EATAGAIN_BTN);
            Begin(15);
            // A url that code set before the object started is not loaded again.
            Assert.Equal(syrup > 0 ? 3 : 2, loads);
            Assert.True(step.finalFood.activeSelf);
            Assert.False(step.waffle3.activeSelf);
            float[] at = { -0.75f, -0.25f, 0.25f, 0.75f };
            // Sixteen taps at the centres of the 0.5 cells of the 2 × 2 area bring progress to at
            // least 90 %.
            foreach (Vector3 bite in at.SelectMany(x => at.Select(y => At(x, y))))
            {
                Tap(bite);
            }
            Assert.True(checker.Progress >= 0.9f);
            Host.Run(1.1f);
            Assert.Equal(1, eatAgain());
            Assert.Equal(1, UnlockManager.instance.GetLvCompleteCount());
            Messenger.DispatchEvent(GameUIManager.EVENT_CLICK_EATAGAIN_BTN);
            // After eating again, one tap leaves progress low but above zero.
            Tap(At(0, 0));
            Assert.InRange(checker.Progress, 0.01f, 0.5f);

            Next();
            Host.Frame();
            // Next from the last step loads the choose scene, which Host records by name.
            Assert.Equal(new[] { "0_3_ChooseScene" }, Host.Loaded);
        }
    }
}
