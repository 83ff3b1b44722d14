/*
 * A rune holding one chance rate, taken via RandomArr from its first parameter's float array after
 * the base config update, and substituted into the description text by CommentResolver.
 */
using UnityEngine;

namespace Com.Game.Spell
{
	/// <summary>
	/// 触发几率 chanceRate<float>
	/// </summary>
	public class ArcaneField : Rune
	{
		//　几率
		public float chanceRate;

		public override void UpdateConfig(bool updareParam = true)
		{
			base.UpdateConfig(updareParam);
			if (updareParam) 
			{
				FindParam ( "触发几率");
			}
			chanceRate = RandomArr (mParameters [0].floatArrValue);
		}

		public float GetChanceRate()
		{
			return chanceRate;
		}

		public override string commentText
		{
			get {
				return CommentResolver.Resolve (base.commentText,chanceRate);
			}
		}
	}
}
