/*
 * Runs the in-game settings menu. Enter only runs when GameProgress allows a menu; it then syncs
 * the sound, music and life-bar toggles with the player and shows one of two publish buttons
 * depending on the localization language. The enter and exit animations tween globalAlpha and the
 * local y position with HOTween. When the exit tween completes it calls Stop, which resumes
 * NRuntimeMenuUI. Clicks are dispatched by GameObject name: sub-menus park this menu in the Exit
 * state until their OnExitAction restores Update, and replay or quit mute game sound while a
 * confirmation is shown.
 */
using UnityEngine;

using Com.Data.Database;
using Com.Game;

using Holoville.HOTween;
using Holoville.HOTween.Plugins;
using System.Collections.Generic;

public class NRuntimeSetting : NMenuUI
{
	#region Public Static
	public static NRuntimeSetting setting;
	#endregion

	#region Property
	public UIPanel root;
	public UISprite button_Sound;
	public UISprite buton_Music;
	public UISprite button_life;
	public NGButton[] publishButton;
	#endregion

	static Dictionary<string, int> test;
	/// <summary>
	/// HOTween reaches this property by the name "globalAlpha", so renaming it breaks the fades.
	/// </summary>
	public override float globalAlpha
	{
		get
		{
			return root.alpha;
		}
		set
		{
			root.alpha = value;
		}
	}
	public override MenuSoundType soundType
	{
		get
		{
			return MenuSoundType.Menu;
		}
	}

	public override void Enter()
	{
		if (!GameProgress.isMenuCanOpen) return;

		base.Enter();
		GameProgress.OpenMenu();
		button_Sound.enabled = Singleton<GameManager>.IN.player.isSoundOn;
		buton_Music.enabled = Singleton<GameManager>.IN.player.isMusicOn;
		button_life.enabled = Singleton<GameManager>.IN.player.isLifeOn;

		// Language 1 uses publishButton[1] and the Facebook link in OnControllerClick; every other
		// language uses publishButton[0].
		if (DataLibrary.activeLocalizationLanguage != 1)
		{
			publishButton[0].gameObject.SetActive(true);
			publishButton[0].Reset();
			publishButton[1].gameObject.SetActive(false);
		}
		else
		{
			publishButton[1].gameObject.SetActive(true);
			publishButton[1].Reset();
			publishButton[0].gameObject.SetActive(false);
		}
	}
	public override void Exit()
	{
		base.Exit();
		GameProgress.CloseMenu();
	}
	public override void Stop()
	{
		NRuntimeMenuUI menu = SingletonBehavirour.GetInstance<NRuntimeMenuUI>();
		menu.Resume();
		base.Stop();
	}
	protected override void StartEnterAnimation()
	{
		base.StartEnterAnimation();

		m_state = MenuState.Update;

		this.globalAlpha = 0;
		// Starts 200 units below its rest position, and the tween below brings y back to 0.
		this.transform.LocalPositionXY(0, -200);
		// Kills any running tween on the same target first, so an interrupted enter or exit does
		// not fight the new one.
		HOTween.Kill(this);
		HOTween.To(this, GameSetting.info.menuFadeSpeed, new TweenParms()
			.Prop("globalAlpha", 1));
		HOTween.Kill(this.transform);
		HOTween.To(this.transform, GameSetting.info.menuFadeSpeed, new TweenParms()
			.Prop("localPosition", new PlugVector3Y(0))
			.Ease(EaseType.EaseOutExpo)
			.OnComplete(delegate()
			{
				m_state = MenuState.Update;
			}));
	}
	protected override void StartExitAnimation()
	{
		base.StartExitAnimation();

		HOTween.Kill(this);
		HOTween.To(this, GameSetting.info.menuFadeSpeed, new TweenParms()
			.Prop("globalAlpha", 0));
		HOTween.Kill(this.transform);
		HOTween.To(this.transform, GameSetting.info.menuFadeSpeed, new TweenParms()
			.Prop("localPosition", new PlugVector3Y(-200))
			.Ease(EaseType.EaseInExpo)
			.OnComplete(delegate()
			{
				this.Stop();
			}));
	}
	protected override void OnUpdateState()
	{
		base.OnUpdateState();

		// Escape closes the menu; on every other update frame the Setting token is toggled.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			this.Exit();
		}
		else
		{
			Singleton<UIToken>.IN.ToggleSingleToken(GameToken.Setting);
		}
	}

	void OnControllerClick(GameObject go)
	{
		GameAudioManager.PlaySound("确定按钮");
		// Cases match scene object names exactly, so a renamed button falls through silently.
		switch (go.name)
		{
		case "Button_魔法书":
			{
				// Leaves Update so this menu stops handling input while the spell book is open;
				// the callback hands control back.
				m_state = MenuState.Exit;
				
				NRuntimeSpellBook spellBook = SingletonBehavirour.GetInstance<NRuntimeSpellBook>();
				spellBook.Enter();
				spellBook.OnExitAction = delegate()
				{
					m_state = MenuState.Update;
				};
			}
			break;
		case "Button_情报":
			{
				m_state = MenuState.Exit;

				NRuntimeEnemyInformation menu = SingletonBehavirour.GetInstance<NRuntimeEnemyInformation>();
				menu.Enter();
				menu.OnExitAction = delegate()
				{
					m_state = MenuState.Update;
				};
			}
			break;
		case "Button_评论1":
		// Both button names open the same link, chosen by language as in Enter.
		case "Button_评论":
			{
				if (DataLibrary.activeLocalizationLanguage != 1)
				{
					Application.OpenURL(DataLibrary.IN.FindParam("徽章商城.新浪微博.跳转").stringValue);
				}
				else
				{
					Application.OpenURL(DataLibrary.IN.FindParam("徽章商城.Facebook.跳转").stringValue);
				}
				break;
			}
		case "Button_声音":
			{
				// The sprite's enabled state is the stored toggle value; sound and music then
				// reapply audio through UpdateSound, while the life bar only stores its flag.
				UISprite sprite = go.GetComponent<UISprite>();
				sprite.enabled = !sprite.enabled;
				Singleton<GameManager>.IN.player.isSoundOn = sprite.enabled;
				Singleton<GameManager>.IN.UpdateSound();
				break;
			}
		case "Button_音乐":
			{
				UISprite sprite = go.GetComponent<UISprite>();
				sprite.enabled = !sprite.enabled;
				Singleton<GameManager>.IN.player.isMusicOn = sprite.enabled;
				Singleton<GameManager>.IN.UpdateSound();
				break;
			}
		case "Button_生命条":
			{
				UISprite sprite = go.GetComponent<UISprite>();
				sprite.enabled = !sprite.enabled;
				Singleton<GameManager>.IN.player.isLifeOn = sprite.enabled;
				break;
			}
		case "Button_回到游戏":
			{
				this.Exit();
				break;
			}
		case "Button_发表评论":
			{
				Application.OpenURL(DataLibrary.IN.FindParam("徽章商城.腾讯微博.跳转").stringValue);
				break;
			}
		case "Button_重新开始":
			{
				m_state = MenuState.Exit;
				// Mutes game sound while asking; confirming starts loading and then replays, and
				// cancelling restores volume 1, reapplies the audio settings and returns to
				// Update.
				GameAudioManager.SetGameSoundVolume(0);
				NInquiryMenu.Show(NInquiryMenu.Mode.ReplayGame,delegate()
				{
					NLoading.StartLoading(true, delegate()
					{
						Com.Game.BaseGame.runtimeGame.Replay();
					});
				},delegate()
				{
					GameAudioManager.SetGameSoundVolume(1);
					GameAudioManager.UpdateAudioSetting();
					m_state = MenuState.Update;
				});
			}
			break;
		case "Button_离开":
			{
				m_state = MenuState.Exit;
				GameAudioManager.SetGameSoundVolume(0);
				NInquiryMenu.Show(NInquiryMenu.Mode.QuitGame, delegate()
				{
					// Switches to main-menu music before loading so it plays during the
					// transition.
					Singleton<MusicAudioPlayer>.IN.Play("主界面");
					NLoading.StartLoading(true, delegate()
					{
						Com.Game.BaseGame.runtimeGame.ReturnMainMenu();
					});
				}, delegate()
				{
					GameAudioManager.SetGameSoundVolume(1);
					GameAudioManager.UpdateAudioSetting();
					m_state = MenuState.Update;
				});
			}
			break;
		}
	}
}
