/*
 * Time-based difficulty schedule for a level. Two parsers turn strings of '#'-wrapped
 * "start:value" pairs into lists of tower climb speeds and balloon spawn rates. The getters return
 * the value of the latest entry whose start is at or before the given time. Before any start, they
 * fall back to the entry with the earliest start.
 */
using UnityEngine;
using System.Collections.Generic;

using Com.Data.Database;

[System.Serializable]
public class GameLevelDifficulty
{
	[System.Serializable]
	public class TowerContoll
	{
		public float startTime;
		public float towerClimbSpeed;
	}
	
	[System.Serializable]
	public class BalloonContoll
	{
		public float startTime;
		public float spawnNumberPs;
	}
	
	[SerializeField] private List<TowerContoll> m_towerContolls;
	[SerializeField] private List<BalloonContoll> m_balloonContolls;
	
	public GameLevelDifficulty()
	{
		m_towerContolls = new List<TowerContoll>();
		m_balloonContolls = new List<BalloonContoll>();
	}
	
	public void ParseTowerString(string difficultyString)
	{
		// Clearing first means each parse replaces the schedule rather than adding to it.
		m_towerContolls.Clear();
		
		int length = difficultyString.Length;
		string valueString = null;
		string[] values = null;
		for (int i = 0; i < length; ++i)
		{
			var c = difficultyString[i];
			// '#' toggles between collecting and not. It opens a pair, and the next '#' parses it.
			// "#0:1.5##30:2#" yields (0, 1.5) and (30, 2), but "#0:1#30:2#" yields only (0, 1),
			// because text outside a pair is ignored.
			if (c == '#')
			{
				if (valueString == null)
				{
					valueString = string.Empty;
				}
				else
				{
					values = valueString.Split(':');
					var towerControll = new TowerContoll();
					// InvariantCulture makes '.' the decimal point on any device locale. A pair
					// without ':' makes values[1] throw, and bad numbers throw FormatException.
					towerControll.startTime = float.Parse(values[0], System.Globalization.CultureInfo.InvariantCulture);
					towerControll.towerClimbSpeed = float.Parse(values[1], System.Globalization.CultureInfo.InvariantCulture);
					m_towerContolls.Add(towerControll);
					
					valueString = null;
				}
			}
			else if (valueString != null)
			{
				valueString += c;
			}
		}
	}
	
	public void ParseBalloonString(string difficultyString)
	{
		m_balloonContolls.Clear();
		
		int length = difficultyString.Length;
		string valueString = null;
		string[] values = null;
		for (int i = 0; i < length; ++i)
		{
			var c = difficultyString[i];
			if (c == '#')
			{
				if (valueString == null)
				{
					valueString = string.Empty;
				}
				else
				{
					values = valueString.Split(':');
					var balloonContoll = new BalloonContoll();
					balloonContoll.startTime = float.Parse(values[0], System.Globalization.CultureInfo.InvariantCulture);
					balloonContoll.spawnNumberPs = float.Parse(values[1], System.Globalization.CultureInfo.InvariantCulture);
					m_balloonContolls.Add(balloonContoll);
					
					valueString = null;
				}
			}
			else if (valueString != null)
			{
				valueString += c;
			}
		}
	}
	
	public float GetTowerClimbSpeed(float time)
	{
		// The first pass keeps the earliest-starting entry's speed as the fallback for times
		// before any start.
		float startTime = float.MaxValue;
		float value = -1;
		for (int i = 0; i < m_towerContolls.Count; ++i)
		{
			var data = m_towerContolls[i];
			if (data.startTime < startTime)
			{
				value = data.towerClimbSpeed;
				startTime = data.startTime;
			}
		}
		
		// Latest start at or before time wins, and ties keep the first. With (0, 1.5) and (30, 2),
		// time 45 gives 2, time 10 gives 1.5 and time -5 gives the 1.5 fallback.
		startTime = float.MinValue;
		for (int i = 0; i < m_towerContolls.Count; ++i)
		{
			var data = m_towerContolls[i];
			if (value == -1)
				value = data.towerClimbSpeed;
				
			if (data.startTime <= time && data.startTime > startTime)
			{
				startTime = data.startTime;
				value = data.towerClimbSpeed;
			}
		}
		
		return value;
	}
	
	public float GetBallonSpawnNumberPerSecond(float time)
	{
		float startTime = float.MaxValue;
		float value = -1;
		for (int i = 0; i < m_balloonContolls.Count; ++i)
		{
			var data = m_balloonContolls[i];
			if (data.startTime < startTime)
			{
				value = data.spawnNumberPs;
				startTime = data.startTime;
			}
		}
		
		// Same rule as the tower schedule. An empty list returns -1.
		startTime = float.MinValue;
		for (int i = 0; i < m_balloonContolls.Count; ++i)
		{
			var data = m_balloonContolls[i];
			if (data.startTime <= time && data.startTime > startTime)
			{
				startTime = data.startTime;
				value = data.spawnNumberPs;
			}
		}
		
		return value;
	}
}
