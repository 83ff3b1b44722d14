using UnityEngine;

namespace Com.Game.Spell
{
	/// <summary>
	/// 为玩家提供额外的伤害。
	/// 按几率造成倍数伤害
	/// </summary>
	public class Furious : Rune
	{
		//　几率
		public float chanceRate;

		//　伤害倍数
		public float damageMultiple;

		public override void UpdateConfig(bool updareParam = true)
		{
			base.UpdateConfig(updareParam);

			if (updareParam) 
			{
				FindParam ( "触发几率", "伤害倍数");

			}
			// Only the chance is random. The multiplier at index 1 is read as a single fixed
			// value, not from a range.
			chanceRate = RandomArr (mParameters [0].floatArrValue);
			damageMultiple = mParameters [1].floatValue;
		}

		/// <summary>
		/// 得到几率
		/// </summary>
		/// <returns>The chance rate.</returns>
		public float GetChanceRate()
		{
			return chanceRate ;
		}

		/// <summary>
		/// 得到伤害倍数
		/// </summary>
		/// <returns>The damage mul.</returns>
		public float GetDamageMul()
		{
			return damageMultiple;
		}

		public override string commentText
		{
			get {
				// The description gets the chance first and the multiplier second, so the text
				// placeholders must follow that order.
				return CommentResolver.Resolve (base.commentText,chanceRate,damageMultiple);
			}
		}
	}
}
