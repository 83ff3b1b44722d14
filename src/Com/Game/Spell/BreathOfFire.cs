using UnityEngine;

namespace Com.Game.Spell
{
	/// <summary>
	/// 火焰之息 (火柱): lowers the spell's cost by a rolled amount.
	/// </summary>
	public class BreathOfFire : Rune
	{
		public float costReduce;

		public override void UpdateConfig(bool updareParam = true)
		{
			base.UpdateConfig(updareParam);
			if (updareParam)
			{
				FindParam("耗魔减少");
			}
			costReduce = RandomArr(mParameters[0].floatArrValue);
		}

		public override float ChangeSpellCost(BaseSpell spell, float cost)
		{
			return cost - costReduce;
		}

		public override string commentText
		{
			get {
				return CommentResolver.Resolve(base.commentText, costReduce);
			}
		}
	}
}
