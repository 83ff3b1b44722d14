/*
 * A rune holding one chance rate from its first parameter, exposed through GetChanceRate and the
 * resolved description text; nothing here rolls against it.
 */
using UnityEngine;

namespace Com.Game.Spell
{
	/// <summary>
	/// 两次投掷，按几率触发两次投掷
	/// 几率
	/// </summary>
	public class OneMoreChance : Rune
	{
		//　几率
		public float chanceRate;

		public override void UpdateConfig(bool updareParam = true)
		{
			base.UpdateConfig(updareParam);
			if (updareParam) 
			{
				FindParam ( "触发几率" );
			}
			// Runs after the optional FindParam, so it reads mParameters either way.
			chanceRate = RandomArr (mParameters [0].floatArrValue);
		}


		/// <summary>
		/// 得到几率
		/// </summary>
		/// <returns>The chance rate.</returns>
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
