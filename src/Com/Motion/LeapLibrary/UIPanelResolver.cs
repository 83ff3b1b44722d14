/*
 * Bridges UIPanel and the tween engine: Parse turns a value for alpha or localPosition into
 * floats, and Return writes tweened floats back onto the panel. Other properties get null from
 * Parse and no change from Return.
 */
using UnityEngine;
using Com.Tween.eTween;

namespace Com.Motion.LeapLibrary
{
    /// <summary>
    /// The UIPanel properties that Leap tweens: alpha, and localPosition given as a Vector2 (z stays
    /// as it is).
    /// </summary>
    public class UIPanelResolver : PropertyFilter
    {
        public const string alpha = "alpha";
        public const string localPosition = "localPosition";

        public override float[] Parse(string property, object param)
        {
            int flag;
            // The switch compares the string ContainsFlag returns with the two names; flag goes on
            // unchanged to the helpers.
            switch (ContainsFlag(property, out flag))
            {
                case alpha:
                    return ParseSingleParam(flag, param);
                case localPosition:
                    return ParseVector2Param(flag, param);
            }
            return null;
        }

        public override void Return(object target, string property, float[] val)
        {
            UIPanel tg = target as UIPanel;

            int flag;
            switch (ContainsFlag(property, out flag))
            {
                case alpha:
                    tg.alpha = ReturnSingle(flag, val, tg.alpha);
                    break;
                case localPosition:
                    // Current z is read first and kept, so only x and y move.
                    Vector3 current = tg.cachedTransform.localPosition;
                    Vector2 xy = ReturnVector2(flag, val, current);
                    tg.cachedTransform.localPosition = new Vector3(xy.x, xy.y, current.z);
                    break;
            }
        }
    }
}
