/*
 * Reads two global tuning values by path from the data library into a new instance on every Load
 * call.
 */
using UnityEngine;

using Com.Data.Database;
namespace Com.Game
{
	[System.Serializable]
	public class GameConfig
	{
		public float PowerOfSunDrag;
		public float PowerRecoverPerSecond;

		public static GameConfig Load()
		{
			return new GameConfig()
			{
				PowerOfSunDrag = DataLibrary.IN.FindParam("设定.数据设定集.太阳拖动获取的能量").floatValue,
				PowerRecoverPerSecond = DataLibrary.IN.FindParam("设定.数据设定集.魔力回复值").floatValue,
			};
		}
	}
}
