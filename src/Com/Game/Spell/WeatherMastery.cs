/*
 * A rune holding an added effect duration from its first parameter, returned by GetAddDuration and
 * passed to CommentResolver for the description text.
 */
using UnityEngine;

namespace Com.Game.Spell
{
	/// <summary>
	/// 天气摸样，效果持续x(float)
	/// </summary>
	public class WeatherMastery : Rune
	{
		public float addDuration;

		public override void UpdateConfig(bool updareParam = true)
		{
			base.UpdateConfig(updareParam);
			if (updareParam) 
			{
				FindParam ("持续时间");
			}
			addDuration = RandomArr (mParameters [0].floatArrValue);
		}

		public float GetAddDuration()
		{
			return addDuration;
		}

		public override string commentText
		{
			get {
				return CommentResolver.Resolve (base.commentText,addDuration);
			}
		}
	}
}
