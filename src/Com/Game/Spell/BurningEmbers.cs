/*
 * A rune carrying one rolled trigger chance, shown in its description; it changes no spell value
 * itself.
 */
using UnityEngine;

namespace Com.Game.Spell
{
	/// <summary>
	/// 燃烧余烬 (火球): a rolled trigger chance.
	/// </summary>
	public class BurningEmbers : Rune
	{
		public float chanceRate;

		public override void UpdateConfig(bool updareParam = true)
		{
			base.UpdateConfig(updareParam);
			if (updareParam)
			{
				FindParam("触发几率");
			}
			// Rolled again on every call, even when the parameter lookup is skipped.
			chanceRate = RandomArr(mParameters[0].floatArrValue);
		}

		public override string commentText
		{
			get {
				return CommentResolver.Resolve(base.commentText, chanceRate);
			}
		}
	}
}
