namespace Com.Tween.eTween
{
    /// <summary>
    /// How a tween gets its values: Move is given start and end, To reads its start from the
    /// target, From reads its end from the target.
    /// </summary>
    public enum TweenType
    {
        Move,
        To,
        From,
    }
}
