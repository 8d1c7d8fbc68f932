/*
 * Builds the hot-dog scene one object at a time through the HotdogScene helpers on top of
 * SceneKit, wires the fields of one step, switches to it with Go, then drives it with drags, taps
 * and clicks. Host.Run advances the simulated clock between actions, so each wait sets how far
 * timers and tweens have gone before the next check. Every test calls Build first. Assertions read
 * sprite urls, positions, active flags, menu ticks and the values a step passes to the next step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Module5_HotdogScene;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.HotdogScene;
using static Game.Tests.SceneKit;

namespace Game.Tests
{
    // The hot-dog scene as the host builds it: game UI, menu, the controller over Step0..Step7
    // (Step0 a bare StepBase). A test wires one step's objects and goes to that step.
    static class HotdogScene
    {
        // An object at world (x, y); size > 0 gives it a square collider.
        public static GameObject Obj(string name, GameObject parent, float x = 0, float y = 0, float size = 0, params Type[] types)
        {
            // The object is parented with worldPositionStays false, and only then is its position
            // set, so x and y end up as world coordinates whatever the parent's transform.
            GameObject go = new GameObject(name);
            if (parent != null)
            {
                go.transform.SetParent(parent.transform, false);
            }
            go.transform.position = new Vector3(x, y, 0);
            // The default size 0 leaves the object without a collider; size 1.2, for example,
            // gives a 1.2 by 1.2 box.
            if (size > 0)
            {
                go.AddComponent<BoxCollider2D>().size = Vector2.one * size;
            }
            // Extra component types are added in the order given, after the collider.
            Array.ForEach(types, t => go.AddComponent(t));
            return go;
        }

        // A sprite that takes a url.
        public static GameObject Spr(string name, GameObject parent, float x = 0, float y = 0, float size = 0, params Type[] types)
        {
            // SpriteRenderer and DynamicAsset always come first, and the caller's types are
            // appended after them.
            return Obj(name, parent, x, y, size, new[] { typeof(SpriteRenderer), typeof(DynamicAsset) }.Concat(types).ToArray());
        }

        // A draggable tool with its point "trigger".
        public static GameObject Tool(string name, GameObject parent, float x, float y)
        {
            // A tool is a sprite with a unit collider and MySpriteDrag.
            GameObject go = Spr(name, parent, x, y, 1, typeof(MySpriteDrag));
            // The trigger child sits at the tool's own world point.
            Obj("trigger", go, x, y);
            return go;
        }

        // A topping with its two pieces "1" and "2".
        public static GameObject Pair(string name, GameObject parent)
        {
            GameObject go = Obj(name, parent);
            // Both pieces sit at the origin with no collider; tests read them by the names "1" and
            // "2".
            Spr("1", go);
            Spr("2", go);
            return go;
        }

        public static GameObject Slider(GameObject parent)
        {
            // The slider and its three star children get no collider.
            GameObject go = Obj("Progress", parent, 0, 0, 0, typeof(Slider));
            Array.ForEach(new[] { "Star1", "Star2", "Star3" }, n => Obj(n, go));
            return go;
        }

        // A tray name/ViewPoint/Content/<1..count>; item i has a "right" tick and is tapped at touchPath.
        public static GameObject Tray(string name, GameObject parent, int count, string touchPath)
        {
            // RectTransform is added before ScrollRectExtends, so the scroll rect has it from the
            // start.
            GameObject go = Obj(name, parent, 0, 0, 0, typeof(RectTransform));
            ScrollRectExtends scroll = go.AddComponent<ScrollRectExtends>();
            // Content sits under ViewPoint, the same path that Item looks up.
            scroll.content = Obj("Content", Obj("ViewPoint", go, 0, 0, 0, typeof(RectTransform)), 0, 0, 0, typeof(RectTransform)).GetComponent<RectTransform>();
            for (int i = 1; i <= count; i++)
            {
                // Item i is placed at x = 1.5i - 3, y = -3.5, so three items sit at x -1.5, 0 and
                // 1.5.
                GameObject item = Obj(i.ToString(), scroll.content.gameObject, 1.5f * i - 3, -3.5f);
                // Each tick starts hidden; ticks are checked through Find(..., "right").
                Spr("right", item).SetActive(false);
                // Each path segment nests under the one before it. "mask/item" builds
                // <i>/mask/item, and only the inner item gets the unit collider and SpriteTouch.
                foreach (string part in touchPath.Split('/'))
                {
                    // The touch sprite is given the numbered item's world point, so tapping that
                    // point reaches it whatever its nesting.
                    item = part == "item" ? Spr(part, item, 1.5f * i - 3, -3.5f, 1, typeof(SpriteTouch)) : Obj(part, item);
                }
            }
            return go;
        }

        public static GameObject Item(GameObject tray, int i, string touchPath)
        {
            // TrimEnd drops the trailing slash when touchPath is empty, so Item(tray, 2, "")
            // returns the numbered item itself.
            return tray.transform.Find(("ViewPoint/Content/" + i + "/" + touchPath).TrimEnd('/')).gameObject;
        }

        public static void Build()
        {
            SceneKit.Build(typeof(HotdogController), typeof(Step1), 7);
        }

        // Presses on go, moves it onto the target, lets go and waits.
        public static void Drag(GameObject go, GameObject target, float wait)
        {
            // The wait runs after the drop, so the tween or timer the drop starts has time to
            // finish before the caller asserts.
            SceneKit.Drag(go, target);
            Host.Run(wait);
        }

        // Next leaves the step for the given one.
        public static void NextGoesTo(StepBase from, StepBase to)
        {
            // Next must already be shown, which also proves the step reached its end.
            Assert.True(Shown("Btn_Next"));
            Click("Btn_Next");
            // The check needs both sides: the target step is active and the source step is
            // inactive.
            Assert.True(to.gameObject.activeSelf && !from.gameObject.activeSelf);
        }
    }

    public class HotdogTests : EngineTest
    {
        /// <summary>
        /// Prefix for the url assertions in the Step5 to Step7 tests.
        /// </summary>
        const string P = "galvivex/5hotdog_cut/";

        [Fact]
        public void ControllerEntersWithStep0AloneTheSixRowMenuAndItsButtonsAndUnlocksLiftTheScreenLock()
        {
            // The test enters the home module before Build so the module id check below has a
            // different starting id.
            ModuleManager.Instance.EnterModule("food1.0_home");
            // The flag is cleared here and asserted true after Build.
            GameData.instance.isShowAd = false;
            Build();
            // The module id is read from a private field by reflection.
            Assert.Equal("food1.0_core_hotdog", typeof(ModuleManager).GetField("m_moduleId", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ModuleManager.Instance));
            Assert.True(GameData.instance.isShowAd);
            // Only Step0 may be active among the controller's children right after Build.
            Assert.Equal(new[] { "Step0" }, Ctrl.transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name));
            string[] rows = { "hotdogsx3", "breadsx3", "meats50g", "cheese30g", "veggies50g", "sauces30ml" };
            // The six rows must be active in exactly this order.
            Assert.Equal(rows, Menu.ingredientsGroup.transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name));
            Assert.False(Menu.gameObject.activeSelf);
            Assert.True(Shown("Btn_Home") && Shown("Btn_Menu") && Shown("Btn_Shop"));
            Click("Btn_Menu");
            Assert.True(Menu.gameObject.activeSelf);
            Image screenLock = GameObject.Find("/Canvas/ScreenLock").GetComponent<Image>();
            // The decoration unlock event must leave the screen lock enabled.
            Messenger.DispatchEvent("event_unlock_decoration", 1);
            Assert.True(screenLock.enabled);
            foreach (string evt in new[] { AppEvent.event_unlock_food, AppEvent.event_unlock_all, "event_unlock_croissant" })
            {
                // The lock is re-enabled before each event, so each event is shown to clear it on
                // its own.
                screenLock.enabled = true;
                Messenger.DispatchEvent(evt, 1);
                Assert.False(screenLock.enabled);
            }
        }

        [Fact]
        public void Step1GrillsThreeSausagesAndPlatesThemButABurntOneGrillsAgain()
        {
            Build();
            Step1 s = Step<Step1>();
            GameObject t = s.gameObject;
            // Step1's fields are wired from new objects: the grill has a 4-unit drop area and
            // plate2 a 2-unit one.
            s.progressSlider = Slider(t);
            s.grill = Obj("Grill", t, 0, 1, 4, typeof(PutLogic));
            s.plate1 = Spr("Plate1", t, -4, -3.5f);
            s.plate2 = Obj("Plate2", t, 5, -2, 2, typeof(PutLogic));
            s.fire = Spr("Fire", t);
            GameObject[] sausages = new GameObject[3];
            for (int i = 0; i < 3; i++)
            {
                sausages[i] = Spr("sausage" + (i + 1), t, 1.5f * i - 5, -3.5f, 1, typeof(MySpriteDrag));
                // The pos and scroll fields are set by name, one per sausage; the slots sit on the
                // grill row at x -1.5, 0 and 1.5.
                typeof(Step1).GetField("pos" + (i + 1)).SetValue(s, Obj("Pos" + i, t, 1.5f * i - 1.5f, 1));
                typeof(Step1).GetField("scroll" + (i + 1)).SetValue(s, Obj("Scroll" + i, t));
            }
            s.sausage1 = sausages[0];
            s.sausage2 = sausages[1];
            s.sausage3 = sausages[2];
            Go(s);
            // Sausage3 first: each landing frees the next, and sausage1's starts the 10 s bake.
            Drag(sausages[0], s.grill, 1.6f);
            // The sausage is back at its start point, which shows the drop was refused.
            Assert.Equal(new Vector3(-5, -3.5f, 0), sausages[0].transform.position);
            // Runs from i = 2 down to 0, so the order is sausage3, sausage2, sausage1.
            for (int i = 2; i >= 0; i--)
            {
                Drag(sausages[i], s.grill, 1.6f);
            }
            Assert.True(s.progressSlider.activeSelf);
            // 10.3 s covers the 10 s bake with some margin; a destroyed plate1 compares equal to
            // null under Unity's equality.
            Host.Run(10.3f);
            Assert.True(!s.progressSlider.activeSelf && s.plate1 == null);
            Assert.EndsWith("make1/sausage5.png", Url(sausages[2]));
            Drag(sausages[0], s.plate2, 1.6f);
            Drag(sausages[1], s.plate2, 1.6f);
            // Sausage3 burns 20 s after the bake, fades out and bakes again.
            Host.Run(17f);
            Assert.EndsWith("make1/sausage8.png", Url(sausages[2]));
            Assert.False(sausages[2].GetComponent<MySpriteDrag>().enabled);
            // The plated sausage1 keeps its baked image and does not burn.
            Assert.EndsWith("make1/sausage5.png", Url(sausages[0]));
            // 12.2 s later the burnt sausage is back to the baked image at full alpha, so it has
            // faded out and baked again.
            Host.Run(12.2f);
            Assert.EndsWith("make1/sausage5.png", Url(sausages[2]));
            Assert.Equal(1, sausages[2].GetComponent<SpriteRenderer>().color.a);
            // With one sausage still off the plate there is no tick and no Next.
            Assert.False(Ticked("hotdogsx3") || Shown("Btn_Next"));
            // Plated just before it would burn: the plate takes it, so no return restarts its burn.
            Host.Run(18.5f);
            Drag(sausages[2], s.plate2, 1.6f);
            // Once plated, the sausage takes its plated image and sits 0.2 below plate2's centre.
            Assert.EndsWith("make1/sausage7.png", Url(sausages[2]));
            Assert.Equal(s.plate2.transform.position + new Vector3(0, -0.2f, 0), sausages[2].transform.position);
            Assert.True(Ticked("hotdogsx3"));
            NextGoesTo(s, Step<Step2>());
        }

        [Fact]
        public void Step2CutsTheThreeRollsInTurnWithTheKnife()
        {
            Build();
            Step2 s = Step<Step2>();
            GameObject t = s.gameObject;
            s.breadPos = Obj("BreadPos", t);
            s.plate1 = Obj("Plate1", t, -4, -3);
            s.plate2 = Spr("Plate2", t, 0, -1);
            s.knife = Tool("knife", t, 4, -2);
            GameObject[] breads = new GameObject[3];
            for (int i = 0; i < 3; i++)
            {
                // Roll 1 starts at the origin, and rolls 2 and 3 start at (-4, 1.5) and (-4, 3).
                breads[i] = Spr("bread" + (i + 1), t, i == 0 ? 0 : -4, i * 1.5f, 1.2f, typeof(CutLogic));
                // Each roll gets a cut line with end points 0.5 either side of its centre, plus a
                // breadup child.
                GameObject line = Obj("line", breads[i]);
                Obj("pos1", line, -0.5f);
                Obj("pos2", line, 0.5f);
                Obj("breadup", breads[i]);
            }
            s.bread1 = breads[0];
            s.bread2 = breads[1];
            s.bread3 = breads[2];
            Go(s);
            // One second passes before the first drag.
            Host.Run(1f);
            // Roll 2 is not ready before roll 1 is cut.
            Drag(s.knife, breads[1], 0.5f);
            // The cut line of roll 2 stays shown, so no cut took place.
            Assert.True(breads[1].transform.Find("line").gameObject.activeSelf);
            foreach (GameObject bread in breads)
            {
                // The knife is always dropped on breadPos, and each pass cuts the roll whose turn
                // it is; 6.2 s covers one cut.
                Drag(s.knife, s.breadPos, 6.2f);
                Assert.EndsWith("make2/bread2_1.png", Url(bread));
                // After a cut, both the line and breadup are hidden.
                Assert.False(bread.transform.Find("line").gameObject.activeSelf || bread.transform.Find("breadup").gameObject.activeSelf);
            }
            // Roll 1 ends 0.4 above plate1's centre.
            Assert.Equal(s.plate1.transform.position + new Vector3(0, 0.4f, 0), breads[0].transform.position);
            // The knife ends at x 14, checked to three decimal places.
            Assert.Equal(14, s.knife.transform.position.x, 3);
            NextGoesTo(s, Step<Step3>());
        }

        [Fact]
        public void Step3ToastsEachRollOnTheGrillAndPlatesIt()
        {
            Build();
            Step3 s = Step<Step3>();
            GameObject t = s.gameObject;
            s.progressSlider = Slider(t);
            // The grill has a 3-unit drop area and the plate a 2-unit one.
            s.grill = Obj("Grill", t, 0, 1, 3, typeof(PutLogic));
            s.breadPos = Obj("BreadPos", t, 0, 1);
            s.plate = Obj("Plate", t, 5, -2, 2, typeof(PutLogic));
            s.fire = Spr("Fire", t);
            GameObject[] breads = new GameObject[3];
            for (int i = 0; i < 3; i++)
            {
                breads[i] = Spr("bread" + (i + 1), t, 1.5f * i - 5, -3.5f, 1, typeof(MySpriteDrag));
            }
            s.bread1 = breads[0];
            s.bread2 = breads[1];
            s.bread3 = breads[2];
            Go(s);
            // A raw roll is not plated: it goes back.
            Drag(breads[0], s.plate, 1.6f);
            // The roll is back at its start point.
            Assert.Equal(new Vector3(-5, -3.5f, 0), breads[0].transform.position);
            foreach (GameObject bread in breads)
            {
                // After 5.5 s on the grill the roll shows bread4.
                Drag(bread, s.grill, 5.5f);
                Assert.EndsWith("make3/bread4.png", Url(bread));
                // Still toasting: it cannot be taken off yet.
                Drag(bread, s.plate, 0.5f);
                Assert.Equal(s.breadPos.transform.position, bread.transform.position);
                // 5.5 + 0.5 + 4.7 = 10.7 s after the drop onto the grill, the roll shows bread6
                // and can be plated.
                Host.Run(4.7f);
                Assert.EndsWith("make3/bread6.png", Url(bread));
                Drag(bread, s.plate, 1.6f);
                // The plated roll's url moves from make3 to make4.
                Assert.EndsWith("make4/bread1.png", Url(bread));
            }
            // The last roll sits 0.2 above the plate's centre.
            Assert.Equal(s.plate.transform.position + new Vector3(0, 0.2f, 0), breads[2].transform.position);
            Assert.True(Ticked("breadsx3"));
            NextGoesTo(s, Step<Step4>());
        }

        [Fact]
        public void Step4PutsTheSausagesIntoTheRollsInOrder()
        {
            Build();
            Step4 s = Step<Step4>();
            GameObject t = s.gameObject;
            s.breadPos = Obj("BreadPos", t);
            s.bigPlate = Obj("BigPlate", t, 0, 0, 3, typeof(PutLogic));
            s.plate1 = Spr("Plate1", t, -4, 2);
            s.plate2 = Spr("Plate2", t, 4, 2);
            GameObject[] breads = new GameObject[3];
            GameObject[] sausages = new GameObject[3];
            for (int i = 0; i < 3; i++)
            {
                // Rolls carry both MySpriteDrag and PutLogic, so each can be dragged and also
                // takes a sausage dropped on it.
                breads[i] = Spr("bread" + (i + 1), t, i == 0 ? 0 : -4, i * 1.5f, 1.2f, typeof(MySpriteDrag), typeof(PutLogic));
                // The sausages wait at x 4, at y -1, 0.5 and 2.
                sausages[i] = Spr("sausage" + (i + 1), t, 4, i * 1.5f - 1, 1, typeof(MySpriteDrag));
            }
            s.bread1 = breads[0];
            s.bread2 = breads[1];
            s.bread3 = breads[2];
            s.sausage1 = sausages[0];
            s.sausage2 = sausages[1];
            s.sausage3 = sausages[2];
            Go(s);
            // Sausage2 waits for its roll on the plate.
            Drag(sausages[1], breads[0], 0.5f);
            // Sausage2 is refused and returns to (4, 0.5).
            Assert.Equal(new Vector3(4, 0.5f, 0), sausages[1].transform.position);
            for (int i = 0; i < 3; i++)
            {
                // Roll 1 starts on the big plate's centre, so only rolls 2 and 3 are dragged there
                // first.
                if (i > 0)
                {
                    Drag(breads[i], s.bigPlate, 2.1f);
                }
                Drag(sausages[i], breads[i], 5.5f);
                // A placed sausage is reparented under its roll.
                Assert.Same(breads[i].transform, sausages[i].transform.parent);
            }
            Host.Run(1f);
            // Both side plates are destroyed within a second of the last sausage.
            Assert.True(s.plate1 == null && s.plate2 == null);
            NextGoesTo(s, Step<Step5>());
        }

        [Fact]
        public void Step5PicksBoxAndToppingsFromToggledTraysResetsAndHandsThePicksOn()
        {
            Build();
            Step5 s = Step<Step5>();
            GameObject t = s.gameObject;
            s.icecream = Obj("Hotdog", t, 0, 1);
            s.deco = Obj("Deco", t);
            s.box = Spr("Box", t);
            s.boxfront = Spr("BoxFront", t);
            s.cheese = Pair("Cheese", t);
            s.meat = Pair("Meat", t);
            s.other = Pair("Other", t);
            // Tray 0's touch sits directly on each item; the other trays put it under a mask.
            string[] paths = { "item", "mask/item", "mask/item", "mask/item" };
            GameObject[] trays = paths.Select((p, i) => Tray("Tray" + i, t, 3, p)).ToArray();
            s.syrupScroll = trays[0];
            s.candyScroll = trays[1];
            s.fruitsScroll = trays[2];
            s.sprincleScroll = trays[3];
            s.toggleGroup = Obj("Toggles", t, 0, 0, 0, typeof(ToggleGroup));
            Action<Toggle>[] switches = { s.SwitchSyrup, s.SwitchCandy, s.SwitchFruits, s.SwitchSprincle };
            s.toggleList = new List<Toggle>();
            for (int i = 0; i < 4; i++)
            {
                // All trays start hidden and only the first toggle starts on; the step shows the
                // trays itself.
                trays[i].SetActive(false);
                Toggle tog = Obj("Toggle" + i, s.toggleGroup, 0, 0, 0, typeof(Toggle)).GetComponent<Toggle>();
                tog.isOn = i == 0;
                Action<Toggle> sw = switches[i];
                // The listener ignores the new value and passes the toggle, so both switching on
                // and switching off call the step's switch method.
                tog.onValueChanged.AddListener(_ => sw(tog));
                tog.group = s.toggleGroup.GetComponent<ToggleGroup>();
                s.toggleList.Add(tog);
            }
            // A pick clicks the tray's toggle, waits 1.3 s, then taps item i of that tray.
            Action<int, int> pick = (tray, i) =>
            {
                Host.Pointer(s.toggleList[tray].gameObject, PointerEvent.Click);
                Host.Run(1.3f);
                Tap(Item(trays[tray], i, paths[tray]).transform.position);
            };
            Go(s);
            Host.Run(1.3f);
            Tap(Item(trays[0], 3, "item").transform.position);
            // Box item 3 sets both box urls at once.
            Assert.Equal(new[] { P + "decoration/box/down/1_9.png", P + "decoration/box/on/3.png" }, new[] { s.box, s.boxfront }.Select(g => Url(g)));
            Assert.True(Shown("Btn_Next"));
            string[] rows = { "cheese30g", "meats50g", "veggies50g" };
            // For i = 1 the cheese tray opens, tray 0 closes and cheese30g is ticked; trays 2 and
            // 3 tick meats and veggies the same way.
            for (int i = 1; i < 4; i++)
            {
                pick(i, 2);
                Assert.True(trays[i].activeSelf && !trays[i - 1].activeSelf && Ticked(rows[i - 1]));
            }
            Assert.Equal(P + "decoration/meat/2.png", Url(s.meat, "2"));
            // Reset puts the box front back to 1, clears the cheese piece, unticks the rows and
            // hides the tray tick.
            Click("Btn_Reset");
            Assert.Equal(P + "decoration/box/on/1.png", Url(s.boxfront));
            Assert.True(string.IsNullOrEmpty(Url(s.cheese, "1")));
            Assert.DoesNotContain(rows, Ticked);
            Assert.False(Find(Item(trays[1], 2, ""), "right").activeSelf);
            // Veggie item 1 is tapped without switching toggles first.
            Tap(Item(trays[3], 1, "mask/item").transform.position);
            pick(2, 1);
            // The cheese picked before the reset can be picked again.
            pick(1, 2);
            Assert.Equal(P + "decoration/cheese/2.png", Url(s.cheese, "1"));
            pick(0, 2);
            Assert.True(Ticked("meats50g") && Ticked("veggies50g"));
            Step6 next = Step<Step6>();
            NextGoesTo(s, next);
            // Traced from the picks: box 2 from pick(0, 2), meat 1 from pick(2, 1), cheese 2 from
            // pick(1, 2), veggie 1 from the tap on tray 3.
            Assert.Equal(new[] { 2, 1, 2, 1 }, new[] { next.SelectBoxType, next.SelectMeatType, next.SelectCheeseType, next.SelectVeggieType });
        }

        [Fact]
        public void Step6PicksASauceAndPaintsItOnThenStep7GetsThePicksAndThePaintedHotdog()
        {
            Build();
            Step6 s = Step<Step6>();
            GameObject t = s.gameObject;
            s.SelectBoxType = 12;
            s.SelectMeatType = 2;
            s.SelectCheeseType = 3;
            s.SelectVeggieType = 1;
            // The hotdog carries the paint components, and the painter canvas is set to 2 by 1.
            s.hotdog = Spr("Hotdog", t, 0, 1, 2, typeof(PaintLogic), typeof(RenderTexturePainter), typeof(PaintCompleteChecker));
            s.hotdog.GetComponent<RenderTexturePainter>().canvasSize = new Vector2(2, 1);
            s.box = Spr("Box", t);
            s.boxfront = Spr("BoxFront", t);
            s.cheese = Pair("Cheese", t);
            s.meat = Pair("Meat", t);
            s.vegetable = Pair("Vegetable", t);
            s.painter = Tool("Painter", t, 4, -1);
            s.stickScroll = Tray("Sauces", t, 3, "item");
            // Item 2 of the sauce tray gets a locked lock icon of the IAP type under a
            // RewardManager.
            s.stickScroll.AddComponent<RewardManager>();
            LockIcon icon = Obj("rewardIcon", Item(s.stickScroll, 2, ""), 0, 0, 0, typeof(LockIcon)).GetComponent<LockIcon>();
            icon.isLocked = true;
            icon.unlockType = UnlockManager.UnLockType.UnLockIap;
            Step7 next = Step<Step7>();
            next.sausage = Spr("Sausage", next.gameObject);
            Go(s);
            Host.Run(1f);
            // Box 12 and meat 2 give these three urls.
            Assert.Equal(new[] { P + "decoration/box/down/11_13.png", P + "decoration/box/on/12.png", P + "decoration/meat/2.png" }, new[] { Url(s.box), Url(s.boxfront), Url(s.meat, "1") });
            // A locked sauce goes to its lock, not to the painter.
            Tap(Item(s.stickScroll, 2, "item").transform.position);
            // No pen texture is set, so the locked sauce never reached the painter.
            Assert.Null(s.hotdog.GetComponent<RenderTexturePainter>().penTex);
            Tap(Item(s.stickScroll, 3, "item").transform.position);
            // 2.1 s after the tap on sauce 3, the painter shows its image and the pen texture is a
            // clone named after item 3.
            Host.Run(2.1f);
            Assert.Equal(P + "decoration/sauce2/3.png", Url(s.painter));
            Assert.Equal("3(Clone)", s.hotdog.GetComponent<RenderTexturePainter>().penTex.name);
            Assert.False(Ticked("sauces30ml"));
            Drag(s.painter, s.hotdog, 1.1f);
            // A single 1.1 s drag across the hotdog ticks the sauce row and destroys the tray.
            Assert.True(Ticked("sauces30ml") && s.stickScroll == null);
            NextGoesTo(s, next);
            Assert.Equal(new[] { 12, 2, 3, 1 }, new[] { next.SelectBoxType, next.SelectMeatType, next.SelectCheeseType, next.SelectVeggieType });
            // The 200 by 100 sprite handed to Step7 keeps the painter canvas's 2 to 1 ratio.
            Assert.Equal(new Vector2(200, 100), next.sausage.GetComponent<SpriteRenderer>().sprite.rect.size);
        }

        [Fact]
        public void Step7EatsAfterFiveLoadsTo90PercentEatsAgainAndNextLeavesForTheChooseScene()
        {
            Build();
            Step7 s = Step<Step7>();
            GameObject t = s.gameObject;
            s.SelectBoxType = 10;
            s.hotdog = Spr("Hotdog", t);
            s.sausage = Spr("Sausage", s.hotdog);
            s.deco = Obj("Deco", t, 3, 3);
            s.box = Spr("Box", t);
            s.boxfront = Spr("BoxFront", t);
            s.cheese = Pair("Cheese", t);
            s.meat = Pair("Meat", t);
            s.vegetable = Pair("Vegetable", t);
            // The eat area is a 2 by 2 collider at the origin.
            s.area = Obj("Area", t, 0, 0, 2);
            // The final food starts hidden with a 200 by 200 capture size.
            s.finalFood = Obj("FinalFood", t, 0, 0, 0, typeof(RenderTexturePainter), typeof(PaintCompleteChecker), typeof(ScreenCapture));
            s.finalFood.GetComponent<ScreenCapture>().width = s.finalFood.GetComponent<ScreenCapture>().height = 200;
            s.finalFood.SetActive(false);
            foreach (GameObject go in new[] { s.box, s.boxfront, s.cheese.transform.Find("1").gameObject, s.meat.transform.Find("1").gameObject, s.vegetable.transform.Find("1").gameObject })
            {
                // InitCount is added as the onLoaded listener of the box, box front and the first
                // piece of each topping.
                go.GetComponent<DynamicAsset>().onLoaded.AddListener(s.InitCount);
            }
            Go(s);
            Assert.Equal(P + "decoration/box/down/10.png", Url(s.box));
            // After Go, the final food is shown, the hotdog and deco are hidden, and the deco is
            // moved to the origin.
            Assert.True(s.finalFood.activeSelf && !s.hotdog.activeSelf && !s.deco.activeSelf);
            Assert.Equal(Vector3.zero, s.deco.transform.position);
            for (int round = 0; round < 2; round++)
            {
                for (int i = 0; i < 9; i++)
                {
                    // Nine taps on a 3 by 3 grid with 0.67 spacing: i = 0 taps (-0.67, -0.67), i =
                    // 4 taps (0, 0) and i = 8 taps (0.67, 0.67).
                    Tap(new Vector3(0.67f * (i % 3 - 1), 0.67f * (i / 3 - 1), 0));
                }
                Assert.False(Shown("Btn_EatAgain"));
                // The eat-again button is not shown right after the taps, but it is after 1.1 s.
                Host.Run(1.1f);
                Assert.True(Shown("Btn_Next") && Shown("Btn_EatAgain"));
                Click("Btn_EatAgain");
                // Eating again resets the checker's progress to 0.
                Assert.Equal(0, s.finalFood.GetComponent<PaintCompleteChecker>().Progress);
                Host.Run(0.6f);
            }
            // Two rounds count as a single level completion.
            Assert.Equal(1, UnlockManager.instance.GetLvCompleteCount());
            Click("Btn_Next");
            // Next loads only the choose scene.
            Assert.Equal(new[] { "0_3_ChooseScene" }, Host.Loaded);
        }
    }
}
