using System;
using System.Linq;
using System.Reflection;
using Module2_WafflesScene;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // What the waffle scene holds for a step, and the player's hand.
    static class WaffleScene
    {
        public static GameObject[] Steps;
        public static MenuLayer Menu;

        public class Jump : StepBase
        {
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
            Array.ForEach(Steps, s => s.SetActive(s == Steps[0]));
            Steps[0].AddComponent<Jump>();
            Menu = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("galvivex/Prefab/MenuLayer")).GetComponent<MenuLayer>();
            WaffleController ctrl = root.AddComponent<WaffleController>();
            typeof(ModuleBase).GetField("menuLayer", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(ctrl, Menu);
            return ctrl;
        }

        public static T Step<T>(int i) where T : StepBase
        {
            return Steps[i].AddComponent<T>();
        }

        // Starts the module, goes to step i and lets its tools slide in.
        public static void Begin(int i)
        {
            Array.ForEach(Steps, s => { if (!s.GetComponent<StepBase>()) s.AddComponent<StepBase>(); });
            Host.Frame();
            Steps[0].GetComponent<Jump>().Go(i);
            Host.Run(1f);
        }

        public static GameObject Obj(string name, GameObject parent, params Type[] types)
        {
            GameObject go = new GameObject(name);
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
            go.AddComponent<BoxCollider2D>().size = Vector2.one * size;
            Array.ForEach(types, t => go.AddComponent(t));
            return go;
        }

        // A draggable tool with its "trigger" point.
        public static GameObject Tool(string name, GameObject parent, float x, float y, params Type[] types)
        {
            GameObject go = Spr(name, parent, x, y, 1, types);
            Obj("trigger", go);
            go.AddComponent<MySpriteDrag>();
            return go;
        }

        // A tray with ViewPoint/Content items named by number, each with its tappable part and a hidden "right" tick.
        public static GameObject Tray(string name, GameObject parent, float y, string part, params string[] items)
        {
            GameObject tray = Obj(name, parent, typeof(RectTransform));
            ScrollRectExtends scroll = tray.AddComponent<ScrollRectExtends>();
            GameObject content = Obj("Content", Obj("ViewPoint", tray, typeof(RectTransform)), typeof(RectTransform));
            scroll.content = content.GetComponent<RectTransform>();
            for (int i = 0; i < items.Length; i++)
            {
                GameObject item = Obj(items[i], content);
                item.transform.position = At(2 * i - 3, y);
                Spr(part, item, 2 * i - 3, y, 1, typeof(SpriteTouch));
                Obj("right", item, typeof(SpriteRenderer), typeof(DynamicAsset)).SetActive(false);
            }
            return tray;
        }

        public static Vector3 At(float x, float y)
        {
            return new Vector3(x, y, 0);
        }

        // Presses on the tool, moves through the points one frame each, holds a frame, releases.
        public static void Drag(GameObject tool, params Vector3[] path)
        {
            Host.MouseMove(Host.ScreenPoint(tool.transform.position));
            Host.MouseDown();
            Host.Frame();
            foreach (Vector3 p in path)
            {
                Host.MouseMove(Host.ScreenPoint(p));
                Host.Frame();
            }
            Host.Frame();
            Host.MouseUp();
            Host.Frame();
        }

        public static Vector3[] Line(Vector3 a, Vector3 b, int n)
        {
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
            return Menu.ingredientsGroup.transform.Find(row + "/right").gameObject.activeSelf;
        }

        public static Func<int> Count(string evt)
        {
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
        static GameObject[] S => WaffleScene.Steps;

        // Step i is the active one, alone.
        static void Now(int i)
        {
            Assert.Equal(Enumerable.Range(0, 16).Select(k => k == i), S.Select(s => s.activeSelf));
        }

        [Fact]
        public void ControllerShowsStep0TheTenRowsAndTheButtonsAndUnlocksLiftTheScreenLock()
        {
            GameObject ui = WaffleScene.Obj("GameUI", null, typeof(GameUIManager));
            GameObject[] buttons = new[] { "Btn_Home", "Btn_Menu", "Btn_Shop" }.Select(n => WaffleScene.Obj(n, ui, typeof(Image))).ToArray();
            Array.ForEach(buttons, b => b.SetActive(false));
            WaffleController ctrl = WaffleScene.Module();
            Image lockImage = WaffleScene.Obj("ScreenLock", null, typeof(Image)).GetComponent<Image>();
            typeof(ModuleBase).GetField("ScreenLock", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(ctrl, lockImage.gameObject);
            WaffleScene.Begin(0);

            Now(0);
            Assert.True(GameData.instance.isShowAd);
            Assert.Equal(new[] { "sugar10g", "eggsx2", "flour300g", "water300ml", "butter40g", "salt10g", "fruits50g", "syrup10g", "sprincles20g", "candies50g" },
                WaffleScene.Menu.ingredientsGroup.transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name));
            Assert.False(WaffleScene.Menu.gameObject.activeSelf);
            Assert.All(buttons, b => Assert.True(b.activeSelf));
            Messenger.DispatchEvent("EVENT_CLICK_MENU_BTN");
            Assert.True(WaffleScene.Menu.gameObject.activeSelf);

            Messenger.DispatchEvent("event_unlock_decoration", 1);
            Assert.True(lockImage.enabled);
            Messenger.DispatchEvent("event_unlock_cornmeal", 1);
            Assert.False(lockImage.enabled);
        }

        [Fact]
        public void Step1CracksTwoEggsAndPoursSugarThenGoesOnWithoutNext()
        {
            WaffleScene.Module();
            Step1 step = WaffleScene.Step<Step1>(1);
            GameObject s = S[1];
            step.bowl = WaffleScene.Spr("Bowl", s, 0, -1, 2, typeof(PourLogic), typeof(Container));
            step.egg1 = WaffleScene.Tool("Egg1", s, -4, 2, typeof(AnimationHelp));
            step.egg2 = WaffleScene.Tool("Egg2", s, -4, -2, typeof(AnimationHelp));
            step.sugar = WaffleScene.Spr("Sugar", s, 4, -2);
            step.spoon = WaffleScene.Tool("Spoon", s, 4, 2, typeof(PourTool));
            WaffleScene.Obj("sugar", step.spoon, typeof(SpriteRenderer));
            Container next = WaffleScene.Obj("Bowl", S[2], typeof(Container)).GetComponent<Container>();
            Func<int> nexts = WaffleScene.Count(GameUIManager.EVENT_SHOW_NEXT_BTN);
            WaffleScene.Begin(1);

            WaffleScene.Drag(step.egg1, WaffleScene.At(0, -1));
            // The second egg waits while the first is on the crack spot.
            WaffleScene.Drag(step.egg2, WaffleScene.At(0, -1));
            Host.Run(0.5f);
            step.CrackEgg1();
            Host.Run(3f);
            Assert.True(step.egg1 == null);
            WaffleScene.Drag(step.egg2, WaffleScene.At(0, -1));
            Host.Run(0.5f);
            step.CrackEgg2();
            Host.Run(3f);
            Assert.True(WaffleScene.Ticked("eggsx2"));
            Assert.False(WaffleScene.Ticked("sugar10g"));
            Now(1);

            WaffleScene.Drag(step.spoon, WaffleScene.At(0, -1));
            Host.Run(4.5f);
            Assert.True(WaffleScene.Ticked("sugar10g"));
            Now(2);
            Assert.Equal(0, nexts());
            string egg = "galvivex/2Waffle_Pops/2-6/bowl_egg.png";
            Assert.Equal(new[] { egg, egg, "galvivex/2Waffle_Pops/2-6/bowl_sugar.png" }, next.m_foodTextureArr);
            Assert.Equal(new[] { new Vector2(0, -0.1f), new Vector2(-0.2f, -0.1f), new Vector2(0, -0.1f) }, next.m_foodTexturePos);
        }

        [Fact]
        public void Step2PoursFlourInTheSieveAndTwoShakesFillTheBowlForStep3()
        {
            WaffleScene.Module();
            Step2 step = WaffleScene.Step<Step2>(2);
            GameObject s = S[2];
            step.spoon = WaffleScene.Tool("Spoon", s, 4, 2, typeof(PourTool));
            step.flour = WaffleScene.Spr("Flour", s, 4, -2);
            step.sieve = WaffleScene.Spr("Sieve", s, 0, 1, 2, typeof(PourLogic), typeof(Container), typeof(FlourFall));
            step.bowl = WaffleScene.Spr("Bowl", s, 0, -2, 2, typeof(Container));
            Container next = WaffleScene.Obj("Bowl", S[3], typeof(Container)).GetComponent<Container>();
            Func<int> nexts = WaffleScene.Count(GameUIManager.EVENT_SHOW_NEXT_BTN);
            WaffleScene.Begin(2);

            // The sieve shakes only once the flour is in it.
            step.OnShakeSieve();
            WaffleScene.Drag(step.spoon, WaffleScene.At(0, 1));
            Host.Run(4.5f);
            Assert.True(step.flour == null);
            step.OnShakeSieve();
            step.OnShakeSieve();
            Host.Run(4f);
            Assert.Equal(0, nexts());
            step.OnShakeSieve();
            Host.Run(4.5f);
            Assert.True(step.sieve == null);
            Assert.True(WaffleScene.Ticked("flour300g"));
            Assert.Equal(1, nexts());

            WaffleScene.Next();
            Now(3);
            Assert.Same(step.bowl.GetComponent<Container>().m_foodTextureArr, next.m_foodTextureArr);
            Assert.Equal(new[] { "galvivex/2Waffle_Pops/2-6/bowl_flour.png", "galvivex/2Waffle_Pops/2-6/bowl_flour.png" }, next.m_foodTextureArr);
            Assert.Equal(new[] { new Vector2(0, -0.4f), new Vector2(0, -0.4f) }, next.m_foodTexturePos);
        }

        static CanvasScaler Canvas(GameObject parent)
        {
            GameObject go = WaffleScene.Obj("Canvas", parent, typeof(RectTransform), typeof(CanvasScaler));
            go.transform.localScale = Vector3.one * 0.01f;
            go.GetComponent<RectTransform>().sizeDelta = new Vector2(800, 600);
            return go.GetComponent<CanvasScaler>();
        }

        [Fact]
        public void Step3PoursSaltAndWaterAndCracksTheButterFourTimes()
        {
            WaffleScene.Module();
            Step3 step = WaffleScene.Step<Step3>(3);
            GameObject s = S[3];
            step.referenceCanvas = Canvas(s);
            step.bowl = WaffleScene.Spr("Bowl", s, 0, -1, 2, typeof(PourLogic), typeof(Container));
            step.salt = WaffleScene.Tool("Salt", s, -4, 2, typeof(PourTool));
            WaffleScene.Obj("shadow", step.salt, typeof(SpriteRenderer));
            step.kettle = WaffleScene.Tool("Kettle", s, 4, 2, typeof(PourTool));
            step.butter = WaffleScene.Tool("Butter", s, -4, -2);
            step.plate = WaffleScene.Spr("Plate", s, 4, -2);
            Func<int> nexts = WaffleScene.Count(GameUIManager.EVENT_SHOW_NEXT_BTN);
            WaffleScene.Begin(3);

            WaffleScene.Drag(step.salt, WaffleScene.At(0, -1));
            WaffleScene.Drag(step.kettle, WaffleScene.At(0, -1));
            WaffleScene.Drag(step.butter, WaffleScene.At(0, -1));
            Host.Run(0.6f);
            for (int i = 0; i < 4; i++)
            {
                step.CrackButter();
                step.CrackButter();
                Host.Run(1.1f);
            }
            Host.Run(3f);
            Assert.True(step.butter == null);
            Assert.Equal(new[] { true, true, true }, new[] { "salt10g", "water300ml", "butter40g" }.Select(WaffleScene.Ticked));
            Assert.Equal(1, nexts());
            WaffleScene.Next();
            Now(4);
        }

        // The whisk counts only while it keeps moving over the bowl; the mixer counts while it stays.
        [Theory]
        [InlineData("NormalBlender", 8f, false)]
        [InlineData("ElecBlender", 12f, true)]
        public void Step4MixesTheBatterWithTheChosenToolForItsTime(string tool, float seconds, bool stillCounts)
        {
            WaffleScene.Module();
            Step4 step = WaffleScene.Step<Step4>(4);
            GameObject s = S[4];
            step.bowl = WaffleScene.Spr("Bowl", s, 0, 0, 3, typeof(PourLogic), typeof(Container));
            step.normalBlender = WaffleScene.Tool("NormalBlender", s, -4, 2, typeof(MixLogic));
            step.elecBlender = WaffleScene.Tool("ElecBlender", s, 4, 2, typeof(MixLogic));
            WaffleScene.Obj("CreamBit", step.normalBlender, typeof(Particle2DSystem));
            WaffleScene.Obj("CreamBit", step.elecBlender, typeof(Particle2DSystem));
            WaffleScene.Obj("mixer", step.elecBlender, typeof(SpriteRenderer), typeof(DynamicAsset), typeof(AnimationHelp));
            step.m_normalshadow = WaffleScene.Obj("shadow1", s, typeof(SpriteRenderer));
            step.m_elecshadow = WaffleScene.Obj("shadow2", s, typeof(SpriteRenderer));
            step.progressSlider = WaffleScene.Obj("Slider", s, typeof(Slider));
            Array.ForEach(new[] { "Star1", "Star2", "Star3" }, n => WaffleScene.Obj(n, step.progressSlider));
            Slider slider = step.progressSlider.GetComponent<Slider>();
            Func<int> nexts = WaffleScene.Count(GameUIManager.EVENT_SHOW_NEXT_BTN);
            WaffleScene.Begin(4);
            GameObject used = tool == "NormalBlender" ? step.normalBlender : step.elecBlender;
            GameObject other = tool == "NormalBlender" ? step.elecBlender : step.normalBlender;

            Host.MouseMove(Host.ScreenPoint(used.transform.position));
            Host.MouseDown();
            Host.Frame();
            int frame = 0;
            Action stir = () => { Host.MouseMove(Host.ScreenPoint(WaffleScene.At(frame++ % 2 * 0.6f, 0))); Host.Frame(); };
            for (int i = 0; i < 60 * seconds / 2; i++)
            {
                stir();
            }
            Assert.InRange(slider.value, 0.45f, 0.5f);
            Assert.True(other == null);
            Host.Run(1f);
            Assert.Equal(stillCounts, slider.value > 0.55f);
            while (nexts() == 0 && frame < 60 * seconds * 2)
            {
                stir();
            }
            // Done at the set time of counting, then the tool slides out for 0.8 s.
            float left = frame / 60f + (stillCounts ? 1 : 0) - seconds - 0.8f;
            Assert.InRange(left, 0f, 0.1f);
            Assert.True(used == null);
            WaffleScene.Next();
            Now(5);
        }

        [Fact]
        public void Step5PickedMouldIsHandedToStep6()
        {
            WaffleScene.Module();
            Step5 step = WaffleScene.Step<Step5>(5);
            step.makerScroll = WaffleScene.Tray("MakerScroll", S[5], 0, "maker", "1", "2", "3", "4");
            Step6 step6 = WaffleScene.Step<Step6>(6);
            Func<int> nexts = WaffleScene.Count(GameUIManager.EVENT_SHOW_NEXT_BTN);
            WaffleScene.Begin(5);

            WaffleScene.Tap(WaffleScene.At(-1, 0));
            WaffleScene.Tap(WaffleScene.At(3, 0));
            Transform content = step.makerScroll.transform.Find("ViewPoint/Content");
            Assert.Equal(new[] { false, false, false, true }, content.Cast<Transform>().Select(t => t.Find("right").gameObject.activeSelf));
            Assert.Equal(1, nexts());
            WaffleScene.Next();
            Now(6);
            Assert.Equal(4, step6.SelectMakerNum);
        }

        // Step6's maker with its "oil" layer, the two butters and the plate.
        static Step6 Grease()
        {
            Step6 step = WaffleScene.Step<Step6>(6);
            GameObject s = S[6];
            step.referenceCanvas = Canvas(s);
            step.maker = WaffleScene.Spr("Maker", s, 0, 0, 3, typeof(PourLogic));
            WaffleScene.Obj("oil", step.maker, typeof(SpriteRenderer), typeof(DynamicAsset)).SetActive(false);
            step.solidButter = WaffleScene.Tool("SolidButter", s, -4, 2, typeof(AnimationHelp));
            step.liquidButter = WaffleScene.Tool("LiquidButter", s, 4, 2, typeof(PourTool));
            WaffleScene.Obj("shadow", step.liquidButter, typeof(SpriteRenderer));
            WaffleScene.Obj("spray", step.liquidButter).SetActive(false);
            step.plate = WaffleScene.Spr("Plate", s, -4, -2);
            step.SelectMakerNum = 3;
            return step;
        }

        [Theory]
        [InlineData("SolidButter", 3f)]
        [InlineData("LiquidButter", 4f)]
        public void Step6GreasesTheMakerWithEitherButterAndHandsTheMouldOn(string tool, float seconds)
        {
            WaffleScene.Module();
            Step6 step = Grease();
            Step7 step7 = WaffleScene.Step<Step7>(7);
            Func<int> nexts = WaffleScene.Count(GameUIManager.EVENT_SHOW_NEXT_BTN);
            WaffleScene.Begin(6);
            GameObject used = tool == "SolidButter" ? step.solidButter : step.liquidButter;

            WaffleScene.Drag(used, WaffleScene.At(0, 0));
            Host.Run(seconds - 0.2f);
            Assert.Equal(0, nexts());
            Host.Run(0.3f);
            Assert.Equal(1, nexts());
            Assert.NotNull(step.maker.GetComponentInChildren<Particle2DSystem>());
            Assert.Equal(tool == "LiquidButter", step.maker.transform.Find("oil").gameObject.activeSelf);
            Assert.True(tool == "SolidButter" ? step.liquidButter == null : step.solidButter.transform.position.x > 5);
            WaffleScene.Next();
            Now(7);
            Assert.Equal(3, step7.SelectMakerNum);
        }

        [Fact]
        public void Step7SpoonsTheBatterTwiceAndHandsTheMouldOn()
        {
            WaffleScene.Module();
            Step7 step = WaffleScene.Step<Step7>(7);
            GameObject s = S[7];
            step.maker = WaffleScene.Spr("Maker", s, 0, 0, 3, typeof(PourLogic));
            WaffleScene.Obj("oil", step.maker, typeof(SpriteRenderer), typeof(DynamicAsset));
            step.spoon = WaffleScene.Tool("Spoon", s, 4, 2, typeof(PourTool));
            WaffleScene.Obj("batter", step.spoon, typeof(SpriteRenderer));
            step.bowl = WaffleScene.Spr("Bowl", s, 4, -2);
            step.mixture1 = WaffleScene.Obj("mixture1", s, typeof(SpriteRenderer));
            step.mixture2 = WaffleScene.Obj("mixture2", s, typeof(SpriteRenderer));
            step.mixture1.SetActive(false);
            step.mixture2.SetActive(false);
            GameObject[] pos = Enumerable.Range(1, 4).Select(i => WaffleScene.Obj("pos" + i, s)).ToArray();
            pos[1].transform.position = WaffleScene.At(-0.5f, 0);
            pos[3].transform.position = WaffleScene.At(0.5f, 0);
            step.pos1 = pos[0];
            step.pos2 = pos[1];
            step.pos3 = pos[2];
            step.pos4 = pos[3];
            step.SelectMakerNum = 2;
            Step8 step8 = WaffleScene.Step<Step8>(8);
            Func<int> nexts = WaffleScene.Count(GameUIManager.EVENT_SHOW_NEXT_BTN);
            WaffleScene.Begin(7);

            WaffleScene.Drag(step.spoon, WaffleScene.At(0, 0));
            Host.Run(5f);
            Assert.Equal(WaffleScene.At(4, 2), step.spoon.transform.position);
            Assert.True(step.mixture1.activeSelf);
            Assert.False(step.mixture2.activeSelf);
            WaffleScene.Drag(step.spoon, WaffleScene.At(0, 0));
            Host.Run(5.5f);
            Assert.True(nexts() > 0);
            Assert.Equal(pos[3].transform.position, step.mixture2.transform.position);
            Assert.True(step.spoon.transform.position.x > 9);
            WaffleScene.Next();
            Now(8);
            Assert.Equal(2, step8.SelectMakerNum);
        }

        [Fact]
        public void Step8ClosesBakesTenSecondsWhileSwitchedOnAndOpens()
        {
            WaffleScene.Module();
            Step8 step = WaffleScene.Step<Step8>(8);
            GameObject s = S[8];
            foreach (string n in new[] { "maker", "makerbefore", "makefinish", "waffle", "cover", "switchOn", "switchOff", "indicatelight", "finishlight" })
            {
                typeof(Step8).GetField(n).SetValue(step, WaffleScene.Spr(n, s, 0, 0));
            }
            WaffleScene.Obj("oil", step.makerbefore, typeof(SpriteRenderer), typeof(DynamicAsset));
            WaffleScene.Obj("edge", step.waffle, typeof(SpriteRenderer), typeof(DynamicAsset));
            step.waffle.SetActive(false);
            step.progressSlider = WaffleScene.Obj("Slider", s, typeof(Slider));
            Array.ForEach(new[] { "Star1", "Star2", "Right" }, n => WaffleScene.Obj(n, step.progressSlider));
            step.SelectMakerNum = 1;
            Step9 step9 = WaffleScene.Step<Step9>(9);
            Func<int> nexts = WaffleScene.Count(GameUIManager.EVENT_SHOW_NEXT_BTN);
            WaffleScene.Begin(8);

            step.Cover();
            Host.Run(0.2f);
            Assert.True(step.cover.activeSelf);
            Assert.False(step.makerbefore.activeSelf);
            step.TurnOn();
            Host.Run(6f);
            step.TurnOff();
            Host.Run(5f);
            Assert.InRange(step.progressSlider.GetComponent<Slider>().value, 0.59f, 0.61f);
            Assert.True(step.switchOff.activeSelf);
            step.TurnOn();
            Host.Run(4.1f);
            Assert.True(step.finishlight.activeSelf);
            Assert.False(step.waffle.activeSelf);
            Host.Run(1f);
            Assert.True(step.waffle.activeSelf);
            Assert.False(step.cover.activeSelf);
            Assert.Equal(1, nexts());
            WaffleScene.Next();
            Now(9);
            Assert.Equal(1, step9.SelectMakerNum);
        }

        static GameObject Slider(GameObject parent, params string[] marks)
        {
            GameObject go = WaffleScene.Obj("Slider", parent, typeof(Slider));
            Array.ForEach(marks, n => WaffleScene.Obj(n, go));
            return go;
        }

        // A paintable sprite: painter and checker over its square.
        static GameObject Paint(string name, GameObject parent, float x, float y, float size)
        {
            GameObject go = WaffleScene.Spr(name, parent, x, y, size, typeof(CutLogic), typeof(RenderTexturePainter), typeof(PaintCompleteChecker));
            go.GetComponent<RenderTexturePainter>().canvasSize = Vector2.one * size;
            return go;
        }

        // Mould 4 shrinks the hint to 0.35 and skips the line cutting.
        [Theory]
        [InlineData(1, 1f, 10)]
        [InlineData(4, 0.35f, 11)]
        public void Step9TrimsTheEdgeWithTheCutterAndGoesOnByMould(int mould, float k, int nextStep)
        {
            WaffleScene.Module();
            Step9 step = WaffleScene.Step<Step9>(9);
            GameObject s = S[9];
            step.cutter = WaffleScene.Tool("Cutter", s, -4, 2, typeof(CutLogic), typeof(AnimationHelp));
            step.waffle = WaffleScene.Spr("Waffle", s, 0, 0);
            step.edge = WaffleScene.Spr("Edge", s, 0, 0);
            step.hint1 = Paint("hint1", s, 0, 0, 2);
            step.progressSlider = Slider(s, "Star1", "Star2", "Star3");
            step.SelectMakerNum = mould;
            Step10 step10 = WaffleScene.Step<Step10>(10);
            Step11 step11 = WaffleScene.Step<Step11>(11);
            Func<int> nexts = WaffleScene.Count(GameUIManager.EVENT_SHOW_NEXT_BTN);
            WaffleScene.Begin(9);

            WaffleScene.Drag(step.cutter, WaffleScene.Line(WaffleScene.At(-k, -k / 2), WaffleScene.At(k, -k / 2), 20));
            Assert.InRange(step.hint1.GetComponent<PaintCompleteChecker>().Progress, 0.4f, 0.6f);
            Assert.Equal(0, nexts());
            WaffleScene.Drag(step.cutter, WaffleScene.Line(WaffleScene.At(-k, k / 2), WaffleScene.At(k, k / 2), 20));
            Assert.Equal(1, nexts());
            Assert.False(step.hint1.activeSelf);
            Host.Run(1f);
            Assert.True(step.cutter.transform.position.x > 5);
            WaffleScene.Next();
            Now(nextStep);
            Assert.Equal(new[] { mould, mould }, new[] { step10.SelectMakerNum, step11.SelectMakerNum });
        }

        [Fact]
        public void Step10CutsAlongEachLineAndEveryPieceMovesOff()
        {
            WaffleScene.Module();
            Step10 step = WaffleScene.Step<Step10>(10);
            GameObject s = S[10];
            step.cutter = WaffleScene.Tool("Cutter", s, -4, 3, typeof(CutLogic));
            step.scroll = WaffleScene.Obj("Scroll", s, typeof(SpriteRenderer), typeof(AnimationHelp));
            step.hint2 = WaffleScene.Obj("hint2", s);
            step.waffle2 = WaffleScene.Obj("waffle2", s);
            step.waffle2.SetActive(false);
            Vector3[] at = { WaffleScene.At(-1.5f, 1), WaffleScene.At(1.5f, 1), WaffleScene.At(1.5f, -1), WaffleScene.At(-1.5f, -1) };
            for (int i = 0; i < 4; i++)
            {
                Paint("line" + (i + 1), step.hint2, at[i].x, at[i].y, 1);
                WaffleScene.Obj("piece" + (i + 1), step.waffle2);
                WaffleScene.Obj("pos" + (i + 1), step.waffle2).transform.position = at[i] * 3;
            }
            step.SelectMakerNum = 2;
            Func<int> nexts = WaffleScene.Count(GameUIManager.EVENT_SHOW_NEXT_BTN);
            WaffleScene.Begin(10);
            Assert.True(step.waffle2.activeSelf);

            Func<int, Vector3[]> cut = i => WaffleScene.Line(at[i] - WaffleScene.At(0.5f, 0), at[i] + WaffleScene.At(0.5f, 0), 10);
            WaffleScene.Drag(step.cutter, cut(0).Concat(cut(2)).ToArray());
            Assert.False(step.hint2.transform.Find("line1").gameObject.activeSelf);
            Assert.Equal(Vector3.zero, step.waffle2.transform.Find("piece1").position);
            WaffleScene.Drag(step.cutter, cut(1).Concat(cut(3)).ToArray());
            Host.Run(1f);
            Assert.Equal(at.Select(p => p * 3), Enumerable.Range(1, 4).Select(i => step.waffle2.transform.Find("piece" + i).position));
            Assert.Equal(1, nexts());
            WaffleScene.Next();
            Now(11);
        }

        [Fact]
        public void Step11PicksAStickAndPutsItInTheWaffle()
        {
            WaffleScene.Module();
            Step11 step = WaffleScene.Step<Step11>(11);
            GameObject s = S[11];
            step.waffle1 = WaffleScene.Spr("waffle1", s, 0, 1, 2, typeof(PutLogic));
            WaffleScene.Obj("pos", step.waffle1).transform.position = WaffleScene.At(0, 0.5f);
            step.waffle1.SetActive(false);
            step.stick = WaffleScene.Tool("Stick", s, 4, 1);
            step.stick.transform.Find("trigger").localPosition = WaffleScene.At(0, 0.4f);
            step.stickScroll = WaffleScene.Tray("StickScroll", s, -3, "item", "1", "2");
            step.SelectMakerNum = 1;
            Step13 step13 = WaffleScene.Step<Step13>(13);
            Func<int> nexts = WaffleScene.Count(GameUIManager.EVENT_SHOW_NEXT_BTN);
            WaffleScene.Begin(11);
            Assert.True(step.waffle1.activeSelf);

            WaffleScene.Tap(WaffleScene.At(-1, -3));
            Host.Run(2.1f);
            Assert.Equal(WaffleScene.At(4, 1), step.stick.transform.position);
            WaffleScene.Drag(step.stick, WaffleScene.At(0, 0.6f));
            Host.Run(2.1f);
            Assert.Equal(1, nexts());
            Assert.Equal(WaffleScene.At(0, 0.1f), step.stick.transform.position);
            Assert.False(step.stickScroll.activeSelf);
            WaffleScene.Next();
            Now(12);
            Assert.Equal(new[] { 1, 2 }, new[] { step13.SelectMakerNum, step13.stickType });
        }
    }
}
