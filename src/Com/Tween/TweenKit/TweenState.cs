namespace Com.Tween.TweenKit
{
    /// <summary>
    /// Whether a tween is running or has stopped.
    /// </summary>
    public enum TweenState
    {
        Playing,
        Stop,
    }
}
