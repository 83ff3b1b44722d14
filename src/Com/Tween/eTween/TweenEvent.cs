namespace Com.Tween.eTween
{
    /// <summary>
    /// Events a tween can report to its handlers.
    /// </summary>
    public enum TweenEvent
    {
        Complete,
    }
}
