/*
 * Runs game components on the test host's clock and frames. It covers UnlockManager's lock checks
 * against purchase flags and saved unlock stamps in PlayerPrefs, the scene transition's load
 * delay, flour flake spawning and removal, pop-up counting, particle cleanup, the emission fix for
 * particle systems and the sorting order set by triggers.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    // The first commit's code that compiles with the build alone.
    public class BuildTests : EngineTest
    {
        /// <summary>
        /// Ticks are 100-nanosecond units, so multiplying by 10e-8 (that is, 1e-7) gives seconds,
        /// and dividing by 60 gives minutes. For example, 600,000,000 ticks is 60 s, which is 1
        /// minute.
        /// </summary>
        private static int NowMinute() => (int)(DateTime.Now.Ticks * 10e-8 / 60f);

        [Fact]
        public void UnlockManagerReadsPacksAndLocks()
        {
            UnlockManager u = UnlockManager.instance;
            var dec = UnlockManager.UnlockContent.UnlockDecoration;
            var food = UnlockManager.UnlockContent.UnlockFood;
            var video = UnlockManager.UnLockType.UnLockVideo;
            var once = UnlockManager.UnLockTime.UnLockOnce;
            var timed = UnlockManager.UnLockTime.UnLockInTime;
            Assert.True(u.Islocked(dec, video, once, "deco_1"));
            // An empty id must read as unlocked, while "deco_1" under the same settings is locked.
            Assert.False(u.Islocked(dec, video, once, ""));

            // The decoration purchase flag unlocks decorations, yet the next check expects food to
            // stay locked. Only the unlock-all flag frees food.
            PlayerPrefs.SetInt(AppConfigs.Iapid_decoration, 1);
            Assert.False(UnlockManager.instance.Islocked(dec, video, once, "deco_1"));
            Assert.True(UnlockManager.instance.Islocked(food, video, once, "food_1"));
            PlayerPrefs.SetInt(AppConfigs.Iapid_unlockall, 1);
            Assert.False(UnlockManager.instance.Islocked(food, video, once, "food_1"));
            UnlockManager.instance.resetAllUnlocked();

            UnlockManager.instance.SaveToolUnlock(video, once, "food_1");
            Assert.False(UnlockManager.instance.Islocked(food, video, once, "food_1"));
            Assert.True(UnlockManager.instance.Islocked(food, video, timed, "food_2"));
            UnlockManager.instance.SaveToolUnlock(video, timed, "food_2");
            Assert.False(UnlockManager.instance.Islocked(food, video, timed, "food_2"));
            // A stamp 1441 minutes old, which is a day and a minute, must read as locked again,
            // while the fresh stamp saved above counted as unlocked.
            PlayerPrefs.SetInt("food_2", NowMinute() - 1441);
            Assert.True(UnlockManager.instance.Islocked(food, video, timed, "food_2"));
        }

        [Fact]
        public void UnlockManagerKeepsRatingAndLevelCount()
        {
            Assert.False(UnlockManager.instance.GetRateused());
            UnlockManager.instance.SaveRateused();
            Assert.True(UnlockManager.instance.GetRateused());
            UnlockManager.instance.SaveLvCompleteCount();
            UnlockManager.instance.SaveLvCompleteCount();
            Assert.Equal(2, UnlockManager.instance.GetLvCompleteCount());
            UnlockManager.instance.ResetLvCompleteCount();
            Assert.Equal(0, UnlockManager.instance.GetLvCompleteCount());
        }

        /// <summary>
        /// m_nextScene is static, and each test sets it before calling this, so the component finds
        /// its target already in place.
        /// </summary>
        private static TransitionSceneManager Transition()
        {
            GameObject bg = new GameObject("bg");
            bg.AddComponent<SpriteRenderer>();
            TransitionSceneManager t = new GameObject("Transition").AddComponent<TransitionSceneManager>();
            t.m_bgSprite = bg;
            return t;
        }

        [Fact]
        public void TransitionLoadsTargetAloneAfterADelay()
        {
            TransitionSceneManager.m_nextScene = "0_1_HomeScene";
            Transition();
            Host.Run(0.15f);
            // No load by 0.15 s but one by 0.25 s puts the delay between those two times.
            Assert.Empty(Host.Loaded);
            Host.Run(0.1f);
            Assert.Equal(new[] { "0_1_HomeScene" }, Host.Loaded);
            Host.Frame();
            Assert.Equal("0_1_HomeScene", SceneManager.GetActiveScene().name);
            // Loading the target on its own replaces the current scene, so the Transition object
            // no longer exists.
            Assert.Null(GameObject.Find("Transition"));
        }

        [Fact]
        public void TransitionWithoutTargetLoadsNothing()
        {
            TransitionSceneManager.m_nextScene = null;
            Transition();
            // With no target set, even a full second of running must load nothing.
            Host.Run(1f);
            Assert.Empty(Host.Loaded);
        }

        [Fact]
        public void FlourFallSpawnsFallingFlakesUntilStopped()
        {
            FlourFall fall = new GameObject("fall").AddComponent<FlourFall>();
            fall.powderRect = new Rect(0f, 0f, 2f, 2f);
            fall.ShowAnimation();
            // ShowAnimation adds its first 20 flakes at once, as children of the FlourFall object.
            Assert.Equal(20, fall.transform.childCount);
            Transform flake = fall.transform.GetChild(0);
            float startY = flake.localPosition.y;
            Host.Run(0.3f);
            Assert.True(flake.localPosition.y < startY);
            Host.Run(0.25f);
            // By 0.55 s in total a second batch of 20 has been added.
            Assert.Equal(40, fall.transform.childCount);
            fall.StopAnimation();
            Host.Run(1f);
            // After StopAnimation no new batch is added, and every existing flake is removed
            // within a second.
            Assert.Equal(0, fall.transform.childCount);
        }

        [Fact]
        public void PopUpManagerCountsViews()
        {
            // PopUpManager.Instance is shared, so clearing it first makes the count start at zero.
            PopUpManager.Instance.removeAll();
            Transform a = new GameObject("a").transform;
            Transform b = new GameObject("b").transform;
            int removed = 0;
            PopUpManager.Instance.OnRemoved += v => removed++;
            PopUpManager.Instance.addView(a);
            PopUpManager.Instance.addView(b);
            PopUpManager.Instance.removeView(a);
            // Removing a again must not lower the count or raise OnRemoved a second time, which
            // leaves one view and one event.
            PopUpManager.Instance.removeView(a);
            Assert.Equal(1, PopUpManager.Instance.getViewCount());
            Assert.Equal(1, removed);
        }

        [Fact]
        public void ParticleAutoDestructionWaitsForEverySystem()
        {
            GameObject root = new GameObject("fx");
            ParticleSystem first = new GameObject("a").AddComponent<ParticleSystem>();
            ParticleSystem second = new GameObject("b").AddComponent<ParticleSystem>();
            first.transform.SetParent(root.transform);
            second.transform.SetParent(root.transform);
            first.Play();
            second.Play();
            root.AddComponent<ParticleAutoDestruction>();
            Host.Frame(2);
            first.Stop();
            Host.Frame(2);
            // A GameObject converts to false once destroyed, so these asserts check whether
            // ParticleAutoDestruction has removed root. It must wait while the second system still
            // plays.
            Assert.True(root);
            second.Stop();
            Host.Frame(2);
            Assert.False(root);
        }

        [Fact]
        public void ShurikenFixTurnsEmissionBackOnAFrameLater()
        {
            GameObject root = new GameObject("fx");
            ParticleSystem ps = new GameObject("a").AddComponent<ParticleSystem>();
            ps.transform.SetParent(root.transform);
            root.AddComponent<CFX_ShurikenThreadFix>();
            // Adding the fix switches emission off at once. After one frame, emission is back on
            // and the system is playing.
            Assert.False(ps.enableEmission);
            Host.Frame();
            Assert.True(ps.enableEmission);
            Assert.True(ps.isPlaying);
        }

        [Fact]
        public void DetectTriggerRaisesSortingOrderOnArea()
        {
            GameObject crumb = new GameObject("crumb");
            crumb.AddComponent<SpriteRenderer>();
            crumb.AddComponent<BoxCollider2D>();
            crumb.AddComponent<DetectTrigger>();
            GameObject other = new GameObject("plate");
            other.AddComponent<BoxCollider2D>();
            Host.Frame();
            // plate overlaps the crumb at the origin from the start, yet the order stays 0.
            Assert.Equal(0, crumb.GetComponent<SpriteRenderer>().sortingOrder);
            GameObject area = new GameObject("area");
            area.transform.position = new Vector3(5f, 0f, 0f);
            area.AddComponent<BoxCollider2D>();
            Host.Frame();
            Assert.Equal(0, crumb.GetComponent<SpriteRenderer>().sortingOrder);
            area.transform.position = new Vector3(0.5f, 0f, 0f);
            Host.Frame();
            // Moving area from x 5 to 0.5 brings it into contact with the crumb, and only then
            // does the order rise to 19.
            Assert.Equal(19, crumb.GetComponent<SpriteRenderer>().sortingOrder);
        }
    }
}
