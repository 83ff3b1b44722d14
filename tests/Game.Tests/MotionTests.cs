using Com.Motion.LeapLibrary;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The game's tween fronts: Hotweener over HOTween, and Leap over the eTween engine.
    /// </summary>
    public class MotionTests : EngineTest
    {
        [Fact]
        public void HotweenerFadesWidgetInAfterDelayAndCompletes()
        {
            UISprite sprite = new GameObject("sprite").AddComponent<UISprite>();
            sprite.alpha = 0f;
            bool completed = false;

            Hotweener.MoveTo(sprite, 0.5f, "alpha", 1, Holoville.HOTween.EaseType.Linear, 0.2f, () => completed = true);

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

            LeapTween tween = Leap.Move<UIWidgetResolver>(sprite, "alpha", 0.3f, 0, 1f, new Ease.Easing(Ease.linear))
                .Delay(0.2f)
                .SimulateStartState();
            Leap.lastTween.CompleteEvent(t => completed = t);
            Assert.Equal(0f, sprite.alpha);

            EngineHost.Run(10);
            Assert.InRange(sprite.alpha, 0.1f, 0.9f);
            Assert.Null(completed);
            EngineHost.Run(10);
            Assert.Equal(1f, sprite.alpha);
            Assert.Same(tween, completed);
        }

        [Fact]
        public void LeapMovesPanelFromVector2KeepingDepth()
        {
            UIPanel panel = new GameObject("panel").AddComponent<UIPanel>();
            panel.cachedTransform.localPosition = new Vector3(0f, 0f, -5f);

            Leap.Move<UIPanelResolver>(panel, "localPosition", 0.3f, new Vector2(0, -100), new Vector2(0, 0), new Ease.Easing(Ease.OutBack));
            EngineHost.Run(3);
            Assert.InRange(panel.cachedTransform.localPosition.y, -99f, -1f);
            EngineHost.Run(12);
            Assert.Equal(new Vector3(0f, 0f, -5f), panel.cachedTransform.localPosition);
        }
    }
}
