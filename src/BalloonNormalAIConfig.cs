/*
 * Loads each row of a data group into a start-time and multiplier pair, kept in group order with
 * no sorting or checks.
 */
using UnityEngine;
using System.Collections.Generic;

using Com.Data.Database;

[System.Serializable]
public class BalloonNormalAIConfig
{
	public float 	StartTime;
	public float 	SpeedMul;
	
	public static List<BalloonNormalAIConfig> Load()
	{
		List<BalloonNormalAIConfig> LevelBalloonConfig = new List<BalloonNormalAIConfig>();
		DLGroup group = DataLibrary.IN.source["普通气球AI设定"];
		for(int i=0; i<group.count; i++)
		{
			DLObject obj = group[i];
			
			BalloonNormalAIConfig newInfo = new BalloonNormalAIConfig();
			LevelBalloonConfig.Add(newInfo);
			
			newInfo.StartTime 		= obj["时间段"].floatValue;
			newInfo.SpeedMul 		= obj["数量系数"].floatValue;
		}
		
		return LevelBalloonConfig;
	}
        
}
