/*
 * A rune holding a magic recovery amount from its first parameter's float array, returned by
 * GetMagicPowerRecovery and filled into the description text by CommentResolver.
 */
using UnityEngine;

namespace Com.Game.Spell
{
	/// <summary>
	/// 牺牲，魔法回复
	/// </summary>
	public class Sacrifice : Rune
	{
		public float magicPowerRecovery;

		public override void UpdateConfig(bool updareParam = true)
		{
			base.UpdateConfig(updareParam);
			if (updareParam) 
			{
				FindParam ("魔法回复");
			}
			magicPowerRecovery = RandomArr (mParameters [0].floatArrValue);
		}

		public float GetMagicPowerRecovery()
		{
			return magicPowerRecovery ;
		}

		public override string commentText
		{
			get {
				return CommentResolver.Resolve (base.commentText,magicPowerRecovery);
			}
		}
	}
}
