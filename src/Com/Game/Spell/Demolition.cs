/*
 * A rune holding a second-damage value from its first parameter; it only stores and reports the
 * value and does not override ChangeDamage itself.
 */
using UnityEngine;

namespace Com.Game.Spell
{
	/// <summary>
	/// 
	/// 造成伤害时，对目标进行二次伤害,float secondDamage 
	/// </summary>
	public class Demolition : Rune
	{
		public float secondDamage;

		public override void UpdateConfig(bool updareParam = true)
		{
			base.UpdateConfig(updareParam);
			if (updareParam) 
			{
				FindParam ( "二次伤害倍数");

			}
			secondDamage = RandomArr (mParameters [0].floatArrValue);
		}

		public float GetSecondDamage()
		{
			return secondDamage;
		}

		public override string commentText
		{
			get {
				return CommentResolver.Resolve (base.commentText,secondDamage);
			}
		}
	}
}
