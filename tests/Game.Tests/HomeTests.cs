using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.SceneKit;

namespace Game.Tests
{
    // Home and choose screens, the module buttons, menu, popups and rate us.
    public class HomeTests : EngineTest
    {
        static void Click(GameObject go)
        {
            Host.Pointer(go, PointerEvent.Click);
        }

        // A GameUI under /Canvas; buttons named in `effect` carry a UIEffect that only deactivates.
        static GameUIManager GameUI(bool active, string[] effect, params string[] plain)
        {
            // An existing /Canvas is reused, so GameUIs, popups and scrolls built in one test
            // share a single root.
            Transform canvas = (GameObject.Find("/Canvas") ?? Obj("Canvas", null, typeof(Canvas))).transform;
            GameUIManager ui = Obj("GameUI", canvas).AddComponent<GameUIManager>();
            foreach (string name in effect.Concat(plain))
            {
                GameObject btn = Obj(name, ui.transform, typeof(Image));
                if (effect.Contains(name))
                {
                    // With isDestroy false the effect only deactivates its button, so the same
                    // button object can be checked across hide and show.
                    btn.AddComponent<UIEffect>().isDestroy = false;
                }
                // The home screen starts its buttons hidden for the logo to reveal; the module bar
                // and the choose screen start them active.
                btn.SetActive(active);
            }
            return ui;
        }

        static GameObject Btn(GameUIManager ui, string name)
        {
            return ui.GetButton(name);
        }

        static HomeSceneController Home(out GameUIManager ui, out GameObject logo)
        {
            ui = GameUI(false, new[] { "Btn_Start", "Btn_Shop", "Btn_Rateus", "Btn_Policy" });
            // The logo sits beside the GameUI under the canvas and carries the two effects the
            // home screen plays on it.
            logo = Obj("Logo", ui.transform.parent, typeof(UIEffect), typeof(ScaleEffect));
            HomeSceneController home = Obj("Home", null).AddComponent<HomeSceneController>();
            home.m_logo = logo;
            // m_gameUI is non-public on BasePageManager, so it is set by reflection before the
            // frame that starts the controller.
            typeof(BasePageManager).GetField("m_gameUI", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(home, ui.gameObject);
            Host.Frame();
            return home;
        }

        [Fact]
        public void HomeButtonsAppearAfterTheLogoAndStartLoadsTheChooseSceneOnce()
        {
            Home(out GameUIManager ui, out GameObject logo);
            Assert.False(Btn(ui, "Btn_Start").activeSelf);
            // At 0.6 seconds the buttons are shown while the logo is still scaled above one; by
            // 1.2 seconds it is back to one.
            Host.Run(0.6f);
            Assert.True(Btn(ui, "Btn_Start").activeSelf && Btn(ui, "Btn_Policy").activeSelf);
            Assert.True(logo.transform.localScale.x > 1f);
            Host.Run(0.6f);
            Assert.Equal(1f, logo.transform.localScale.x, 3);
            GameObject start = Btn(ui, "Btn_Start");
            // The second click must not load again, and the start particle plays at sorting order
            // 100.
            Click(start);
            Click(start);
            Particle2DSystem particle = start.GetComponentInChildren<Particle2DSystem>();
            Assert.True(particle.isPlaying);
            Assert.Equal(100, particle.sortingOrder);
            Assert.Equal(new[] { MySceneManager.ChooseScene }, Host.Loaded);
        }

        [Fact]
        public void HomeOpensShopRateAndPolicyAndEscapeOpensOneExitPopup()
        {
            Home(out GameUIManager ui, out GameObject logo);
            // 1.2 seconds lets the buttons appear before they are clicked, and each popup gets 0.6
            // seconds to settle.
            Host.Run(1.2f);
            Transform canvas = GameObject.Find("/Canvas").transform;
            Click(Btn(ui, "Btn_Shop"));
            Assert.NotNull(canvas.GetComponentInChildren<ShopLayer>());
            Host.Run(0.6f);
            Click(Btn(ui, "Btn_Rateus"));
            Assert.NotNull(canvas.GetComponentInChildren<RateUsPopUp>());
            Host.Run(0.6f);
            Click(Btn(ui, "Btn_Policy"));
            Assert.Equal(new[] { "https://www.studio.example/privacy/" }, Host.Urls);
            // Escape pressed on two frames still leaves a single exit popup, parented to the
            // canvas.
            for (int i = 0; i < 2; i++)
            {
                Host.Key(KeyCode.Escape);
                Host.Frame();
            }
            ExitPopUp exit = Assert.Single(UnityEngine.Object.FindObjectsOfType<ExitPopUp>());
            Assert.Same(canvas, exit.transform.parent);
            // Yes quits the application, which is seen only in the log; No destroys the popup
            // within 0.4 seconds.
            Assert.Contains("Application.Quit", LaunchTests.Logged(() => Click(exit.btnYES.gameObject)));
            Click(exit.btnNo.gameObject);
            Host.Run(0.4f);
            Assert.True(exit == null);
        }

        /// <summary>
        /// Dish order matches the scene list in the module-loading test: index 3 is frappuccino.
        /// </summary>
        static readonly string[] Dishes = { "popcorn", "waffle", "icecream", "frappuccino", "hotdog" };

        // The choose scene: a GameUI with Home, the dish scroll (ViewPoint/Content) and the controller.
        static SelectController Choose(Action<GameObject> beforeStart = null)
        {
            GameUIManager ui = GameUI(true, new string[0], "Btn_Home");
            GameObject scrollGo = Obj("ItemScroll", ui.transform.parent, typeof(RectTransform));
            ScrollRectExtends scroll = scrollGo.AddComponent<ScrollRectExtends>();
            scroll.isAutoEnter = true;
            Transform view = Obj("ViewPoint", scrollGo.transform, typeof(RectTransform)).transform;
            scroll.content = Obj("Content", view, typeof(RectTransform)).GetComponent<RectTransform>();
            scroll.content.sizeDelta = new Vector2(1000, 300);
            GameObject ctrlGo = Obj("Select", null);
            // The controller object stays inactive while it is wired, so its Awake and Start wait
            // for the SetActive call below, after beforeStart has run.
            ctrlGo.SetActive(false);
            SelectController ctrl = ctrlGo.AddComponent<SelectController>();
            ctrl.gameUI = ui.gameObject;
            ctrl.itemScroll = scrollGo;
            for (int i = 0; i < Dishes.Length; i++)
            {
                GameObject dish = Obj(Dishes[i], scroll.content, typeof(Image), typeof(Button), typeof(ItemEffect));
                // Five dishes 200 apart, at -400, -200, 0, 200 and 400.
                dish.transform.localPosition = new Vector3(200 * i - 400, 0, 0);
                dish.GetComponent<Button>().onClick.AddListener(() => ctrl.EnterScene(dish));
            }
            if (beforeStart != null)
            {
                // Lets a test add components to the scroll, such as a RewardManager, before the
                // controller starts.
                beforeStart(scrollGo);
            }
            ctrlGo.SetActive(true);
            Host.Frame();
            return ctrl;
        }

        static GameObject Dish(string name)
        {
            return GameObject.Find("/Canvas/ItemScroll/ViewPoint/Content/" + name);
        }

        [Fact]
        public void ChooseScrollKeepsButtonsOffUntilSettledWhileTheItemsJump()
        {
            Choose();
            Button button = Dish("waffle").GetComponent<Button>();
            // Dish buttons are off during the entry. The dishes have risen by 0.3 seconds, the
            // buttons are still off at 8.9 seconds and on at 9.1, with the content centred at x 0.
            Assert.False(button.enabled);
            float y = Dish("waffle").transform.localPosition.y;
            Host.Run(0.3f);
            Assert.True(Dish("waffle").transform.localPosition.y > y);
            Host.Run(8.6f);
            Assert.False(button.enabled);
            Host.Run(0.2f);
            Assert.True(button.enabled);
            Assert.Equal(0f, Dish("waffle").transform.parent.position.x, 3);
        }

        [Fact]
        public void TappingADishPlaysItsEffectAndLoadsItsModuleOnceASecondLater()
        {
            string[] scenes = { "1_1_PopCornScene", "1_2_WaffleScene", "1_3_IceCreamScene", "1_4_FrappuccinoScene", "1_5_HotDogScene" };
            for (int i = 0; i < Dishes.Length; i++)
            {
                // Each dish gets a fresh host and a new choose screen, with 9.1 seconds for the
                // buttons to turn on.
                Host.Reset();
                Choose();
                Host.Run(9.1f);
                GameObject dish = Dish(Dishes[i]);
                Click(dish);
                // A tap on the next dish right after the first starts nothing.
                Click(Dish(Dishes[(i + 1) % 5]));
                Host.Run(0.2f);
                Assert.True(dish.transform.localScale.x < 0.9f);
                Assert.True(dish.GetComponentInChildren<Particle2DSystem>().isPlaying);
                Host.Run(1.2f);
                // Nothing has loaded 1.4 seconds after the tap, and only this dish's scene has
                // loaded at 1.6.
                Assert.Empty(Host.Loaded);
                Host.Run(0.2f);
                Assert.Equal(new[] { scenes[i] }, Host.Loaded);
            }
        }

        [Fact]
        public void ALockedDishGoesToItsLockInsteadOfItsScene()
        {
            Choose(scroll =>
            {
                RewardManager rewards = scroll.AddComponent<RewardManager>();
                rewards.m_lockKey = "dish";
                // An Order lock keyed dish and unlocked by in-app purchase. The test shows it
                // marks waffle with a reward icon and leaves popcorn free.
                rewards.m_lockType = RewardManager.LockType.Order;
                rewards.m_unlockType = UnlockManager.UnLockType.UnLockIap;
            });
            Host.Run(9.1f);
            Assert.NotNull(Dish("waffle").transform.Find("rewardIcon"));
            Assert.Null(Dish("popcorn").transform.Find("rewardIcon"));
            Click(Dish("waffle"));
            Host.Run(2f);
            Assert.Empty(Host.Loaded);
            Click(Dish("popcorn"));
            Host.Run(2f);
            Assert.Equal(new[] { "1_1_PopCornScene" }, Host.Loaded);
        }

        [Fact]
        public void AnIntegerSnapScrollAtRestKeepsAFiniteRate()
        {
            GameObject go = Obj("Scroll", Obj("Canvas", null, typeof(Canvas)).transform, typeof(RectTransform));
            ScrollRectExtends scroll = go.AddComponent<ScrollRectExtends>();
            // One 200 by 200 item in an integer-snapping scroll; after two frames at rest the
            // deceleration rate must still be a number.
            scroll.isIntegerRect = true;
            Transform view = Obj("ViewPoint", go.transform, typeof(RectTransform)).transform;
            scroll.content = Obj("Content", view, typeof(RectTransform)).GetComponent<RectTransform>();
            Obj("Item", scroll.content, typeof(RectTransform)).GetComponent<RectTransform>().sizeDelta = new Vector2(200, 200);
            Host.Frame(2);
            Assert.False(float.IsNaN(scroll.decelerationRate));
        }

        [Fact]
        public void ASingleVoiceLineRepeatsInsteadOfHanging()
        {
            HomeSceneController home = Home(out GameUIManager ui, out GameObject logo);
            home.SetSounds(new[] { "common 1" });
            // Runs on a task with a five-second limit, so a hang fails the test instead of
            // stalling the run.
            Assert.True(Task.Run(() =>
            {
                for (int i = 0; i < 4; i++)
                {
                    home.PlayRandomSound();
                }
                home.PlayRandomSoundImmediately();
            }).Wait(5000));
        }

        /// <summary>
        /// Traced rows: 3 finished dishes and not rated gives the popup with the count at 0; 6 and
        /// rated gives no popup and 0; 4 gives no popup and keeps 4; 0 gives no popup and 0.
        /// </summary>
        [Theory]
        [InlineData(3, false, true, 0)]
        [InlineData(6, true, false, 0)]
        [InlineData(4, false, false, 4)]
        [InlineData(0, false, false, 0)]
        public void EveryThirdFinishedDishOpensTheRatePopupUnlessRated(int count, bool rated, bool popup, int after)
        {
            PlayerPrefs.SetInt("lv_complete_count", count);
            if (rated)
            {
                UnlockManager.instance.SaveRateused();
            }
            Choose();
            Assert.Equal(popup, GameObject.Find("/Canvas").GetComponentInChildren<RateUsPopUp>() != null);
            Assert.Equal(after, UnlockManager.instance.GetLvCompleteCount());
        }

        /// <summary>
        /// Buttons built with a deactivating UIEffect; Btn_Next is added plain.
        /// </summary>
        static readonly string[] Effects = { "Btn_Reset", "Btn_Eat", "Btn_EatAgain", "Btn_Play", "Btn_Menu", "Btn_Home" };

        [Fact]
        public void ModuleButtonsSendTheirEventsWithAHalfSecondLock()
        {
            GameUIManager ui = GameUI(true, Effects, "Btn_Next");
            Host.Frame();
            float x = Btn(ui, "Btn_Next").transform.position.x;
            string[] names = { "Btn_Next", "Btn_Reset", "Btn_Eat", "Btn_EatAgain", "Btn_Play", "Btn_Menu" };
            string[] events = { GameUIManager.EVENT_CLICK_NEXT_BTN, GameUIManager.EVENT_CLICK_RESET_BTN, GameUIManager.EVENT_CLICK_EAT_BTN,
                GameUIManager.EVENT_CLICK_EATAGAIN_BTN, GameUIManager.EVENT_CLICK_START_BTN, GameUIManager.EVENT_CLICK_MENU_BTN };
            List<string> got = new List<string>();
            Action[] listeners = events.Select(e => (Action)(() => got.Add(e))).ToArray();
            for (int i = 0; i < events.Length; i++)
            {
                // Each event gets its own listener, which appends the event name, and these are
                // removed before the asserts.
                Messenger.AddListener(events[i], listeners[i]);
            }
            // Two quick clicks and a third at 0.45 seconds must send just one event, so the lock
            // outlasts 0.45 seconds. The events must arrive in button order, and Btn_Play sends
            // the start event.
            foreach (string name in names)
            {
                Click(Btn(ui, name));
                Click(Btn(ui, name));
                Host.Run(0.45f);
                Click(Btn(ui, name));
                Host.Run(0.1f);
            }
            for (int i = 0; i < events.Length; i++)
            {
                Messenger.RemoveListener(events[i], listeners[i]);
            }
            Assert.Equal(events, got);
            // The Next button ends 2 units right of where it started.
            Assert.Equal(x + 2, Btn(ui, "Btn_Next").transform.position.x, 3);
        }

        [Fact]
        public void ShowAndHideEventsAnimateTheButtons()
        {
            GameUIManager ui = GameUI(true, Effects, "Btn_Next");
            Host.Run(0.6f);
            GameObject reset = Btn(ui, "Btn_Reset");
            GameObject next = Btn(ui, "Btn_Next");
            float x = next.transform.position.x;
            // Hiding disables the reset listener at once and shrinks the button until it is
            // inactive by 0.4 seconds. Next stays active until after 0.4 seconds and is inactive
            // at 1.1, moved 2 units right.
            Messenger.DispatchEvent(GameUIManager.EVENT_HIDE_RESET_BTN);
            Messenger.DispatchEvent(GameUIManager.EVENT_HIDE_NEXT_BTN);
            Assert.False(MyEventTriggerListener.Get(reset).enabled);
            Host.Run(0.2f);
            Assert.True(reset.activeSelf && reset.transform.localScale.x < 1f);
            Host.Run(0.2f);
            Assert.False(reset.activeSelf);
            Assert.True(next.activeSelf);
            Host.Run(0.7f);
            Assert.False(next.activeSelf);
            Assert.Equal(x + 2, next.transform.position.x, 3);
            Messenger.DispatchEvent(GameUIManager.EVENT_SHOW_RESET_BTN);
            Messenger.DispatchEvent(GameUIManager.EVENT_SHOW_NEXT_BTN);
            // Showing activates both buttons and re-enables the listener at once. Reset grows from
            // scale 0 to 1 within 1.1 seconds, and Next returns to its first x.
            Assert.True(reset.activeSelf && next.activeSelf && MyEventTriggerListener.Get(reset).enabled);
            Assert.Equal(0f, reset.transform.localScale.x);
            Host.Run(1.1f);
            Assert.Equal(1f, reset.transform.localScale.x, 3);
            Assert.Equal(x, next.transform.position.x, 3);
        }

        [Fact]
        public void HomeInAModuleAsksFirstAndYesLoadsTheHomeScene()
        {
            GameUIManager ui = GameUI(true, Effects);
            Host.Frame();
            Click(Btn(ui, "Btn_Home"));
            Host.Frame();
            // The Home button opens an ExitHomePopUp under the canvas. No destroys it within 0.6
            // seconds, and only Yes loads the home scene.
            ExitHomePopUp pop = GameObject.Find("/Canvas").GetComponentInChildren<ExitHomePopUp>();
            Click(pop.btnNo.gameObject);
            Host.Run(0.6f);
            Assert.True(pop == null);
            Click(Btn(ui, "Btn_Home"));
            Host.Frame();
            pop = GameObject.Find("/Canvas").GetComponentInChildren<ExitHomePopUp>();
            Assert.Empty(Host.Loaded);
            Click(pop.btnYES.gameObject);
            Assert.Equal(new[] { MySceneManager.HomeScene }, Host.Loaded);
        }

        [Fact]
        public void MenuShowsTheRecipeRowsTicksThemAndCloses()
        {
            GameUIManager ui = GameUI(true, new string[0], "Btn_Menu");
            MenuLayer menu = MenuLayer.CreateMenu();
            Host.Frame();
            // Init shows only the named rows, in the order given, so salt5g moves to index 0 with
            // its tick hidden.
            menu.Init(new List<string> { MenuLayer.salt5g, MenuLayer.eggsx2 });
            Transform rows = menu.ingredientsGroup.transform;
            Assert.Equal(new[] { "salt5g", "eggsx2" }, rows.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name));
            Assert.Equal(0, rows.Find("salt5g").GetSiblingIndex());
            Assert.False(rows.Find("salt5g/right").gameObject.activeSelf);
            // MakeFinish returns false for a row not in the current list and true for a listed
            // one, turning its tick on.
            Assert.False(menu.MakeFinish(MenuLayer.water300ml));
            Assert.True(menu.MakeFinish(MenuLayer.eggsx2));
            Assert.True(rows.Find("eggsx2/right").gameObject.activeSelf);
            // Finishing a row adds a particle under the GameUI and bounces the Menu button below
            // 0.8 scale; after 1.2 seconds both are back to normal.
            Assert.NotNull(ui.GetComponentInChildren<Particle2DSystem>());
            Host.Run(0.2f);
            Assert.True(Btn(ui, "Btn_Menu").transform.localScale.x < 0.8f);
            Host.Run(1f);
            Assert.Null(ui.GetComponentInChildren<Particle2DSystem>());
            Assert.Equal(1f, Btn(ui, "Btn_Menu").transform.localScale.x, 3);
            Assert.True(menu.ResetFinish(MenuLayer.eggsx2));
            Assert.False(rows.Find("eggsx2/right").gameObject.activeSelf);
            // A later Init shows a row named again and forgets the others.
            menu.Init(new List<string> { MenuLayer.eggsx2 });
            Assert.Equal(new[] { "eggsx2" }, rows.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name));
            Assert.False(menu.MakeFinish(MenuLayer.salt5g));
            // Close hides the layer within 0.4 seconds but keeps the object.
            Click(menu.btnClose.gameObject);
            Host.Run(0.4f);
            Assert.True(menu != null && !menu.gameObject.activeSelf);
        }

        static RateUsPopUp Rate()
        {
            // The popup needs a canvas to be created under, and one frame to start.
            Obj("Canvas", null, typeof(Canvas));
            RateUsPopUp rate = RateUsPopUp.CreateAlert();
            Host.Frame();
            return rate;
        }

        [Fact]
        public void RateSavesTheRatingAndAsksForTheReview()
        {
            RateUsPopUp rate = Rate();
            // The close button starts hidden.
            Assert.False(rate.btnClose.gameObject.activeSelf);
            // Rating logs a store review request, saves the rated flag and destroys the popup
            // within 0.4 seconds.
            string log = LaunchTests.Logged(() => Click(rate.btnRateus.gameObject));
            Assert.Contains("Store review requested", log);
            Assert.True(UnlockManager.instance.GetRateused());
            Host.Run(0.4f);
            Assert.True(rate == null);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void WhyAsksAndYesRatesWhileNoResetsTheCount(bool yes)
        {
            PlayerPrefs.SetInt("lv_complete_count", 5);
            RateUsPopUp rate = Rate();
            // Why opens a PopupLayer showing text and no picture, with its background sized 500 by
            // 450.
            Click(rate.btnWhy.gameObject);
            PopupLayer confirm = GameObject.Find("/Canvas").GetComponentInChildren<PopupLayer>();
            Host.Frame();
            Assert.True(confirm.txtInfo.gameObject.activeSelf);
            Assert.False(confirm.picInfo.gameObject.activeSelf);
            Assert.StartsWith("Your suggestion", confirm.txtInfo.text);
            Assert.Equal(new Vector2(500, 450), confirm.bg.sizeDelta);
            GameObject btn = (yes ? confirm.btnYES : confirm.btnNo).gameObject;
            // A second click while the popup disappears is not answered again.
            string log = LaunchTests.Logged(() => { Click(btn); Click(btn); });
            Assert.Single(log.Split('\n'), l => l.Contains("=confirm="));
            Assert.Equal(yes, log.Contains("Store review requested"));
            Assert.Equal(yes, UnlockManager.instance.GetRateused());
            // Yes keeps the count of 5 and saves the rated flag; No resets the count to 0 and
            // leaves the flag unset.
            Assert.Equal(yes ? 5 : 0, UnlockManager.instance.GetLvCompleteCount());
            Host.Run(0.4f);
            Assert.True(confirm == null && rate == null);
        }

        [Fact]
        public void SpriteLoaderLoadsFromResourcesAndThroughWww()
        {
            // A Resources load by path gives a sprite whose texture takes the last path part as
            // its name.
            Assert.Equal("x", SpriteLoader.LoadSprite("galvivex/x").texture.name);
            byte[] png = new byte[24];
            png[1] = (byte)'P';
            png[2] = (byte)'N';
            png[3] = (byte)'G';
            png[19] = 4;
            png[23] = 2;
            // The same file goes into both folders, so the StreamingAssets and PersistentDataPath
            // loads each find it.
            foreach (string dir in new[] { Application.streamingAssetsPath, Application.persistentDataPath })
            {
                Directory.CreateDirectory(dir);
                File.WriteAllBytes(Path.Combine(dir, "t.png"), png);
            }
            GameObject go = Obj("Sprite", null, typeof(SpriteRenderer), typeof(ItemEffectBase));
            Texture2D loaded = null;
            // ItemEffectBase serves only as a MonoBehaviour to run the load coroutines.
            MonoBehaviour runner = go.GetComponent<ItemEffectBase>();
            runner.StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, "t.png", go));
            runner.StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.PersistentDataPath, "t.png", t => loaded = t));
            // Without a SpriteRenderer the load ends quietly.
            runner.StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.Resources, "galvivex/x", Obj("Bare", null)));
            // A missing file gives no sprite and a null texture.
            GameObject missing = Obj("Missing", null, typeof(SpriteRenderer));
            Texture2D none = new Texture2D(1, 1);
            runner.StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, "none.png", missing));
            runner.StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.PersistentDataPath, "none.png", t => none = t));
            // Two frames let all five loads finish. The loaded file gives a 4 by 2 sprite and a
            // texture 2 high, and the missing file leaves the sprite null and sets the callback's
            // texture to null.
            Host.Frame(2);
            Assert.Equal(new Rect(0, 0, 4, 2), go.GetComponent<SpriteRenderer>().sprite.rect);
            Assert.Equal(2, loaded.height);
            Assert.Null(missing.GetComponent<SpriteRenderer>().sprite);
            Assert.Null(none);
        }
    }
}
