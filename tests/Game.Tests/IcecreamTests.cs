/*
 * Tests walk the ice-cream scene through each step, from the controller's entry to loading the
 * choose scene. IcecreamScene.Build sets up the scene through SceneKit. Tool, Bar and Tray, with
 * the private Hidden, At and Reference, build the objects that a step's public fields must point
 * to. Each test calls Build, takes one step, fills its fields, and only then calls Go. It then
 * feeds drags, taps, clicks or pointer moves, and uses Host.Run to let timed animations finish
 * before the next input or assertion. Results are checked through positions, texture urls, ticked
 * menu rows and which buttons are shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Module3_IcecreamScene;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.IcecreamScene;
using static Game.Tests.SceneKit;

namespace Game.Tests
{
    // The ice-cream scene as the host builds it: game UI, menu, screen lock, the controller and its
    // twelve steps (Step0 a bare StepBase). A test wires one step's objects and goes to that step.
    static class IcecreamScene
    {
        public static void Build()
        {
            // The SceneKit prefix is needed: inside this class the name Build finds this
            // parameterless method first, so the four-argument overload brought in by using static
            // would not be reached.
            SceneKit.Build(typeof(IcecreamController), typeof(Step1), 11, "Btn_Eat");
        }

        // A draggable pourer, hidden until it slides in, with its pour point "trigger" and its load "sugar".
        public static GameObject Tool(string name, Transform parent, float x, float y)
        {
            // MySpriteDrag lets the tests drag the tool with Drag; PourTool sits on the same
            // object as the pour behaviour.
            GameObject go = Sprite(name, parent, x, y, 1, typeof(MySpriteDrag), typeof(PourTool));
            Obj("trigger", go.transform);
            Sprite("sugar", go.transform, x, y);
            // The tool is deactivated after its children are added, so a test that never lets the
            // step show it cannot drag it. Step1's test expects the spoon back at its built
            // position (-5, 2) after the jar opens.
            go.SetActive(false);
            return go;
        }

        /// <summary>
        /// A progress slider with three star children, built hidden. The Step3 and Step6 tests
        /// expect the step to show it while progress runs and hide it again when the work is done.
        /// </summary>
        public static GameObject Bar(Transform parent)
        {
            GameObject go = Obj("Progress", parent, typeof(Slider));
            foreach (string star in new[] { "Star1", "Star2", "Star3" })
            {
                Obj(star, go.transform);
            }
            go.SetActive(false);
            return go;
        }

        // A tray name/ViewPoint/Content/<i> of sprites named in parts; the first is tapped, "right" is the tick.
        public static GameObject Tray(string name, Transform parent, int count, params string[] parts)
        {
            GameObject go = Obj(name, parent, typeof(RectTransform));
            ScrollRectExtends scroll = go.AddComponent<ScrollRectExtends>();
            // Builds ViewPoint under the tray and Content under ViewPoint in one expression, then
            // makes Content the scroll content. Items can then be found at
            // name/ViewPoint/Content/<i>.
            scroll.content = Obj("Content", Obj("ViewPoint", go.transform, typeof(RectTransform)).transform, typeof(RectTransform)).GetComponent<RectTransform>();
            for (int i = 0; i < count; i++)
            {
                Transform t = Obj(i.ToString(), scroll.content).transform;
                // Items are spaced 1.5 apart from x = -3 on the line y = -3.5: item 0 at -3, item
                // 1 at -1.5, item 2 at 0.
                t.position = new Vector3(1.5f * i - 3, -3.5f, 0);
                // The tick is added first and starts hidden; the Step7 and Step9 tests expect
                // selecting an item to show it and a reset to hide it again.
                Sprite("right", t, t.position.x, t.position.y).SetActive(false);
                // Only the first named part gets SpriteTouch, so it is the one the tests Tap, such
                // as "cup" in Step7 or "item" in Step9.
                Sprite(parts[0], t, t.position.x, t.position.y, 1, typeof(SpriteTouch));
                // The remaining parts are plain layers at the same spot, such as the spoon, paster
                // and top of a cup in Step7.
                foreach (string part in parts.Skip(1))
                {
                    Sprite(part, t, t.position.x, t.position.y);
                }
            }
            return go;
        }
    }

    public class IcecreamTests : EngineTest
    {
        /// <summary>
        /// Returns the object it deactivates, so a built sprite can be hidden inline inside a field
        /// assignment.
        /// </summary>
        static GameObject Hidden(GameObject go)
        {
            go.SetActive(false);
            return go;
        }

        /// <summary>
        /// A bare marker at a world position, used as a target the step moves sprites to, such as
        /// pos1 to pos4.
        /// </summary>
        static GameObject At(string name, Transform parent, float x, float y)
        {
            GameObject go = Obj(name, parent);
            go.transform.position = new Vector3(x, y, 0);
            return go;
        }

        static CanvasScaler Reference(Transform parent)
        {
            return Obj("Reference", parent, typeof(RectTransform), typeof(CanvasScaler)).GetComponent<CanvasScaler>();
        }

        [Fact]
        public void ControllerEntersWithStep0AloneTheNineRowMenuAndItsButtonsAndUnlocksLiftTheScreenLock()
        {
            // Cleared before Build so the later assertion proves that entering the scene turns it
            // back on.
            GameData.instance.isShowAd = false;
            Build();
            // m_moduleId is a private instance field, so it is read by reflection rather than
            // through a member.
            Assert.Equal("food1.0_core_peanutbuttercupicecream", typeof(ModuleManager).GetField("m_moduleId", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ModuleManager.Instance));
            Assert.True(GameData.instance.isShowAd);
            // The controller holds twelve step children and only the first may be active: Range(0,
            // 12).Select(i => i == 0) gives true followed by eleven false, compared in child
            // order.
            Assert.Equal(Enumerable.Range(0, 12).Select(i => i == 0), Ctrl.transform.Cast<Transform>().Select(t => t.gameObject.activeSelf));
            string[] rows = { "peanutbutter30g", "icingsugar20g", "milk100ml", "heavycream100ml", "peanutbuttercupx3", "syrup10g", "candies50g", "fruits50g", "sprincles20g" };
            // Only active rows are compared, in hierarchy order, so the menu must show exactly
            // these nine rows in this order.
            Assert.Equal(rows, Menu.ingredientsGroup.transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name));
            Assert.False(Menu.gameObject.activeSelf);
            Assert.True(Shown("Btn_Home") && Shown("Btn_Menu") && Shown("Btn_Shop"));
            Click("Btn_Menu");
            Assert.True(Menu.gameObject.activeSelf);
            Image screenLock = GameObject.Find("/Canvas/ScreenLock").GetComponent<Image>();
            foreach (string evt in new[] { AppEvent.event_unlock_food, AppEvent.event_unlock_all, "event_unlock_friedegg" })
            {
                // The lock is switched back on before each event, so each of the three events is
                // shown to clear it on its own.
                screenLock.enabled = true;
                Messenger.DispatchEvent(evt, 1);
                Assert.False(screenLock.enabled);
            }
        }

        [Fact]
        public void Step1OpensTheJarSpoonsPeanutButterTwiceAndPoursTheIcingSugarThenEnds()
        {
            Build();
            // Fields are all assigned before Go, because the step uses them once it is entered.
            Step1 s = Step<Step1>();
            Transform t = s.transform;
            s.bowl = Sprite("Bowl", t, 0, 0, 2, typeof(PourLogic), typeof(Container));
            s.bottle = Sprite("Bottle", t, -5, -3);
            // The lid is a child of the bottle, so it moves with the bottle.
            s.cover = Sprite("Lid", s.bottle.transform, -5, -2);
            s.spoon = Tool("Spoon", t, -5, 2);
            s.sugar = Tool("IcingSugar", t, 5, -2);
            s.mixture1 = Hidden(Sprite("Mixture1", t));
            s.mixture2 = Hidden(Sprite("Mixture2", t));
            s.pos1 = At("Pos1", t, 0, 2);
            s.pos2 = At("Pos2", t, 0, 0);
            s.pos3 = At("Pos3", t, 0.5f, 2);
            s.pos4 = At("Pos4", t, 0.5f, 0);
            Go(s);
            // Opening the jar is called directly; after three seconds the spoon is expected at the
            // place Tool built it.
            s.OnBottleClick();
            Host.Run(3f);
            Assert.Equal(new Vector3(-5, 2, 0), s.spoon.transform.position);
            // Two scoops of five seconds each. After the second, the second mixture layer must sit
            // at pos4 and the peanut butter row is ticked, but Next stays hidden until the sugar
            // is in.
            for (int scoop = 0; scoop < 2; scoop++)
            {
                Drag(s.spoon, s.bowl);
                Host.Run(5f);
            }
            Assert.Equal(s.pos4.transform.position, s.mixture2.transform.position);
            Assert.True(Ticked("peanutbutter30g"));
            Assert.False(Shown("Btn_Next"));
            Drag(s.sugar, s.bowl);
            Host.Run(5f);
            // The sugar pour is expected to put its texture on the bowl's child food0.
            Assert.Equal("galvivex/3Peanutbuttercup_icecream_cut/1/bowl_sugar.png", Url(s.bowl.transform.Find("food0").gameObject));
            Assert.True(Ticked("icingsugar20g") && Shown("Btn_Next"));
            Click("Btn_Next");
            // Next must both show Step2 and hide Step1.
            Assert.True(Step<Step2>().gameObject.activeSelf && !s.gameObject.activeSelf);
        }

        [Fact]
        public void Step2PoursMilkAndCreamAndHandsTheBowlToStep3()
        {
            Build();
            Step2 s = Step<Step2>();
            Transform t = s.transform;
            s.referenceCanvas = Reference(t);
            s.bowl = Sprite("Bowl", t, 0, 0, 2, typeof(PourLogic), typeof(Container));
            s.milk = Tool("Milk", t, -5, -2);
            s.cream = Tool("Cream", t, 5, -2);
            s.peanut1 = Sprite("Peanut1", t);
            s.peanut2 = Sprite("Peanut2", t);
            // Step3's bowl is created before Go so Step2 can hand its pour state to it. The
            // assertions below expect two copies of the milk texture and two positions there.
            Container next = Obj("Bowl", Step<Step3>().transform, typeof(Container)).GetComponent<Container>();
            Go(s);
            // The first drag waits 0.9 s of run time after Go, as several steps below also do.
            Host.Run(0.9f);
            Drag(s.milk, s.bowl);
            Host.Run(5f);
            // Milk alone ticks its row but does not show Next; the cream is needed too.
            Assert.True(Ticked("milk100ml") && !Shown("Btn_Next"));
            Drag(s.cream, s.bowl);
            Host.Run(5f);
            Assert.True(Ticked("heavycream100ml") && Shown("Btn_Next"));
            Assert.Equal(Enumerable.Repeat("galvivex/3Peanutbuttercup_icecream_cut/2/bowl_milk.png", 2), next.m_foodTextureArr);
            Assert.Equal(2, next.m_foodTexturePos.Count);
            Click("Btn_Next");
            Assert.True(Step<Step3>().gameObject.activeSelf);
        }

        // The hand blender counts only while it keeps moving (8 s); the electric one while it is held in the bowl (16 s).
        [Theory]
        [InlineData("NormalBlender", 8f)]
        [InlineData("ElecBlender", 16f)]
        public void Step3BlendsWithTheHandBlenderKeptMovingOrTheElectricOne(string name, float seconds)
        {
            Build();
            Step3 s = Step<Step3>();
            Transform t = s.transform;
            s.bowl = Sprite("Bowl", t, 0, 1, 3, typeof(PourLogic), typeof(Container));
            GameObject[] tools = new GameObject[2];
            for (int i = 0; i < 2; i++)
            {
                // With i = 0 and 1, 10 * i - 5 puts the hand blender at x = -5 and the electric
                // one at x = 5.
                tools[i] = Tool(i == 0 ? "NormalBlender" : "ElecBlender", t, 10 * i - 5, -2);
                tools[i].AddComponent<MixLogic>();
                Obj("CreamBit", tools[i].transform, typeof(Particle2DSystem));
            }
            // Only the electric blender gets the animated mixer child.
            Sprite("mixer", tools[1].transform, 5, -2, 0, typeof(AnimationHelp));
            s.normalBlender = tools[0];
            s.elecBlender = tools[1];
            s.m_normalshadow = Hidden(Sprite("NormalShadow", t, -5, -3));
            s.m_elecshadow = Hidden(Sprite("ElecShadow", t, 5, -3));
            s.progressSlider = Bar(t);
            Slider bar = s.progressSlider.GetComponent<Slider>();
            GameObject tool = name == "NormalBlender" ? tools[0] : tools[1];
            Go(s);
            Host.Run(0.9f);
            // The press lands on the chosen tool. One frame passes before the pointer moves to the
            // bowl, and the tool is then held still for one second.
            Host.MouseMove(Host.ScreenPoint(tool.transform.position));
            Host.MouseDown();
            Host.Frame();
            Host.MouseMove(Host.ScreenPoint(s.bowl.transform.position));
            Host.Run(1f);
            // After a second held still in the bowl only the electric blender has moved the bar;
            // the hand blender shows no progress until it moves.
            Assert.Equal(name == "ElecBlender", bar.value > 0);
            // Taking one blender is expected to destroy the other, which Unity's overloaded ==
            // then reports as null.
            Assert.True(tools[0] == tool ? tools[1] == null : tools[0] == null);
            // Runs at most (seconds + 1) * 60 frames, 540 for the hand blender or 1020 for the
            // electric one. The pointer swings between x = 0.6 and -0.6 around the bowl so the
            // hand blender never stops. The loop leaves early once the bar hides.
            for (int i = 0; i < (seconds + 1) * 60 && bar.gameObject.activeSelf; i++)
            {
                Host.MouseMove(Host.ScreenPoint(new Vector3(i % 2 == 0 ? 0.6f : -0.6f, 1, 0)));
                Host.Frame();
            }
            Host.MouseUp();
            // Next is not shown at release; it appears only after one more second, when both tools
            // are gone.
            Assert.False(Shown("Btn_Next"));
            Host.Run(1f);
            Assert.True(tools[0] == null && tools[1] == null && Shown("Btn_Next"));
            // The finished mix is expected as the bowl's last child.
            Assert.Equal("galvivex/3Peanutbuttercup_icecream_cut/3/mix5.png", Url(s.bowl.transform.GetChild(s.bowl.transform.childCount - 1).gameObject));
            Click("Btn_Next");
            Assert.True(Step<Step4>().gameObject.activeSelf);
        }

        [Fact]
        public void Step4PutsTubeToolAndCoverOnTheFreezerInOrderAndAWrongPartBouncesBack()
        {
            Build();
            Step4 s = Step<Step4>();
            Transform t = s.transform;
            s.freezer = Sprite("Freezer", t, 0, 1, 3, typeof(PutLogic));
            s.tubehint = Sprite("TubeHint", t, 0, 1);
            Sprite("tubefronthint", s.tubehint.transform, 0, 1);
            s.toolhint = Hidden(Sprite("ToolHint", t, 0, 1.5f));
            s.coverhint = Sprite("CoverHint", t, 0, 2);
            Sprite("coverfronthint", s.coverhint.transform, 0, 2);
            // The cover hint is hidden only after its front child is added, so the child is built
            // under an active parent.
            Hidden(s.coverhint);
            // Parts are laid out at x = 3i - 7.5, giving -7.5, -4.5, -1.5, 1.5, 4.5 and 7.5 on y =
            // -3.5.
            GameObject[] parts = new[] { "component1", "tube", "component2", "tool", "component3", "cover" }
                .Select((n, i) => Sprite(n, t, 3 * i - 7.5f, -3.5f, 1, typeof(MySpriteDrag))).ToArray();
            Sprite("tubefront", parts[1].transform);
            Sprite("coverfront", parts[5].transform);
            s.component1 = parts[0];
            s.tube = parts[1];
            s.component2 = parts[2];
            s.tool = parts[3];
            s.component3 = parts[4];
            s.cover = parts[5];
            Go(s);
            // component1 never fits and the tool is out of turn before the tube, so both must be
            // back at their start positions within 0.5 s.
            foreach (GameObject early in new[] { s.component1, s.tool })
            {
                Vector3 home = early.transform.position;
                Drag(early, s.freezer);
                Host.Run(0.5f);
                Assert.Equal(home, early.transform.position);
            }
            // The accepted order is tube, tool, cover, with 2.1 s for each to settle.
            foreach (GameObject part in new[] { s.tube, s.tool, s.cover })
            {
                Drag(part, s.freezer);
                Host.Run(2.1f);
            }
            Assert.Equal(s.tubehint.transform.position, s.tube.transform.position);
            Assert.Equal(s.coverhint.transform.position, s.cover.transform.position);
            Host.Run(0.8f);
            // component3 started at x = 4.5, so 14.5 means the unused part has slid 10 units to
            // the right, checked to three decimals.
            Assert.Equal(14.5f, s.component3.transform.position.x, 3);
            Assert.True(Shown("Btn_Next"));
            Click("Btn_Next");
            Assert.True(Step<Step5>().gameObject.activeSelf);
        }

        [Fact]
        public void Step5PoursTheBowlThenOpensAndEmptiesThreePeanutButterCups()
        {
            Build();
            Step5 s = Step<Step5>();
            Transform t = s.transform;
            s.referenceCanvas = Reference(t);
            // The bowl has a child named trigger, like the tools built by Tool.
            s.bowl = Sprite("Bowl", t, 0, 2, 0, typeof(Container));
            Obj("trigger", s.bowl.transform);
            s.mix = Sprite("Mix", t, 0, -2);
            s.flow = Hidden(Sprite("Flow", t, 0, 0, 0, typeof(AnimationHelp)));
            GameObject[] cups = new GameObject[3];
            for (int i = 0; i < 3; i++)
            {
                cups[i] = Sprite("cup" + (i + 1), t, 3, 0);
                Sprite("front", cups[i].transform, 3, 0, 0, typeof(AnimationHelp));
                Sprite("back", cups[i].transform, 3, 0, 0, typeof(AnimationHelp));
                for (int m = 1; m <= 3; m++)
                {
                    // Each cup holds three hidden mixture layers under its front and back sprites.
                    Hidden(Sprite("mixture" + m, cups[i].transform));
                }
                Hidden(cups[i]);
            }
            s.cup1 = cups[0];
            s.cup2 = cups[1];
            s.cup3 = cups[2];
            Go(s);
            Host.Run(0.9f);
            // After 5.7 s of pouring, the bowl is expected to be destroyed and the first cup
            // shown.
            s.OnBowlClick();
            Host.Run(5.7f);
            Assert.True(s.bowl == null && s.cup1.activeSelf);
            // Tapping a cup before its front is opened leaves the cup with no texture url.
            s.OnCupClick(s.cup1);
            Assert.Null(Url(s.cup1));
            // For each cup: open the front (2.9 s), tap three times at 2.1 s each, then wait 0.9 s
            // for the cup to leave.
            foreach (GameObject cup in cups)
            {
                s.OnFrontClick(cup);
                Host.Run(2.9f);
                for (int tap = 0; tap < 3; tap++)
                {
                    s.OnCupClick(cup);
                    Host.Run(2.1f);
                }
                Host.Run(0.9f);
            }
            Assert.DoesNotContain(cups, c => c.activeSelf);
            // t.Find looks only at the step's direct children, so mixture3 must have been moved
            // out of the cups onto the step, at the mix position.
            Assert.Equal(s.mix.transform.position, t.Find("mixture3").position);
            Assert.True(Ticked("peanutbuttercupx3") && Shown("Btn_Next"));
            Click("Btn_Next");
            Assert.True(Step<Step6>().gameObject.activeSelf);
        }

        [Fact]
        public void Step6FreezesForTenSecondsOfSwitchedOnTime()
        {
            Build();
            Step6 s = Step<Step6>();
            Transform t = s.transform;
            s.progressSlider = Bar(t);
            s.switchOn = Hidden(Obj("On", t));
            s.switchOff = Obj("Off", t);
            s.snow = Obj("Snow", t, typeof(ParticleSystem));
            s.mix = Obj("Mix", t);
            Go(s);
            // The freezer counts only switched-on time toward ten seconds: 6 s now, then 3.9 s
            // later gives 9.9 s, still running; 0.3 s more gives 10.2 s, done.
            s.TurnOn();
            Host.Run(6f);
            s.TurnOff();
            float y = s.mix.transform.localPosition.y;
            // After 6 s on, the mix has risen above 0.08 in local y, and the switch shows off.
            Assert.True(s.switchOff.activeSelf && !s.switchOn.activeSelf && y > 0.08f);
            Host.Run(3f);
            // While switched off, the mix must not move at all over three seconds.
            Assert.Equal(y, s.mix.transform.localPosition.y);
            s.TurnOn();
            Host.Run(3.9f);
            Assert.True(s.progressSlider.activeSelf && s.switchOn.activeSelf);
            Host.Run(0.3f);
            // When time runs out, the bar hides, the switch returns to off and the snow particles
            // stop.
            Assert.True(!s.progressSlider.activeSelf && s.switchOff.activeSelf && s.snow.GetComponent<ParticleSystem>().isStopped);
            Assert.True(Shown("Btn_Next"));
            Click("Btn_Next");
            Assert.True(Step<Step7>().gameObject.activeSelf);
        }

        [Fact]
        public void Step7PicksACupAndStep8GetsItsType()
        {
            Build();
            Step7 s = Step<Step7>();
            s.cupScroll = Tray("CupScroll", s.transform, 3, "cup", "spoon", "paster", "top");
            Go(s);
            Func<int, GameObject> item = i => Find(s.cupScroll, "ViewPoint/Content/" + i);
            // The item index is built into the texture name: item 2's paster uses cup2_paster.
            Assert.Equal("galvivex/3Peanutbuttercup_icecream_cut/8/cup2_paster.png", Url(Find(item(2), "paster")));
            Tap(Find(item(2), "cup"));
            Assert.True(Find(item(2), "right").activeSelf && Shown("Btn_Next"));
            // Picking a second cup moves the tick to it, so only one item is ticked at a time.
            Tap(Find(item(1), "cup"));
            Assert.True(Find(item(1), "right").activeSelf && !Find(item(2), "right").activeSelf);
            Click("Btn_Next");
            // Step8 receives the index of the last tapped cup, 1, not the first.
            Assert.Equal(1, Step<Step8>().CupType);
            Assert.True(Step<Step8>().gameObject.activeSelf);
            Host.Run(1.1f);
            // About a second after the step is left, the tray is expected to be destroyed.
            Assert.True(s.cupScroll == null);
        }

        [Fact]
        public void Step8SpoonsTheIceCreamTwiceIntoTheCupAndStep9GetsTheCup()
        {
            Build();
            Step8 s = Step<Step8>();
            Transform t = s.transform;
            // CupType is set by hand here instead of coming from Step7; the cup front texture is
            // expected to use it (up/2.png).
            s.CupType = 2;
            s.cup = Sprite("Cup", t, 0, 0, 2, typeof(PourLogic));
            Sprite("front", s.cup.transform);
            s.cream = Obj("Cream", s.cup.transform);
            s.spoon = Tool("Spoon", t, 4, 0);
            s.bowl = Sprite("Bowl", t, 6, 0);
            s.mixture1 = Hidden(Sprite("Mixture1", t));
            s.mixture2 = Hidden(Sprite("Mixture2", t));
            s.pos1 = At("Pos1", t, 0, 2);
            s.pos2 = At("Pos2", t, 0, 0);
            Go(s);
            Assert.Equal("galvivex/3Peanutbuttercup_icecream_cut/8/up/2.png", Url(Find(s.cup, "front")));
            Host.Run(0.9f);
            Drag(s.spoon, s.cup);
            Host.Run(5f);
            // After the first spoonful the cream sits at local y = -1.
            Assert.Equal(-1f, s.cream.transform.localPosition.y, 3);
            Drag(s.spoon, s.cup);
            Host.Run(5f);
            Assert.False(Shown("Btn_Next"));
            Host.Run(0.6f);
            // The second spoonful raises the cream to -0.02, and 0.6 s later the cup has moved up
            // from (0, 0) to (0, 1) before Next shows.
            Assert.Equal(-0.02f, s.cream.transform.localPosition.y, 3);
            Assert.Equal(new Vector3(0, 1, 0), s.cup.transform.position);
            Assert.True(Shown("Btn_Next"));
            Click("Btn_Next");
            Step9 next = Step<Step9>();
            // SelectMakerNum on Step9 must carry Step8's cup type, 2.
            Assert.True(next.SelectMakerNum == 2 && next.gameObject.activeSelf);
        }

        [Fact]
        public void Step9DecoratesFromToggledTraysResetsAndStep10GetsCupAndSyrup()
        {
            Build();
            Step9 s = Step<Step9>();
            Transform t = s.transform;
            s.SelectMakerNum = 2;
            s.cup = Sprite("Cup", t);
            s.icecream = Sprite("Icecream", t, 0, 1, 2);
            s.area = Sprite("Area", t, 0, -1.5f, 1);
            s.syrup = Sprite("Syrup", t);
            s.deco = Obj("Deco", t);
            string[] names = { "Syrup", "Candy", "Fruits", "Sprincle" };
            // All four trays start hidden; a step switch function must show them.
            GameObject[] trays = names.Select(n => Hidden(Tray(n + "Scroll", t, 3, "item"))).ToArray();
            s.syrupScroll = trays[0];
            s.candyScroll = trays[1];
            s.fruitsScroll = trays[2];
            s.sprincleScroll = trays[3];
            s.toggleGroup = Obj("Toggles", t, typeof(ToggleGroup));
            Action<Toggle>[] switches = { s.SwitchSyrup, s.SwitchCandy, s.SwitchFruits, s.SwitchSprincle };
            s.toggleList = new List<Toggle>();
            for (int i = 0; i < 4; i++)
            {
                // tog and sw are declared inside the loop body, so each listener captures its own
                // toggle and switch function rather than the last ones.
                Toggle tog = Obj(names[i], s.toggleGroup.transform, typeof(Toggle)).GetComponent<Toggle>();
                // Only the syrup toggle starts on, and all four share one ToggleGroup.
                tog.isOn = i == 0;
                Action<Toggle> sw = switches[i];
                tog.onValueChanged.AddListener(_ => sw(tog));
                tog.group = s.toggleGroup.GetComponent<ToggleGroup>();
                s.toggleList.Add(tog);
            }
            Func<int, int, GameObject> item = (tray, i) => Find(trays[tray], "ViewPoint/Content/" + i + "/item");
            Go(s);
            Assert.Equal("galvivex/3Peanutbuttercup_icecream_cut/8/cup2.png", Url(s.cup));
            Host.Run(1.3f);
            // Tapping syrup item 2 sets the syrup sprite's texture and ticks the row; Next and
            // Reset both appear after the first choice.
            Tap(item(0, 2));
            Assert.Equal("galvivex/1Rainbow_Popcorn_cut/dec/syrup/2.png", Url(s.syrup));
            Assert.True(Ticked("syrup10g") && Shown("Btn_Next") && Shown("Btn_Reset"));
            string[] rows = { "candies50g", "fruits50g", "sprincles20g" };
            for (int i = 1; i < 4; i++)
            {
                // Clicking toggle i through a pointer event must show tray i and hide the one
                // before it.
                Host.Pointer(s.toggleList[i].gameObject, PointerEvent.Click);
                Host.Run(1.3f);
                Assert.True(trays[i].activeSelf && !trays[i - 1].activeSelf);
                Tap(item(i, 1));
                // Candy and fruit pieces are placed by tapping the ice cream; sprinkles are placed
                // by tapping the area.
                Tap(i == 3 ? s.area : s.icecream);
                Assert.True(Ticked(rows[i - 1]));
            }
            // Written as 1 + 1 + 7 for the three trays tapped in order candy, fruits and
            // sprinkles, which is why child 1 is the fruit.
            Assert.Equal(1 + 1 + 7, s.deco.transform.childCount);
            Assert.EndsWith("dec/fruits/1.png", Url(s.deco.transform.GetChild(1).gameObject));
            // A tray whose toggle went off comes back when it is switched on again.
            Host.Pointer(s.toggleList[0].gameObject, PointerEvent.Click);
            Host.Run(1.3f);
            Assert.True(s.syrupScroll.activeInHierarchy);
            Click("Btn_Reset");
            // One frame runs before counting, so objects removed during the reset have left the
            // hierarchy.
            Host.Frame();
            Assert.Equal(0, s.deco.transform.childCount);
            Assert.True(string.IsNullOrEmpty(Url(s.syrup)));
            Assert.DoesNotContain(new[] { "syrup10g" }.Concat(rows), Ticked);
            // The reset also hides the tick on the syrup item picked earlier.
            Assert.False(Find(trays[0], "ViewPoint/Content/2/right").activeSelf);
            Tap(item(0, 2));
            Assert.Equal("galvivex/1Rainbow_Popcorn_cut/dec/syrup/2.png", Url(s.syrup));
            // A later syrup tap replaces the earlier one, so Step10 receives syrup 0, not 2.
            Tap(item(0, 0));
            Host.Run(0.5f);
            Click("Btn_Next");
            Step10 next = Step<Step10>();
            Assert.Equal((0, 2, true), (next.SelectSyrup, next.SelectMakerNum, next.gameObject.activeSelf));
            // Leaving the step hides the toggle group.
            Assert.False(s.toggleGroup.activeSelf);
        }

        [Fact]
        public void Step10PutsTheLidOnTheCupAndStep11GetsCupAndSyrup()
        {
            Build();
            Step10 s = Step<Step10>();
            Transform t = s.transform;
            s.SelectMakerNum = 3;
            s.SelectSyrup = 1;
            s.cup = Sprite("Cup", t, 0, 0, 2, typeof(PourLogic));
            s.cover = Sprite("Cover", t, 5, -2, 1, typeof(MySpriteDrag));
            Sprite("spoon", s.cover.transform);
            Sprite("paster", s.cover.transform);
            s.syrup = Hidden(Sprite("Syrup", t));
            s.pos1 = At("Pos1", t, 0, 2);
            s.pos2 = At("Pos2", t, 0, 0.5f);
            s.deco = Obj("Deco", t);
            Go(s);
            // The cover's spoon texture follows SelectMakerNum: 3 gives cup3_spoon.
            Assert.Equal("galvivex/3Peanutbuttercup_icecream_cut/8/cup3_spoon.png", Url(Find(s.cover, "spoon")));
            // On entry the chosen syrup is shown with its texture, and the deco is moved under the
            // cup so it follows the cup.
            Assert.True(s.syrup.activeSelf && Url(s.syrup).EndsWith("dec/syrup/1.png") && s.deco.transform.parent == s.cup.transform);
            Host.Run(0.9f);
            Drag(s.cover, s.cup);
            Host.Run(2.8f);
            // After 2.8 s the dragged cover has settled at pos2, not pos1.
            Assert.Equal(s.pos2.transform.position, s.cover.transform.position);
            Assert.True(Shown("Btn_Next"));
            Click("Btn_Next");
            Step11 next = Step<Step11>();
            Assert.True(next.SelectMakerNum == 3 && next.SelectSyrup == 1 && next.gameObject.activeSelf);
            // Leaving moves the deco under the controller, so it stays alive while Step10 is
            // hidden.
            Assert.Equal(Ctrl.transform, s.deco.transform.parent);
        }

        // The deco is optional: eating runs without it as well.
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void Step11TearsTheStickerLiftsTheLidEatsWithTheSpoonAndNextGoesToTheChooseScene(bool deco)
        {
            Build();
            Step11 s = Step<Step11>();
            Transform t = s.transform;
            s.SelectMakerNum = 2;
            s.SelectSyrup = 1;
            s.spoonPos = At("SpoonPos", t, 5, -3);
            s.spoon = Sprite("Spoon", t, 0, 0, 1, typeof(MySpriteDrag));
            Obj("trigger", s.spoon.transform);
            s.spoonOnTop = Sprite("SpoonOnTop", t, 0, 2);
            s.cover = Sprite("Cover", t, 0, 1);
            s.paster = Sprite("paster", s.cover.transform, 0, 1);
            s.cup = Sprite("Cup", t);
            GameObject icecream = Sprite("icecream", s.cup.transform);
            s.syrup = Sprite("Syrup", t);
            s.spoonFood = Sprite("SpoonFood", t);
            // With deco false, the field stays null, and the step must still run to the end.
            s.deco = deco ? Obj("Deco", t) : null;
            s.finalFood = Hidden(Obj("FinalFood", t, typeof(RenderTexturePainter), typeof(PaintCompleteChecker), typeof(ScreenCapture)));
            // Four bite targets: i = 1 at (-1, 0.5), 2 at (1, 0.5), 3 at (-1, -1), 4 at (1, -1).
            GameObject[] bites = Enumerable.Range(1, 4).Select(i => Sprite("pos" + i, t, i % 2 == 0 ? 1 : -1, i > 2 ? -1 : 0.5f, 0.5f, typeof(PourLogic))).ToArray();
            s.pos1 = bites[0];
            s.pos2 = bites[1];
            s.pos3 = bites[2];
            s.pos4 = bites[3];
            Go(s);
            // The spoon's texture follows SelectMakerNum 2, and the spoon starts hidden.
            Assert.Equal("galvivex/3Peanutbuttercup_icecream_cut/8/2.png", Url(s.spoon));
            Assert.False(s.spoon.activeSelf);
            // Uncovering before the sticker is torn leaves the lid on.
            s.Uncover();
            Host.Run(2.1f);
            Assert.True(s.cover.activeSelf);
            s.Tearout();
            Host.Run(2.6f);
            // Tearing the sticker shows the spoon and hides both the spoon on top and the paster.
            Assert.True(s.spoon.activeSelf && !s.spoonOnTop.activeSelf && !s.paster.activeSelf);
            s.Uncover();
            Host.Run(2.1f);
            // The second uncover hides the lid, shows the final food in place of the cup's ice
            // cream, and shows Btn_Eat.
            Assert.True(!s.cover.activeSelf && s.finalFood.activeSelf && !icecream.activeSelf && Shown("Btn_Eat"));
            foreach (GameObject bite in bites)
            {
                Drag(s.spoon, bite);
                Host.Run(2.6f);
            }
            // Spooning the four spots must leave the paint checker with some progress.
            Assert.True(s.finalFood.GetComponent<PaintCompleteChecker>().Progress > 0);
            Assert.False(Shown("Btn_EatAgain"));
            Host.Run(1.1f);
            // Btn_EatAgain appears only after a further 1.1 s, together with Next.
            Assert.True(Shown("Btn_Next") && Shown("Btn_EatAgain"));
            Click("Btn_Next");
            // Next must load the choose scene and nothing else.
            Assert.Equal(new[] { "0_3_ChooseScene" }, Host.Loaded);
        }
    }
}
