using System;
using System.Linq;
using System.Reflection;
using Module4_FrappuccinoScene;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.SceneKit;

namespace Game.Tests
{
    // The frappuccino module from the controller's Start to the return to the choose scene.
    public class FrappuccinoTests : EngineTest
    {
        /// <summary>
        /// Menu row names, built in this order. The controller test expects only the first seven to
        /// be shown, so salt5g exists in the menu but stays hidden for this module.
        /// </summary>
        static readonly string[] Rows = { "water500ml", "blueberries500g", "grapes500g", "pitaya500g", "whippedcream30g", "powderfoodcoloring30g", "sprincles30g", "salt5g" };
        /// <summary>
        /// Indexed by step number, so m_steps[3] is Step3; Go and Next both read active flags
        /// through this array.
        /// </summary>
        GameObject[] m_steps;
        GameObject m_lock;
        Func<int> m_nexts;

        // The controller over Step0..Step15 with their components switched off: a test switches on
        // the step it plays, so a step entered by Next only shows what was handed to it.
        public FrappuccinoTests()
        {
            GameObject root = new GameObject("Frappuccino");
            // Each step object is inactive and its component disabled, so nothing runs until Go
            // switches that step on.
            m_steps = new GameObject[16];
            for (int i = 0; i < 16; i++)
            {
                m_steps[i] = new GameObject("Step" + i);
                m_steps[i].SetActive(false);
                m_steps[i].transform.SetParent(root.transform);
                // Steps 1 to 15 are looked up by name in the assembly that holds Step1, so each
                // StepN type must live in Module4_FrappuccinoScene under exactly that name.
                Type t = i == 0 ? typeof(Step0) : typeof(Step1).Assembly.GetType("Module4_FrappuccinoScene.Step" + i);
                ((MonoBehaviour)m_steps[i].AddComponent(t)).enabled = false;
            }
            // The layer starts inactive; the controller test shows that the menu-click event is
            // what activates it.
            Menu = new GameObject("MenuLayer").AddComponent<MenuLayer>();
            Menu.gameObject.AddComponent<UIEffect>();
            Menu.gameObject.SetActive(false);
            Menu.btnClose = new GameObject("close").AddComponent<Image>();
            Menu.ingredientsGroup = new GameObject("group");
            foreach (string row in Rows)
            {
                // Each row gets a child named right, the tick that the menu turns on once that
                // ingredient is finished.
                Sprite(row, Menu.ingredientsGroup.transform);
                Sprite("right", Menu.ingredientsGroup.transform.Find(row));
            }
            m_lock = new GameObject("ScreenLock");
            m_lock.AddComponent<Image>();
            FrappuccinoController c = root.AddComponent<FrappuccinoController>();
            // menuLayer and ScreenLock are non-public fields of ModuleBase, so they are set by
            // reflection before the first frame lets the controller start.
            typeof(ModuleBase).GetField("menuLayer", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(c, Menu);
            typeof(ModuleBase).GetField("ScreenLock", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(c, m_lock);
            // The base constructor has already cleared the bus, so this counter survives for the
            // whole test and sees every show-next event from the start.
            m_nexts = Count(GameUIManager.EVENT_SHOW_NEXT_BTN);
        }

        /// <summary>
        /// Adds a listener that increments a captured local and returns a reader for it. Each call
        /// makes an independent counter, which stays registered until the next test's base
        /// constructor clears the bus.
        /// </summary>
        static Func<int> Count(string evt)
        {
            int n = 0;
            Messenger.AddListener(evt, () => n++);
            return () => n;
        }

        T Step<T>(int i) where T : StepBase
        {
            return m_steps[i].GetComponent<T>();
        }

        // Switches on step i and goes to it from Step0 (or another step).
        void Go(int i, int from = 0)
        {
            // The component is enabled before the object is activated, so the step runs at once;
            // `from` is switched off first so the Next check sees a single active step.
            m_steps[i].GetComponent<StepBase>().enabled = true;
            m_steps[from].SetActive(false);
            m_steps[i].SetActive(true);
        }

        /// <summary>
        /// Fails when no show-next event has been counted so far, then clicks Next. Afterwards
        /// exactly one step must be active: Next(2) passes only if Step2 alone is on and every
        /// other step is off.
        /// </summary>
        void Next(int expected)
        {
            Assert.True(m_nexts() > 0, "Next not shown");
            Messenger.DispatchEvent(GameUIManager.EVENT_CLICK_NEXT_BTN);
            Assert.Equal(new[] { expected }, Enumerable.Range(0, 16).Where(i => m_steps[i].activeSelf));
        }

        /// <summary>
        /// Each slash path is walked part by part, and a missing part is created as a sprite at its
        /// parent's position. "line/pos1" followed by "line/pos2" therefore makes one line node
        /// with two children. Existing nodes are reused, and go is returned so calls can nest.
        /// </summary>
        static GameObject Kids(GameObject go, params string[] names)
        {
            foreach (string name in names)
            {
                Transform t = go.transform;
                foreach (string part in name.Split('/'))
                {
                    t = t.Find(part) ?? Sprite(part, t, t.position.x, t.position.y).transform;
                }
            }
            return go;
        }

        static GameObject Tool(string name, Transform parent, float x, float y)
        {
            // A draggable tool: a sprite with a trigger child and a MySpriteDrag component.
            GameObject go = Kids(Sprite(name, parent, x, y, 1), "trigger");
            go.AddComponent<MySpriteDrag>();
            return go;
        }

        static GameObject Slider(Transform parent, params string[] marks)
        {
            // The marks become direct children, such as the star and tick names a step's progress
            // bar looks for.
            GameObject go = Kids(new GameObject("Slider"), marks);
            go.transform.SetParent(parent);
            go.AddComponent<Slider>();
            return go;
        }

        // A ScrollRectExtends with ViewPoint/Content and items named 1 and 2; the first path of each
        // item is the one tapped.
        static GameObject Scroll(Transform parent, params string[] paths)
        {
            GameObject scroll = new GameObject("Scroll");
            scroll.transform.SetParent(parent);
            scroll.AddComponent<RectTransform>();
            GameObject view = new GameObject("ViewPoint");
            view.transform.SetParent(scroll.transform);
            GameObject content = new GameObject("Content");
            content.transform.SetParent(view.transform);
            scroll.AddComponent<ScrollRectExtends>().content = content.AddComponent<RectTransform>();
            // Two items named 1 and 2 are placed at x = 3*i - 4.5, which gives -1.5 and 1.5, both
            // at y -3. Only the first path gets a collider and a SpriteTouch, so only that node
            // answers taps.
            for (int i = 1; i <= 2; i++)
            {
                GameObject item = Kids(Sprite(i.ToString(), content.transform, 3 * i - 4.5f, -3), paths);
                item.transform.Find(paths[0]).gameObject.AddComponent<BoxCollider2D>();
                item.transform.Find(paths[0]).gameObject.AddComponent<SpriteTouch>();
            }
            return scroll;
        }

        /// <summary>
        /// Press at the tool, move the pointer to the target's screen point, and give the step two
        /// frames to see the overlap. An optional hold in seconds keeps the drag going, as Step10
        /// needs for stirring, before the release.
        /// </summary>
        static void Drag(GameObject tool, GameObject onto, float hold = 0)
        {
            Press(tool.transform.position);
            Host.MouseMove(Host.ScreenPoint(onto.transform.position));
            Host.Frame(2);
            Host.Run(hold);
            Release();
        }

        [Fact]
        public void ControllerEntersTheModuleWithStep0AloneTheSevenRowsAndTheButtonsAndUnlockLiftsTheLock()
        {
            // Both counters are added after construction and before the first frame, so they catch
            // the events the controller sends when it starts.
            Func<int> home = Count(GameUIManager.EVENT_SHOW_HOME_BTN), menu = Count(GameUIManager.EVENT_SHOW_MENU_BTN);
            Host.Frame();
            // m_moduleId is non-public on ModuleManager, so it is read by reflection from the
            // singleton.
            Assert.Equal("food1.0_core_galaxyfrappuccino", typeof(ModuleManager).GetField("m_moduleId", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ModuleManager.Instance));
            Assert.Equal(new[] { 0 }, Enumerable.Range(0, 16).Where(i => m_steps[i].activeSelf));
            Assert.Equal(Rows.Take(7), Menu.ingredientsGroup.transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name));
            Assert.False(Menu.gameObject.activeSelf);
            // Each button is shown exactly once when the module starts.
            Assert.Equal((1, 1), (home(), menu()));
            Messenger.DispatchEvent(GameUIManager.EVENT_CLICK_MENU_BTN);
            Assert.True(Menu.gameObject.activeSelf);
            // The unlock event carries the argument 0 and switches off the lock's Image.
            Messenger.DispatchEvent("event_unlock_food", 0);
            Assert.False(m_lock.GetComponent<Image>().enabled);
        }

        [Fact]
        public void Step1PickedCupFliesToItsPlaceAndGoesToStep2()
        {
            Step1 step = Step<Step1>(1);
            step.cupScroll = Scroll(m_steps[1].transform, "anchor/item/cup", "anchor/item/cupdown", "anchor/item/top", "anchor/item/topdown");
            // The target slot at (0, 1); the picked item must end exactly there.
            step.cupPosition = Sprite("pos", m_steps[1].transform, 0, 1);
            Host.Frame();
            Go(1);
            // 1.5 seconds lets the scroll show its items before item 2's cup image path is
            // checked.
            Host.Run(1.5f);
            Assert.Equal("galvivex/4galaxy_frappuccino_cut/1/cup2.png", Url(step.cupScroll, "ViewPoint/Content/2/anchor/item/cup"));
            GameObject item = step.cupScroll.transform.Find("ViewPoint/Content/2/anchor/item").gameObject;
            Tap(item.transform.Find("cup").gameObject);
            // 2.2 seconds covers the flight; item 2's anchor/item ends at the cup slot, and the
            // cup type handed to Step2 is the item number, 2.
            Host.Run(2.2f);
            Assert.Equal(new Vector3(0, 1, 0), item.transform.position);
            Next(2);
            Assert.Equal(2, Step<Step2>(2).cupType);
            Assert.False(step.cupScroll.activeSelf);
        }

        [Fact]
        public void Step2PoursBlueberryThenEachFruitSlushyAsLayersAndHandsTheCupToStep10()
        {
            Step2 step = Step<Step2>(2);
            // The cup gets a front and one layer per slushy (slusy1 to slusy3), and PourLogic so
            // the slushy tool can pour into it.
            step.cup = Kids(Sprite("cup", m_steps[2].transform, 3, 0, 2), "front", "slusy1", "slusy2", "slusy3");
            step.slushy = Tool("Slushy", m_steps[2].transform, -3, 0);
            step.cup.AddComponent<PourLogic>();
            step.cupType = 4;
            Host.Frame();
            Go(2);
            // Each round pours slushy k. Before Next the counter reads k - 1, one for each earlier
            // round. The first two rounds go to Step3 to make the next fruit's slushy, and the
            // third goes to Step10.
            for (int k = 1; k <= 3; k++)
            {
                Assert.Equal("galvivex/4galaxy_frappuccino_cut/3/blender_slushy" + k + ".png", Url(step.slushy));
                Host.Run(1);
                Drag(step.slushy, step.cup);
                Assert.True(step.cup.transform.Find("slusy" + k).gameObject.activeSelf);
                Assert.Equal(k - 1, m_nexts());
                Host.Run(3);
                // Three seconds after the pour, the layer shows the cup image for slushy k.
                Assert.Equal("galvivex/4galaxy_frappuccino_cut/4/cup_slushy" + k + ".png", Url(step.cup, "slusy" + k));
                Assert.True(Ticked("blueberries500g"));
                Next(k < 3 ? 3 : 10);
                if (k < 3)
                {
                    // Step2 hands the next fruit number to Step6, so round 1 sends 2 and round 2
                    // sends 3.
                    Assert.Equal(k + 1, Step<Step6>(6).fruitType);
                    // Step9's Next marks the slushy done and comes back.
                    step.isSlushy2Finish = true;
                    // After round 1 only slushy 2 is marked done; after round 2 slushy 3 is marked
                    // done too, so the third round ends the step.
                    step.isSlushy3Finish = k == 2;
                    m_steps[3].SetActive(false);
                    m_steps[2].SetActive(true);
                }
            }
            // Step10 receives the cup type and the three layer colours in pour order, and the
            // slushy tool ends back at its start point (-3, 0).
            Assert.Equal(4, Step<Step10>(10).cupType);
            Assert.Equal(new[] { 1, 2, 3 }, Step<Step10>(10).colorArray);
            Assert.Equal(new Vector3(-3, 0, 0), step.slushy.transform.position);
        }
        [Fact]
        public void Step3PickedMouldIsTickedAndGoesToStep4()
        {
            Step3 step = Step<Step3>(3);
            // Each mould item has a model to tap and a right tick, which starts hidden.
            step.cupScroll = Scroll(m_steps[3].transform, "model", "right");
            Host.Frame();
            Go(3);
            // 4.1 seconds lets the moulds appear before any tap counts.
            Host.Run(4.1f);
            GameObject item = step.cupScroll.transform.Find("ViewPoint/Content/2").gameObject;
            Assert.False(item.transform.Find("right").gameObject.activeSelf);
            Tap(item.transform.Find("model").gameObject);
            Assert.True(item.transform.Find("right").gameObject.activeSelf);
            // Picks made during a bounce leave both moulds at their own scale.
            GameObject other = step.cupScroll.transform.Find("ViewPoint/Content/1").gameObject;
            Host.Run(0.3f);
            Tap(other.transform.Find("model").gameObject);
            Host.Run(0.3f);
            Tap(item.transform.Find("model").gameObject);
            Host.Run(1.1f);
            // Taps made 0.3 seconds apart, while a pick bounce is still running, leave both moulds
            // back at scale one after 1.1 seconds.
            Assert.Equal((Vector3.one, Vector3.one), (item.transform.localScale, other.transform.localScale));
            Next(4);
            // The picked item number becomes Step4's ice type, here 2.
            Assert.Equal(2, Step<Step4>(4).iceType);
            // A later loop can pick the mould of the earlier one.
            Host.Run(1.1f);
            // Going back from Step4 clears the tick, so the same mould can be picked again and
            // still reaches Next.
            Go(3, 4);
            Host.Run(4.1f);
            Assert.False(item.transform.Find("right").gameObject.activeSelf);
            Tap(item.transform.Find("model").gameObject);
            Assert.True(item.transform.Find("right").gameObject.activeSelf);
            Next(4);
        }

        [Fact]
        public void Step4KettlePouredFourTimesFillsTheMouldAndGoesToStep5()
        {
            Step4 step = Step<Step4>(4);
            Transform s = m_steps[4].transform;
            // The step reads referenceCanvas, so a Canvas with a CanvasScaler is supplied.
            step.referenceCanvas = new GameObject("Canvas").AddComponent<RectTransform>().gameObject.AddComponent<CanvasScaler>();
            step.kettle = Tool("Kettle", s, -4, 0);
            step.kettle.AddComponent<PourTool>();
            step.model = Kids(Sprite("model", s, 3, -1, 2), "water1", "water2", "water3", "water4");
            step.model.AddComponent<PourLogic>();
            step.kettlePos = Sprite("kettlePos", s, -4, 0);
            step.iceType = 2;
            Host.Frame();
            Go(4);
            // Each pour fills the next water layer to full alpha within two decimals. No Next is
            // shown before the fourth pour.
            for (int i = 1; i <= 4; i++)
            {
                Host.Run(1);
                Drag(step.kettle, step.model);
                Host.Run(4.6f);
                Assert.Equal(1, step.model.transform.Find("water" + i).GetComponent<SpriteRenderer>().color.a, 2);
                Assert.Equal(0, m_nexts());
            }
            Host.Run(1);
            // Water is ticked one second after the fourth fill, and the ice type is passed on to
            // Step5.
            Assert.True(Ticked("water500ml"));
            Next(5);
            Assert.Equal(2, Step<Step5>(5).iceType);
        }

        [Fact]
        public void Step5FreezeResetsWhenStoppedEarlyCracksWhenLateAndSucceedsInTheWindow()
        {
            Step5 step = Step<Step5>(5);
            Transform s = m_steps[5].transform;
            // A slider carrying the star and tick marks that the freeze progress bar uses.
            step.progressSlider = Slider(s, "Star1", "Star2", "Right");
            // The mould is a draggable tool whose water layers turn to ice. It also holds a hidden
            // frost particle node and a hidden cracked-ice node.
            step.model = Kids(Tool("Model", s, -4, 0), "water1", "water2", "water3", "water4", "FreezeSnow", "ice");
            step.model.transform.Find("FreezeSnow").gameObject.AddComponent<ParticleSystem>().gameObject.SetActive(false);
            step.model.transform.Find("ice").gameObject.SetActive(false);
            step.freezer = Sprite("freezer", s, 3, 0, 2);
            step.freezer.AddComponent<PutLogic>();
            step.door = Kids(Sprite("door", s, 5, 0), "icedoor");
            step.switchOn = Sprite("on", s);
            step.switchOff = Sprite("off", s);
            step.closePosition = Sprite("close", s, 3, 0);
            step.openPosition = Sprite("open", s, 5, 0);
            step.iceType = 3;
            Slider slider = step.progressSlider.GetComponent<Slider>();
            Host.Frame();
            Go(5);
            Host.Run(1);
            Drag(step.model, step.freezer);
            Host.Run(1.6f);
            // 1.6 seconds after the mould is put in, the door sits at the closed position (3, 0).
            Assert.Equal(step.closePosition.transform.position, step.door.transform.position);
            step.TurnOn();
            Host.Run(3);
            // Switching off after three seconds, before the window, sets the bar back to zero.
            step.TurnOff();
            Assert.Equal(0, slider.normalizedValue);

            step.TurnOn();
            // Running 10.1 seconds overshoots: the cracked ice shows and the on switch is hidden.
            Host.Run(10.1f);
            Assert.True(step.model.transform.Find("ice").gameObject.activeSelf);
            Assert.False(step.switchOn.activeSelf);
            // A switch press while the cracked mould comes out starts nothing.
            step.TurnOn();
            Host.Run(3.6f);
            Assert.False(step.switchOn.activeSelf);
            Assert.Equal(0, slider.normalizedValue);
            // 3.6 seconds later the cracked mould has come out to (3, -2.75), and no Next has been
            // shown.
            Assert.Equal(new Vector3(3, -2.75f, 0), step.model.transform.position);
            Assert.Equal(0, m_nexts());

            Drag(step.model, step.freezer);
            Host.Run(1.6f);
            step.TurnOn();
            // Eight seconds falls inside the window. Stopping there turns water1 into the ice
            // image for ice type 3, and Next leads on to Step6.
            Host.Run(8);
            step.TurnOff();
            Host.Run(2.1f);
            Assert.Equal("galvivex/4galaxy_frappuccino_cut/mode/ice3_1.png", Url(step.model, "water1"));
            Next(6);
            // The ice type is handed on to Step7.
            Assert.Equal(3, Step<Step7>(7).iceType);
        }

        [Fact]
        public void Step6KnifeCutsTheDragonFruitTwiceAndGoesToStep7()
        {
            Step6 step = Step<Step6>(6);
            Transform s = m_steps[6].transform;
            step.knife = Tool("knife", s, -4, 0);
            step.knifePos = Sprite("knifePos", s, -4, 0);
            // Every public GameObject field of Step6 whose name starts with fruit becomes a
            // cuttable sprite at (2, 0) with line/pos1 and line/pos2 cut marks.
            foreach (FieldInfo f in typeof(Step6).GetFields().Where(f => f.Name.StartsWith("fruit") && f.FieldType == typeof(GameObject)))
            {
                GameObject fruit = Kids(Sprite(f.Name, s, 2, 0, 2), "line/pos1", "line/pos2");
                fruit.AddComponent<CutLogic>();
                f.SetValue(step, fruit);
            }
            step.fruitType = 2;
            Host.Frame();
            Go(6);
            Host.Run(1);
            // With fruit type 2 the first cut swaps fruit2 for fruit2_2 and shows no Next; the
            // second cut shows fruit2_3.
            Drag(step.knife, step.fruit2);
            Host.Run(2.1f);
            Assert.False(step.fruit2.activeSelf);
            Assert.True(step.fruit2_2.activeSelf);
            Assert.Equal(0, m_nexts());
            Drag(step.knife, step.fruit2_2);
            Host.Run(3);
            Assert.True(step.fruit2_3.activeSelf);
            Next(7);
            Assert.Equal(2, Step<Step7>(7).fruitType);
        }

        /// <summary>
        /// Builds numbered names: Names("pos", 3) gives pos1, pos2, pos3.
        /// </summary>
        static string[] Names(string prefix, int n)
        {
            return Enumerable.Range(1, n).Select(i => prefix + i).ToArray();
        }

        [Fact]
        public void Step7BothBowlsEmptiedGoToStep8WithThePiecesBackInTheBowls()
        {
            Step7 step = Step<Step7>(7);
            Transform s = m_steps[7].transform;
            // The ice bowl has four pieces and four slots, and the fruit bowl has six of each; the
            // nested Kids calls add the pieces first, then the slots.
            step.icebowl = Kids(Kids(Sprite("icebowl", s, -3, 0), Names("ice", 4)), Names("pos", 4));
            step.fruitbowl = Kids(Kids(Sprite("fruitbowl", s, 3, 0), Names("fruit", 6)), Names("pos", 6));
            step.kettle = Sprite("kettle", s, 0, 2);
            step.icebowlPos = Sprite("icebowlPos", s, -3, 0);
            step.fruitbowlPos = Sprite("fruitbowlPos", s, 3, 0);
            step.fruitType = 3;
            step.iceType = 2;
            Host.Frame();
            Go(7);
            Host.Run(1);
            step.OnIceBowlClick();
            Host.Run(2);
            step.OnFruitBowlClick();
            Host.Run(4);
            // Four seconds after the fruit-bowl tap the ice bowl is gone, but Next only comes 1.5
            // seconds later.
            Assert.False(step.icebowl.activeSelf);
            Assert.Equal(0, m_nexts());
            Host.Run(1.5f);
            Next(8);
            // Step9 receives both the fruit type and the ice type, and the last fruit piece sits
            // back on its slot.
            Assert.Equal((3, 2), (Step<Step9>(9).fruitType, Step<Step9>(9).iceType));
            Assert.Equal(step.fruitbowl.transform.Find("pos6").position, step.fruitbowl.transform.Find("fruit6").position);
        }

        [Fact]
        public void Step8PickedMachineGoesToStep9()
        {
            Step8 step = Step<Step8>(8);
            Transform s = m_steps[8].transform;
            step.machine1 = Sprite("machine1", s, -3, 0);
            step.machine2 = Sprite("machine2", s, 3, 0);
            step.right1 = Sprite("right1", s);
            step.right2 = Sprite("right2", s);
            Host.Frame();
            Go(8);
            Host.Run(1);
            // Touching machine2 shows its tick 1.1 seconds later, and the machine number, 2,
            // reaches Step9.
            step.OnTouchMachine(step.machine2);
            Host.Run(1.1f);
            Assert.True(step.right2.activeSelf);
            Next(9);
            Assert.Equal(2, Step<Step9>(9).selectMachine);
        }

        [Fact]
        public void Step9BlenderOrCrankMakesTheSlushyAndReturnsToStep2()
        {
            Step9 step = Step<Step9>(9);
            Transform s = m_steps[9].transform;
            step.progressSlider = Slider(s, "Star1", "Star2", "Star3");
            // Both machines share one cup layout: six fruit layers, four ice layers and a masked
            // food layer.
            string[] cup = Names("cup/fruit", 6).Concat(Names("cup/ice", 4)).Concat(new[] { "cup/mask/food" }).ToArray();
            step.machine1 = Kids(Kids(Sprite("machine1", s, -3, 0), cup), "switch");
            step.machine2 = Kids(Kids(Sprite("machine2", s, 3, 0), cup), "handle/trigger");
            step.handle = step.machine2.transform.Find("handle").gameObject;
            step.selectMachine = 1;
            step.fruitType = 2;
            Host.Frame();
            Go(9);
            step.OnTouchMachine1();
            // The blender path: one touch, then 10.2 seconds of running. Fruit type 2 ticks pitaya
            // and shows the slushy2 blender image.
            Host.Run(10.2f);
            Assert.True(Ticked("pitaya500g"));
            Assert.Equal("galvivex/4galaxy_frappuccino_cut/3/blender_slushy2.png", Url(step.machine1, "cup/mask/food"));
            Next(2);
            Assert.True(Step<Step2>(2).isSlushy2Finish);

            step.selectMachine = 2;
            step.fruitType = 3;
            // The previous Next left Step2 active, so Step2 is the one switched off here.
            Go(9, 2);
            step.OnTouchMachine2();
            Host.MouseDown();
            // The crank path: 630 frames of the held pointer alternating between screen x 640 and
            // 680 at y 360. For fruit type 3 this ticks grapes, and Next marks slushy 3 done.
            for (int i = 0; i < 630; i++)
            {
                Host.MouseMove(new Vector3(640 + 40 * (i % 2), 360, 0));
                Host.Frame();
            }
            step.OnLeaveMachine2();
            Host.MouseUp();
            Assert.True(Ticked("grapes500g"));
            Next(2);
            Assert.True(Step<Step2>(2).isSlushy3Finish);
        }

        [Fact]
        public void Step10StirredTenSecondsShowsTheLayersThenMixAndGoesToStep11()
        {
            Step10 step = Step<Step10>(10);
            Transform s = m_steps[10].transform;
            step.normalBlender = Kids(Tool("NormalBlender", s, -4, 0), "CreamBit");
            step.normalBlender.AddComponent<MixLogic>();
            step.normalBlender.transform.Find("CreamBit").gameObject.AddComponent<Particle2DSystem>();
            // PourLogic on the bowl lets the blender register over it.
            step.bowl = Kids(Sprite("bowl", s, 3, 0, 2), "front", "food");
            step.bowl.AddComponent<PourLogic>();
            step.mask = Kids(Sprite("mask", s), Names("slusy", 3));
            step.progressSlider = Slider(s, "Star1", "Star2", "Star3");
            step.cupType = 4;
            step.colorArray = new[] { 1, 2, 3 };
            Host.Frame();
            Go(10);
            Host.Run(1);
            // The mask layers take the images of the colours handed in, so slusy3 shows slushy
            // colour 3.
            Assert.Equal("galvivex/4galaxy_frappuccino_cut/4/cup_slushy3.png", Url(step.mask, "slusy3"));
            // The blender is held over the bowl for 10.2 seconds of stirring before release. That
            // hides the layer mask, and one second later the blender object is destroyed, which
            // the Unity null check detects.
            Drag(step.normalBlender, step.bowl, 10.2f);
            Assert.False(step.mask.activeSelf);
            Host.Run(1);
            Assert.True(step.normalBlender == null);
            Next(11);
            Assert.Equal(4, Step<Step11>(11).cupType);
        }

        [Fact]
        public void Step11CreamPaintedAfterTheCanIsOpenedGoesToStep12()
        {
            Step11 step = Step<Step11>(11);
            Transform s = m_steps[11].transform;
            step.creamPainter = Tool("Painter", s, -4, 0);
            step.cup = Kids(Sprite("cup", s, 2, 0), "front");
            step.cream = Sprite("cream", s, 2, 0);
            // The cream covers x 1 to 3 and y -0.5 to 0.5, matching the painter canvas size.
            step.cream.AddComponent<BoxCollider2D>().size = new Vector2(2, 1);
            step.cream.AddComponent<PaintLogic>();
            step.cream.AddComponent<RenderTexturePainter>().canvasSize = new Vector2(2, 1);
            PaintCompleteChecker checker = step.cream.AddComponent<PaintCompleteChecker>();
            step.cupType = 4;
            Host.Frame();
            Go(11);
            Host.Run(1);
            Drag(step.creamPainter, step.cream);
            // Dragging the painter before the can is opened paints nothing.
            Assert.Equal(0, checker.Progress);
            step.OnPainterTouch();
            Press(new Vector3(-4, 0, 0));
            // Sweeps x from 0.9 to 3.1 in 0.1 steps along y 0, two frames per step, across the
            // full cream width.
            for (float x = 0.9f; x <= 3.1f; x += 0.1f)
            {
                Host.MouseMove(Host.ScreenPoint(new Vector3(x, 0, 0)));
                Host.Frame(2);
            }
            Release();
            Assert.True(checker.Progress >= 0.91f);
            Assert.True(Ticked("whippedcream30g"));
            Next(12);
            Assert.Equal(4, Step<Step12>(12).cupType);
        }

        [Fact]
        public void Step12ThreeColoursThenTwoToppingsGoToStep13()
        {
            Step12 step = Step<Step12>(12);
            Transform s = m_steps[12].transform;
            step.cup = Kids(Sprite("cup", s, 2, 0, 2), "front");
            step.cup.AddComponent<PourLogic>();
            // Five powders sit at x -4 to 0. Only the first three are active at the start; each
            // has its in-cup sprite set through the public powderN and powderincupN fields.
            for (int i = 1; i <= 5; i++)
            {
                GameObject powder = Tool("Powder" + i, s, i - 5, -3);
                powder.AddComponent<PourTool>();
                powder.SetActive(i < 4);
                typeof(Step12).GetField("powder" + i).SetValue(step, powder);
                typeof(Step12).GetField("powderincup" + i).SetValue(step, Sprite("in" + i, s));
            }
            step.cupType = 4;
            Host.Frame();
            Go(12);
            Host.Run(1);
            // Three colours in the order 2, 1, 3, then the toppings 5 and 4, with 5.5 seconds
            // after each drag.
            GameObject[] order = { step.powder2, step.powder1, step.powder3, step.powder5, step.powder4 };
            for (int i = 0; i < 5; i++)
            {
                // Before the fourth drag, the colouring tick and an active powder4 must not both
                // hold; from the fourth drag on, both hold.
                Assert.Equal(i >= 3, Ticked("powderfoodcoloring30g") && step.powder4.activeSelf);
                Drag(order[i], step.cup);
                Host.Run(5.5f);
            }
            Assert.True(Ticked("sprincles30g"));
            Next(13);
            Assert.Equal(4, Step<Step13>(13).cupType);
        }

        [Fact]
        public void Step13LidDroppedOnTheCupGoesToStep14()
        {
            Step13 step = Step<Step13>(13);
            Transform s = m_steps[13].transform;
            step.cover = Tool("Cover", s, -4, 0);
            step.cup = Kids(Sprite("cup", s, 2, 0, 2), "front");
            step.cup.AddComponent<PourLogic>();
            step.pos1 = Sprite("pos1", s, 2, 2);
            step.pos2 = Sprite("pos2", s, 2, 1);
            step.cupType = 4;
            Host.Frame();
            Go(13);
            Host.Run(1);
            // The lid ends at pos2 2.8 seconds after the drop, and a particle system under the cup
            // is playing.
            Drag(step.cover, step.cup);
            Host.Run(2.8f);
            Assert.Equal(step.pos2.transform.position, step.cover.transform.position);
            Assert.True(step.cup.GetComponentInChildren<Particle2DSystem>().isPlaying);
            Next(14);
            Assert.Equal(4, Step<Step14>(14).cupType);
        }

        [Fact]
        public void Step14PickedStrawGoesIntoTheCupAndToStep15()
        {
            Step14 step = Step<Step14>(14);
            // Each scroll item is just a tappable straw.
            step.strawScroll = Scroll(m_steps[14].transform, "straw");
            step.cup = Kids(Sprite("cup", m_steps[14].transform, 0, 1), "front", "straw");
            step.cup.transform.Find("straw").gameObject.SetActive(false);
            step.cupType = 4;
            Host.Frame();
            Go(14);
            Host.Run(1.1f);
            // Tapping item 2's straw shows the cup's straw with the straw2 image, and Step15
            // receives the cup type and straw number 2.
            Tap(step.strawScroll.transform.Find("ViewPoint/Content/2/straw").gameObject);
            Assert.True(step.cup.transform.Find("straw").gameObject.activeSelf);
            Assert.Equal("galvivex/4galaxy_frappuccino_cut/6/straw2.png", Url(step.cup, "straw"));
            Next(15);
            Assert.Equal((4, 2), (Step<Step15>(15).cupType, Step<Step15>(15).strawType));
        }

        [Fact]
        public void Step15DrinkIsDrunkBySipsAndNextReturnsToTheChooseScene()
        {
            Step15 step = Step<Step15>(15);
            Transform s = m_steps[15].transform;
            step.cup = Kids(Sprite("cup", s), "front", "straw");
            foreach (Transform t in step.cup.transform)
            {
                // Each child of the cup carries a DynamicAsset, and its onLoaded calls InitCount
                // after the image loads.
                t.GetComponent<DynamicAsset>().onLoaded.AddListener(go => step.InitCount());
            }
            step.drink = Sprite("drink", s);
            step.area = Sprite("area", s, 0, 0, 2);
            step.finalFood = new GameObject("finalFood");
            step.finalFood.SetActive(false);
            step.finalFood.AddComponent<RenderTexturePainter>();
            PaintCompleteChecker checker = step.finalFood.AddComponent<PaintCompleteChecker>();
            ScreenCapture capture = step.finalFood.AddComponent<ScreenCapture>();
            // The capture is 200 by 200.
            capture.width = capture.height = 200;
            Func<int> again = Count(GameUIManager.EVENT_SHOW_EATAGAIN_BTN);
            Host.Frame();
            Go(15);
            Host.Frame(2);
            // Two frames after entry, the final food is showing and the drink sprite is hidden.
            Assert.True(step.finalFood.activeSelf);
            Assert.False(step.drink.activeSelf);
            // Sixteen taps on a 4 by 4 grid at plus or minus 0.25 and 0.75, covering the area
            // around the origin.
            float[] at = { -0.75f, -0.25f, 0.25f, 0.75f };
            foreach (Vector3 sip in at.SelectMany(x => at.Select(y => new Vector3(x, y, 0))))
            {
                Press(sip);
                Release();
            }
            Assert.True(checker.Progress >= 0.9f);
            Host.Run(1.1f);
            // 1.1 seconds after the drink is finished, eat-again is shown once; the Next click
            // then loads only the choose scene.
            Assert.Equal(1, again());
            Messenger.DispatchEvent(GameUIManager.EVENT_CLICK_NEXT_BTN);
            Host.Frame();
            Assert.Equal(new[] { "0_3_ChooseScene" }, Host.Loaded);
        }
    }
}

