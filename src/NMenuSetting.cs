/*
 * A settings menu with sound, music and life-bar toggles. globalAlpha exposes the panel's alpha so
 * HOTween can tween it on this object by name. Enter and exit each kill running tweens on this
 * object and its transform before starting new fade and slide tweens. The exit tween calls Stop
 * when it finishes. Escape or the quit button exits. Each toggle flips its sprite's enabled flag
 * and writes it to the player settings.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;
using Holoville.HOTween.Core;
using Com.Game;
using Com.Data.Database;

public class NMenuSetting : NMenuUI
{
	public float globalAlpha
	{
		get
		{
			return panel.alpha;
		}
		set
		{
			panel.alpha = value;
		}
	}
	
	private UIPanel m_panel;
	/// <summary>
	/// Looks up the UIPanel on first use and caches it for later calls.
	/// </summary>
	public UIPanel panel
	{
		get
		{
			if(m_panel == null)
			{
				m_panel = GetComponent<UIPanel>();
			}
			return m_panel;
		}
	}
	
	public override NMenuUI.MenuSoundType soundType
	{
		get
		{
			return  NMenuUI.MenuSoundType.Menu;
		}
	}
	
	public UISprite button_Sound;
	public UISprite buton_Music;
	
	protected override void StartEnterAnimation()
	{
		base.StartEnterAnimation();
		// A sprite's enabled flag doubles as the toggle's on/off state, so it is loaded from the
		// player settings on each entry.
		button_Sound.enabled = Singleton<GameManager>.IN.player.isSoundOn;
		buton_Music.enabled = Singleton<GameManager>.IN.player.isMusicOn;
		
		// The Update state is set at once, so Escape and the buttons work during the slide-in. The
		// OnComplete callback sets the same state again.
		m_state = MenuState.Update;
		globalAlpha = 0f;
		TransformHelper.LocalPositionY(transform, -200f);
		
		// Killing first keeps an unfinished exit tween from fighting the new enter tween, which
		// matters when the menu is reopened quickly.
		HOTween.Kill(this);
		HOTween.To(this, GameSetting.info.menuFadeSpeed, new Holoville.HOTween.TweenParms()
			.Prop("globalAlpha", 1)
		);
		
		HOTween.Kill(transform);
		HOTween.To(transform, GameSetting.info.menuFadeSpeed, new Holoville.HOTween.TweenParms()
			.Prop("localPosition", new PlugVector3Y(0f))
			.Ease(EaseType.EaseOutExpo)
			.OnComplete(delegate()
			{
				m_state = MenuState.Update;
			})
		);
	}
	
	protected override void StartExitAnimation()
	{
		base.StartExitAnimation();
		
		HOTween.Kill(this);
		HOTween.To(this, GameSetting.info.menuFadeSpeed, new Holoville.HOTween.TweenParms()
			.Prop("globalAlpha", 0)
		);
		
		HOTween.Kill(transform);
		HOTween.To(transform, GameSetting.info.menuFadeSpeed, new Holoville.HOTween.TweenParms()
			.Prop("localPosition", new PlugVector3Y(-200f))
			.Ease(EaseType.EaseInExpo)
			.OnComplete(delegate()
			{
				Stop();
			})
		);
	}
	
	protected override void OnUpdateState()
	{
		base.OnUpdateState();
		
		// Escape exits before the token toggle, so the Setting token is not asserted on the frame
		// the menu starts to close.
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			Exit();
			return;
		}
		
		Singleton<UIToken>.IN.ToggleSingleToken(GameToken.Setting);
	}
	
	private void OnPublish(GameObject go)
	{
		Application.OpenURL(DataLibrary.IN.FindParam("徽章商城.腾讯微博.跳转").stringValue);
		GameAudioManager.PlaySound("确定按钮");
	}
	
	private void OnQuit(GameObject go)
	{
		GameAudioManager.PlaySound("确定按钮");
		Exit();
	}
	
	private void OnControllerClick(GameObject go)
	{
		GameAudioManager.PlaySound("确定按钮");
		// Matches on the GameObject name, so renaming a button object silently stops its toggle.
		// Unmatched names still play the sound.
		switch(go.name)
		{
		case "Button_声音":
			UISprite s = go.GetComponent<UISprite>();
			s.enabled = !s.enabled;
			Singleton<GameManager>.IN.player.isSoundOn = s.enabled;
			Singleton<GameManager>.IN.UpdateSound();
			break;
		case "Button_音乐":
			s = go.GetComponent<UISprite>();
			s.enabled = !s.enabled;
			Singleton<GameManager>.IN.player.isMusicOn = s.enabled;
			Singleton<GameManager>.IN.UpdateSound();
			break;
		case "Button_生命条":
			s = go.GetComponent<UISprite>();
			s.enabled = !s.enabled;
			// Only the stored setting changes here; unlike sound and music, UpdateSound is not
			// called.
			Singleton<GameManager>.IN.player.isLifeOn = s.enabled;
			break;
		}
	}
}
