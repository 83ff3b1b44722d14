/*
 * Menu screen for tuning a scroll speed and a smooth speed for each of seven menus. The fourteen
 * values live in inputParams as pairs, with menu _index at _index*2 and _index*2+1, and two labels
 * show the current menu's pair. Entering loads the values from a saved file or from
 * GameSetting.info, and OnPrev and OnNext store the edited labels before changing menu. Stop
 * stores them, pushes all fourteen into GameSetting.info, saves them as semicolon-separated text
 * and enters the game menu.
 */
using System;
using System.IO;

using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// ゲームメニューUI制御
/// </summary>
public class UISettingInfo : NMenuUI
{
	//タイトル
	public UILabel title = default(UILabel);
	public UILabel scrollLabel = default(UILabel);
	public UILabel smoothLabel = default(UILabel);
	/// <summary>
	/// Selects the current menu; _index 3 shows elements 6 and 7, the enemy info pair.
	/// </summary>
	public int _index = 0;
	public float[] inputParams;
	/// <summary>
	/// Its length, 7, sets the wrap range of _index and matches the 14 parameter slots.
	/// </summary>
	private string[] menuTitles = new string[]
	{
		"战役菜单",
		"吟游诗人",
		"魔法书",
		"敌人信息",
		"战斗魔法书",
		"战斗Camera",
		"徽章商城"
	};

	public void Load()
	{
		// Reads the streaming-assets copy, not the persistentDataPath file that Stop saves.
		string path = Application.streamingAssetsPath + "/" + "MenuSetting.txt";
		if (File.Exists(path))
		{
			Debug.Log("Load File : " + path);
			// A scale of 1 leaves the parsed values unchanged.
			float scale = 1;
			string strs = File.ReadAllText(path);
			var tempP = strs.Split(new char[] { ';' });
			inputParams = new float[tempP.Length];
			for (int i = 0; i < tempP.Length; i++)
			{
				// float.Parse throws on any entry that is not a number, including an empty piece
				// from a trailing ';'; the file needs at least 14 entries for the assignments
				// below.
				inputParams[i] = float.Parse(tempP[i]) * scale;
			}
			GameSetting.info.gameLevelMenuScrollSpeed = inputParams[0];
			GameSetting.info.gameLevelMenuSmoothSpeed = inputParams[1];
			GameSetting.info.spellStoreMenuScrollSpeed = inputParams[2];
			GameSetting.info.spellStoreMenuSmoothSpeed = inputParams[3];
			GameSetting.info.spellBookMenuScrollSpeed = inputParams[4];
			GameSetting.info.spellBookMenuSmoothSpeed = inputParams[5];
			GameSetting.info.enemyInfoMenuScrollSpeed = inputParams[6];
			GameSetting.info.enemyInfoMenuSmoothSpeed = inputParams[7];
			GameSetting.info.runtimeSpellBookMenuScrollSpeed = inputParams[8];
			GameSetting.info.runtimeSpellBookMenuSmoothSpeed = inputParams[9];
			GameSetting.info.runtimeCameraScrollSpeed = inputParams[10];
			GameSetting.info.runtimeCameraSmoothSpeed = inputParams[11];
			GameSetting.info.badgeStoreScrollSpeed = inputParams[12];
			GameSetting.info.badgeStoreSmoothSpeed = inputParams[13];
		}
	}

	protected override void StartEnterAnimation()
	{
		//初始化一些数据
		base.StartEnterAnimation();
		Debug.Log("StartEnterAnimation");
		// A file saved by Stop takes precedence over the values in GameSetting.info.
		string path = Application.persistentDataPath + "/" + "MenuSetting.txt";
		if (File.Exists(path))
		{
			string strs = File.ReadAllText(path);
			var tempP = strs.Split(new char[] { ';' });
			inputParams = new float[tempP.Length];
			for (int i = 0; i < tempP.Length; i++)
			{
				inputParams[i] = float.Parse(tempP[i]);
			}
			scrollLabel.text = inputParams[_index * 2 + 0] + string.Empty;
			smoothLabel.text = inputParams[_index * 2 + 1] + string.Empty;
		}
		else
		{
			inputParams = new float[]
			{
				GameSetting.info.gameLevelMenuScrollSpeed,
				GameSetting.info.gameLevelMenuSmoothSpeed,
				GameSetting.info.spellStoreMenuScrollSpeed,
				GameSetting.info.spellStoreMenuSmoothSpeed,
				GameSetting.info.spellBookMenuScrollSpeed,
				GameSetting.info.spellBookMenuSmoothSpeed,
				GameSetting.info.enemyInfoMenuScrollSpeed,
				GameSetting.info.enemyInfoMenuSmoothSpeed,
				GameSetting.info.runtimeSpellBookMenuScrollSpeed,
				GameSetting.info.runtimeSpellBookMenuSmoothSpeed,
				GameSetting.info.runtimeCameraScrollSpeed,
				GameSetting.info.runtimeCameraSmoothSpeed,
				GameSetting.info.badgeStoreScrollSpeed,
				GameSetting.info.badgeStoreSmoothSpeed,
			};
			scrollLabel.text = inputParams[_index * 2 + 0] + string.Empty;
			smoothLabel.text = inputParams[_index * 2 + 1] + string.Empty;

		}

		m_state = MenuState.Update;
	}

	public override void Stop()
	{
		base.Stop();
		//保存最新数据
		inputParams[_index * 2 + 0] = float.Parse(scrollLabel.text);
		// Both labels are parsed back first so edits to the visible menu are kept; label text that
		// is not a number makes float.Parse throw before anything is saved.
		inputParams[_index * 2 + 1] = float.Parse(smoothLabel.text);

		//加载数据
		GameSetting.info.gameLevelMenuScrollSpeed = inputParams[0];
		GameSetting.info.gameLevelMenuSmoothSpeed = inputParams[1];
		GameSetting.info.spellStoreMenuScrollSpeed = inputParams[2];
		GameSetting.info.spellStoreMenuSmoothSpeed = inputParams[3];
		GameSetting.info.spellBookMenuScrollSpeed = inputParams[4];
		GameSetting.info.spellBookMenuSmoothSpeed = inputParams[5];
		GameSetting.info.enemyInfoMenuScrollSpeed = inputParams[6];
		GameSetting.info.enemyInfoMenuSmoothSpeed = inputParams[7];
		GameSetting.info.runtimeSpellBookMenuScrollSpeed = inputParams[8];
		GameSetting.info.runtimeSpellBookMenuSmoothSpeed = inputParams[9];
		GameSetting.info.runtimeCameraScrollSpeed = inputParams[10];
		GameSetting.info.runtimeCameraSmoothSpeed = inputParams[11];
		GameSetting.info.badgeStoreScrollSpeed = inputParams[12];
		GameSetting.info.badgeStoreSmoothSpeed = inputParams[13];
		// Joined without a trailing separator, so [1, 2, 3] is written as 1;2;3 and reads back
		// through the same Split.
		string data = string.Empty;
		for (int i = 0; i < inputParams.Length; i++)
		{
			if (i != inputParams.Length - 1)
				data = data + inputParams[i] + ";";
			else
				data += inputParams[i];
		}
		string path = Application.persistentDataPath + "/" + "MenuSetting.txt";
		File.WriteAllText(path, data);
		Debug.Log("Save " + path);

		// Hands control back to the game menu after saving.
		NGameMenuUI setT = SingletonBehavirour.GetInstance<NGameMenuUI>();
		setT.Enter();
	}

	private void OnPrev(GameObject go)
	{
		//保存数据
		inputParams[_index * 2 + 0] = float.Parse(scrollLabel.text);
		inputParams[_index * 2 + 1] = float.Parse(smoothLabel.text);
		_index--;
		// Wraps around: going back from menu 0 shows menu 6.
		if (_index < 0)
		{
			_index = menuTitles.Length - 1;
		}
		//显示数据
		scrollLabel.text = inputParams[_index * 2 + 0] + string.Empty;
		smoothLabel.text = inputParams[_index * 2 + 1] + string.Empty;
	}

	private void OnNext(GameObject go)
	{
		//保存数据
		inputParams[_index * 2 + 0] = float.Parse(scrollLabel.text);
		inputParams[_index * 2 + 1] = float.Parse(smoothLabel.text);
		_index++;
		// Wraps from the last menu back to 0.
		if (_index >= menuTitles.Length)
		{
			_index = 0;
		}
		//显示数据
		scrollLabel.text = inputParams[_index * 2 + 0] + string.Empty;
		smoothLabel.text = inputParams[_index * 2 + 1] + string.Empty;
	}

	private void OnQuit(GameObject go)
	{
		Stop();
	}

	public void Update()
	{
		//根据菜单索引来显示信息
		title.text = menuTitles[_index];
	}
}
