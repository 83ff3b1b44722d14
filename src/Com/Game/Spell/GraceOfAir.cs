/*
 * A rune that shortens a spell's cooldown by a fixed amount read from its first parameter.
 */
using UnityEngine;

namespace Com.Game.Spell
{
	/// <summary>
	/// 冷却时间缩短X(float)
	/// </summary>
	public class GraceOfAir : Rune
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
		/// Plain subtraction with no clamp: cooldown 8 and reduce 2 give 6, but 1 and 2 give -1.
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
