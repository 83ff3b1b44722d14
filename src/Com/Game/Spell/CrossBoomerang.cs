/*
 * A rune that raises damage by a whole-number amount taken from its first parameter's int array,
 * applied in ChangeDamage.
 */
using UnityEngine;

namespace Com.Game.Spell
{
	/// <summary>
	/// 交叉迴旋镖，伤害提升，
	///int damageUp
	/// </summary>
	public class CrossBoomerang : Rune
	{
		public int damageUp;

		public override void UpdateConfig(bool updareParam = true)
		{
			base.UpdateConfig(updareParam);
			if (updareParam) 
			{
				FindParam ("伤害提升");
			}
			damageUp = RandomArr (mParameters [0].intArrValue);
		}

		/// <summary>
		/// damageUp is an int widened to float, so damage 10 with damageUp 3 gives 13.
		/// </summary>
		public override float ChangeDamage(BaseSpell spell , float damage)
		{
			return damage+damageUp;
		}

		public override string commentText
		{
			get {
				return CommentResolver.Resolve (base.commentText,damageUp);
			}
		}
	}
}
