/*
 * Drives each step of the popcorn module scene through taps, drags and simulated time. Each test
 * checks what a step shows and what it hands to the next step. PopcornScene builds the controller
 * and its steps through SceneKit. It adds the pieces the steps use: hidden draggable tools, scroll
 * trays whose items carry a tick, and a helper that pours twice. A test builds the scene, fills
 * one step's public fields with objects made by SceneKit and enters the step with Go. It then
 * checks DynamicAsset urls, menu ticks and Btn_Next, and clicks Next to read the fields set on the
 * following step.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Module1_PopCornScene;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.PopcornScene;
using static Game.Tests.SceneKit;

namespace Game.Tests
{
    // The popcorn scene as the host builds it: game UI, menu, the controller and its eleven steps
    // (Step0 a bare StepBase). A test wires one step's objects and goes to that step.
    static class PopcornScene
    {
        public static void Build()
        {
            // Step1 through Step10 are looked up by name in Step1's namespace.
            SceneKit.Build(typeof(PopCornController), typeof(Step1), 10);
        }

        // A draggable tool, hidden until it slides in, with its pour point "trigger".
        public static GameObject Tool(string name, Transform parent, float x, float y, bool pour)
        {
            // The size-1 collider makes the tool pressable and draggable. PourTool is added only
            // when pour is true.
            GameObject go = Sprite(name, parent, x, y, 1, typeof(MySpriteDrag));
            if (pour)
            {
                go.AddComponent<PourTool>();
            }
            Obj("trigger", go.transform);
            // sugar is the content the tool carries. Step4's test uses the bowl's sugar as the
            // step's food.
            Sprite("sugar", go.transform, x, y);
            // Tools start inactive. Step4's test checks the bowl stays hidden until the door is
            // opened.
            go.SetActive(false);
            return go;
        }

        // A tray name/ViewPoint/Content/<i>; item i has a "right" tick and is tapped on the sprite at touchPath.
        public static GameObject Tray(string name, Transform parent, int count, string touchPath)
        {
            // The root, ViewPoint and Content all get RectTransforms, and the scroll's content is
            // the innermost Content.
            GameObject go = Obj(name, parent, typeof(RectTransform));
            ScrollRectExtends scroll = go.AddComponent<ScrollRectExtends>();
            scroll.content = Obj("Content", Obj("ViewPoint", go.transform, typeof(RectTransform)).transform, typeof(RectTransform)).GetComponent<RectTransform>();
            string[] parts = touchPath.Split('/');
            for (int i = 0; i < count; i++)
            {
                Transform t = Obj(i.ToString(), scroll.content).transform;
                // Items sit 1.5 apart from x = -3 at y = -3.5, so item 0 is at -3 and item 2 is at
                // 0.
                t.position = new Vector3(1.5f * i - 3, -3.5f, 0);
                Sprite("right", t, t.position.x, t.position.y).SetActive(false);
                // For "anchor/item/cup", anchor and item become nested objects and cup becomes the
                // SpriteTouch sprite. A single name such as "bowl" adds no objects in between.
                for (int p = 0; p < parts.Length - 1; p++)
                {
                    t = Obj(parts[p], t).transform;
                }
                Sprite(parts[parts.Length - 1], t, t.position.x, t.position.y, 1, typeof(SpriteTouch));
            }
            return go;
        }

        // Lets the spoon slide in, then pours it onto the target twice.
        public static void PourTwice(GameObject spoon, GameObject target)
        {
            // The 0.9 s wait lets the spoon slide in before the first drag, and the 4.5 s and 5 s
            // waits let each pour finish.
            Host.Run(0.9f);
            Drag(spoon, target);
            Host.Run(4.5f);
            Drag(spoon, target);
            Host.Run(5f);
        }
    }

    public class PopcornTests : EngineTest
    {
        [Fact]
        public void ControllerEntersWithStep0AloneTheEightRowMenuAndItsButtonsAndUnlocksLiftTheScreenLock()
        {
            ModuleManager.Instance.EnterModule("food1.0_home");
            GameData.instance.isShowAd = false;
            Build();
            // Building the popcorn controller changes ModuleManager's private module id from the
            // home module to this core module and turns isShowAd back on.
            Assert.Equal("food1.0_core_rainbowpopcorn", typeof(ModuleManager).GetField("m_moduleId", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ModuleManager.Instance));
            Assert.True(GameData.instance.isShowAd);
            // Right after the build only Step0 is active, and Step1 through Step10 stay hidden.
            for (int i = 0; i <= 10; i++)
            {
                Assert.Equal(i == 0, Ctrl.transform.Find("Step" + i).gameObject.activeSelf);
            }
            string[] rows = { "cornsx3", "salt5g", "oliveoil30ml", "caramel100ml", "syrup20g", "candies30g", "fruits30g", "sprincles30g" };
            // Only the active rows count, in this order. The menu starts hidden and Btn_Menu opens
            // it.
            Assert.Equal(rows, Menu.ingredientsGroup.transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name));
            Assert.False(Menu.gameObject.activeSelf);
            Assert.True(Shown("Btn_Home") && Shown("Btn_Menu") && Shown("Btn_Shop"));
            Click("Btn_Menu");
            Assert.True(Menu.gameObject.activeSelf);
            Image screenLock = GameObject.Find("/Canvas/ScreenLock").GetComponent<Image>();
            // The lock is enabled again before each event, so each of the three unlock events is
            // shown to turn it off on its own.
            foreach (string evt in new[] { AppEvent.event_unlock_food, AppEvent.event_unlock_all, AppEvent.event_unlock_omelette })
            {
                screenLock.enabled = true;
                Messenger.DispatchEvent(evt, 1);
                Assert.False(screenLock.enabled);
            }
        }

        [Fact]
        public void Step1PicksAStyleButALockedOneGoesToItsLockAndStep2GetsTheType()
        {
            Build();
            Step1 s = Step<Step1>();
            // Three bowl items. Item 1 carries a locked icon with the in-app purchase unlock type.
            s.popcornScroll = Tray("PopcornScroll", s.transform, 3, "bowl");
            s.popcornScroll.AddComponent<RewardManager>();
            LockIcon icon = Obj("rewardIcon", s.popcornScroll.transform.Find("ViewPoint/Content/1"), typeof(LockIcon)).GetComponent<LockIcon>();
            icon.isLocked = true;
            icon.unlockType = UnlockManager.UnLockType.UnLockIap;
            Go(s);
            Func<int, GameObject> right = i => Find(s.popcornScroll, "ViewPoint/Content/" + i + "/right");
            // Tapping the locked item ticks nothing and shows no Next. Item 0 then ticks and shows
            // Next, and item 2 moves the tick. The last pick, 2, becomes Step2's cornType.
            Tap(Find(s.popcornScroll, "ViewPoint/Content/1/bowl"));
            Assert.False(right(1).activeSelf || Shown("Btn_Next"));
            Tap(Find(s.popcornScroll, "ViewPoint/Content/0/bowl"));
            Assert.True(right(0).activeSelf && Shown("Btn_Next"));
            Tap(Find(s.popcornScroll, "ViewPoint/Content/2/bowl"));
            Assert.True(right(2).activeSelf && !right(0).activeSelf);
            Click("Btn_Next");
            Assert.Equal(2, Step<Step2>().cornType);
            Assert.True(Step<Step2>().gameObject.activeSelf && !s.gameObject.activeSelf);
        }

        [Fact]
        public void Step2TapsTheKernelsOfThreeCobsIntoTheBowlAndTicksTheCorns()
        {
            Build();
            Step2 s = Step<Step2>();
            s.cornType = 1;
            s.bowl = Obj("Bowl", s.transform);
            Obj("niblet", s.bowl.transform);
            // All three positions share one object at (0, -3).
            s.pos1 = s.pos2 = s.pos3 = Obj("Pos", s.transform);
            s.pos1.transform.position = new Vector3(0, -3, 0);
            GameObject[] cobs = new GameObject[3];
            for (int c = 0; c < 3; c++)
            {
                cobs[c] = Obj("Corn" + c, s.transform);
                // Each cob has 35 kernels 0.2 apart, from x = -3.4 to 3.4, with 0.15 colliders.
                // Only the first cob starts active.
                for (int k = 0; k < 35; k++)
                {
                    Sprite(k.ToString(), cobs[c].transform, 0.2f * k - 3.4f, 1, 0.15f, typeof(SpriteSlider));
                }
                cobs[c].SetActive(c == 0);
            }
            s.corn1 = cobs[0];
            s.corn2 = cobs[1];
            s.corn3 = cobs[2];
            Go(s);
            // Kernel urls are set on entry from cornType 1. Kernel 7 of the first cob is checked
            // as a sample.
            Assert.Equal("galvivex/1Rainbow_Popcorn_cut/3/1/7.png", cobs[0].transform.GetChild(7).GetComponent<DynamicAsset>().url);
            foreach (GameObject cob in cobs)
            {
                // Each cob gets 0.9 s to arrive. One press then sweeps over every kernel, one
                // frame per kernel, and 2.4 s after release the next cob is ready. The corns row
                // stays unticked until the third cob is done.
                Host.Run(0.9f);
                Host.MouseDown();
                foreach (SpriteSlider kernel in cob.GetComponentsInChildren<SpriteSlider>())
                {
                    Host.MouseMove(Host.ScreenPoint(kernel.transform.position));
                    Host.Frame();
                }
                Host.MouseUp();
                Assert.False(Ticked("cornsx3"));
                Host.Run(2.4f);
            }
            // 3 cobs × 35 kernels = 105 children under the bowl's niblet.
            Assert.Equal(105, s.bowl.transform.Find("niblet").childCount);
            Assert.True(Ticked("cornsx3") && Shown("Btn_Next"));
            // Next on Step2 passes cornType 1 to Step4 while Step3 becomes active.
            Click("Btn_Next");
            Assert.Equal(1, Step<Step4>().cornType);
            Assert.True(Step<Step3>().gameObject.activeSelf);
        }

        [Fact]
        public void Step3PicksAMachineAndStep4GetsIt()
        {
            Build();
            Step3 s = Step<Step3>();
            s.machine1 = Obj("Machine1", s.transform);
            s.machine2 = Obj("Machine2", s.transform);
            s.right1 = Obj("Right1", s.transform);
            s.right2 = Obj("Right2", s.transform);
            Go(s);
            // The choice lands about a second after the touch. Next is still hidden right after
            // touching machine1, and 1.1 s later it is shown with right1 on. Touching machine2
            // moves the tick.
            Host.Run(0.8f);
            s.OnTouchMachine(s.machine1);
            Assert.False(Shown("Btn_Next"));
            Host.Run(1.1f);
            Assert.True(Shown("Btn_Next") && s.right1.activeSelf);
            s.OnTouchMachine(s.machine2);
            Host.Run(1.1f);
            Assert.True(s.right2.activeSelf && !s.right1.activeSelf);
            Click("Btn_Next");
            // Choosing machine2 reaches Step4 as machineType 2.
            Assert.Equal(2, Step<Step4>().machineType);
            Assert.True(Step<Step4>().gameObject.activeSelf);
        }

        [Fact]
        public void Step4PoursKernelsSaltOilAndCaramelThroughMachine1sDoorAndTicksThem()
        {
            Build();
            Step4 s = Step<Step4>();
            s.cornType = 2;
            s.machineType = 1;
            Transform t = s.transform;
            s.machine1 = Obj("Machine1", t);
            s.machine2 = Obj("Machine2", t);
            s.cover1 = Obj("Cover1", t);
            s.door0 = Obj("Door0", t);
            s.door1 = Obj("Door1", t);
            s.door2 = Obj("Door2", t);
            // The bucket is the size-2 pour target that every tool is dragged onto.
            s.bucket1 = Sprite("Bucket", t, 0, 0, 2, typeof(PourLogic));
            s.bowl = Tool("Bowl", t, 5, -2, true);
            s.food = s.bowl.transform.Find("sugar").gameObject;
            s.salt = Tool("Salt", t, 3, -3.5f, true);
            s.olive = Tool("Olive", t, 5, -3.5f, true);
            // Caramel is the only tool here without a PourTool.
            s.caramel = Tool("Caramel", t, 7, -3.5f, false);
            Go(s);
            Assert.False(s.bowl.activeSelf);
            // Within 4 s of opening, door2 is on and the bowl has slid in. The kernels are poured
            // first, then the three tools in turn, and all three rows are ticked 5 s later.
            s.OpenDoor();
            Host.Run(4f);
            Assert.True(s.door2.activeSelf && s.bowl.activeSelf);
            Drag(s.bowl, s.bucket1);
            Host.Run(5f);
            foreach (GameObject tool in new[] { s.salt, s.olive, s.caramel })
            {
                Drag(tool, s.bucket1);
            }
            Host.Run(5f);
            Assert.True(Ticked("salt5g") && Ticked("oliveoil30ml") && Ticked("caramel100ml"));
            Assert.False(Shown("Btn_Next"));
            // Next appears only 3.2 s after that, when door0 is back on.
            Host.Run(3.2f);
            Assert.True(s.door0.activeSelf && Shown("Btn_Next"));
            Click("Btn_Next");
            Step5 next = Step<Step5>();
            // Step4 passes both corn type and machine type on to Step5.
            Assert.True(next.cornType == 2 && next.machineType == 1 && next.gameObject.activeSelf);
        }

        // Step5 with the objects of both machines: slider, switches, lids, drawer, hat and bowl.
        static Step5 Oven(int cornType, int machineType)
        {
            Build();
            Step5 s = Step<Step5>();
            s.cornType = cornType;
            s.machineType = machineType;
            Transform t = s.transform;
            s.progressSlider = Obj("Progress", t, typeof(Slider));
            foreach (string star in new[] { "Star1", "Star2", "Star3" })
            {
                Obj(star, s.progressSlider.transform);
            }
            s.switchOn = Obj("On", t);
            s.switchOff = Obj("Off", t);
            s.switchOn2 = Obj("On2", t);
            s.switchOff2 = Obj("Off2", t);
            s.machine1 = Obj("Machine1", t);
            s.machine2 = Obj("Machine2", t);
            // The machine-2 test expects the cover to reach this hatPos at (0, 2) within a second.
            Obj("hatPos", s.machine2.transform).transform.position = new Vector3(0, 2, 0);
            s.cover1 = Obj("Cover1", t);
            s.cover2 = Obj("Cover2", t);
            s.drawer1 = Obj("Drawer", t);
            // The corn sits under the drawer's mask. The machine-1 test checks that its local y
            // rises while baking.
            Sprite("corn", Obj("mask", s.drawer1.transform).transform);
            s.cover = Obj("Cover", t);
            Obj("popcorn", s.cover.transform);
            s.bowl = Obj("Bowl", t);
            // The food starts at y = -1 inside the bowl. The machine-2 test checks that it rises
            // above -0.5.
            s.food = Sprite("Food", s.bowl.transform, 0, -1);
            Sprite("1", s.food.transform);
            Go(s);
            return s;
        }

        [Fact]
        public void Step5BakesTwentySecondsOfSwitchedOnTimeThenMachine1GoesToStep6()
        {
            // Only switched-on time counts. 10 s on, 5 s off and 9.9 s on make 19.9 s, so the
            // slider still shows. 0.2 s more passes 20 s, the slider hides and the switch turns
            // off. Next appears 2 s later.
            Step5 s = Oven(3, 1);
            Transform corn = s.drawer1.transform.Find("mask/corn");
            s.TurnOn();
            Host.Run(10f);
            s.TurnOff();
            Assert.True(s.switchOff.activeSelf && !s.switchOn.activeSelf);
            Host.Run(5f);
            s.TurnOn();
            Host.Run(9.9f);
            Assert.True(s.progressSlider.activeSelf && corn.localPosition.y > 0.3f);
            Host.Run(0.2f);
            Assert.True(!s.progressSlider.activeSelf && s.switchOff.activeSelf);
            Assert.False(Shown("Btn_Next"));
            Host.Run(2f);
            Assert.True(Shown("Btn_Next"));
            Click("Btn_Next");
            // Machine 1 leads to Step6, which receives the corn type.
            Assert.Equal(3, Step<Step6>().cornType);
            Assert.True(Step<Step6>().gameObject.activeSelf);
        }

        [Fact]
        public void Step5Machine2PopsUnderItsHatAndGoesToStep7WithTheCornForStep8()
        {
            Step5 s = Oven(0, 2);
            // For machine 2, thirty popcorn pieces are created under the cover on entry.
            Assert.Equal(30, s.cover.transform.Find("popcorn").childCount);
            Host.Run(1f);
            Assert.True(Vector3.Distance(s.cover.transform.position, new Vector3(0, 2, 0)) < 0.01f);
            s.TurnOn2();
            // 20.1 s of switched-on time finishes machine 2 in one stretch.
            Host.Run(20.1f);
            Assert.True(!s.progressSlider.activeSelf && s.switchOff2.activeSelf && s.food.transform.localPosition.y > -0.5f);
            Host.Run(2f);
            Assert.True(Shown("Btn_Next"));
            Click("Btn_Next");
            // Machine 2 skips Step6. The corn type goes straight to Step8 while Step7 opens.
            Assert.Equal(0, Step<Step8>().cornType);
            Assert.True(Step<Step7>().gameObject.activeSelf);
        }

        [Fact]
        public void Step6SpoonsThePopcornTwiceIntoTheBowl()
        {
            Build();
            Step6 s = Step<Step6>();
            s.cornType = 4;
            // The bowl is both the pour target and a Container. The spoon is a pouring tool.
            s.bowl = Sprite("Bowl", s.transform, -3, 0, 2, typeof(PourLogic), typeof(Container));
            s.drawer = Obj("Drawer", s.transform);
            Sprite("corn", s.drawer.transform);
            s.spoon = Tool("Spoon", s.transform, 3, 0, true);
            Go(s);
            PourTwice(s.spoon, s.bowl);
            // After two pours the bowl's food1 child gets a url built from corn type 4.
            Assert.Equal("galvivex/1Rainbow_Popcorn_cut/7/bowl4_2.png", s.bowl.transform.Find("food1").GetComponent<DynamicAsset>().url);
            Assert.True(Shown("Btn_Next"));
            Click("Btn_Next");
            // Step6 also hands cornType to Step8 and opens Step7.
            Assert.Equal(4, Step<Step8>().cornType);
            Assert.True(Step<Step7>().gameObject.activeSelf);
        }

        [Fact]
        public void Step7PicksABoxThatFliesToItsPlaceAndStep8GetsIt()
        {
            Build();
            Step7 s = Step<Step7>();
            // Cup items are nested as anchor/item/cup, and the cup is the touchable sprite.
            s.cupScroll = Tray("CupScroll", s.transform, 3, "anchor/item/cup");
            s.cupPosition = Obj("CupPosition", s.transform);
            s.cupPosition.transform.position = new Vector3(0, 2, 0);
            Go(s);
            GameObject item = Find(s.cupScroll, "ViewPoint/Content/2/anchor/item");
            // On entry each cup's url is set from its item index, 2 here.
            Assert.Equal("galvivex/1Rainbow_Popcorn_cut/12/popcorn_box/icon_box/icon_box2.png", item.transform.Find("cup").GetComponent<DynamicAsset>().url);
            Tap(item.transform.Find("cup").gameObject);
            Host.Run(2.1f);
            // 2.1 s after the tap, the cup position has moved onto the picked item.
            Assert.True(Vector3.Distance(s.cupPosition.transform.position, item.transform.position) < 0.01f);
            Assert.True(Shown("Btn_Next"));
            Click("Btn_Next");
            // Next hides the tray and passes the picked index to Step8 as cupType.
            Assert.False(s.cupScroll.activeSelf);
            Assert.Equal(2, Step<Step8>().cupType);
            Assert.True(Step<Step8>().gameObject.activeSelf);
        }

        [Fact]
        public void Step8SpoonsThePopcornTwiceIntoTheBoxAndStep9GetsCornAndBox()
        {
            Build();
            Step8 s = Step<Step8>();
            s.cornType = 1;
            s.cupType = 3;
            s.bowl = Sprite("Box", s.transform, -3, 0, 2, typeof(PourLogic));
            s.popcorn = Sprite("Popcorn", s.bowl.transform, -3);
            s.front = Sprite("Front", s.bowl.transform, -3);
            s.drawer = Obj("Drawer", s.transform);
            Sprite("corn", Obj("mask", s.drawer.transform).transform);
            s.spoon = Tool("Spoon", s.transform, 3, 0, true);
            Go(s);
            // The front's url is set on entry from cupType 3.
            Assert.Equal("galvivex/1Rainbow_Popcorn_cut/12/popcorn_box/box_3.png", s.front.GetComponent<DynamicAsset>().url);
            PourTwice(s.spoon, s.bowl);
            // Two pours leave the popcorn at local y 1.5, compared to three decimals.
            Assert.Equal(1.5f, s.popcorn.transform.localPosition.y, 3);
            Assert.True(Shown("Btn_Next"));
            Click("Btn_Next");
            Step9 next = Step<Step9>();
            // cupType reaches Step9 as SelectCupNum.
            Assert.True(next.cornType == 1 && next.SelectCupNum == 3 && next.gameObject.activeSelf);
        }

        [Fact]
        public void Step9DecoratesFromToggledTraysResetsAndStep10GetsThePicks()
        {
            Build();
            Step9 s = Step<Step9>();
            s.cornType = 2;
            s.SelectCupNum = 1;
            Transform t = s.transform;
            s.cup = Obj("Cup", t);
            Sprite("front", s.cup.transform);
            s.popcorn = Sprite("Popcorn", t, 0, 1, 2);
            s.area = Sprite("Area", t, 0, -1.5f, 1);
            s.syrup = Sprite("Syrup", t);
            s.deco = Obj("Deco", t);
            string[] names = { "Syrup", "Candy", "Fruits", "Sprincle" };
            // Four trays of three items each, all hidden at first. Only toggle 0 starts on, and
            // each toggle's change calls its own Switch method.
            GameObject[] trays = names.Select(n => Tray(n + "Scroll", t, 3, "item")).ToArray();
            s.syrupScroll = trays[0];
            s.candyScroll = trays[1];
            s.fruitsScroll = trays[2];
            s.sprincleScroll = trays[3];
            s.toggleGroup = Obj("Toggles", t, typeof(ToggleGroup));
            Action<Toggle>[] switches = { s.SwitchSyrup, s.SwitchCandy, s.SwitchFruits, s.SwitchSprincle };
            s.toggleList = new List<Toggle>();
            for (int i = 0; i < 4; i++)
            {
                trays[i].SetActive(false);
                Toggle tog = Obj(names[i], s.toggleGroup.transform, typeof(Toggle)).GetComponent<Toggle>();
                tog.isOn = i == 0;
                // sw is read from the array inside the loop body. A lambda over switches[i] would
                // capture i, which is 4 once the loop ends.
                Action<Toggle> sw = switches[i];
                tog.onValueChanged.AddListener(_ => sw(tog));
                tog.group = s.toggleGroup.GetComponent<ToggleGroup>();
                s.toggleList.Add(tog);
            }
            Func<int, int, GameObject> item = (tray, i) => Find(trays[tray], "ViewPoint/Content/" + i + "/item");
            Go(s);
            // The 1.3 s wait lets the syrup tray come in. Picking syrup item 2 sets the syrup url
            // and ticks its row at once.
            Host.Run(1.3f);
            Tap(item(0, 2));
            Assert.Equal("galvivex/1Rainbow_Popcorn_cut/dec/syrup/2.png", s.syrup.GetComponent<DynamicAsset>().url);
            Assert.True(Ticked("syrup20g") && Shown("Btn_Next"));
            string[] rows = { "candies30g", "fruits30g", "sprincles30g" };
            for (int i = 1; i < 4; i++)
            {
                // Each later toggle shows its tray and hides the previous one. An item is picked
                // and then placed by tapping the popcorn, which ticks that tray's row.
                Host.Pointer(s.toggleList[i].gameObject, PointerEvent.Click);
                Host.Run(1.3f);
                Assert.True(trays[i].activeSelf && !trays[i - 1].activeSelf);
                Tap(item(i, 1));
                Tap(s.popcorn);
                Assert.True(Ticked(rows[i - 1]));
            }
            // The three placements leave 1 + 1 + 7 children under deco, and the candy placed first
            // is child 0.
            Assert.Equal(1 + 1 + 7, s.deco.transform.childCount);
            Assert.EndsWith("dec/candy/1.png", s.deco.transform.GetChild(0).GetComponent<DynamicAsset>().url);
            Host.Pointer(s.toggleList[0].gameObject, PointerEvent.Click);
            Host.Run(1.3f);
            Assert.True(s.syrupScroll.activeInHierarchy);
            // Reset clears the deco children, the syrup url, every tick and the tray's right mark.
            // One frame is run before counting the children.
            Click("Btn_Reset");
            Host.Frame();
            Assert.Equal(0, s.deco.transform.childCount);
            Assert.True(string.IsNullOrEmpty(s.syrup.GetComponent<DynamicAsset>().url));
            Assert.DoesNotContain(new[] { "syrup20g" }.Concat(rows), Ticked);
            Assert.False(Find(trays[0], "ViewPoint/Content/2/right").activeSelf);
            // Picking works again after reset. The last syrup pick, 0, reaches Step10 as
            // SelectSyrup, and SelectCupNum reaches it as boxType.
            Tap(item(0, 2));
            Assert.Equal("galvivex/1Rainbow_Popcorn_cut/dec/syrup/2.png", Url(s.syrup));
            Tap(item(0, 0));
            Host.Run(0.5f);
            Click("Btn_Next");
            Step10 next = Step<Step10>();
            Assert.True(next.SelectSyrup == 0 && next.cornType == 2 && next.boxType == 1 && next.gameObject.activeSelf);
        }

        // The deco is optional: eating runs without it as well.
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void Step10EatsByTappingTo90PercentEatsAgainAndNextLeavesForTheChooseSceneAfterTheAd(bool deco)
        {
            Build();
            Step10 s = Step<Step10>();
            Transform t = s.transform;
            s.popcorn = Sprite("Popcorn", t);
            s.front = Sprite("Front", t);
            s.syrup = Sprite("Syrup", t);
            s.deco = deco ? Obj("Deco", t) : null;
            s.area = Sprite("Area", t, 0, 0, 2);
            // FinalFood carries the painter, the completion checker and a 200×200 capture, and
            // starts inactive.
            s.finalFood = Obj("FinalFood", t, typeof(RenderTexturePainter), typeof(PaintCompleteChecker), typeof(ScreenCapture));
            s.finalFood.GetComponent<ScreenCapture>().width = s.finalFood.GetComponent<ScreenCapture>().height = 200;
            s.finalFood.SetActive(false);
            foreach (GameObject go in new[] { s.popcorn, s.front, s.syrup })
            {
                // InitCount runs again whenever any of the three images finishes loading.
                go.GetComponent<DynamicAsset>().onLoaded.AddListener(_ => s.InitCount());
            }
            Go(s);
            // On entry FinalFood is shown and the separate popcorn sprite is hidden.
            Assert.True(s.finalFood.activeSelf && !s.popcorn.activeSelf);
            for (int round = 0; round < 2; round++)
            {
                for (int i = 0; i < 9; i++)
                {
                    // Nine taps on a 3×3 grid 0.67 apart around the origin cover the size-2 area:
                    // i = 0 is at (-0.67, -0.67) and i = 8 at (0.67, 0.67). Eat Again and Next
                    // appear only after a further 1.1 s.
                    Tap(new Vector3(0.67f * (i % 3 - 1), 0.67f * (i / 3 - 1), 0));
                }
                Assert.False(Shown("Btn_EatAgain"));
                Host.Run(1.1f);
                Assert.True(Shown("Btn_Next") && Shown("Btn_EatAgain"));
                Click("Btn_EatAgain");
                Host.Run(0.6f);
            }
            // Two eaten rounds still count as one completed level.
            Assert.Equal(1, UnlockManager.instance.GetLvCompleteCount());
            TextWriter old = Console.Out;
            StringWriter log = new StringWriter();
            // Console output around the click is captured the same way as in LaunchTests.Logged,
            // with the writer restored in finally.
            Console.SetOut(log);
            try
            {
                Click("Btn_Next");
            }
            finally
            {
                Console.SetOut(old);
            }
            // Next logs that no ad is available, and the choose scene is the only scene loaded
            // afterwards.
            Assert.Contains("no ad to show (2722)", log.ToString());
            Assert.Equal(new[] { "0_3_ChooseScene" }, Host.Loaded);
        }
    }
}
