/*
 * Store item configuration: name, display name, badge count, price and a jump target, loaded one
 * per row. UpdateLocalizationData overwrites the displayName that Load read, so the loaded value
 * only lasts until the first localization update.
 */
using UnityEngine;
using System.Collections.Generic;

using Com.Data.Database;
namespace Com.Game
{
	[System.Serializable]
    public class StoreUnitConfig : ILocalizationConfig
	{
		public string name;
		public string displayName;
		public int badge;
		public float price;
		public string webAddress;
		
		public static List<StoreUnitConfig> Load()
		{
			List<StoreUnitConfig> suc = new List<StoreUnitConfig>();
			DLGroup group = DataLibrary.IN.source["徽章商城"];
			for(int i=0; i<group.count; i++)
			{
				DLObject obj = group[i];
				
				StoreUnitConfig newInfo = new StoreUnitConfig();
				suc.Add(newInfo);
				
				newInfo.name = obj.name;
				newInfo.displayName = obj["显示名称"].stringValue;
				newInfo.badge = obj["徽章数量"].intValue;
				newInfo.price = obj["价格"].floatValue;
				newInfo.webAddress = obj["跳转"].stringValue;
			}
			return suc;
		}
        
		public void UpdateLocalizationData(int language)
		{
			displayName = DataLibrary.IN.FindParam("徽章商城."+this.name+".显示名称").stringValue;
		}
	}
}
