/*
 * Tweens a UIWidget's alpha as one float or its color as four floats r, g, b, a. ParseParam,
 * GetObjectParam and ParseResult use the same layouts, so an array from one can be fed to the
 * others.
 */
using UnityEngine;
using System;

namespace Com.Tween.TweenKit
{
	public class UIWidgetWapper : Wapper
	{
		public const string alpha = "alpha";
		public const string color = "color";

		public override bool IsCompatible (UnityEngine.Object target)
		{
			return target is UIWidget;
		}

		public override float[] ParseParam (object param, string propertyName)
		{
			switch (propertyName) {
			case alpha:
				// Convert.ToSingle accepts any numeric param, while color must be a boxed Color.
				return WapperTools.FloatToArray (Convert.ToSingle (param));
			case color:
				return WapperTools.ColorToArray ((Color)param);
			}
			return null;
		}

		public override float[] GetObjectParam (UnityEngine.Object target, string propertyName)
		{
			var widget = target as UIWidget;
			switch (propertyName) {
			case alpha:
				return WapperTools.FloatToArray (widget.alpha);
			case color:
				return WapperTools.ColorToArray (widget.color);
			}
			return null;
		}

		public override void ParseResult (UnityEngine.Object target, string propertyName, bool isRelative, float[] result)
		{
			var widget = target as UIWidget;
			if (!isRelative) {
				switch (propertyName) {
				case alpha:
					widget.alpha = WapperTools.ArrayToFloat (result);
					break;
				case color:
					widget.color = WapperTools.ArrayToColor (result);
					break;
				}
			} else {
				switch (propertyName) {
				case alpha:
					widget.alpha += WapperTools.ArrayToFloat (result);
					break;
				case color:
					// Color addition is per channel, alpha included: (0.2, 0.2, 0.2, 1) plus [0.1,
					// 0, 0, 0] gives (0.3, 0.2, 0.2, 1).
					widget.color += WapperTools.ArrayToColor (result);
					break;
				}
			}
		}
	}
}
