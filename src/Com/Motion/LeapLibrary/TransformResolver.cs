namespace Com.Motion.LeapLibrary
{
    /// <summary>
    /// The Transform properties that Leap tweens: those of the eTween engine's TransformFilter.
    /// </summary>
    public class TransformResolver : Com.Tween.eTween.TransformFilter
    {
    }
}
