/*
 * A rune that adds a fixed extra damage, read from its first parameter, to every damage value
 * passed through ChangeDamage.
 */
using UnityEngine;

namespace Com.Game.Spell
{
	/// <summary>
	/// 冲击波，额外造成伤害 externalDamage<float>
	/// </summary>
	public class BlastWave : Rune
	{
		public float externalDamage;

		public override void UpdateConfig(bool updareParam = true)
		{
			base.UpdateConfig(updareParam);
			if (updareParam) 
			{
				FindParam ( "额外伤害");
			}
			externalDamage = RandomArr (mParameters [0].floatArrValue);
		}

		/// <summary>
		/// Flat addition that ignores spell: damage 10 with externalDamage 5 returns 15.
		/// </summary>
		public override float ChangeDamage(BaseSpell spell , float damage)
		{
			return damage+externalDamage;
		}

		public float GetExternalDamage()
		{
			return externalDamage;
		}

		public override string commentText
		{
			get {
				return CommentResolver.Resolve (base.commentText,externalDamage);
			}
		}
	}
}
