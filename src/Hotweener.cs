using Holoville.HOTween;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins.Core;

/// <summary>
/// The game's front for HOTween: one call tweens one field or property of a target with an ease,
/// a delay and the completion and update callbacks. Its curves are those of the tween kit's Ease.
/// </summary>
public class Hotweener : Com.Tween.TweenKit.Ease
{
    /// <summary>
    /// The curves that Tween takes.
    /// </summary>
    public enum EaseMode
    {
        OutExpo,
    }

    /// <summary>
    /// Tweens property of target to value (a plain value of the property's type) over duration
    /// seconds, starting after delay seconds.
    /// </summary>
    public static Tweener MoveTo(object target, float duration, string property, object value, EaseType easeType, float delay = 0f, TweenDelegate.TweenCallback onComplete = null, TweenDelegate.TweenCallback onUpdate = null)
    {
        TweenParms parms = new TweenParms().Prop(property, value).Ease(easeType).Delay(delay).OnComplete(onComplete);
        Tweener tweener = HOTween.To(target, duration, parms);
        tweener.ApplyCallback(CallbackType.OnUpdate, onUpdate);
        return tweener;
    }

    /// <summary>
    /// Tweens property of target as plugin says over duration seconds, starting after delay seconds.
    /// </summary>
    public static Tweener To(object target, float duration, string property, ABSTweenPlugin plugin, EaseType easeType, float delay, TweenDelegate.TweenCallback onComplete = null, TweenDelegate.TweenCallback onUpdate = null)
    {
        return MoveTo(target, duration, property, plugin, easeType, delay, onComplete, onUpdate);
    }

    /// <summary>
    /// The value between from and to at fraction t on the curve mode (the Ease curve of that name).
    /// </summary>
    public static float Tween(float from, float to, float t, EaseMode mode)
    {
        return ((Easing)System.Delegate.CreateDelegate(typeof(Easing), typeof(Com.Tween.TweenKit.Ease), mode.ToString()))(from, to, t);
    }
}
