/*
 * Tower type configuration with a spawn cooldown. Load starts each cooldown full, so every type
 * can spawn at once. UpdateSpawnTime advances and clamps the timer, Refresh restarts it after a
 * spawn, and a zero interval always allows spawning. Find searches linearly by name and returns
 * the first match, or null.
 */
using UnityEngine;
using System.Collections.Generic;

using Com.Data.Database;

[System.Serializable]
public class TowerConfig : ILocalizationConfig
{
	public string 	name;
	public string 	Type;
	public int 		Level;
	public int 		Life;
	[SerializeField] float 	m_spawnInterval;
	[SerializeField] float	m_time;
	
	public bool isCanSpawn
	{
		get 
		{
			if (m_spawnInterval == 0)
				return true;
			 
			if (m_time>=m_spawnInterval) 
				return true;
			
			return false;
		}
	}
	
	public void Refresh()
	{
		m_time = 0;
	}
	
	public void UpdateSpawnTime()
	{
		m_time += Timer.deltaTime;
		// With an interval of 3, a long wait still leaves m_time at 3, so after one spawn Refresh
		// forces a full 3-second wait again.
		if (m_time>m_spawnInterval) 
			m_time = m_spawnInterval;
	}

	public static TowerConfig Find(List<TowerConfig> config, string name)
	{
		for (int i = 0; i < config.Count; ++i)
		{
			if (config[i].name == name)
				return config[i];
		}
		return null;
	}

	public static List<TowerConfig> Load()
	{
		List<TowerConfig> btc = new List<TowerConfig>();
		DLGroup group = DataLibrary.IN.source["楼层"];
		for(int i=0; i<group.count; i++)
		{
			DLObject obj = group[i];
			
			TowerConfig newInfo = new TowerConfig();
			btc.Add(newInfo);
			
			newInfo.name = obj["名称"].stringValue;
			newInfo.Type = obj["类型"].stringValue;
			newInfo.Level = obj["等级"].intValue;
			newInfo.Life = obj["耐久"].intValue;
			newInfo.m_spawnInterval = obj["出现间隔时间"].floatValue;
			// Starting at the full interval makes the type ready immediately, unlike
			// BalloonConfig, which starts at 0.
			newInfo.m_time = newInfo.m_spawnInterval;
		}
		return btc;
	}
        
	public string localizationName;
	public string localizationComment;
	public string localizationLife;
	public void UpdateLocalizationData(int language)
	{
		localizationName = DataLibrary.IN.FindParam("楼层."+this.name+".显示名称").stringValue;
		localizationComment = DataLibrary.IN.FindParam("楼层." + this.name + ".信息菜单_说明").stringValue;
		localizationLife = DataLibrary.IN.FindParam("楼层." + this.name + ".信息菜单_耐久").stringValue;
	}
}
