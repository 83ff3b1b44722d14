// Stand-in for Holoville.HOTween's EaseType, CallbackType and UpdateType enums (HOTween tween engine).
using System;

namespace Holoville.HOTween
{
    /// <summary>
    /// The easing curves that the game's tweens name.
    /// </summary>
    public enum EaseType
    {
        Linear,
        EaseInQuart,
        EaseOutQuart,
        EaseInExpo,
        EaseOutExpo,
        EaseOutBack,
        EaseInOutBack
    }

    /// <summary>
    /// Which moment of a tween a callback given to ApplyCallback is fired at.
    /// </summary>
    public enum CallbackType
    {
        OnUpdate,
        OnComplete
    }

    /// <summary>
    /// Which clock advances a tween: the scaled frame time, or real time that ignores Time.timeScale.
    /// </summary>
    public enum UpdateType
    {
        Update,
        TimeScaleIndependentUpdate
    }

    /// <summary>
    /// The easing equations: maps the elapsed fraction of a tween (0..1) to the fraction of the change applied.
    /// </summary>
    internal static class EaseCurve
    {
        private const float BackOvershoot = 1.70158f;

        /// <summary>
        /// Eased fraction of the change for elapsed fraction t.
        /// </summary>
        public static float Evaluate(EaseType ease, float t)
        {
            switch (ease)
            {
                case EaseType.EaseInQuart:
                    return t * t * t * t;
                case EaseType.EaseOutQuart:
                    {
                        float u = t - 1f;
                        return 1f - u * u * u * u;
                    }
                case EaseType.EaseInExpo:
                    return t <= 0f ? 0f : (float)Math.Pow(2, 10 * (t - 1f));
                case EaseType.EaseOutExpo:
                    return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
                case EaseType.EaseOutBack:
                    {
                        float u = t - 1f;
                        return u * u * ((BackOvershoot + 1f) * u + BackOvershoot) + 1f;
                    }
                case EaseType.EaseInOutBack:
                    {
                        float s = BackOvershoot * 1.525f;
                        float u = t * 2f;
                        if (u < 1f)
                        {
                            return 0.5f * (u * u * ((s + 1f) * u - s));
                        }
                        u -= 2f;
                        return 0.5f * (u * u * ((s + 1f) * u + s) + 2f);
                    }
                default:
                    return t;
            }
        }
    }
}
