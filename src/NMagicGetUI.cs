/*
 * Shows the icons for the given magic names, spread evenly across a 500-unit row, then slides the
 * panel up and fades it in. While the menu is open it holds the MagicGet token. OnQuit exits, and
 * the exit animation slides the panel down and calls Stop.
 */
using UnityEngine;
using Holoville.HOTween;
using Com.Game;
using Com.Data.Database;

public class NMagicGetUI : NMenuUI
{
	public UIPanel panel;
	public UISprite[] magicSprites;
	
	private int m_magicCount;
	
	/// <summary>
	/// Names beyond the number of sprites are ignored, and sprites beyond the number of names are
	/// hidden.
	/// </summary>
	public void InitAndEnter(params string[]  magics)
	{
		m_magicCount = 0;
		for(int i = 0; i < magicSprites.Length; i ++)
		{
			UISprite s = magicSprites[i];
			if(i < magics.Length)
			{
				s.gameObject.SetActive(true);
				s.spriteName = "魔法_" + magics[i];
				m_magicCount ++;
			}
			else
			{
				s.gameObject.SetActive(false);
			}
		}
		// Divides the row into count + 1 gaps. With 3 icons the gap is 125 and the icons sit at x
		// -125, 0 and 125. With no icons the loop below does nothing.
		float padding = 500f / (m_magicCount + 1f);
		// Only the shown icons are positioned.
		for(int i = 0; i < m_magicCount; i ++)
		{
			TransformHelper.LocalPositionX(magicSprites[i].cachedTransform,
				- 250f + (i + 1) * padding);
		}
		Enter();
	}
	
	protected override void StartEnterAnimation()
	{
		base.StartEnterAnimation();
		panel.alpha = 0f;
		TransformHelper.LocalPositionXY(transform, 0f, -200f);
		
		HOTween.To(panel, GameSetting.info.menuFadeSpeed,
			new TweenParms()
			.Prop("alpha", 1)
		);
		HOTween.To(panel.cachedTransform, GameSetting.info.menuFadeSpeed,
			new TweenParms()
			.Prop("localPosition", new Holoville.HOTween.Plugins.PlugVector3Y(0f))
			.Ease(EaseType.EaseOutExpo)
		).ApplyCallback(CallbackType.OnComplete,
		  	delegate() {
				// The Update state, and with it the MagicGet token, starts only after the slide-in
				// finishes.
				m_state = MenuState.Update;
			});
	}
	
	protected override void StartExitAnimation()
	{
		base.StartExitAnimation();
		HOTween.To(panel, GameSetting.info.menuFadeSpeed,
			new TweenParms()
			.Prop("alpha", 0)
		);
		HOTween.To(panel.cachedTransform, GameSetting.info.menuFadeSpeed, 
			new TweenParms()
			.Prop("localPosition", new Holoville.HOTween.Plugins.PlugVector3Y(-200f))
			.Ease(EaseType.EaseInExpo)
			.OnComplete(delegate() {
			    Stop();
			})
		);
	}
	
	protected override void OnUpdateState()
	{
		base.OnUpdateState();
		
		Singleton<UIToken>.IN.ToggleSingleToken(GameToken.MagicGet);
	}
	
	private void OnQuit(GameObject go)
	{
		Exit();
	}
}
