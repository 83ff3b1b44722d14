using UnityEngine;

namespace Com.Game.Spell
{
	/// <summary>
	/// 燃烧之怒 (燃烧之魂): while the soul burns, a rolled chance of a rolled damage multiple.
	/// </summary>
	public class BurningWrath : Rune
	{
		public float changeRate;
		public float damageMultiply;

		public override void UpdateConfig(bool updareParam = true)
		{
			base.UpdateConfig(updareParam);
			if (updareParam)
			{
				FindParam("触发几率", "伤害倍数");
			}
			changeRate = RandomArr(mParameters[0].floatArrValue);
			damageMultiply = RandomArr(mParameters[1].floatArrValue);
		}

		public float GetChanceRate()
		{
			return changeRate;
		}

		public float GetDamageMul()
		{
			return damageMultiply;
		}

		public override string commentText
		{
			get {
				return CommentResolver.Resolve(base.commentText, changeRate, damageMultiply);
			}
		}
	}
}
