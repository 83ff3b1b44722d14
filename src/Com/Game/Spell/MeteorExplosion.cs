/*
 * A rune holding three touch values, damage, cost and wait time, filled in UpdateConfig and read
 * through getters.
 */
using UnityEngine;

namespace Com.Game.Spell
{
	/// <summary>
	/// 陨石爆炸，点击爆炸伤害、点击爆炸消耗与点击等待时间
	/// </summary>
	public class MeteorExplosion : Rune
	{
		public float touchDamage;
		public float touchCost;
		public float touchTime;

		public override void UpdateConfig(bool updareParam = true)
		{
			base.UpdateConfig(updareParam);
			if (updareParam) 
			{
				FindParam ( "点击爆炸伤害", "点击爆炸消耗" , "点击等待时间" );
			}
			touchDamage = RandomArr (mParameters [0].floatArrValue);
			touchCost = RandomArr (mParameters [1].floatArrValue);
			// The wait time is read as one float, not through RandomArr.
			touchTime = mParameters [2].floatValue;
		}

		public float GetTouchDamage()
		{
			return touchDamage;
		}

		public float GetTouchCost()
		{
			return touchCost;
		}

		public float GetTouchTime()
		{
			return touchTime;
		}

		public override string commentText
		{
			get {
				// touchTime is left out, so the text resolves only damage and cost.
				return CommentResolver.Resolve (base.commentText,touchDamage,touchCost);
			}
		}
	}
}
