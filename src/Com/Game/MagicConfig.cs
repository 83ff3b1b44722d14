/*
 * Spell configuration. Load reads one row per spell, maps the weather text to WeatherType and
 * gathers the upgrade parameters into upgradeParam. GetFloatParam reads values through
 * DataAccessor by spell name, optionally at a level. UpdateLocalizationData caches the localized
 * name, class, texts and weather label.
 */
using UnityEngine;
using System.Collections.Generic;

using Com.Data.Database;
namespace Com.Game
{
	[System.Serializable]
    public class MagicConfig : ILocalizationConfig
	{
		public string 				name;
		public int 					ID;
		public string 				type;
		public WeatherType 			weatherType;
		public int 					price;
		public float 				damage;
		public float 				cooldown;
		public float 				cost;
		/// <summary>
		/// Holds the row's DLParam objects in row order.
		/// </summary>
		public List<DLParam> 		upgradeParam;
		
		public static List<MagicConfig> Load()
		{
			List<MagicConfig> btc = new List<MagicConfig>();
			DLGroup group = DataLibrary.IN.source["魔法"];
			for(int i=0; i<group.count; i++)
			{
				DLObject obj = group[i];
				
				MagicConfig newInfo = new MagicConfig();
				btc.Add(newInfo);
				
				newInfo.name = obj.name;
				newInfo.ID = obj["ID"].intValue;
				newInfo.type = obj["类型"].stringValue;
				// With no default case, an unmatched cell leaves weatherType at the enum's default
				// value.
				switch(obj["天气"].stringValue)
				{
					case "晴": newInfo.weatherType = WeatherType.Sunny; break;
					case "雨": newInfo.weatherType = WeatherType.Rain; break;
					case "雪": newInfo.weatherType = WeatherType.Snow; break;
				}
				newInfo.price = obj["价格"].intValue;
				newInfo.damage = obj["伤害"].floatValue;
				newInfo.cooldown = obj["冷却"].floatValue;
				newInfo.cost = obj["耗魔"].floatValue;
				newInfo.upgradeParam = new List<DLParam>();
				for(int j=0; j<obj.count; j++)
				{
					DLParam param = obj[j];
					// Keeps every parameter whose name begins with the upgrade prefix, except the
					// exact upgrade-description name.
					if(param.name.StartsWith("升级") &&  param.name!="升级说明")
					{
						newInfo.upgradeParam.Add(param);
					}
				}
			}
			return btc;
		}

		/// <summary>
		/// Values are read by spell name from the spell group, not from the fields loaded here.
		/// </summary>
		public float GetFloatParam(string name)
		{
			return DataAccessor.GetSpellValue(this.name, name).floatValue;
		}

		public float GetFloatParam(string name, int level)
		{
			return DataAccessor.GetSpellValue(this.name, name).GetFloatValue(level);
		}
		
		public string localizationName;
		public string localizationClass;
		public string localizationUpgradgeComment;
		public string localizationComment;
		public string localizationWeather;
		
		public void UpdateLocalizationData(int language)
		{
			localizationName = DataLibrary.IN.FindParam("魔法."+this.name+".名称").stringValue;
			localizationClass = DataLibrary.IN.FindParam("魔法."+this.name+".性质").stringValue;
			localizationUpgradgeComment = DataLibrary.IN.FindParam("魔法."+this.name+".升级说明").stringValue;
			localizationComment = DataLibrary.IN.FindParam("魔法."+this.name+".说明").stringValue;
			// With no matching case, localizationWeather keeps its previous value, which is null
			// on the first call.
			switch(this.weatherType)
			{
			case WeatherType.Sunny: localizationWeather = DataLibrary.IN.FindParam("本地化.天气类型.晴").stringValue; break;
			case WeatherType.Rain: localizationWeather = DataLibrary.IN.FindParam("本地化.天气类型.雨").stringValue; break;
			case WeatherType.Snow: localizationWeather = DataLibrary.IN.FindParam("本地化.天气类型.雪").stringValue; break;
			}
		}
	}
}
