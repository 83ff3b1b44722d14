/*
 * Rune configuration. Load reads each row's type, badge price, gold flag and the name of the spell
 * it belongs to. That spell name is private: IsMatch compares against it, and matchSpellName
 * searches GameManager's magicConfig for it and returns that spell's localized name. Magic configs
 * must therefore be loaded and localized before matchSpellName is read.
 */
using UnityEngine;
using System.Collections.Generic;

using Com.Data.Database;
namespace Com.Game
{
	[System.Serializable]
    public class RuneConfig : ILocalizationConfig
	{
		public string name;
		public string type;
		public int badge;
		public bool isGold;

		public string matchSpellName
        {
            get
            {
                int num = Singleton<GameManager>.IN.magicConfig.Count;
                for (int i = 0; i < num; i++)
                {
                    if (Singleton<GameManager>.IN.magicConfig[i].name == this.m_matchSpellName)
                    {
                        return Singleton<GameManager>.IN.magicConfig[i].localizationName;
                    }
                }
                // Reached only when no spell's name matches. The message is formatted with the
                // rune's own name.
                throw new System.NullReferenceException(string.Format("找不到咒文【{0}】对应的魔法", name));
            }
        }

		public bool IsMatch(string name)
		{
			return this.m_matchSpellName == name;
		}

		private string m_matchSpellName;

		public static List<RuneConfig> Load()
		{
			List<RuneConfig> btc = new List<RuneConfig>();
			DLGroup group = DataLibrary.IN.source["咒文"];
			for(int i=0; i<group.count; i++)
			{
				DLObject obj = group[i];
				
				RuneConfig newInfo = new RuneConfig();
				btc.Add(newInfo);
				
				newInfo.name = obj.name;
				newInfo.type = obj["类型"].stringValue;
				newInfo.badge = obj["徽章价格"].intValue;
				newInfo.m_matchSpellName = obj["符合魔法"].stringValue;
				// True only when the cell equals that exact text; a blank or any other text gives
				// false.
				newInfo.isGold = obj["金符文"].stringValue=="是";
			}
			return btc;
		}
        
		public string localizationName;
		public string localizationComment;
		public string localizationGoldComment;
		public void UpdateLocalizationData(int language)
		{
			localizationName = DataLibrary.IN.FindParam("咒文."+this.name+".名称").stringValue;
			localizationComment = DataLibrary.IN.FindParam("咒文."+this.name+".说明").stringValue;
			localizationGoldComment = DataLibrary.IN.FindParam("咒文."+this.name+".金咒文说明").stringValue;
		}
	}
}
