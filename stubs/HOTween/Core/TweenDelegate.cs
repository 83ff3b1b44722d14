// Stand-in for Holoville.HOTween.Core.TweenDelegate (HOTween tween engine): the callback delegate types.
namespace Holoville.HOTween.Core
{
    /// <summary>
    /// Holds the delegate types of the tween callbacks.
    /// </summary>
    public class TweenDelegate
    {
        /// <summary>
        /// A callback without parameters.
        /// </summary>
        public delegate void TweenCallback();

        /// <summary>
        /// A callback that receives the tween event (the tween and the parameters given with the callback).
        /// </summary>
        public delegate void TweenCallbackWParms(TweenEvent p_callbackData);
    }
}
