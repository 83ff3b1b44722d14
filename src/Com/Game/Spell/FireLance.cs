using UnityEngine;

namespace Com.Game.Spell
{
	/// <summary>
	/// 火焰长矛 (火箭): a rolled rise of the highest damage, bought with a rolled rise of cost and cooldown.
	/// </summary>
	public class FireLance : Rune
	{
		public float maxDamageUp;
		public float costUp;
		public float cooldownUp;

		public override void UpdateConfig(bool updareParam = true)
		{
			base.UpdateConfig(updareParam);
			if (updareParam)
			{
				FindParam("最大伤害增加", "耗魔增加", "冷却增加");
			}
			maxDamageUp = RandomArr(mParameters[0].floatArrValue);
			costUp = RandomArr(mParameters[1].floatArrValue);
			cooldownUp = RandomArr(mParameters[2].floatArrValue);
		}

		public override float ChangeSpellCost(BaseSpell spell, float cost)
		{
			return cost + costUp;
		}

		public override float ChangeCooldown(BaseSpell spell, float cooldown)
		{
			return cooldown + cooldownUp;
		}

		public override string commentText
		{
			get {
				return CommentResolver.Resolve(base.commentText, maxDamageUp, costUp, cooldownUp);
			}
		}
	}
}
