namespace Com.Motion.LeapLibrary
{
    /// <summary>
    /// The easing curves that actors and menus call as LeapLibrary.Ease(start, end, t); they are the
    /// curves of the tween kit's Ease, reached under this name.
    /// </summary>
    public class Ease : Com.Tween.TweenKit.Ease
    {
    }
}
