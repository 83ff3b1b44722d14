using UnityEngine;

namespace Com.Motion.LeapLibrary
{
    /// <summary>
    /// The UIWidget properties that Leap tweens: color and alpha as the eTween engine's
    /// UIWidgetFilter does, and the widget's localPosition, position and (of a sprite) pixelScale,
    /// given as Vector2; z stays as it is.
    /// </summary>
    public class UIWidgetResolver : Com.Tween.eTween.UIWidgetFilter
    {
        public const string localPosition = "localPosition";
        public const string position = "position";
        public const string pixelScale = "pixelScale";

        public override float[] Parse(string property, object param)
        {
            int flag;
            switch (ContainsFlag(property, out flag))
            {
                case localPosition:
                case position:
                case pixelScale:
                    return ParseVector2Param(flag, param);
            }
            return base.Parse(property, param);
        }

        public override void Return(object target, string property, float[] val)
        {
            UIWidget tg = target as UIWidget;

            int flag;
            switch (ContainsFlag(property, out flag))
            {
                case localPosition:
                    tg.cachedTransform.localPosition = ReturnXY(flag, val, tg.cachedTransform.localPosition);
                    break;
                case position:
                    tg.cachedTransform.position = ReturnXY(flag, val, tg.cachedTransform.position);
                    break;
                case pixelScale:
                    UISprite sprite = target as UISprite;
                    sprite.pixelScale = ReturnXY(flag, val, sprite.pixelScale);
                    break;
                default:
                    base.Return(target, property, val);
                    break;
            }
        }

        /// <summary>
        /// current with x and y set from val.
        /// </summary>
        private Vector3 ReturnXY(int flag, float[] val, Vector3 current)
        {
            Vector2 xy = ReturnVector2(flag, val, current);
            return new Vector3(xy.x, xy.y, current.z);
        }
    }
}
