using Com.Tween.eTween;

namespace Com.Motion.LeapLibrary
{
    /// <summary>
    /// The game's tween front under the Leap names: each Move starts a tween of the eTween engine
    /// (the resolver is the engine's property filter) and hands it back as a LeapTween, which also
    /// becomes lastTween.
    /// </summary>
    public class Leap
    {
        private static LeapTween m_lastTween;

        /// <summary>
        /// The tween that Move made last.
        /// </summary>
        public static LeapTween lastTween
        {
            get { return m_lastTween; }
        }

        /// <summary>
        /// Tweens property of target from from to to over duration seconds with ease, starting now
        /// (Delay puts the start off).
        /// </summary>
        public static LeapTween Move<T>(object target, string property, float duration, object from, object to, Ease.Easing ease) where T : PropertyFilter, new()
        {
            m_lastTween = new LeapTween(eTween.Move<T>(target, property, duration, from, to, ease, 0f));
            return m_lastTween;
        }

        /// <summary>
        /// Kills the running tweens of target.
        /// </summary>
        public static void KillTweenOf(object target)
        {
            eTween.KillTweensOf(target);
        }
    }
}
