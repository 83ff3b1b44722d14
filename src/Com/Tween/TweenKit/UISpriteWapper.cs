/*
 * Tweens a UISprite through its pixelScale member, exposed under the property name localScale as
 * three floats, and does nothing for any other name.
 */
using UnityEngine;
using System;

namespace Com.Tween.TweenKit
{
	public class UISpriteWapper : Wapper
	{
		public const string localScale = "localScale";

		public override bool IsCompatible (UnityEngine.Object target)
		{
			return target is UISprite;
		}

		public override float[] ParseParam (object param, string propertyName)
		{
			switch (propertyName) {
			case localScale:
				// param must be a boxed Vector3, or the unboxing cast throws.
				return WapperTools.Vector3ToArray ((Vector3)param);
			}
			return null;
		}

		public override float[] GetObjectParam (UnityEngine.Object target, string propertyName)
		{
			var sprite = target as UISprite;
			switch (propertyName) {
			case localScale:
				return WapperTools.Vector3ToArray (sprite.pixelScale);
			}
			return null;
		}

		public override void ParseResult (UnityEngine.Object target, string propertyName, bool isRelative, float[] result)
		{
			var sprite = target as UISprite;
			if (!isRelative) {
				switch (propertyName) {
				case localScale:
					sprite.pixelScale = (WapperTools.ArrayToVector3 (result));
					break;
				}
			} else {
				switch (propertyName) {
				case localScale:
					// The result is added to the current pixelScale rather than replacing it.
					sprite.pixelScale += (WapperTools.ArrayToVector3 (result));
					break;
				}
			}
		}
	}
}
