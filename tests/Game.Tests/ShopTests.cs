/*
 * Tests for the shop, purchases, mini shop, lock icons and the unlock-by-video popup. Helpers
 * build a root Canvas, item scrolls, lock icons and the popup in code, and the tests drive them
 * with Host pointer events, frames and timed runs. Results are read from logged "Alert: " lines,
 * PlayerPrefs and the shared UnlockManager.instance and PluginManager.Instance state. Several
 * tests set static switches first, such as MiniShopLayer.isOpen, RewardAds.NextResultSkipped and
 * Application.internetReachability, so that each test starts from a known branch. Destroyed
 * objects are detected with Unity's overloaded == null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Content = UnlockManager.UnlockContent;
using Type = UnlockManager.UnLockType;

namespace Game.Tests
{
    // Shop, purchases, mini shop, lock icons and the unlock-by-video popup.
    public class ShopTests : EngineTest
    {
        /// <summary>
        /// Collects every flag passed to unlockAction by the popups that Popup builds, so a test
        /// can see how many unlocks fired and with what value. xUnit creates a new instance per
        /// test, so the list starts empty in each one.
        /// </summary>
        private readonly List<bool> m_unlocks = new List<bool>();

        static Transform Canvas()
        {
            // The object is a root named "Canvas", which is what Blocked's "/Canvas/BlockLayer"
            // path needs.
            GameObject canvas = new GameObject("Canvas");
            canvas.AddComponent<RectTransform>();
            canvas.AddComponent<Canvas>();
            return canvas.transform;
        }

        static void Click(GameObject go)
        {
            // A single click event sent by the test host to the object, without separate down or
            // up events.
            Host.Pointer(go, PointerEvent.Click);
        }

        static string[] Alerts(Action action)
        {
            // The log text is split into lines, and only lines starting with "Alert: " are kept.
            // Substring(7) drops those seven characters and TrimEnd removes a trailing carriage
            // return, so "Alert: No purchase record has been found.\r" becomes "No purchase record
            // has been found.". The result keeps the alerts in log order.
            return LaunchTests.Logged(action).Split('\n').Where(l => l.StartsWith("Alert: ")).Select(l => l.Substring(7).TrimEnd('\r')).ToArray();
        }

        static bool Blocked()
        {
            // The leading slash limits Find to a root object named Canvas with a direct child
            // named BlockLayer.
            return GameObject.Find("/Canvas/BlockLayer") != null;
        }

        static LockIcon Icon(Content content)
        {
            // A standalone icon, marked locked, with no parent or scroll. A purchase must reach it
            // on its own for the isLocked checks to change.
            LockIcon icon = new GameObject("icon").AddComponent<LockIcon>();
            icon.unlockContent = content;
            icon.isLocked = true;
            return icon;
        }

        // An item scroll whose RewardManager locks items 1.. under the keys cake_<i>.
        static RewardManager Scroll(int items, Type type, Content content, RewardManager.LockType mode = RewardManager.LockType.Order)
        {
            // Each item gets a RectTransform and is parented without keeping world position.
            // m_utils keeps them in creation order, so m_utils[i] is item i.
            RewardManager rm = new GameObject("Scroll").AddComponent<RewardManager>();
            rm.m_utils = new List<GameObject>();
            for (int i = 0; i < items; i++)
            {
                GameObject item = new GameObject("item" + i);
                item.AddComponent<RectTransform>();
                item.transform.SetParent(rm.transform, false);
                rm.m_utils.Add(item);
            }
            // The key parts "cake" and "_" combine with an item index to give ids such as "cake_1"
            // and "cake_5", which later tests read back.
            rm.m_lockKey = "cake";
            rm.m_lockSufKey = "_";
            rm.m_unlockType = type;
            rm.m_lockContent = content;
            rm.m_lockType = mode;
            // One frame lets the RewardManager start and place its lock icons before callers read
            // m_rewardList.
            Host.Frame();
            return rm;
        }

        [Fact]
        public void ShopPacksStartUnpaidPurchasesUnderTheBlockLayerAndRefuseOwnedOnes()
        {
            Transform canvas = Canvas();
            ShopPopUpController.ShowShop(canvas);
            ShopLayer shop = canvas.GetComponentInChildren<ShopLayer>();
            Host.Frame();
            GameObject[] packs = { shop.m_fullPack, shop.m_foodPack, shop.m_decPack, shop.m_adsPack };
            // Nothing confirms these purchases, so each of the four pack clicks must log that its
            // purchase id did not complete.
            string log = LaunchTests.Logged(() => Array.ForEach(packs, Click));
            foreach (string id in new[] { AppConfigs.Iapid_unlockall, AppConfigs.Iapid_food, AppConfigs.Iapid_decoration, AppConfigs.Iapid_ads })
            {
                Assert.Contains("purchase " + id + " not completed", log);
            }
            // The block layer is still up 1.9 s after the clicks and gone 0.2 s later, which pins
            // its lifetime between 1.9 s and 2.1 s.
            Host.Run(1.9f);
            Assert.True(Blocked());
            Host.Run(0.2f);
            Assert.False(Blocked());
            UnlockManager unlocks = UnlockManager.instance;
            Assert.False(unlocks.isAllUnlocked || unlocks.isFoodUnlocked || unlocks.isDecorationUnlocked || unlocks.isAdsUnlocked);
            // Offline, a pack click yields exactly one alert, the connection message, and nothing
            // else.
            Application.internetReachability = NetworkReachability.NotReachable;
            Assert.Equal(new[] { "Please connect to internet and try again!" }, Alerts(() => Click(shop.m_fullPack)));
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            Assert.Equal(new[] { "No purchase record has been found." }, Alerts(() => Click(shop.m_restorePack)));
            // With food, decoration and ads owned, the food pack is refused as already bought, and
            // the full pack gives its own refusal message.
            unlocks.setFoodUnlocked(true);
            unlocks.setDecorationUnlocked(true);
            unlocks.setAdsUnlocked(true);
            Assert.Equal(new[] { "You have already purchased this package!", "You have already purchased the other four packages!" },
                Alerts(() => { Click(shop.m_foodPack); Click(shop.m_fullPack); }));
            Click(shop.m_close);
            // 0.4 s lets the close animation end and destroy the shop, which is why the destroyed
            // reference compares equal to null.
            Host.Run(0.4f);
            Assert.True(shop == null);
        }

        [Fact]
        public void AConfirmedPurchaseSavesThePackOpensItsLocksAndThanks()
        {
            ShopPopUpController.ShowShop(Canvas());
            Host.Frame();
            // The icons exist before the purchase is confirmed, so the purchase has to reach icons
            // that are already live. Only the icon matching the bought content opens.
            LockIcon food = Icon(Content.UnlockFood), dec = Icon(Content.UnlockDecoration);
            Assert.Equal(new[] { "Thank you for your purchase." }, Alerts(() => PluginManager.Instance.CompletePurchase(AppConfigs.Iapid_food)));
            Assert.True(UnlockManager.instance.isFoodUnlocked);
            Assert.False(food.isLocked);
            Assert.True(dec.isLocked);
            // A food purchase leaves ads on. Only the unlock-all and ads purchases set
            // IsAdRemovedByIAP.
            Assert.False(PluginManager.Instance.IsAdRemovedByIAP);
            PluginManager.Instance.CompletePurchase(AppConfigs.Iapid_unlockall);
            Assert.True(UnlockManager.instance.isAllUnlocked && PluginManager.Instance.IsAdRemovedByIAP);
            Assert.False(dec.isLocked);
            // The flag is cleared here so that the ads purchase that follows is shown to set it
            // again by itself.
            PluginManager.Instance.IsAdRemovedByIAP = false;
            PluginManager.Instance.CompletePurchase(AppConfigs.Iapid_ads);
            Assert.True(UnlockManager.instance.isAdsUnlocked && PluginManager.Instance.IsAdRemovedByIAP);
        }

        [Fact]
        public void AMiniStoreLockOpensOneMiniShopWithItsPackAndAShopBesideIt()
        {
            Transform canvas = Canvas();
            // A shop left marked open by an earlier test could block this one, so the static flag
            // is reset first.
            MiniShopLayer.isOpen = false;
            // Two items: item 1 is locked, and its icon is m_rewardList[0].
            RewardManager rm = Scroll(2, Type.MiniStore, Content.UnlockDecoration);
            // Both requests on the same locked slot return true, yet Assert.Single shows that only
            // one mini shop exists.
            Assert.True(rm.Requeset(rm.m_utils[1]));
            Assert.True(rm.Requeset(rm.m_utils[1]));
            MiniShopLayer mini = Assert.Single(canvas.GetComponentsInChildren<MiniShopLayer>());
            Host.Frame();
            Assert.True(mini.m_decPack.activeSelf);
            Assert.False(mini.m_foodPack.activeSelf);
            // The full shop opens directly under the canvas, beside the mini shop rather than
            // inside it.
            Click(mini.m_shopPack);
            Assert.Same(canvas, canvas.GetComponentInChildren<ShopLayer>().transform.parent);
            Application.internetReachability = NetworkReachability.NotReachable;
            Assert.Equal(new[] { AppConfigs.Net_NotAvailable }, Alerts(() => Click(mini.m_getFreePack)));
            Click(mini.m_close);
            Host.Run(0.4f);
            Assert.True(mini == null);
            // Closing the mini shop without watching a video leaves the slot locked.
            Assert.True(rm.m_rewardList[0].isLocked);
        }

        [Fact]
        public void TheMiniShopVideoUnlocksWithGoodOnlyWhenWatched()
        {
            Transform canvas = Canvas();
            // A root GameLayer. After the watched unlock it must hold exactly one child.
            Transform gameLayer = new GameObject("GameLayer").transform;
            MiniShopLayer.isOpen = false;
            RewardManager rm = Scroll(2, Type.MiniStore, Content.UnlockFood);
            LockIcon icon = rm.m_rewardList[0];
            GameObject overlay = icon.lockImg;
            for (int i = 0; i < 2; i++)
            {
                // The first pass skips the video and the second watches it. The mini shop closes
                // either way, but only the watched pass unlocks.
                RewardAds.NextResultSkipped = i == 0;
                rm.Requeset(rm.m_utils[1]);
                Host.Frame();
                MiniShopLayer mini = canvas.GetComponentInChildren<MiniShopLayer>();
                Assert.False(mini.m_decPack.activeSelf);
                Click(mini.m_getFreePack);
                Host.Frame(2);
                Assert.True(mini == null);
                Assert.Equal(i == 0, icon.isLocked);
            }
            Assert.True(overlay == null);
            Assert.Equal(1, gameLayer.childCount);
            // The unlock is saved under the item's key "cake_1", so UnlockManager reports it as no
            // longer locked.
            Assert.False(UnlockManager.instance.Islocked(Content.None, Type.UnLockVideo, UnlockManager.UnLockTime.UnLockInTime, "cake_1"));
        }

        [Fact]
        public void RewardManagerLocksEveryOtherStillLockedSlotAndRoutesClicksByUnlockType()
        {
            Transform canvas = Canvas();
            // "cake_3" is saved as unlocked before the scroll is built, so item 3 must come up
            // without a lock.
            UnlockManager.instance.SaveToolUnlock(Type.UnLockVideo, UnlockManager.UnLockTime.UnLockInTime, "cake_3");
            RewardManager rm = Scroll(6, Type.UnLockVideo, Content.None, RewardManager.LockType.Insert);
            // With six items in Insert mode and item 3 already open, only items 1 and 5 get a
            // rewardIcon child.
            Assert.Equal(new[] { false, true, false, false, false, true }, rm.m_utils.Select(i => i.transform.Find("rewardIcon") != null));
            LockIcon video = rm.m_rewardList[0], other = rm.m_utils[5].GetComponentInChildren<LockIcon>();
            Assert.Equal("cake_5", other.id);
            // A request on item 2, which has no lock, returns false. A video request on locked
            // item 1 also returns false and opens a RewardAds popup under the canvas.
            Assert.False(rm.Requeset(rm.m_utils[2]));
            Assert.False(rm.Requeset(rm.m_utils[1]));
            Assert.NotNull(canvas.GetComponentInChildren<RewardAds>());
            Host.Frame();
            Assert.True(video.isLocked);
            other.unlockType = Type.UnLockAds;
            // An ads-type lock while offline: the request returns true and raises only the
            // no-network alert.
            Assert.Equal(new[] { AppConfigs.Net_NotAvailable }, Alerts(() => Assert.True(rm.Requeset(rm.m_utils[5]))));
            // Once the ads plugin reports an ad shown, the same request returns false and unlocks
            // the icon.
            PluginManager.Instance.adsPlugin.adShown = true;
            Assert.False(rm.Requeset(rm.m_utils[5]));
            Assert.False(other.isLocked);
            video.unlockType = Type.UnLockIap;
            Assert.True(rm.Requeset(rm.m_utils[1]));
            video.unlockType = Type.MiniStore;
            // With the third argument false, a mini-store request still returns true but opens no
            // mini shop and keeps the lock.
            Assert.True(rm.Requeset(rm.m_utils[1], 0, false));
            Assert.Null(canvas.GetComponentInChildren<MiniShopLayer>());
            Assert.True(video.isLocked);
            video.unlockType = Type.UnLockVideo;
            RewardAds.NextResultSkipped = false;
            rm.Requeset(rm.m_utils[1]);
            Host.Frame();
            Assert.False(video.isLocked);
            UnlockManager.instance.setFoodUnlocked(true);
            // Once food is bought, a new scroll for food content creates no lock icons at all.
            Assert.Empty(Scroll(3, Type.UnLockVideo, Content.UnlockFood).m_rewardList);
        }

        [Fact]
        public void SetUnlockedSavesDropsTheOverlayAndTellsTheFoodAndListeners()
        {
            LockIcon icon = Scroll(2, Type.UnLockVideo, Content.None).m_rewardList[0];
            GameObject overlay = icon.lockImg;
            // The overlay made for a locked slot uses a sprite named "lock".
            Assert.Equal("lock", overlay.GetComponent<Image>().sprite.name);
            icon.foodID = 4;
            icon.unlockTime = UnlockManager.UnLockTime.UnLockOnce;
            int food = 0;
            LockIcon told = null;
            Action<int> onFood = v => food = v;
            // EVENT_UNLOCK_4_SCENE listeners receive the icon's foodID, here 4. The listener is
            // removed right after SetUnlocked, so only that call can set food.
            Messenger.AddListener(UnlockManager.EVENT_UNLOCK_4_SCENE, onFood);
            icon.UnlockedAction += i => told = i;
            icon.SetUnlocked();
            Messenger.RemoveListener(UnlockManager.EVENT_UNLOCK_4_SCENE, onFood);
            Host.Frame();
            // A once-only unlock is saved as 1 under the item key, and the overlay is gone one
            // frame later.
            Assert.Equal(1, PlayerPrefs.GetInt("cake_1"));
            Assert.True(overlay == null);
            Assert.Equal(4, food);
            Assert.Same(icon, told);
        }

        UnlockByVideo Popup(Transform canvas)
        {
            // A minimal popup: RectTransform, ViewEffect and UnlockByVideo under the canvas, plus
            // four plain child buttons in the order close, shop, video, full version.
            GameObject go = new GameObject("UnlockPopup");
            go.AddComponent<RectTransform>();
            go.transform.SetParent(canvas, false);
            go.AddComponent<ViewEffect>();
            UnlockByVideo popup = go.AddComponent<UnlockByVideo>();
            Transform[] buttons = new Transform[4];
            for (int i = 0; i < 4; i++)
            {
                buttons[i] = new GameObject("btn" + i).transform;
                buttons[i].SetParent(go.transform, false);
            }
            popup.closeBtn = buttons[0];
            popup.shopBtn = buttons[1];
            popup.videoBtn = buttons[2];
            popup.fullVersionBtn = buttons[3];
            popup.unlockAction += m_unlocks.Add;
            // The frame lets the popup start, which adds one to PopUpManager's view count, as the
            // test checks.
            Host.Frame();
            return popup;
        }

        static void Down(Transform button)
        {
            // The popup buttons are driven by a pointer-down event, not a full click.
            Host.Pointer(button.gameObject, PointerEvent.Down);
        }

        [Fact]
        public void TheUnlockPopupCountsWhileOpenAndUnlocksOnlyByAWatchedVideo()
        {
            Transform canvas = Canvas();
            // The popup count is taken as a baseline, since other views may already be counted.
            int open = PopUpManager.Instance.getViewCount();
            for (int i = 0; i < 2; i++)
            {
                RewardAds.NextResultSkipped = i == 0;
                UnlockByVideo video = Popup(canvas);
                Assert.Equal(open + 1, PopUpManager.Instance.getViewCount());
                Down(video.videoBtn);
                Host.Frame(2);
                Assert.True(video == null);
                Assert.Equal(open, PopUpManager.Instance.getViewCount());
                // m_unlocks accumulates across both passes. After the skipped pass it is empty,
                // and after the watched pass it holds exactly one true.
                Assert.Equal(i == 0 ? new bool[0] : new[] { true }, m_unlocks);
            }
            UnlockByVideo popup = Popup(canvas);
            // The full-version button starts the unlock-all purchase, which is logged as not
            // completed.
            Assert.Contains("purchase " + AppConfigs.Iapid_unlockall + " not completed", LaunchTests.Logged(() => Down(popup.fullVersionBtn)));
            Down(popup.shopBtn);
            Host.Frame();
            Assert.True(popup == null);
            Assert.NotNull(canvas.GetComponentInChildren<ShopLayer>());
            popup = Popup(canvas);
            Down(popup.closeBtn);
            // 0.35 s covers the close animation, after which the popup is destroyed and the view
            // count is back at the baseline.
            Host.Run(0.35f);
            Assert.True(popup == null);
            Assert.Equal(open, PopUpManager.Instance.getViewCount());
        }
    }
}
