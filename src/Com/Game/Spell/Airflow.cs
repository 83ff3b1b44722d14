/*
 * A rune holding one chance rate, read from its first parameter and shown through a getter and the
 * resolved description text.
 */
using UnityEngine;

namespace Com.Game.Spell
{
	/// <summary>
	/// 触发几率 chanceRate<float>
	/// </summary>
	public class Airflow : Rune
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
			// Runs even when FindParam is skipped, reading whatever mParameters already holds.
			chanceRate = RandomArr (mParameters [0].floatArrValue);
		}

		public float GetChanceRate()
		{
			return chanceRate;
		}

		public override string ToString()
		{
			return base.ToString ();
		}

		public override string commentText
		{
			get {
				return CommentResolver.Resolve (base.commentText,chanceRate);
			}
		}
	}
}
