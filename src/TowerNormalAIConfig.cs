/*
 * Loads each row of a tower AI group into a start time, speed multiplier and tower type, in group
 * order without sorting or validation.
 */
using UnityEngine;
using System.Collections.Generic;

using Com.Data.Database;

[System.Serializable]
public class TowerNormalAIConfig
{
	public float 	StartTime;
	public float 	SpeedMul;
	public string 	TowerType;
	
	public static List<TowerNormalAIConfig> Load()
	{
		List<TowerNormalAIConfig> LevelTowerConfig = new List<TowerNormalAIConfig>();
		DLGroup group = DataLibrary.IN.source["普通楼层AI设定"];
		for(int i=0; i<group.count; i++)
		{
			DLObject obj = group[i];
			
			TowerNormalAIConfig newInfo = new TowerNormalAIConfig();
			LevelTowerConfig.Add(newInfo);
			
			newInfo.StartTime = obj["时间段"].floatValue;
			newInfo.SpeedMul = obj["速度倍数"].floatValue;
			newInfo.TowerType = obj["楼层类型"].stringValue;
		}
		return LevelTowerConfig;
	}
}
