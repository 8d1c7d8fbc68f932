/*
 * Runs the launch flow, the scene manager and the global manager inside the engine host that
 * EngineTest provides. Tests step frames with Host.Frame and simulated seconds with Host.Run. They
 * then check the scenes recorded in Host.Loaded and the lines written to the console. Logged swaps
 * Console.Out around an action so its output can be asserted on, and Playing looks through the
 * AudioManager's sources for a clip by name. Scenes a test builds are registered with
 * Host.AddScene before they are loaded. The waits are chosen to fall just before and just after
 * each delay under test.
 */
using System;
using System.IO;
using System.Linq;
using GALVIVEX;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class LaunchTests : EngineTest
    {
        /// <summary>
        /// Collects everything written to the console while action runs. The finally puts the
        /// previous writer back even when action throws, so later code does not keep writing into
        /// this StringWriter.
        /// </summary>
        internal static string Logged(Action action)
        {
            TextWriter old = Console.Out;
            StringWriter log = new StringWriter();
            Console.SetOut(log);
            try
            {
                action();
            }
            finally
            {
                Console.SetOut(old);
            }
            return log.ToString();
        }

        // Placeholder clips are named after the last part of their path.
        internal static bool Playing(string path)
        {
            // For "music/launch" the clip name is "launch". A path with no slash gives LastIndexOf
            // -1, so Substring(0) keeps the whole path.
            string clip = path.Substring(path.LastIndexOf('/') + 1);
            // Sources without a clip are skipped before .name is read.
            return AudioManager.Instance.GetComponents<AudioSource>().Any(s => s.isPlaying && s.clip != null && s.clip.name == clip);
        }

        [Fact]
        public void LaunchPlaysMusicAndLoadsHomeFiveSecondsAfterTheNetworkCallback()
        {
            // The scene's bg clip is loaded from Resources as "launch", the same name Playing
            // checks.
            Host.AddScene("Launch", () => new GameObject("Launch").AddComponent<LaunchScene>().bg = Resources.Load<AudioClip>("launch"));
            SceneManager.LoadScene("Launch");
            // The music is already playing after the first frame, but the ads callback is only
            // logged on the second frame.
            string log = Logged(() => Host.Frame(1));
            Assert.True(Playing("launch"));
            Assert.DoesNotContain("receive ads callback", log);
            log = Logged(() => Host.Frame(1));
            Assert.Contains("receive ads callback", log);
            // 4.9 s after the callback only Launch is loaded. The next 0.2 s crosses the
            // five-second mark, and within it the block layer is shown, then removed, and Home is
            // loaded.
            Host.Run(4.9f);
            Assert.Equal(new[] { "Launch" }, Host.Loaded);
            log = Logged(() => Host.Run(0.2f));
            Assert.Contains("blocklayershow", log);
            Assert.Contains("blocklayerRemove", log);
            Assert.Equal(MySceneManager.HomeScene, Host.Loaded.Last());
            // One more frame is needed before BlockLayer is gone and the launch clip has stopped.
            Host.Frame(1);
            Assert.Null(GameObject.Find("BlockLayer"));
            Assert.False(Playing("launch"));
        }

        [Fact]
        public void SceneManagerSurvivesLoadsAndADuplicateDestroysItself()
        {
            MySceneManager first = MySceneManager.Instance;
            // A second MySceneManager on a new object is expected to remove itself after one
            // frame.
            MySceneManager second = new GameObject().AddComponent<MySceneManager>();
            Host.Frame(1);
            // Unity's overloaded == reports a destroyed object as null, while Assert.Null would
            // only check the C# reference.
            Assert.True(second == null);
            // The original manager must outlive a scene replacement and remain the Instance.
            first.ReplaceScene("A");
            Host.Frame(1);
            Assert.True(first != null);
            Assert.Same(first, MySceneManager.Instance);
        }

        [Fact]
        public void ReplaceSceneLoadsNowAfterADelayThroughTheTransitionAndWithAnAd()
        {
            Host.AddScene("TransitionScene", () =>
            {
                TransitionSceneManager t = new GameObject("Transition").AddComponent<TransitionSceneManager>();
                t.m_bgSprite = new GameObject("bg");
                t.m_bgSprite.AddComponent<SpriteRenderer>();
            });
            MySceneManager manager = MySceneManager.Instance;
            // With no delay the load happens at once, so Loaded ends with A before any frame runs.
            manager.ReplaceScene("A");
            Assert.Equal("A", Host.Loaded.Last());
            // One-second delay: after 0.9 s A is still last, and after 1.1 s B is.
            manager.ReplaceScene("B", 1f);
            Host.Run(0.9f);
            Assert.Equal("A", Host.Loaded.Last());
            Host.Run(0.2f);
            Assert.Equal("B", Host.Loaded.Last());
            // With true as the fourth argument the load goes through TransitionScene. That scene
            // is current after 0.1 s, C replaces it by 0.4 s, and one scene is left loaded.
            manager.ReplaceScene("C", 0, false, true);
            Host.Run(0.1f);
            Assert.Equal("TransitionScene", Host.Loaded.Last());
            Host.Run(0.3f);
            Assert.Equal("C", Host.Loaded.Last());
            Assert.Equal(1, SceneManager.sceneCount);
            // With true as the third argument the replacement logs the block layer's removal and
            // still loads D with no frame run.
            string log = Logged(() => manager.ReplaceScene("D", 0, true));
            Assert.Contains("blocklayerRemove", log);
            Assert.Equal("D", Host.Loaded.Last());
        }

        [Fact]
        public void PushSceneAddsNowOrLaterAndUnloadSceneRemoves()
        {
            // kept exists before the pushes and must survive both the additive loads and the
            // unload.
            GameObject kept = new GameObject("kept");
            MySceneManager.Instance.PushScene("P");
            // Q is pushed with a 0.5 s delay, so at 0.4 s only P is loaded. At 0.6 s there are
            // three loaded scenes, counting the one already open.
            MySceneManager.Instance.PushScene("Q", 0.5f);
            Host.Run(0.4f);
            Assert.Equal(new[] { "P" }, Host.Loaded);
            Host.Run(0.2f);
            Assert.Equal(3, SceneManager.sceneCount);
            // The unload takes effect without running a frame.
            MySceneManager.Instance.UnloadScene("P");
            Assert.Equal(2, SceneManager.sceneCount);
            Assert.True(kept != null);
        }

        [Fact]
        public void ReplaceSceneNoAdsGoesThroughTheLoadingPrefabAndSendsTheSceneEvent()
        {
            int replaced = 0;
            // replaceSceneNoAds sends the event synchronously, so the count is already 1 before
            // any frame.
            Messenger.AddListener(MySceneManager.EVENT_REPLACE_SCENE, () => replaced++);
            MySceneManager.Instance.replaceSceneNoAds("H");
            Assert.Equal(1, replaced);
            // After one frame the Loading prefab is current. 0.6 s later H is loaded, its scene
            // event has been logged, and neither Loading.current nor any LoadingScene remains.
            Host.Frame(1);
            Assert.NotNull(Loading.current);
            string log = Logged(() => Host.Run(0.6f));
            Assert.Equal("H", Host.Loaded.Last());
            Assert.Contains("Event: scene H", log);
            Assert.Null(Loading.current);
            Assert.Null(UnityEngine.Object.FindObjectOfType<LoadingScene>());
        }

        [Fact]
        public void GlobalManagerCountsInterstitialsAndATapAfterTheCountdownClosesThem()
        {
            MyGlobalManager global = MyGlobalManager.Instance;
            // As with the scene manager, a duplicate is expected to be gone after a scene load and
            // one frame.
            MyGlobalManager second = new GameObject().AddComponent<MyGlobalManager>();
            SceneManager.LoadScene("A");
            Host.Frame(1);
            Assert.True(second == null);
            Assert.Same(global, MyGlobalManager.Instance);
            int removed = 0;
            PluginManager.Instance.OnAdsRemoveHandler += type => removed++;
            PluginManager.Instance.RaiseAdShown(AdType.INTERSTITIAL);
            // Time and audio are paused by hand so the test can see closing the interstitial
            // restore both.
            Time.timeScale = 0;
            AudioListener.pause = true;
            // A tap after 250 frames removes nothing. A tap 61 frames later raises
            // OnAdsRemoveHandler once, so the countdown ends between those two taps.
            Host.Frame(250);
            Host.MouseDown();
            Host.Frame(1);
            Assert.Equal(0, removed);
            Host.Frame(60);
            Host.MouseDown();
            Host.Frame(1);
            Assert.Equal(1, removed);
            Assert.Equal(1, Time.timeScale);
            Assert.False(AudioListener.pause);
        }

        [Fact]
        public void ResumeInAGameSceneAsksForAnInterstitialBehindTheBlockLayer()
        {
            // S2 is registered with 2, the same value showBannerSceneIdx is given. Resuming in S1
            // logs no ad request, and resuming in S2 does.
            Host.AddScene("S1", () => { }, 1);
            Host.AddScene("S2", () => { }, 2);
            PluginManager.Instance.showBannerSceneIdx = 2;
            MyGlobalManager global = MyGlobalManager.Instance;
            SceneManager.LoadScene("S1");
            Host.Frame(1);
            Assert.DoesNotContain("showad", Logged(() => global.SendMessage("OnApplicationWillEnterForeground")));
            SceneManager.LoadScene("S2");
            Host.Frame(1);
            Assert.Contains("showad===================false", Logged(() => global.SendMessage("OnApplicationWillEnterForeground")));
            // The block layer exists right after the resume and is gone one frame later.
            Assert.NotNull(GameObject.Find("BlockLayer"));
            Host.Frame(1);
            Assert.Null(GameObject.Find("BlockLayer"));
            // Once ads are removed by purchase, resuming asks for no ad, even in S2.
            PluginManager.Instance.IsAdRemovedByIAP = true;
            Assert.DoesNotContain("showad", Logged(() => global.SendMessage("OnApplicationWillEnterForeground")));
        }
    }
}
