/*
 * A rune that lowers a spell's cost, damage and cooldown by three amounts rolled when its config
 * is updated, and shows them in its description.
 */
using UnityEngine;

namespace Com.Game.Spell
{
	/// <summary>
	/// 降级 (火球): lowers the spell's cost, damage and cooldown by rolled amounts.
	/// </summary>
	public class Downgrade : Rune
	{
		public float costReduce;
		public float damageReduce;
		public float cooldownReduce;

		public override void UpdateConfig(bool updareParam = true)
		{
			base.UpdateConfig(updareParam);
			if (updareParam)
			{
				FindParam("耗魔减少", "伤害减少", "冷却减少");
			}
			// Indices follow FindParam's name order: cost, damage, cooldown. Each is rolled again
			// on every update.
			costReduce = RandomArr(mParameters[0].floatArrValue);
			damageReduce = RandomArr(mParameters[1].floatArrValue);
			cooldownReduce = RandomArr(mParameters[2].floatArrValue);
		}

		public override float ChangeSpellCost(BaseSpell spell, float cost)
		{
			// Example: cost 10 with a rolled costReduce of 2 returns 8.
			return cost - costReduce;
		}

		public override float ChangeDamage(BaseSpell spell, float damage)
		{
			return damage - damageReduce;
		}

		public override float ChangeCooldown(BaseSpell spell, float cooldown)
		{
			return cooldown - cooldownReduce;
		}

		public override string commentText
		{
			get {
				return CommentResolver.Resolve(base.commentText, costReduce, damageReduce, cooldownReduce);
			}
		}
	}
}
