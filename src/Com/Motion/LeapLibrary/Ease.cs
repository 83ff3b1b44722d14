namespace Com.Motion.LeapLibrary
{
    /// <summary>
    /// The easing curves that actors and menus call as LeapLibrary.Ease(start, end, t); they are the
    /// curves of the tween kit's Ease, reached under this name.
    /// </summary>
    public class Ease : Com.Tween.TweenKit.Ease
    {
        /// <summary>
        /// The curve function that type names.
        /// </summary>
        public static Easing EasingFunc(EaseType type)
        {
            return (Easing)System.Delegate.CreateDelegate(typeof(Easing), typeof(Com.Tween.TweenKit.Ease), type.ToString());
        }
    }
}
