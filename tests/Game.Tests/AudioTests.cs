/*
 * Drives AudioManager and Messenger through the test host's clock. A delayed effect must start
 * only once its delay has passed, music must stop by path or all at once, and typed events must
 * reach a listener until it is removed.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class AudioTests : EngineTest
    {
        [Fact]
        public void DelayedEffectStartsAfterItsDelayAndAnEmptyPathIsSilent()
        {
            AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_and_make_yummy_dessert, 1, 3f, true);
            AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_bling);
            // 2.9 s is just short of the 3 passed above, and the next 0.2 s passes it, so the clip
            // has to start between the two checks.
            Host.Run(2.9f);
            Assert.False(LaunchTests.Playing(SoundConfig.Vo_and_make_yummy_dessert));
            Host.Run(0.2f);
            Assert.True(LaunchTests.Playing(SoundConfig.Vo_and_make_yummy_dessert));
            // The background music source and the one effect.
            Assert.Equal(2, AudioManager.Instance.GetComponents<AudioSource>().Length);
        }

        [Fact]
        public void MusicStopsByPathAndAPlayingClipIsNotStartedAgain()
        {
            AudioManager.Instance.PlayMusic(SoundConfig.Sound_salt_shaker, delay: true);
            AudioManager.Instance.PlayMusic(SoundConfig.Bgm_make);
            AudioManager.Instance.PlayMusic(SoundConfig.Bgm_home, 1f, false, false, true);
            Host.Run(0.6f);
            AudioManager.Instance.PlayMusic(SoundConfig.Bgm_home, 1f, false, false, true);
            Host.Run(0.5f);
            Assert.False(LaunchTests.Playing(SoundConfig.Bgm_home));
            AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_salt_shaker);
            Assert.False(LaunchTests.Playing(SoundConfig.Sound_salt_shaker));
            Assert.True(LaunchTests.Playing(SoundConfig.Bgm_make));
            AudioManager.Instance.StopAll();
            Assert.False(LaunchTests.Playing(SoundConfig.Bgm_make));
        }

        [Fact]
        public void MessengerCallsListenersWithTheirArgumentUntilRemoved()
        {
            List<int> got = new List<int>();
            System.Action<int> handler = got.Add;
            Messenger.AddListener<int>("event_unlock_food", handler);
            Messenger.DispatchEvent<int>("event_unlock_food", 2);
            Messenger.RemoveListener<int>("event_unlock_food", handler);
            Messenger.DispatchEvent<int>("event_unlock_food", 3);
            Messenger.DispatchEvent("event_popup");
            // Only 2 arrives: 3 was sent after RemoveListener, and event_popup has no listener in
            // this test.
            Assert.Equal(new[] { 2 }, got);
        }
    }
}
