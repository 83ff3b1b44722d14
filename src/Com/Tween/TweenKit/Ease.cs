/*
 * Easing curves for tweens: each three-argument method turns a progress value, expected from 0 to
 * 1, into a value between start and end. Most first turn end into the change (end - start), shape
 * the progress and scale the result by that change. In curves start slowly, Out curves end slowly,
 * and InOut curves double the progress and switch form at the halfway point. Only spring clamps
 * its input, and punch returns an offset rather than a position.
 */
namespace Com.Tween.TweenKit
{
    using System.Runtime.CompilerServices;
    using UnityEngine;

    public class Ease
    {
        /// <summary>
        /// Signature shared by every curve here except punch, which takes only an amplitude and a
        /// progress.
        /// </summary>
        public delegate float Easing(float start, float end, float percentage);

        public Ease()
        {
        }

        public static float linear(float start, float end, float percentage)
        {
            // Mathf.Lerp clamps the progress to 0..1, so this curve never overshoots.
            return Mathf.Lerp(start, end, percentage);
        }

        public static float clerp(float start, float end, float percentage)
        {
            float num = 0f;
            float num2 = 360f;
            // Half of the 0..360 circle is 180; a gap wider than this is taken the short way round
            // through 0/360.
            float num3 = Mathf.Abs(((num2 - num) / 2f));
            float num4 = 0f;
            float num5 = 0f;
            // Example: start 350 and end 10 give a gap of -340, so this branch moves forward by 20
            // * percentage and reaches 360 at 1. Start 10 and end 350 take the next branch, which
            // moves back by 20 * percentage to -10. The result is not wrapped back into 0..360.
            if ((end - start) < -num3)
            {
                num5 = ((num2 - start) + end) * percentage;
                num4 = start + num5;
            }
            else if ((end - start) > num3)
            {
                num5 = -((num2 - end) + start) * percentage;
                num4 = start + num5;
            }
            else
            {
                num4 = start + ((end - start) * percentage);
            }
            return num4;
        }

        public static float spring(float start, float end, float percentage)
        {
            // Clamped first. At 1, Pow(0, 2.2) is 0 and the last factor is 1, giving exactly end.
            // At 0 the whole curve is 0, giving start.
            percentage = Mathf.Clamp01(percentage);
            percentage = ((Mathf.Sin((percentage * 3.1415927f) * (0.2f + ((2.5f * percentage) * percentage * percentage))) * Mathf.Pow(1f - percentage, 2.2f)) + percentage) * (1f + (1.2f * (1f - percentage)));
            return start + ((end - start) * percentage);
        }

        public static float InQuad(float start, float end, float percentage)
        {
            // Example: start 10, end 20 and percentage 0.5 give 10 * 0.25 + 10 = 12.5.
            end -= start;
            return ((end * percentage) * percentage) + start;
        }

        public static float OutQuad(float start, float end, float percentage)
        {
            end -= start;
            return (((-end * percentage) * (percentage - 2f)) + start);
        }

        public static float InOutQuad(float start, float end, float percentage)
        {
            // Doubling splits the curve: a value below 1 eases in over half the change, and the
            // rest eases out over the second half.
            percentage /= 0.5f;
            end -= start;
            if (percentage < 1f)
            {
                return ((((end / 2f) * percentage) * percentage) + start);
            }
            // Example: progress 0.75 doubles to 1.5 and becomes 0.5 here. Then -change/2 * (0.5 *
            // -1.5 - 1) gives 0.875 of the change.
            percentage -= 1f;
            return (((-end / 2f) * ((percentage * (percentage - 2f)) - 1f)) + start);
        }

        public static float InCubic(float start, float end, float percentage)
        {
            end -= start;
            return (end * percentage * percentage * percentage) + start;
        }

        public static float OutCubic(float start, float end, float percentage)
        {
            // Shifting progress to -1..0 makes p^3 + 1 run from 0 to 1 with a flat end; progress
            // 0.5 gives 0.875 of the change.
            percentage--;
            end -= start;
            return (end * ((percentage * percentage * percentage) + 1f) + start);
        }

        public static float InOutCubic(float start, float end, float percentage)
        {
            percentage /= 0.5f;
            end -= start;
            if (percentage < 1f)
            {
                return (((end / 2f) * percentage * percentage * percentage) + start);
            }
            percentage -= 2f;
            return (((end / 2f) * ((percentage * percentage * percentage) + 2f)) + start);
        }

        public static float InQuart(float start, float end, float percentage)
        {
            end -= start;
            return (((end * percentage) * percentage * percentage * percentage) + start);
        }

        public static float OutQuart(float start, float end, float percentage)
        {
            percentage--;
            end -= start;
            return (-end * ((((percentage * percentage) * percentage) * percentage) - 1f) + start);
        }

        public static float InOutQuart(float start, float end, float percentage)
        {
            percentage /= 0.5f;
            end -= start;
            if (percentage < 1f)
            {
                return (((((end / 2f) * percentage) * percentage) * percentage) * percentage + start);
            }
            percentage -= 2f;
            return ((-end / 2f) * ((((percentage * percentage) * percentage) * percentage) - 2f) + start);
        }

        public static float InQuint(float start, float end, float percentage)
        {
            end -= start;
            return (((((end * percentage) * percentage) * percentage) * percentage) * percentage + start);
        }

        public static float OutQuint(float start, float end, float percentage)
        {
            percentage--;
            end -= start;
            return (end * (((((percentage * percentage) * percentage) * percentage) *
                            percentage) + 1f) + start);
        }

        public static float InOutQuint(float start, float end, float percentage)
        {
            percentage /= 0.5f;
            end -= start;
            if (percentage < 1f)
            {
                return ((((((end / 2f) * percentage) * percentage) * percentage) * percentage) * percentage + start);
            }
            percentage -= 2f;
            return (((end / 2f) *
                     (((((percentage * percentage) * percentage) * percentage) * percentage) +
                      2f)) + start);
        }

        public static float InSine(float start, float end, float percentage)
        {
            end -= start;
            // Progress 1 gives Cos(1.5707964), about 0, so the result is end; progress 0 gives Cos
            // 0 = 1, so the result is start.
            return ((((-end * Mathf.Cos((percentage / 1f) * 1.5707964f)) + end) + start));
        }

        public static float OutSine(float start, float end, float percentage)
        {
            end -= start;
            return ((end * Mathf.Sin((percentage / 1f) * 1.5707964f) + start));
        }

        public static float InOutSine(float start, float end, float percentage)
        {
            end -= start;
            return (((-end / 2f) * (Mathf.Cos((3.1415927f * percentage) / 1f) - 1f) + start));
        }

        public static float InExpo(float start, float end, float percentage)
        {
            end -= start;
            // Example: progress 0.5 gives 2^-5, about 0.031 of the change; progress 1 gives 2^0,
            // the full change.
            return ((end * Mathf.Pow(2f, 10f * ((percentage / 1f) - 1f)) + start));
        }

        public static float OutExpo(float start, float end, float percentage)
        {
            end -= start;
            return ((end * (-Mathf.Pow(2f, (-10f * percentage) / 1f) + 1f) + start));
        }

        public static float InOutExpo(float start, float end, float percentage)
        {
            percentage /= 0.5f;
            end -= start;
            if (percentage < 1f)
            {
                return ((end / 2f * Mathf.Pow(2f, 10f * (percentage - 1f)) + start));
            }
            percentage--;
            return (((end / 2f) * (-Mathf.Pow(2f, -10f * percentage) + 2f) + start));
        }

        public static float InCirc(float start, float end, float percentage)
        {
            end -= start;
            // Progress outside -1..1 makes the square-root argument negative and the result NaN.
            // Progress 0.6 gives -(0.8 - 1) = 0.2 of the change.
            return ((((-end * (Mathf.Sqrt(1f - percentage * percentage) - 1f))) + start));
        }

        public static float OutCirc(float start, float end, float percentage)
        {
            percentage--;
            end -= start;
            return ((end * Mathf.Sqrt(1f - percentage * percentage) + start));
        }

        public static float InOutCirc(float start, float end, float percentage)
        {
            percentage /= 0.5f;
            end -= start;
            if (percentage < 1f)
            {
                return ((-end / 2f * (Mathf.Sqrt(1f - percentage * percentage) - 1f) + start));
            }
            percentage -= 2f;
            return ((end / 2f * (Mathf.Sqrt(1f - percentage * percentage) + 1f) + start));
        }

        public static float InBounce(float start, float end, float percentage)
        {
            end -= start;
            float num = 1f;
            // Plays OutBounce backward and flips it: progress 0 asks OutBounce for 1, which
            // returns the full change, so the result is start.
            return ((end - OutBounce(0f, end, num - percentage) + start));
        }

        public static float OutBounce(float start, float end, float percentage)
        {
            // Four parabolas of 7.5625 * p^2 plus a floor, meeting at the full change. At
            // 0.36363637 the first gives about 1. At 0.72727275 the second gives 7.5625 *
            // 0.18181819^2 + 0.75, also about 1, so each later arc is a smaller bounce.
            percentage /= 1f;
            end -= start;
            if (percentage < 0.36363637f)
            {
                return ((end * (7.5625f * percentage * percentage) + start));
            }
            if (percentage < 0.72727275f)
            {
                percentage -= 0.54545456f;
                return ((end * (7.5625f * percentage * percentage + 0.75f) + start));
            }
            if (percentage < 0.9090909090909091)
            {
                percentage -= 0.8181818f;
                return ((end * (7.5625f * percentage * percentage + 0.9375f) + start));
            }
            percentage -= 0.95454544f;
            return ((end * (7.5625f * percentage * percentage + 0.984375f) + start));
        }

        public static float InOutBounce(float start, float end, float percentage)
        {
            end -= start;
            float num = 1f;
            // First half: InBounce over half the change. At progress 0.5 the second branch gets
            // OutBounce(0, end, 0) = 0, so the result is start + half the change.
            if (percentage < num / 2f)
            {
                return ((InBounce(0f, end, percentage * 2f) * 0.5f + start));
            }
            return ((OutBounce(0f, end, percentage * 2f - num) * 0.5f + end * 0.5f + start));
        }

        public static float InBack(float start, float end, float percentage)
        {
            end -= start;
            percentage /= 1f;
            // With this overshoot constant, p^2 * (2.70158p - 1.70158) dips below zero before
            // rising. Progress 1 gives 2.70158 - 1.70158 = 1, the full change.
            float num = 1.70158f;
            return ((end * percentage * percentage * ((num + 1f) * percentage - num) + start));
        }

        public static float OutBack(float start, float end, float percentage)
        {
            float num = 1.70158f;
            end -= start;
            // Shifted to -1..0, so progress 1 gives 0 and exactly end after the curve has passed
            // above it.
            percentage = percentage / 1f - 1f;
            return ((end * (percentage * percentage * ((num + 1f) * percentage + num) + 1f) + start));
        }

        public static float InOutBack(float start, float end, float percentage)
        {
            float num = 1.70158f;
            end -= start;
            percentage /= 0.5f;
            if (percentage < 1f)
            {
                num *= 1.525f;
                return ((end / 2f * (percentage * percentage * ((num + 1f) * percentage - num)) + start));
            }
            percentage -= 2f;
            num *= 1.525f;
            return ((end / 2f * (percentage * percentage * ((num + 1f) * percentage + num) + 2f) + start));
        }

        public static float punch(float amplitude, float percentage)
        {
            float num = 9f;
            // Exact ends return 0, so a punch starts and finishes at rest; the value is added to a
            // base rather than used as a position.
            if (percentage == 0f)
            {
                return 0f;
            }
            if (percentage == 1f)
            {
                return 0f;
            }
            float num2 = 0.3f;
            // Asin(0) is 0, so the phase offset is 0 and the sine starts at zero.
            num = (num2 / 6.2831855f) * Mathf.Asin(0f);
            // Example: progress 0.075 makes the sine argument 1.5708 and the sine 1; times
            // 2^-0.75, about 0.59, this gives 0.59 * amplitude.
            return ((amplitude * Mathf.Pow(2f, -10f * percentage) * Mathf.Sin((percentage * 1f - num) * 6.2831855f / num2)));
        }

        public static float InElastic(float start, float end, float percentage)
        {
            end -= start;
            float num = 1f;
            float num2 = num * 0.3f;
            float num3 = 0f;
            float num4 = 0f;
            if (percentage == 0f)
            {
                return start;
            }
            if ((percentage = percentage / num) == 1f)
            {
                return start + end;
            }
            // num4 is zero here, so the amplitude becomes the change and the phase offset becomes
            // a quarter of the 0.3 period, 0.075.
            if (num4 == 0f || num4 < Mathf.Abs(end))
            {
                num4 = end;
                num3 = num2 / 4f;
            }
            else
            {
                num3 = ((num2 / 6.2831855f) * Mathf.Asin(end / num4));
            }
            // Progress is reduced by 1 inside the Pow argument before Sin reads it, so both
            // factors use the shifted value.
            return ((-(num4 * Mathf.Pow(2f, 10f * (percentage = percentage - 1f))) * Mathf.Sin((percentage * num - num3) * 6.2831855f / num2) + start));
        }

        public static float OutElastic(float start, float end, float percentage)
        {
            end -= start;
            float num = 1f;
            float num2 = num * 0.3f;
            float num3 = 0f;
            float num4 = 0f;
            if (percentage == 0f)
            {
                return start;
            }
            if ((percentage = percentage / num) == 1f)
            {
                return start + end;
            }
            if (num4 == 0f || num4 < Mathf.Abs(end))
            {
                num4 = end;
                num3 = num2 / 4f;
            }
            else
            {
                num3 = ((num2 / 6.2831855f) * Mathf.Asin(end / num4));
            }
            return ((num4 * Mathf.Pow(2f, -10f * percentage) * Mathf.Sin((percentage * num - num3) * 6.2831855f / num2) + end + start));
        }

        public static float InOutElastic(float start, float end, float percentage)
        {
            end -= start;
            float num = 1f;
            float num2 = num * 0.3f;
            float num3 = 0f;
            float num4 = 0f;
            if (percentage == 0f)
            {
                return start;
            }
            // Progress is doubled, so 2 means the end. The first half uses the growing In form at
            // half strength; the second uses the decaying Out form at half strength, lifted by the
            // full change.
            if ((percentage = percentage / (num / 2f)) == 2f)
            {
                return start + end;
            }
            if (num4 == 0f || num4 < Mathf.Abs(end))
            {
                num4 = end;
                num3 = num2 / 4f;
            }
            else
            {
                num3 = ((num2 / 6.2831855f) * Mathf.Asin(end / num4));
            }
            if (percentage < 1f)
            {
                return ((-0.5f * (num4 * Mathf.Pow(2f, 10f * (percentage = percentage - 1f))) * Mathf.Sin((percentage * num - num3) * 6.2831855f / num2) + start));
            }
            return ((num4 * Mathf.Pow(2f, -10f * (percentage = percentage - 1f)) * Mathf.Sin((percentage * num - num3) * 6.2831855f / num2) * 0.5f + end + start));
        }
    }
}
