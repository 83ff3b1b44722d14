/*
 * A rune holding one chance rate drawn via RandomArr from its first parameter's float array,
 * returned by GetChanceRate and substituted into the description text.
 */
using UnityEngine;

namespace Com.Game.Spell
{	
	/// <summary>
	/// 心灵恐怖。
	/// 触发几率 chanceRate<float>
	/// </summary>
	public class PsychicHorror : Rune
	{
		//　几率
		public float chanceRate;

		public override void UpdateConfig(bool updareParam = true)
		{
			base.UpdateConfig(updareParam);
			if (updareParam) 
			{
				FindParam ("触发几率");
			}
			chanceRate = RandomArr (mParameters [0].floatArrValue);
		}

		public float GetChanceRate()
		{
			return chanceRate ;
		}

		public override string commentText
		{
			get {
				return CommentResolver.Resolve (base.commentText,chanceRate);
			}
		}

	}
}
