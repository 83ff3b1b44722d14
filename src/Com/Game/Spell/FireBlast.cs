using UnityEngine;

namespace Com.Game.Spell
{
	/// <summary>
	/// 火焰冲击 (火柱): a rolled chance of a rolled damage multiple.
	/// </summary>
	public class FireBlast : Rune
	{
		public float chanceRate;
		public float damageMultiply;

		public override void UpdateConfig(bool updareParam = true)
		{
			base.UpdateConfig(updareParam);
			if (updareParam)
			{
				FindParam("触发几率", "伤害倍数");
			}
			chanceRate = RandomArr(mParameters[0].floatArrValue);
			damageMultiply = RandomArr(mParameters[1].floatArrValue);
		}

		public override string commentText
		{
			get {
				return CommentResolver.Resolve(base.commentText, chanceRate, damageMultiply);
			}
		}
	}
}
