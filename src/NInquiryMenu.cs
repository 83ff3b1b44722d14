/*
 * A pooled yes/no dialog. Show and ShowContent take an instance from the "InquiryMenu" pool,
 * parent it under the 2D UI camera, fill in the text and buttons and call Enter. Show reads its
 * text from the data library under a key built from the Mode name and formats it with the extra
 * parameters; ShowContent uses the given string as it is. A "[INFO]" marker in the text hides
 * Cancel and centres OK. Button clicks act only in the Update state: they run the matching
 * callback and then Exit. Exit clears both callbacks, and Stop releases the overlay token and
 * returns the object to the pool.
 */
using System;
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;
using Com.Data.Database;

public class NInquiryMenu : NMenuUI
{
	public UIPanel panel;
	public UILabel content;
	public UISprite ok;
	public UILabel okLabel;
	public UISprite cancle;
	public UILabel cancleLabel;
	
	/// <summary>
	/// Each member's name is appended to "游戏文本.询问菜单." to find its text, so renaming a member
	/// changes which entry ShowMenu looks up.
	/// </summary>
	public enum Mode
	{
		Upgrade,
		Buy,
		Sell,
		ClickRuneSlot,
		GetMoney,
		EquipRune,
		UnEquipRune,
		QuitGame,
		ReplayGame,
		StartGame,
		BuyBadge,
		TooManyRune,
		LockRune,
		AppStoreError,
		NoSpellEquip,
		TutorialSpellEquip,
	}
	
	public Mode mode;
	
	public override NMenuUI.MenuSoundType soundType
	{
		get
		{
			return NMenuUI.MenuSoundType.InquireMent;
		}
	}
	
	public Action OnOK;
	public Action OnCancal;
	
	/// <summary>
	/// Any extra parameters fill the "{0}"-style placeholders in the looked-up text.
	/// </summary>
	public static NInquiryMenu Show(Mode mode, Action OnOK = null, Action OnCancal = null, params object[] param)
	{
		NInquiryMenu result = PoolKit.ResPool("MenuElement/CommonMenu/InquiryMenu")
			.SpawnMono<NInquiryMenu>();
		// If "UI Root (2D)/Camera" is not in the scene, GameObject.Find returns null and reading
		// .transform throws.
		result.trRef.parent = GameObject.Find("UI Root (2D)/Camera").transform;
		result.trRef.localPosition = new Vector3(0f, 0f, -800f);
		result.trRef.localScale = Vector3.one;
		
		result.ShowMenu(mode, OnOK, OnCancal, param);
		return result;
	}
	
	public static NInquiryMenu ShowContent(string content, Action OnOK, Action OnCancal)
	{
		NInquiryMenu result = PoolKit.ResPool("MenuElement/CommonMenu/InquiryMenu")
			.SpawnMono<NInquiryMenu>();
		result.trRef.parent = GameObject.Find("UI Root (2D)/Camera").transform;
		result.trRef.localPosition = new Vector3(0f, 0f, -800f);
		result.trRef.localScale = Vector3.one;
		
		result.ShowContentMenu(content, OnOK, OnCancal);
		return result;
	}
	
	private void ShowMenu(Mode mode, Action OnOK, Action OnCancal, params object[] param)
	{
		Singleton<UIToken>.IN.ToggleOverlayToken(GameToken.InQuire);
		
		// Turns on HOTween's overwrite manager, so new tweens on a property replace any that are
		// still running on it.
		Holoville.HOTween.HOTween.EnableOverwriteManager(true);
		
		string str = DataLibrary.IN.FindParam("游戏文本.询问菜单." + mode.ToString()).stringValue;
		// The marker is removed from the shown text. OK and its label move to x 0, and Cancel and
		// its label are hidden.
		if(str.Contains("[INFO]"))
		{
			str = str.Replace("[INFO]", string.Empty);
			TransformHelper.LocalPositionX(ok.cachedTransform, 0f);
			TransformHelper.LocalPositionX(okLabel.cachedTransform, 0f);
			cancle.cacheGameObject.SetActive(false);
			cancleLabel.cacheGameObject.SetActive(false);
		}
		else
		{
			// Two-button layout: OK at x -80 and Cancel at x 80. Cancel is reactivated because a
			// pooled instance may have been hidden by an earlier "[INFO]" message.
			cancle.cacheGameObject.SetActive(true);
			cancleLabel.cacheGameObject.SetActive(true);
			TransformHelper.LocalPositionX(ok.cachedTransform, -80f);
			TransformHelper.LocalPositionX(cancle.cachedTransform, 80f);
			TransformHelper.LocalPositionX(okLabel.cachedTransform, -80f);
			TransformHelper.LocalPositionX(cancleLabel.cachedTransform, 80f);
		}
		
		// The buttons are reset on every show because the pooled instance may have been used
		// before.
		ok.GetComponent<NGButton>().Reset();
		cancle.GetComponent<NGButton>().Reset();
		
		// For example, "{0}" with param 50 gives "50". Text with a placeholder that has no
		// matching parameter makes string.Format throw a FormatException.
		content.text = string.Format(str, param);
		
		this.OnOK = OnOK;
		this.OnCancal = OnCancal;
		
		Enter();
	}
	
	private void ShowContentMenu(string content, Action OnOK, Action OnCancal)
	{
		Singleton<UIToken>.IN.ToggleOverlayToken(GameToken.InQuire);
		
		Holoville.HOTween.HOTween.EnableOverwriteManager(true);
		
		string str = content;
		if(str.Contains("[INFO]"))
		{
			str = str.Replace("[INFO]", string.Empty);
			TransformHelper.LocalPositionX(ok.cachedTransform, 0f);
			TransformHelper.LocalPositionX(okLabel.cachedTransform, 0f);
			cancle.cacheGameObject.SetActive(false);
			cancleLabel.cacheGameObject.SetActive(false);
		}
		else
		{
			cancle.cacheGameObject.SetActive(true);
			cancleLabel.cacheGameObject.SetActive(true);
			TransformHelper.LocalPositionX(ok.cachedTransform, -80f);
			TransformHelper.LocalPositionX(cancle.cachedTransform, 80f);
			TransformHelper.LocalPositionX(okLabel.cachedTransform, -80f);
			TransformHelper.LocalPositionX(cancleLabel.cachedTransform, 80f);
		}
		
		ok.GetComponent<NGButton>().Reset();
		cancle.GetComponent<NGButton>().Reset();
		// No string.Format here, so braces in the given content appear literally.
		this.content.text = str;
		
		this.OnOK = OnOK;
		this.OnCancal = OnCancal;
		
		Enter();
	}
	
	protected override void StartEnterAnimation()
	{
		base.StartEnterAnimation();
		panel.alpha = 0f;
		// The root transform drops to y -200, then the panel's alpha goes to 1 and its transform
		// slides to y 0 over 0.5 seconds.
		TransformHelper.LocalPositionY(trRef, -200f);
		panel.gameObject.SetActive(true);
		
		float time = 0.5f;
		HOTween.To(panel, time, new TweenParms()
			.Prop("alpha", 1)
			.Ease(EaseType.EaseOutExpo)
		);
		HOTween.To(panel.cachedTransform, time, new TweenParms()
			.Prop("localPosition", new PlugVector3Y(0f))
			.Ease(EaseType.EaseOutExpo)
			.OnComplete( delegate()
			{
				// The Update state begins only after the slide, so button clicks are ignored while
				// the dialog is entering.
				m_state = MenuState.Update;
			})
		);
	}
	
	protected override void StartExitAnimation()
	{
		base.StartExitAnimation();
		float time = 0.5f;
		HOTween.To(panel, time, new TweenParms()
			.Prop("alpha", 0)
			.Ease(EaseType.EaseOutExpo)
		);
		HOTween.To(panel.cachedTransform, time, new TweenParms()
			.Prop("localPosition", new PlugVector3Y(-200f))
			.Ease(EaseType.EaseOutExpo)
			.OnComplete( delegate()
			{
				Stop();
			})
		);
	}
	
	protected override void OnUpdateState()
	{
		base.OnUpdateState();
		
		// Re-asserts the InQuire overlay token on every frame while the dialog is open.
		Singleton<UIToken>.IN.ToggleOverlayToken(GameToken.InQuire);
	}
	
	public override void Stop()
	{
		base.Stop();
		Singleton<UIToken>.IN.StopOverlayToken();
		
		// Returned to the pool only after base.Stop and the token release, so the next Show gets a
		// stopped instance.
		PoolKit.ResPool("MenuElement/CommonMenu/InquiryMenu").Return(gameObject);
	}
	
	private void OnOKButtonClick(GameObject go)
	{
		// The state check drops clicks made during the enter or exit animation.
		if(state == MenuState.Update)
		{
			GameAudioManager.PlaySound(
				"确定按钮"
				);
			// The callback runs before Exit because Exit sets both callbacks to null.
			if(OnOK != null)
			{
				OnOK();
			}
			Exit();
		}
	}
	
	private void OnCancleButtonClick(GameObject go)
	{
		if(state == MenuState.Update)
		{
			GameAudioManager.PlaySound(
				"否按钮"
				);
			if(OnCancal != null)
			{
				OnCancal();
			}
			Exit();
		}
	}
	
	public override void Exit()
	{
		// Clearing the callbacks keeps a pooled instance from running handlers left over from an
		// earlier show.
		OnOK = null;
		OnCancal = null;
		base.Exit();
	}
}
