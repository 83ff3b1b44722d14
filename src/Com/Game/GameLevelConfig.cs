/*
 * Describes each level: mode, time of day, weather, unit limits, success condition, par time,
 * starting mana and difficulty schedule, all read from the level group by Load. Text cells map to
 * enums with fallbacks, and two schedule strings are parsed into a GameLevelDifficulty. dayString
 * and weatherString look up localized labels on every access. UpdateLocalizationData caches level
 * texts under keys built from the group name, the level number and a field name joined by dots.
 */
using UnityEngine;
using System.Collections.Generic;

using Com.Data.Database;
namespace Com.Game
{
	[System.Serializable]
	public class GameLevelConfig : ILocalizationConfig
	{
		public int 				level;
		public GameLevelType	type;
		public string 			comment;
		public int 				day;
		public WeatherType 		weather;
		
		public string dayString
		{
			// Day 0 gives the first label; any other value, including -1, gives the second.
			get{ return day==0 ? DataLibrary.IN.FindParam("本地化.天气类型.昼").stringValue : DataLibrary.IN.FindParam("本地化.天气类型.夜").stringValue; }
		}
		
		public string weatherString
		{
			get
			{
				if(weather == WeatherType.Sunny)
				{
					return DataLibrary.IN.FindParam("本地化.天气类型.晴").stringValue;
				}
				else if(weather == WeatherType.Rain)
				{
					return DataLibrary.IN.FindParam("本地化.天气类型.雨").stringValue;
				}
				else
				{
					// Snow and None both fall through to this label.
					return DataLibrary.IN.FindParam("本地化.天气类型.雪").stringValue;
				}
			}
		}
		
		public string 					towerLimit;
		public string 					balloonLimit;
		public string 					gameSuccessCondition;
		public int						bestDuration;
		public int 						initMana;
		public GameLevelDifficulty 		gameLevelDifficulty;
		
		public string 	localizationChapter;
		public string 	localizatioChapterTitle;
		public string 	localizationEnemyComment;
		public string 	localizationSuccessComment;
        
		public static List<GameLevelConfig> Load()
		{
			List<GameLevelConfig> glc = new List<GameLevelConfig>();
			DLGroup group = DataLibrary.IN.source["关卡"];
			for(int i=0; i<group.count; i++)
			{
				DLObject obj = group[i];
				
				GameLevelConfig newInfo = new GameLevelConfig();
				glc.Add(newInfo);
				
				newInfo.level = obj["Level"].intValue;
                switch (obj["关卡类型"].stringValue)
                {
                    case "奇袭": newInfo.type =  GameLevelType.Special; break;
                    case "无尽": newInfo.type = GameLevelType.Endless; break;
                    // Unmatched text, including an empty cell, gives Normal.
                    default: newInfo.type = GameLevelType.Normal; break;
                }
				newInfo.comment = obj["关卡说明"].stringValue;
				switch(obj["时间"].stringValue)
				{
					case "昼": newInfo.day = 0; break;
					case "夜": newInfo.day = 1; break;
					// -1 marks a time cell that matched neither case.
					default: newInfo.day = -1; break;
				}
				switch(obj["天气"].stringValue)
				{
					case "晴": newInfo.weather = WeatherType.Sunny; break;
					case "雨": newInfo.weather = WeatherType.Rain; break;
					case "雪": newInfo.weather = WeatherType.Snow; break;
					default: newInfo.weather = WeatherType.None; break;
				}
				
				newInfo.towerLimit = obj["出场楼层"].stringValue;
				newInfo.balloonLimit = obj["出场气球"].stringValue;
				newInfo.gameSuccessCondition = obj["关卡结束条件"].stringValue;
				
				int time;
				// Trim allows spaces around the number, so " 120 " gives 120. An empty or
				// non-numeric cell gives 0.
				if (!int.TryParse(obj["兵贵神速"].stringValue.Trim(), out time))
					time = 0;
				newInfo.bestDuration = time;
				
				newInfo.gameLevelDifficulty = new GameLevelDifficulty();
				newInfo.gameLevelDifficulty.ParseTowerString(obj["楼层难度管理"].stringValue);
				newInfo.gameLevelDifficulty.ParseBalloonString(obj["气球难度管理"].stringValue);
				
				// A blank cell gives 0 without reading intValue.
				if (!string.IsNullOrEmpty(obj["玩家初始魔法"].stringValue))
					newInfo.initMana = obj["玩家初始魔法"].intValue;
				else
					newInfo.initMana = 0;
			}
			return glc;
		}
        
		public void UpdateLocalizationData(int language)
		{
			this.localizationChapter = DataLibrary.IN.FindParam("关卡."+this.level+".章节").stringValue;
			this.localizatioChapterTitle = DataLibrary.IN.FindParam("关卡."+this.level+".名称").stringValue;
			this.localizationEnemyComment = DataLibrary.IN.FindParam("关卡."+this.level+".敌军描述").stringValue;
			this.localizationSuccessComment = DataLibrary.IN.FindParam("关卡."+this.level+".胜利条件").stringValue;
		}
	}
}
