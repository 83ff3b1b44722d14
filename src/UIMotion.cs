/*
 * Schedules delayed TweenKit tweens on UI widgets and transforms. Each helper applies the start
 * value at once and queues a tween to the end value after startTime. The position helpers use
 * InOutBack easing. When autoNextMotion is true, every call stores in pivot the suggested start of
 * the next motion: its own start plus duration plus offset. With the default offset, chained
 * motions overlap by 0.3 s.
 */
using UnityEngine;
using Com.Tween.TweenKit;


public static class UIMotion
{

    /// <summary>
    /// This is overwritten by every helper call while autoNextMotion is true, so it only reflects
    /// the most recent motion.
    /// </summary>
    public static float pivot = 0;

    public static float duration = 0;

    public static bool autoNextMotion = true;

    /// <summary>
    /// The negative offset makes the next motion start before this one ends: a startTime of 1 and a
    /// duration of 0.5 give a pivot of 1.2.
    /// </summary>
    public static float offset = -0.3f;

    public static void AlphaTo(float startTime, UIWidget target, float duration, float start, float end)
    {

        // The start value is applied at once, so the widget shows its start alpha during the delay.
        target.alpha = start;

        TweenKit.NewTween(target, "alpha").Move(start, end).ConfigProperty(duration).Delay(startTime);

        if (autoNextMotion)
        {
            pivot = startTime + duration + offset;
        }
    }

    public static void LocalPosition(float startTime , Transform target, float duration, Vector3 start, Vector3 end)
    {
        // The transform jumps to the start position at once, so it sits there during the delay.
        target.transform.localPosition = start;

        TweenKit.NewTween(target, "localPosition").Move(start, end).ConfigProperty(duration, new Ease.Easing(Ease.InOutBack)).Delay(startTime);

        if (autoNextMotion)
        {
            pivot = startTime + duration + offset;
        }
    }

    public static void LocalPositionX(float startTime, Transform target, float duration , float start , float end)
    {
        // Only x is reset to its start value, and y and z keep their current values while the
        // tween runs.
        var pos = target.transform.localPosition;
        pos.x = start;
        target.transform.localPosition = pos;

        TweenKit.NewTween(target, "localPositionX").Move(start, end).ConfigProperty(duration, new Ease.Easing(Ease.InOutBack)).Delay(startTime);

        if (autoNextMotion)
        {
            pivot = startTime + duration + offset;
        }
    }

    public static void LocalPositionY(float startTime ,Transform target , float duration, float start ,float end)
    {
        // Only y is reset to its start value, and x and z are left unchanged.
        var pos = target.transform.localPosition;
        pos.y = start;
        target.transform.localPosition = pos;

        TweenKit.NewTween(target, "localPositionY").Move(start, end).ConfigProperty(duration, new Ease.Easing(Ease.InOutBack)).Delay(startTime);

        if (autoNextMotion)
        {
            pivot = startTime + duration + offset;
        }
    }

    public static void LocalPositionZ(float startTime, Transform target, float duration, float start, float end)
    {
        // Only z is reset to its start value, and x and y are left unchanged.
        var pos = target.transform.localPosition;
        pos.z = start;
        target.transform.localPosition = pos;

        TweenKit.NewTween(target, "localPositionZ").Move(start, end).ConfigProperty(duration, new Ease.Easing(Ease.InOutBack)).Delay(startTime);

        if (autoNextMotion)
        {
            pivot = startTime + duration + offset;
        }
    }
    
}
