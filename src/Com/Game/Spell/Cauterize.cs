using UnityEngine;

namespace Com.Game.Spell
{
	/// <summary>
	/// 灼烧 (火箭): a rolled chance to finish off a target whose durability is at or below a rolled value.
	/// </summary>
	public class Cauterize : Rune
	{
		public float chanceRate;
		public float killLife;

		public override void UpdateConfig(bool updareParam = true)
		{
			base.UpdateConfig(updareParam);
			if (updareParam)
			{
				FindParam("触发几率", "斩杀耐久");
			}
			chanceRate = RandomArr(mParameters[0].floatArrValue);
			killLife = RandomArr(mParameters[1].floatArrValue);
		}

		public override string commentText
		{
			get {
				return CommentResolver.Resolve(base.commentText, chanceRate, killLife);
			}
		}
	}
}
