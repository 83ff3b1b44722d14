/*
 * Holds one balloon type's tuning from the data library, plus a spawn cooldown and cached display
 * text. Load builds one instance per row of the balloon group. Each frame, callers tick
 * UpdateSpawnTime and test isCanSpawn, then call Refresh after spawning to restart the wait.
 * UpdateLocalizationData looks up display strings using keys built from this config's name.
 */
using UnityEngine;
using System.Collections.Generic;

using Com.Data.Database;

[System.Serializable]
public class BalloonConfig : ILocalizationConfig
{
	public string 	name;
	public int 		life;
	public float 	speed;
	public string 	comment;
	
	public float swingRange;
	public float swingFrequency;
	
	[SerializeField] float 	spawnInterval;
	/// <summary>
	/// Counts up toward spawnInterval and is clamped there, so isCanSpawn stays true until Refresh.
	/// Load leaves it at 0, so a loaded balloon waits a full interval first. For example, with an
	/// interval of 2 and 0.5 per frame, it is ready after four updates.
	/// </summary>
	[SerializeField] float	m_time;
	
	public bool isCanSpawn
	{
		get{ return m_time>=spawnInterval; }
	}
	
	public void Refresh()
	{
		m_time = 0;
	}
	
	public void UpdateSpawnTime()
	{
		m_time += Timer.deltaTime;
		if(m_time>spawnInterval) m_time = spawnInterval;
	}
	
	public static List<BalloonConfig> Load()
	{
		List<BalloonConfig> btc = new List<BalloonConfig>();
		DLGroup group = DataLibrary.IN.source["气球"];
		for(int i=0; i<group.count; i++)
		{
			DLObject obj = group[i];
			
			BalloonConfig newInfo = new BalloonConfig();
			btc.Add(newInfo);
			
			newInfo.name 		= obj.name;
			newInfo.life 		= obj["生命"].intValue;
			newInfo.speed 		= obj["速度"].floatValue;
			newInfo.comment 	= obj["说明"].stringValue;
			newInfo.spawnInterval = obj["出现间隔时间"].floatValue;
			newInfo.swingRange 	  = obj["摇摆强度"].floatValue;
			newInfo.swingFrequency = obj["摇摆频率"].floatValue;
		}
		return btc;
	}

	public string localizationName;
	public string localizationLife;
	public string localizationComment;
	public void UpdateLocalizationData(int language)
	{
		localizationName = DataLibrary.IN.FindParam("气球."+this.name+".ID").stringValue;
		localizationLife = DataLibrary.IN.FindParam("气球." + this.name + ".信息菜单_耐久").stringValue;
		localizationComment = DataLibrary.IN.FindParam("气球." + this.name + ".信息菜单_说明").stringValue;
	}
}
