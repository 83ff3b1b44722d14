// Stand-in for Holoville.HOTween.TweenParms (HOTween tween engine): the chained settings of a tween.
using System.Collections.Generic;
using Holoville.HOTween.Core;

namespace Holoville.HOTween
{
    /// <summary>
    /// Settings of a tween: the members to tween with their end values, the ease, the delay and the
    /// completion callback. Ease and update type start from HOTween's defaults at the time of creation.
    /// </summary>
    public class TweenParms
    {
        internal readonly List<KeyValuePair<string, object>> props = new List<KeyValuePair<string, object>>();
        internal EaseType easeType = HOTween.defEaseType;
        internal UpdateType updateType = HOTween.defUpdateType;
        internal float delay;
        internal TweenDelegate.TweenCallback onComplete;

        /// <summary>
        /// Tweens the field or property p_propName to p_endVal (a plain value or a plugin).
        /// </summary>
        public TweenParms Prop(string p_propName, object p_endVal)
        {
            props.Add(new KeyValuePair<string, object>(p_propName, p_endVal));
            return this;
        }

        /// <summary>
        /// The easing curve.
        /// </summary>
        public TweenParms Ease(EaseType p_easeType)
        {
            easeType = p_easeType;
            return this;
        }

        /// <summary>
        /// Seconds to wait before the tween starts.
        /// </summary>
        public TweenParms Delay(float p_delay)
        {
            delay = p_delay;
            return this;
        }

        /// <summary>
        /// Called once when the tween completes.
        /// </summary>
        public TweenParms OnComplete(TweenDelegate.TweenCallback p_function)
        {
            onComplete = p_function;
            return this;
        }
    }
}
