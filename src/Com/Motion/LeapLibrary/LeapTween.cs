using System;
using Com.Tween.eTween;

namespace Com.Motion.LeapLibrary
{
    /// <summary>
    /// A tween made by Leap.Move: the eTween tween under it, with the chained settings its callers
    /// use.
    /// </summary>
    public class LeapTween
    {
        private Com.Tween.eTween.Tween m_tween;

        public LeapTween(Com.Tween.eTween.Tween tween)
        {
            m_tween = tween;
        }

        /// <summary>
        /// Starts the tween delay seconds after it was made.
        /// </summary>
        public LeapTween Delay(float delay)
        {
            m_tween.offset = delay;
            return this;
        }

        /// <summary>
        /// Sets the target to the start value at once, so it does not show its own value while the
        /// tween waits for its delay.
        /// </summary>
        public LeapTween SimulateStartState()
        {
            m_tween.SimulateStartState();
            return this;
        }

        /// <summary>
        /// Calls handle with this tween when it completes.
        /// </summary>
        public LeapTween CompleteEvent(Action<LeapTween> handle)
        {
            m_tween.AddEvent(TweenEvent.Complete, tween => handle(this));
            return this;
        }
    }
}
