namespace Com.Tween.TweenKit
{
    /// <summary>
    /// How a tween gets its values: Move is given start and end, To reads its start from the
    /// object, From reads its end from the object.
    /// </summary>
    public enum TweenType
    {
        Move,
        To,
        From,
    }
}
