/*
 * Drives the game's tween and audio fronts through EngineHost frames and checks their values
 * before, during and after each tween or sound. Each test builds its own GameObjects.
 * EngineHost.Run advances frames of frameTime, which EngineTest sets to 1/30 s, so a frame count
 * stands for a span of seconds. The audio tests first call SetUpAudio, because GameAudioManager
 * plays ids registered in the AudioController built there.
 */
using Com.Motion.LeapLibrary;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The game's tween fronts (Hotweener over HOTween, Leap over the eTween engine) and its sound
    /// front, GameAudioManager.
    /// </summary>
    public class MotionTests : EngineTest
    {
        /// <summary>
        /// The audio controller as the game scene sets it up: a floor category and the music category,
        /// each with an audio id of the game.
        /// </summary>
        private static void SetUpAudio()
        {
            // The categories are assigned after AddComponent, and each one holds the single id
            // that the tests play.
            AudioController controller = new GameObject("AudioController").AddComponent<AudioController>();
            controller.AudioCategories = new[]
            {
                new AudioCategory { Name = "楼层", AudioItems = new[] { new AudioItem { Name = SoundIdentify.Enemy_Common_TowerClimbNormal } } },
                new AudioCategory { Name = "音乐", AudioItems = new[] { new AudioItem { Name = MusicIdentify.NormalLevel } } },
            };
        }

        [Fact]
        public void HotweenerFadesWidgetInAfterDelayAndCompletes()
        {
            UISprite sprite = new GameObject("sprite").AddComponent<UISprite>();
            sprite.alpha = 0f;
            bool completed = false;

            Hotweener.MoveTo(sprite, 0.5f, "alpha", 1, Holoville.HOTween.EaseType.Linear, 0.2f, () => completed = true);

            // With a 0.2 s delay and 1/30 s frames, the fade starts after 6 frames. After 5 frames
            // alpha is still 0. After 13 frames the fade is 0.233 s into its 0.5 s, so a linear
            // alpha is about 0.47. After 23 frames (0.767 s) it has passed the 0.7 s end and
            // completed.
            EngineHost.Run(5);
            Assert.Equal(0f, sprite.alpha);
            EngineHost.Run(8);
            Assert.InRange(sprite.alpha, 0.2f, 0.9f);
            Assert.False(completed);
            EngineHost.Run(10);
            Assert.Equal(1f, sprite.alpha);
            Assert.True(completed);
        }

        [Fact]
        public void LeapFadesWidgetFromStartStateAndCompletes()
        {
            UISprite sprite = new GameObject("sprite").AddComponent<UISprite>();
            sprite.alpha = 0.5f;
            LeapTween completed = null;

            // The fade goes from 0 to 1 over 0.3 s after a 0.2 s delay. SimulateStartState applies
            // the start value at once, which is why alpha reads 0 before any frame runs.
            LeapTween tween = Leap.Move<UIWidgetResolver>(sprite, "alpha", 0.3f, 0, 1f, new Ease.Easing(Ease.linear))
                .Delay(0.2f)
                .SimulateStartState();
            // Leap.lastTween is the tween just created, as the Assert.Same below confirms.
            Leap.lastTween.CompleteEvent(t => completed = t);
            Assert.Equal(0f, sprite.alpha);

            // 10 frames is 0.333 s, which is 0.133 s into the fade (about 0.44). 20 frames is
            // 0.667 s, which is past the 0.5 s end.
            EngineHost.Run(10);
            Assert.InRange(sprite.alpha, 0.1f, 0.9f);
            Assert.Null(completed);
            EngineHost.Run(10);
            Assert.Equal(1f, sprite.alpha);
            Assert.Same(tween, completed);

            // A fade shorter than one long frame still ends on its value and completes.
            EngineHost.frameTime = 0.5f;
            // At a 0.5 s frame this 0.1 s fade is overrun in one frame, yet it lands exactly on 0
            // and fires its completion.
            LeapTween quick = Leap.Move<UIWidgetResolver>(sprite, "alpha", 0.1f, 1f, 0f, new Ease.Easing(Ease.linear));
            quick.CompleteEvent(t => completed = t);
            EngineHost.Run(2);
            Assert.Equal(0f, sprite.alpha);
            Assert.Same(quick, completed);
        }

        [Fact]
        public void LeapMovesPanelFromVector2KeepingDepth()
        {
            UIPanel panel = new GameObject("panel").AddComponent<UIPanel>();
            panel.cachedTransform.localPosition = new Vector3(0f, 0f, -5f);

            // A Vector2 tween drives only x and y of localPosition. After 3 frames (0.1 s) y lies
            // between the endpoints, and after 15 frames it is past the 0.3 s end with z still at
            // -5.
            Leap.Move<UIPanelResolver>(panel, "localPosition", 0.3f, new Vector2(0, -100), new Vector2(0, 0), new Ease.Easing(Ease.OutBack));
            EngineHost.Run(3);
            Assert.InRange(panel.cachedTransform.localPosition.y, -99f, -1f);
            EngineHost.Run(12);
            Assert.Equal(new Vector3(0f, 0f, -5f), panel.cachedTransform.localPosition);
        }

        [Fact]
        public void GameAudioManagerPlaysAndStopsASound()
        {
            SetUpAudio();

            // After 30 frames, one second at 1/30 s frames, the sound is still reported as
            // playing.
            Assert.NotNull(GameAudioManager.PlaySound(SoundIdentify.Enemy_Common_TowerClimbNormal));
            EngineHost.Run(30);
            Assert.True(GameAudioManager.IsPlaying(SoundIdentify.Enemy_Common_TowerClimbNormal));

            // Stop returns true only when it stopped a playing sound, so a second call returns
            // false.
            Assert.True(GameAudioManager.Stop(SoundIdentify.Enemy_Common_TowerClimbNormal));
            Assert.False(GameAudioManager.IsPlaying(SoundIdentify.Enemy_Common_TowerClimbNormal));
            Assert.False(GameAudioManager.Stop(SoundIdentify.Enemy_Common_TowerClimbNormal));
        }

        [Fact]
        public void PausingAllSoundLeavesTheMusicPlaying()
        {
            SetUpAudio();
            // SwitchSound starts the music in channel 0, so the music is playing before the pause.
            GameAudioManager.SwitchSound(0, MusicIdentify.NormalLevel);
            GameAudioManager.PlaySound(SoundIdentify.Enemy_Common_TowerClimbNormal);

            GameAudioManager.PauseAllSound();
            EngineHost.Run(2);
            Assert.True(GameAudioManager.IsPlaying(MusicIdentify.NormalLevel));
            Assert.False(GameAudioManager.IsPlaying(SoundIdentify.Enemy_Common_TowerClimbNormal));

            GameAudioManager.ResumeAllSound();
            // ResumeAllSound takes effect without a frame being stepped.
            Assert.True(GameAudioManager.IsPlaying(SoundIdentify.Enemy_Common_TowerClimbNormal));
        }
    }
}
