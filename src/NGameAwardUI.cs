/*
 * Builds the end-of-level reward screen in one of three layouts: normal, special and endless. Each
 * Show method reads the win-condition results from the game statistics, updates the player's saved
 * level record and money, fills its panel, and calls Enter. Entering clears the running game,
 * loads a level background and fades the panel in; only once that fade ends does the menu reach
 * the Update state. In that state the click handlers become usable, and the endless timer counts
 * up. Special levels collect spawned runes in m_runeAwards. OnQuit either sends these to the sell
 * screen or adds them to the rune package before returning to the main menu.
 */
using UnityEngine;
using System.Collections.Generic;
using Com.Game;
using Com.Game.Spell;
using Com.Data.Database;


/// <summary>
/// 关卡结算菜单
/// 到这里来的路径可以有: 平常的胜利.
/// 路径: 游戏 -> 结算菜单(这里)
/// </summary>
public class NGameAwardUI : NMenuUI
{

	#region Field

	/// <summary>
	/// 普通关卡的结算菜单
	/// </summary>
	[System.Serializable]
	public class NormalAward
	{
		public GameObject root;
		public UILabel titleLabel;
		public UISprite[] awardSymbol;
	}

	/// <summary>
	///  特殊关卡的结算菜单(随机出一个龙符, 类似宝箱这样)
	/// </summary>
	[System.Serializable]
	public class SpecialAward
	{
		public GameObject root;
		public UILabel titleLabel;
		public UISprite[] awardSymbol;
		public UISprite[] runeAwardSymbol;
	}

	/// <summary>
	///  无尽关卡的结算菜单(没有龙符, 有点数奖励)
	/// </summary>
	[System.Serializable]
	public class EndlessAward
	{
		public GameObject root;
		public UILabel titleLabel;
		public UILabel timeLabel;
		public UILabel BestTimeLabel;            // 最高纪录标签
		public UIPanel newTimeSymbol;
		public UILabel towerKillLabel;
		public UILabel balloonKillLabel;
		public UILabel costLabel;
		public UILabel badgeAwardLabel;
		public float newTime;
	}

	public UIPanel root;
	public NormalAward normalAward;
	public SpecialAward specialAward;
	public EndlessAward endlessAward;

	public UITexture backgroundTexture;

	/// <summary>
	/// Seconds spent in the Update state. ShowEndlessAward resets it, and OnUpdateState uses it to
	/// drive the one-second count-up of the endless time label.
	/// </summary>
	float m_time;
	/// <summary>
	/// Runes spawned by ShowSpecialAward, in the same order as the rune sprites. AwardSymbolN
	/// clicks read entry N. OnQuit empties the list, so the next special screen starts again at
	/// index 0.
	/// </summary>
	List<Rune> m_runeAwards = new List<Rune>();

	#endregion


	#region function

	/// <summary>
	/// 展示普通关卡
	/// </summary>
	public void ShowNormalAward()
	{
		GameLevelConfig config = BaseGame.runtimeLevel.config;
		normalAward.titleLabel.text = config.localizationChapter + " " + config.localizatioChapterTitle;

		// The first condition counts as met just by reaching this screen. The other two come from
		// the statistics.
		bool award1 = true;
		bool award2 = false;
		bool award3 = false;
		BaseGame.runtimeGame.gameStatistics.GetNormalLevelWinConditionResult(
			out award2, out award3);

		int level = BaseGame.runtimeLevel.level;

		float[] record = GameManager.IN.player.GetLevelRecord(level);

		// Money is paid only for conditions met for the first time. For example, with a saved
		// record of {1,0,0}, award2 true and award3 false, only record[1] changes from 0, so gift
		// is 1. With no saved record, all met conditions pay.
		int gift = 0;
		// 如果没达成过
		if(record == null)
		{
			record = new float[3];
			if(award1) gift++;
			if(award2) gift++;
			if(award3) gift++;
		}
		else
		{
			if(record[0] == 0 && award1) ++gift;
			if(record[1] == 0 && award2) ++gift;
			if(record[2] == 0 && award3) ++gift;
		}

		if(gift > 0)
		{
			GameManager.IN.player.money += gift;
		}

		// 更新记录
		if(award1) record[0] = 1;
		if(award2) record[1] = 1;
		if(award3) record[2] = 1;

		GameManager.IN.player.SetLevelRecord(level, record);

		specialAward.root.SetActive(false);
		endlessAward.root.SetActive(false);
		normalAward.root.SetActive(true);
		normalAward.awardSymbol[0].enabled = award1;
		normalAward.awardSymbol[1].enabled = award2;
		normalAward.awardSymbol[2].enabled = award3;
		Enter();
	}

	/// <summary>
	/// 展示特殊关卡
	/// </summary>
	public void ShowSpecialAward()
	{
		GameLevelConfig config = BaseGame.runtimeLevel.config;
		specialAward.titleLabel.text = config.localizationChapter + " " + config.localizatioChapterTitle;

		bool award1 = true;
		bool award2 = false;
		bool award3 = false;
		bool award4 = false;
		bool award5 = false;
		BaseGame.runtimeGame.gameStatistics.GetSpecialLevelWinConditionResult(
			out award2, out award3, out award4, out award5);

		int level = BaseGame.runtimeLevel.level;

		// Special records hold five entries, one per condition. Unlike the normal screen, the
		// money reward below is paid on every win, not only for new conditions.
		float[] record = GameManager.IN.player.GetLevelRecord(level);
		if(record == null)
		{
			record = new float[5];
		}
		if(award1) record[0] = 1;
		if(award2) record[1] = 1;
		if(award3) record[2] = 1;
		if(award4) record[3] = 1;
		if(award5) record[4] = 1;

		GameManager.IN.player.SetLevelRecord(level, record);

		specialAward.root.SetActive(true);
		endlessAward.root.SetActive(false);
		normalAward.root.SetActive(false);
		specialAward.awardSymbol[0].enabled = award1;
		specialAward.awardSymbol[1].enabled = award2;
		specialAward.awardSymbol[2].enabled = award3;
		specialAward.awardSymbol[3].enabled = award4;
		specialAward.awardSymbol[4].enabled = award5;

		// 随出的龙符个数
		int count = 0;
		if(award1) ++count;
		if(award2) ++count;
		if(award3) ++count;
		if(award4) ++count;
		if(award5) ++count;

		// Spreads the shown runes evenly across a 500-unit strip centred on 0. With count 3, width
		// is 125, so the runes sit at x = -125, 0 and 125.
		float width = 500f / (count + 1);
		// Sprites past count are hidden. If there are fewer sprites than count, only as many runes
		// as sprites are spawned.
		for(int i = 0, imax = specialAward.runeAwardSymbol.Length; i < imax; i++)
		{
			UISprite sprite = specialAward.runeAwardSymbol[i];
			if(i < count)
			{
				sprite.gameObject.SetActive(true);
				
				Vector3 pos = sprite.cachedTransform.localPosition;
				pos.x = -250 + width * (i + 1);
				sprite.cachedTransform.localPosition = pos;

				Rune rune = StoreKeeper.SpawnAwardRune(config);
				m_runeAwards.Add(rune);
				sprite.spriteName = rune.spriteName;
			}
			else
			{
				sprite.gameObject.SetActive(false);
			}
		}

		if(count > 0)
		{
			// The first time the player ever receives a rune, the first-rune tutorial is opened as
			// well.
			if(!GameManager.IN.player.isAlreadyGetRune)
			{
				GameManager.IN.player.isAlreadyGetRune = true;

				NTutorialUI inst = SingletonBehavirour.GetInstance<NTutorialUI>();
				inst.Enter(TutorialType.FirstRune);
			}

			GameManager.IN.player.money += count;
		}

		Enter();
	}

	public void ShowEndlessAward()
	{
		GameLevelConfig config = BaseGame.runtimeLevel.config;
		endlessAward.titleLabel.text = config.localizationChapter + " " + config.localizatioChapterTitle;

		int level = BaseGame.runtimeLevel.level;

		specialAward.root.SetActive(false);
		endlessAward.root.SetActive(true);
		normalAward.root.SetActive(false);

		// Restarts the time count-up that OnUpdateState animates from 0 to newTime.
		m_time = 0;
		GameStatistics statistics = BaseGame.runtimeGame.gameStatistics;


		float totalTime;
		int towerKill;
		int balloonKill;
		float totalCost;
		statistics.GetEndlessLevelWinConditionResult(out totalTime, out towerKill, out balloonKill, out totalCost);
		endlessAward.timeLabel.text = GameTools.GetTimeString(0);

		float[] record = GameManager.IN.player.GetLevelRecord(level);
		// Endless records store only the best survival time in element 0. A missing record counts
		// as 0, so any positive time is a new record.
		float record0 = record != null ? record[0] : 0;

		string bestStr = DataLibrary.IN.FindParam("本地化.关卡结算.最高纪录").stringValue;
		endlessAward.BestTimeLabel.text = bestStr + " " + GameTools.GetTimeString(record0);

		// Hidden unless a new record is set. On a new record it pops in from double scale while
		// fading to full alpha.
		endlessAward.newTimeSymbol.alpha = 0;

		// 如果达成新纪录
		if(totalTime > record0)
		{
			if(Debug.isDebugBuild)
				Debug.Log("刷新玩家时间 " + record0 + " -> " + totalTime);

			endlessAward.newTimeSymbol.cachedTransform.localScale = new Vector3(2, 2, 1);
			Hotweener.To(endlessAward.newTimeSymbol, .5f, "alpha", new Holoville.HOTween.Plugins.Core.PlugFloat(1), Holoville.HOTween.EaseType.EaseOutExpo, 1);
			Hotweener.To(endlessAward.newTimeSymbol.cachedTransform, .5f, "localScale", new Holoville.HOTween.Plugins.Core.PlugVector3(new Vector3(1, 1, 1)), Holoville.HOTween.EaseType.EaseOutBack, 1);

			// Saved only when the time strictly beats the old best. An equal time does not count.
			GameManager.IN.player.SetLevelRecord(level, new float[]{totalTime});
		}

		endlessAward.towerKillLabel.text = towerKill + "";
		endlessAward.balloonKillLabel.text = balloonKill + "";
		endlessAward.costLabel.text = Mathf.RoundToInt(totalCost) + "";

		// 玩家可以得到的标记数量 = 生存总时间(单位: 分)
		int badgeAward = Mathf.FloorToInt(totalTime / 60);
		endlessAward.badgeAwardLabel.text = badgeAward + "";
		if(badgeAward > 0)
		{
			GameManager.IN.player.money += badgeAward;
		}

		endlessAward.newTime = totalTime;
		Enter();
	}

	protected override void StartEnterAnimation()
	{
		base.StartEnterAnimation();

		// The game is cleared as soon as the screen starts entering, after the Show method has
		// already read its statistics.
		BaseGame.runtimeGame.ClearGame();

		// The background is chosen by level number with two digits. For example, level 7 loads
		// "Level/Level_07". OnQuit unloads this texture on the non-sell path.
		this.backgroundTexture.mainTexture = Resources.Load(
			string.Format("Level/Level_{0:00}", BaseGame.runtimeLevel.level)) as Texture2D;

		root.alpha = 0;
		root.cachedTransform.LocalPositionY(0);

		// Switching to Update only after the fade-in is what holds back the update logic and click
		// handling until the panel is visible.
		Holoville.HOTween.Core.TweenDelegate.TweenCallback finish 
			= delegate()
		{
			m_state = MenuState.Update;
		};
		Hotweener.To(root, .5f, "alpha", new Holoville.HOTween.Plugins.Core.PlugFloat(1), Holoville.HOTween.EaseType.EaseOutExpo, 0, finish);
	}

	protected override void StartExitAnimation()
	{
		base.StartExitAnimation();

		// The fade has no callback. Stop is triggered by the slide down to y -200, which runs for
		// the same half second.
		Hotweener.To(root, .5f, "alpha", new Holoville.HOTween.Plugins.Core.PlugFloat(0), Holoville.HOTween.EaseType.EaseOutExpo, 0, null);
		Holoville.HOTween.Core.TweenDelegate.TweenCallback finish
			= delegate()
		{
			this.Stop();
		};
		Hotweener.To(root.cachedTransform, .5f, "localPosition", new Holoville.HOTween.Plugins.PlugVector3Y(-200), Holoville.HOTween.EaseType.EaseOutExpo, 0, finish);
	}
	#endregion




	#region event

	/// <summary>
	/// Picks a random rune config, limited to one type family on levels 8, 13, 18, 23 and 28. Every
	/// other level, 31 included, draws from the whole rune list. Random.Range with integers
	/// excludes the upper bound, so every index in tmp is reachable.
	/// </summary>
	Rune RandomRune()
	{
		int level = BaseGame.runtimeLevel.level;
		List<RuneConfig> rl = GameManager.IN.runeConfig;
		List<RuneConfig> tmp = new List<RuneConfig>();
		for(int i = 0, imax = rl.Count; i < imax; i++)
		{
			RuneConfig config = rl[i];
			if(level == 8)
			{
				if(config.type.StartsWith("投射")) tmp.Add(config);
			}
			else if(level == 13)
			{
				if(config.type.StartsWith("风")) tmp.Add(config);
			}
			else if(level == 18)
			{
				if(config.type.StartsWith("火")) tmp.Add(config);
			}
			else if(level == 23)
			{
				if(config.type.StartsWith("雷")) tmp.Add(config);
			}
			else if(level == 28)
			{
				if(config.type.StartsWith("冰")) tmp.Add(config);
			}
			else if(level == 31)
			{// 这里参考的是实际的龙符池
				tmp.Add(config);
			}
			else
			{
				tmp.Add(config);
			}
		}

		RuneConfig runeConfig = tmp[Random.Range(0, tmp.Count)];
		Rune rune = Rune.CreateRune(runeConfig.name, false);
        
		return rune;
	}

	/// <summary>
	/// Shows a tooltip describing the condition behind the clicked normal-award icon, chosen by the
	/// object's name. Unknown names return early, so no sound plays for them.
	/// </summary>
	void OnNormalAwardClick(GameObject go)
	{
		if(!Singleton<UIToken>.IN.HasToken(GameToken.GameAward)) return;

		switch(go.name)
		{
		case "NormalAward0":
			{
				string str2 = DataLibrary.IN.FindParam("本地化.评价条件.条件达成").stringValue;
				NCommentMenu.ShowMenu().ShowCommentView(go.transform.position, str2);
				break;
			}
		case "NormalAward1":
			{
				 // bestDuration is split into minutes and seconds for the localized format. For
				 // example, 95 gives t1 = 1 and t2 = 35, while 45 gives t1 = 0 and t2 = 45.
				 int time = BaseGame.runtimeLevel.config.bestDuration;
				int t1 = 0;
				int t2 = 0;
				
				// 这里有分的时候显示
				if(time >= 60)
				{
					t1 = Mathf.FloorToInt(time / 60);
					t2 = time % 60;
				}
				else
				{
					t1 = 0;
					t2 = time;
				}

				string str = string.Format(DataLibrary.IN.FindParam("本地化.评价条件.兵贵神速").stringValue, t1, t2);
				NCommentMenu.ShowMenu().ShowCommentView(go.transform.position, str);
				break;
			}
		case "NormalAward2":
			{
				string str1 = DataLibrary.IN.FindParam("本地化.评价条件.遥不可及").stringValue;
				NCommentMenu.ShowMenu().ShowCommentView(go.transform.position, str1);
				break;
			}
		default:
			{
				return;
			}
		}

		GameAudioManager.PlaySound("确定按钮");
	}

	/// <summary>
	/// Condition bars show condition tooltips, and AwardSymbolN shows details of the Nth spawned
	/// rune. AwardSymbol clicks depend on m_runeAwards having been filled by ShowSpecialAward with
	/// at least N+1 entries.
	/// </summary>
	void OnSpecialAwardClick(GameObject go)
	{
		if(!Singleton<UIToken>.IN.HasToken(GameToken.GameAward)) return;

		switch(go.name)
		{
		case "关卡条0":
			{
				string str2 = DataLibrary.IN.FindParam("本地化.评价条件.条件达成").stringValue;
				NCommentMenu.ShowMenu().ShowCommentView(go.transform.position, str2);
				break;
			}
		case "关卡条1":
			{
				string str4 = DataLibrary.IN.FindParam("本地化.评价条件.法术高手").stringValue;
				NCommentMenu.ShowMenu().ShowCommentView(go.transform.position, str4);
				break;
			}
		case "关卡条2":
			{
				string str3 = DataLibrary.IN.FindParam("本地化.评价条件.秘法大师").stringValue;
				NCommentMenu.ShowMenu().ShowCommentView(go.transform.position, str3);
				break;
			}
		case "关卡条3":
			{
				string str1 = DataLibrary.IN.FindParam("本地化.评价条件.游刃有余").stringValue;
				NCommentMenu.ShowMenu().ShowCommentView(go.transform.position, str1);
				break;
			}
		case "关卡条4":
			{
				string str = DataLibrary.IN.FindParam("本地化.评价条件.炉火纯青").stringValue;
				NCommentMenu.ShowMenu().ShowCommentView(go.transform.position, str);
				break;
			}
		case "AwardSymbol0":
			NCommentMenu.ShowMenu().ShowRuneInformationView(go.transform.position, m_runeAwards[0], false);
			break;
		case "AwardSymbol1":
			NCommentMenu.ShowMenu().ShowRuneInformationView(go.transform.position, m_runeAwards[1], false);
			break;
		case "AwardSymbol2":
			NCommentMenu.ShowMenu().ShowRuneInformationView(go.transform.position, m_runeAwards[2], false);
			break;
		case "AwardSymbol3":
			NCommentMenu.ShowMenu().ShowRuneInformationView(go.transform.position, m_runeAwards[3], false);
			break;
		case "AwardSymbol4":
			NCommentMenu.ShowMenu().ShowRuneInformationView(go.transform.position, m_runeAwards[4], false);
			break;
		default:
			{
				return;
			}
		}

		GameAudioManager.PlaySound("确定按钮");
	}

	#endregion






	protected override void OnUpdateState()
	{
		base.OnUpdateState();

		// Runs on every Update-state frame, after the enter fade has finished.
		Singleton<UIToken>.IN.ToggleSingleToken(GameToken.GameAward);

        GameStatistics statistics = BaseGame.runtimeGame.gameStatistics;


		m_time += Timer.appDeltaTime;
		
		// Eases the displayed time from 0 to newTime over one second, then holds it. For example,
		// newTime 125 ends as "02:05".
		float frac = m_time / 1;
		if(frac > 1) frac = 1;
		float timeNumber = Hotweener.Tween(0, endlessAward.newTime, frac, Hotweener.EaseMode.OutExpo);
		endlessAward.timeLabel.text = string.Format("{0:00}:{1:00}", Mathf.FloorToInt(timeNumber / 60), timeNumber % 60);
	}

	void OnQuit(GameObject go)
	{
		GameAudioManager.PlaySound("确定按钮");
		// If the new runes would push the package past runeLimit, the sell screen takes them
		// instead of the package. For example, 18 owned plus 3 new with a limit of 20 goes to
		// selling.
		if(GameManager.IN.player.spellPackage.runeCount + m_runeAwards.Count > GameSetting.info.runeLimit)
		{
			// 跳转出售奖品界面
			NAwardSellUI inst = SingletonBehavirour.GetInstance<NAwardSellUI>();
			inst.Show(this.backgroundTexture.mainTexture as Texture2D, m_runeAwards);

			for(int i = 0; i < m_runeAwards.Count; i++) m_runeAwards[i].Dispose();
			m_runeAwards.Clear();
		}
		else
		{
			// Runes are moved into the package inside the loading callback, and the background
			// texture is released before leaving for the main menu.
			NLoading.StartLoading(true, delegate(){
				// 把龙符加入龙符背包
				for(int i = 0; i < m_runeAwards.Count; i++)
				{
					GameManager.IN.player.spellPackage.AddRune(m_runeAwards[i]);
					m_runeAwards[i].Dispose();
				}
				m_runeAwards.Clear();
				
				// 释放加载的纹理
				Texture2D old = this.backgroundTexture.mainTexture as Texture2D;
				this.backgroundTexture.mainTexture = null;
				Resources.UnloadAsset(old);

				Exit();
				
				// 回大厅
				BaseGame.runtimeGame.ReturnMainMenu();
			});
		}
	}
}
