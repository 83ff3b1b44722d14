/*
 * A singleton loading screen run by a small state machine: Wait, an optional FadeIn, Loading,
 * FadeOut, then Wait again. StartLoading acts only in Wait. It takes the overlay token, loads the
 * background texture, picks a random tip from the tips file for the current language and stores
 * the exit callback. Update moves the state along: a 1-second fade-in, at least 1 second fully
 * shown, after which the token is released and the callback runs once, then a 1-second fade-out
 * that hides the panel and unloads the texture. StopLoading skips straight back to Wait from any
 * state. The showContent flag applies to one loading only and returns to true afterwards.
 */
using System;
using UnityEngine;
using Com.Motion.LeapLibrary;
using Com.Data.Database;
using Com.Game;

public class NLoading : SingletonBehavirour
{
	public UITexture loadingTexture;
	public UIPanel loadingPanel;
	public UILabel commentLabel;
	
	private enum Flag
	{
		Wait,
		FadeIn,
		Loading,
		FadeOut,
	}
	private float m_time;
	[SerializeField]
	private Flag _flag;
	private Flag m_flag
	{
		get
		{
			return _flag;
		}
		set
		{
			_flag = value;
		}
	}
	
	public static bool showContent{ get; set; }
	
	public static void StopLoading()
	{
		NLoading loading = SingletonBehavirour.GetInstance<NLoading>();
		// The token is held only in FadeIn and Loading, because it is released when Loading turns
		// into FadeOut, so it is only released here in those two states.
		if(loading.m_flag == Flag.FadeIn || loading.m_flag == Flag.Loading)
		{
			Singleton<UIToken>.IN.StopOverlayToken();
		}
		loading.m_flag = Flag.Wait;
		loading.loadingPanel.gameObject.SetActive(false);
		Texture tex = loading.loadingTexture.mainTexture;
		loading.loadingTexture.mainTexture = null;
		// The texture is detached from the UI before Resources.UnloadAsset frees it.
		Resources.UnloadAsset(tex);
		
		showContent = true;
		loading.commentLabel.enabled = true;
		loading.loadingTexture.enabled = true;
	}
	
	private Action OnExitAction;
	public static void StartLoading(bool fadeIn, Action OnExitAction)
	{
		NLoading loading = SingletonBehavirour.GetInstance<NLoading>();
		if(loading.m_flag == Flag.Wait)
		{
			Singleton<UIToken>.IN.ToggleOverlayToken(GameToken.Loading);
			Texture2D tex = Resources.Load("Data/Image/Loading") as Texture2D;
			loading.loadingTexture.mainTexture = tex;
			loading.loadingPanel.gameObject.SetActive(true);
			
			TextAsset tip = Resources.Load("Data/Tips/" + 
				DataLibrary.IN.localization.name) as TextAsset;
			string tips = tip.text;
			
			// The int overload of Random.Range excludes its upper bound, so the result is 1 to 17.
			int index = UnityEngine.Random.Range(1, 18);
			string comment = null;
			// Tips are entries in angle brackets. The index-th '<' starts collecting characters
			// and the next '>' ends the entry. For example, index 2 on "<a><bc>" gives "bc". If
			// the file has fewer entries, or the chosen one has no '>', the label keeps its
			// earlier text.
			for(int i = 0, length = tips.Length; i < length; i ++)
			{
				char ch = tips[i];
				if(ch == '<')
				{
					index --;
					if(index == 0)
					{
						comment = string.Empty;
					}
				}
				else if(ch == '>')
				{
					if(comment != null)
					{
						loading.commentLabel.text = comment;
						loading.UpdateCommentPosition();
						comment = null;
						break;
					}
				}
				else
				{
					if(comment != null)
					{
						comment += ch;
					}
				}
			}
			
			Resources.UnloadAsset(tip);
			
			loading.m_time = 0f;
			if(fadeIn)
			{
				loading.loadingPanel.alpha = 0f;
				loading.m_flag = Flag.FadeIn;
			}
			else
			{
				loading.loadingPanel.alpha = 1f;
				loading.m_flag = Flag.Loading;
			}
			loading.OnExitAction = OnExitAction;
			// Hides or shows the tip and texture for this loading only. Both end paths set
			// showContent back to true.
			loading.commentLabel.enabled = showContent;
			loading.loadingTexture.enabled = showContent;
		}
	}
	
	private void Update()
	{
		NLoading loading = SingletonBehavirour.GetInstance<NLoading>();
		
		// The tip is repositioned on every frame, so it follows changes in screen size and text.
		loading.UpdateCommentPosition();
		
		if(m_flag == Flag.FadeIn)
		{
			m_time += Timer.appDeltaTime;
			// Elapsed seconds are used directly as progress, so each fade lasts 1 second whatever
			// the easing.
			float p = m_time;
			p = Mathf.Clamp01(p);
			float a = Ease.OutSine(0f, 1f, p);
			loadingPanel.alpha = a;
			if(p >= 1f)
			{
				m_time = 0f;
				m_flag = Flag.Loading;
			}
		}
		else if(m_flag == Flag.Loading)
		{
			m_time += Timer.appDeltaTime;
			// Stays fully shown for just over 1 second after the fade-in. The callback runs once,
			// after the token is released, and is then cleared.
			if(m_time > 1f)
			{
				m_time = 0f;
				m_flag = Flag.FadeOut;
				Singleton<UIToken>.IN.StopOverlayToken();
				if(OnExitAction != null)
				{
					OnExitAction();
					OnExitAction = null;
				}
			}
		}
		else if(m_flag == Flag.FadeOut)
		{
			m_time += Timer.appDeltaTime;
			float p = m_time;
			p = Mathf.Clamp01(p);
			float a = Ease.OutSine(1f, 0f, p);
			loadingPanel.alpha = a;
			if(p >= 1f)
			{
				m_flag = Flag.Wait;
				loadingPanel.gameObject.SetActive(false);
				Texture tex = loadingTexture.mainTexture;
				loadingTexture.mainTexture = null;
				Resources.UnloadAsset(tex);
				
				showContent = true;
				commentLabel.enabled = true;
				loadingTexture.enabled = true;
			}
		}
	}
	
	public float commentPadding;
	public float commentSpacing;
	/// <summary>
	/// Sets the wrap width to the active screen width minus commentPadding on each side. If the tip
	/// wraps, its left edge goes at -width/2. Otherwise wrapping is turned off and the label's own
	/// width is used, so a single line is centred. For example, width 1024 with padding 12 gives
	/// lineWidth 1000 and x -500. Both cases sit commentSpacing above the bottom edge.
	/// </summary>
	private void UpdateCommentPosition()
	{
		float width = Singleton<GameManager>.IN.root.activeWidth;
		float height = Singleton<GameManager>.IN.root.activeHeight;
		width -= commentPadding * 2f;
		
		commentLabel.lineWidth = Mathf.RoundToInt(width);
		if(commentLabel.lineCount > 1)
		{
			TransformHelper.LocalPositionXY(commentLabel.cachedTransform, 
				-width * 0.5f, -height * 0.5f + commentSpacing);
		}
		else
		{
			commentLabel.lineWidth = 0;
			width = commentLabel.relativeSize.x * commentLabel.cachedTransform.localScale.x;
			TransformHelper.LocalPositionXY(commentLabel.cachedTransform, 
				-width * 0.5f, -height * 0.5f + commentSpacing);
		}
	}
}
