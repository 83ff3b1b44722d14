/*
 * Lets tweens drive a UIWidget's color or alpha. Each method passes the property name through
 * ContainsFlag and switches on the name it returns, handing the flag to the inherited color and
 * single-value helpers. Any other name makes Parse return null and leaves the widget untouched in
 * Return.
 */
using UnityEngine;

using System.Collections.Generic;

namespace Com.Tween.eTween
{
	public class UIWidgetFilter : PropertyFilter
	{
		public const string color = "color";
		public const string alpha = "alpha";

		private static Dictionary<string, int> colorFlags;
		private static Dictionary<string, int> vector2Flags;
		private static Dictionary<string, int> vector3Flags;

		/// <summary>
		/// 変形対象を分析
		/// </summary>
		/// <param name="property">変現対象名</param>
		/// <param name="param">変形対象を示す物</param>
		/// <returns>開始・終了する値が入った配列</returns>
		public override float[] Parse(string property, object param)
		{
			int flag;
			property = ContainsFlag(property, out flag);

			switch(property)
			{
				case color :
					return ParseColorParam(flag, param);
				case alpha :
					return ParseSingleParam(flag, param);
			}

			return null;
		}

		/// <summary>
		/// 物から数値を取得する
		/// </summary>
		/// <param name="target">取得対象</param>
		/// <param name="property">項目名</param>
		/// <returns>取得した数値の配列</returns>
		public override float[] Parse(object target, string property)
		{
			// Reads the widget's live values, which supply the side of a To or From tween taken
			// from the target.
			UIWidget tg = target as UIWidget;

			int flag;
			property = ContainsFlag(property, out flag);

			switch(property)
			{
				case color :
					return ParseColorParam(flag, tg.color);
				case alpha :
					return ParseSingleParam(flag, tg.alpha);
			}

			return null;
		}

		/// <summary>
		/// 処理数値を対象に返す
		/// </summary>
		/// <param name="target">変形対象</param>
		/// <param name="property">返す項目名</param>
		/// <param name="val">返す数値</param>
		public override void Return(object target, string property, float[] val)
		{
			UIWidget tg = target as UIWidget;

			int flag;
			property = ContainsFlag(property, out flag);

			switch(property)
			{
				case color :
					// The widget's current color is passed in along with the new values.
					tg.color = ReturnColor(flag, val, tg.color);
					break;
				case alpha :
					tg.alpha = ReturnSingle(flag, val, tg.alpha);
					break;
			}
		}
	}
}
