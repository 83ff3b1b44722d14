namespace Com.Motion.LeapLibrary
{
    /// <summary>
    /// The easing curves by name, for curves chosen in the inspector; each name is the name of its
    /// curve function in Ease (see Ease.EasingFunc).
    /// </summary>
    public enum EaseType
    {
        linear,
        clerp,
        spring,
        InQuad,
        OutQuad,
        InOutQuad,
        InCubic,
        OutCubic,
        InOutCubic,
        InQuart,
        OutQuart,
        InOutQuart,
        InQuint,
        OutQuint,
        InOutQuint,
        InSine,
        OutSine,
        InOutSine,
        InExpo,
        OutExpo,
        InOutExpo,
        InCirc,
        OutCirc,
        InOutCirc,
        InBounce,
        OutBounce,
        InOutBounce,
        InBack,
        OutBack,
        InOutBack,
        InElastic,
        OutElastic,
        InOutElastic,
    }
}
