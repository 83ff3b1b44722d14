/*
 * Lets the tween code drive a UIPanel's alpha as a one-element float array. alpha is the only
 * property; any other name gives null from the readers and no write from ParseResult.
 */
using UnityEngine;
using System;

namespace Com.Tween.TweenKit
{
	public class UIPanelWapper : Wapper
	{
		public const string alpha = "alpha";

		public override bool IsCompatible (UnityEngine.Object target)
		{
			return target is UIPanel;
		}

		public override float[] ParseParam (object param, string propertyName)
		{
			switch (propertyName) {
			case alpha:
				return WapperTools.FloatToArray (Convert.ToSingle (param));
			}
			return null;
		}

		public override float[] GetObjectParam (UnityEngine.Object target, string propertyName)
		{
			var panel = target as UIPanel;
			switch (propertyName) {
			case alpha:
				return WapperTools.FloatToArray (panel.alpha);
			}
			return null;
		}

		public override void ParseResult (UnityEngine.Object target, string propertyName, bool isRelative, float[] result)
		{
			var panel = target as UIPanel;
			if (!isRelative) {
				switch (propertyName) {
				case alpha:
					panel.alpha = WapperTools.ArrayToFloat (result);
					break;
				}
			} else {
				switch (propertyName) {
				case alpha:
					// A relative result is added to the current alpha, so 0.5 with result [0.25]
					// becomes 0.75.
					panel.alpha += WapperTools.ArrayToFloat (result);
					break;
				}
			}
		}

	}
}
