/*
 * A rune that lowers a spell's cooldown by an amount drawn from its first parameter's float array.
 */
using UnityEngine;

namespace Com.Game.Spell
{
	/// <summary>
	/// 施法豁免，冷却时间缩短X(float)
	/// </summary>
	public class Invocation : Rune
	{
		public float cooldownReduce;

		public override void UpdateConfig(bool updareParam = true)
		{
			base.UpdateConfig(updareParam);
			if (updareParam) 
			{
				FindParam ("冷却时间缩短");
			}
			cooldownReduce = RandomArr (mParameters [0].floatArrValue);
		}

		/// <summary>
		/// Subtracts with no lower bound: cooldown 5 with reduce 1.5 gives 3.5.
		/// </summary>
		public override float ChangeCooldown(BaseSpell spell , float cooldown)
		{
			return cooldown - cooldownReduce ;
		}

		public override string commentText
		{
			get {
				return CommentResolver.Resolve (base.commentText,cooldownReduce);
			}
		}
	}
}
