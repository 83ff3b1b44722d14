/*
 * A rune holding a spawn count and a spawn cost multiplier, exposed through getters and the
 * description text.
 */
using UnityEngine;

namespace Com.Game.Spell
{
	/// <summary>
	/// 不绝 Hammer in an Endless Stream
	/// spawnNumber<int>
	/// </summary>
	public class HammerInAnEndlessStream : Rune
	{
		public int spawnNumber;

		public float spawnCostMultiply;

		public override void UpdateConfig(bool updareParam = true)
		{
			base.UpdateConfig(updareParam);
			if (updareParam) 
			{
				FindParam ( "发射频率", "耗魔倍数");

			}
			// Indices follow the FindParam name order; the count goes through RandomArr while the
			// multiplier is read as one float.
			spawnNumber = RandomArr (mParameters [0].intArrValue);
			spawnCostMultiply = mParameters [1].floatValue;
		}

		public int GetSpawnNumber()
		{
			return spawnNumber;
		}

		public float GetSpawnCostMul()
		{
			return spawnCostMultiply;
		}


		public override string commentText
		{
			get {
				return CommentResolver.Resolve (base.commentText,spawnNumber,spawnCostMultiply);
			}
		}
	}
}
