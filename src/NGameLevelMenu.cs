/*
 * Level-select menu. On entry it builds one scroll node per level config the first time, restores
 * the saved scroll position, and plays a staggered fade-in; the last tween's completion unlocks
 * input and moves the menu into MenuState.Update. Every frame, Update re-fits the scroll panel's
 * clip range between two pivot anchors. OnUpdateState handles Escape, fades a dimming mask in
 * while input is off, and saves the scroll position. Each side button turns input off, opens
 * another menu, and turns input back on through that menu's OnStopEvent.
 */
using Holoville.HOTween;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins;
using Holoville.HOTween.Plugins.Core;
using UnityEngine;
using Com.Game;
using Com.Motion.LeapLibrary;
using EaseType = Holoville.HOTween.EaseType;

public class NGameLevelMenu : NMenuUI
{
	public UIPanel[] panels;
	public NNScrollPanel scrollPanel;
	public NGButton quit;
	public NGButton information;
	public NGButton store;
	public NGButton spellBook;
	public NGButton setting;
	public UISprite mask;

	ExitType m_exitType;
	float m_maskProgress;
	bool m_mouseEnabled = true;
	[SerializeField]
	UIAnchor m_topPivot;
	[SerializeField]
	UIAnchor m_bottomPivot;

	public UITexture ANIM_Background;
	public UIAnchor ANIM_Anchor_Top;
	public UIAnchor ANIM_Anchor_Bottom;
	public UISprite[] ANIM_SP_Tools;
	
	/// <summary>
	/// Timeline: the background fades from transparent black to white over 1.6 s after 0.5 s. Then,
	/// at 2.3 s, the anchors slide back from ±300 padding, tool sprites pop in 0.1 s apart, and
	/// level bars rise 200 units and fade in 0.05 s apart. The completion callback is hung on t,
	/// the tweener assigned last in these loops.
	/// </summary>
	private void SetFadeInAnimation()
	{
		CalculateScrollPanelClipRange();

		float delay = 0.5f;
		Tweener t = null;
		ANIM_Background.color = new Color(0,0,0,0);
		Hotweener.MoveTo(ANIM_Background,1.6f,"color",new Color(1,1,1,1),EaseType.EaseOutQuart,delay,null,null);
		// 0.5 + 1.8 = 2.3 s, so the anchor slide starts 0.2 s after the background fade ends.
		delay += 1.8f;
		

		ANIM_Anchor_Top.padding = new Vector2(0,300);
		ANIM_Anchor_Bottom.padding = new Vector2(0,-300);

		Hotweener.To(ANIM_Anchor_Top,0.5f,"padding",new PlugVector2(new Vector2(0,0)),EaseType.EaseOutBack,delay,null,null);
		Hotweener.To(ANIM_Anchor_Bottom,0.5f,"padding",new PlugVector2(new Vector2(0,0)),EaseType.EaseOutBack,delay,null,null);

		for(int i=0;i<ANIM_SP_Tools.Length;i++)
		{
			UISprite sp = ANIM_SP_Tools[i];
			sp.alpha = 0;
			sp.pixelScale = new Vector3(2,2,1);
			// Sprite i starts at 2.3 + 0.1·i seconds; the third sprite (i = 2) starts at 2.5 s.
			Hotweener.MoveTo(sp,0.5f,"alpha",1,EaseType.EaseOutBack,delay + 0.1f * i,null,null);
			t = Hotweener.MoveTo(sp,0.5f,"pixelScale",Vector3.one,EaseType.EaseOutBack,delay + 0.1f *i,null,null);
		}

		scrollPanel.ScrollToNow(GameSetting.info.gameLevelScrollValue);

		// Scrolling input and animation mode are held until the callback at the end of this method
		// releases them.
		scrollPanel.mouseEnabled = false;
		scrollPanel.animaMode = true;

		float nDelay = delay;
		for(int i=0;i<scrollPanel.nodeCount;i++)
		{
			var node = scrollPanel.GetNodeAt(i) as NGameLevelBar.GameLevelNode;
			NGameLevelBar bar = node.prototype as NGameLevelBar;
			if(bar != null)
			{
				Hotweener.MoveTo(bar,0.5f,"alpha",1,EaseType.EaseOutBack,nDelay,null,null);
				// The target is the bar's current localPosition, captured before the next lines
				// push the bar 200 units down, so the tween carries it back to its resting spot.
				t = Hotweener.MoveTo(bar.cacheTransform,1f,"localPosition",bar.cacheTransform.localPosition,EaseType.EaseOutBack,nDelay,null,null);
				bar.alpha = 0;
				bar.cacheTransform.localPosition += new Vector3(0,-200,0);
				nDelay += 0.05f;
			}
		}

		t.ApplyCallback(CallbackType.OnComplete,delegate()
		{
			scrollPanel.mouseEnabled = true;
			scrollPanel.animaMode = false;
			m_state = MenuState.Update;
		});
	}


	#region 属性

	/// <summary>
	/// The setter writes every panel, but the getter reads only panels[0], so the array needs at
	/// least one entry.
	/// </summary>
	public float alpha
	{
		set
		{
			for(int i=0;i<panels.Length;i++)
			{
				panels[i].alpha = value;
			}
		}
		get 
		{ 
			return panels[0].alpha; 
		}
	}

	/// <summary>
	/// Fans the flag out to the scroll panel and all five buttons. OnUpdateState and OnButtonClick
	/// check only m_mouseEnabled.
	/// </summary>
	public bool mouseEnabled
	{
		set
		{
			m_mouseEnabled = value;

			scrollPanel.mouseEnabled = value;
			quit.mouseEnabled = value;
			information.mouseEnabled = value;
			spellBook.mouseEnabled = value;
			store.mouseEnabled = value;
			setting.mouseEnabled = value;
		}
		get
		{
			return m_mouseEnabled;
		}
	}

	#endregion

	protected override void StartEnterAnimation ()
	{
		base.StartEnterAnimation();

		AdmobLib.SetBannerVisible(true);

		CalculateScrollPanelClipRange();

		m_maskProgress = 0;

		// Nodes are created only when the panel is empty, so later entries reuse them; each node
		// keeps its index into gameLevelConfig.
		if(scrollPanel.nodeCount == 0)
		{
			for(int i=0;i<Singleton<GameManager>.IN.gameLevelConfig.Count;i++)
			{
				GameLevelConfig config = Singleton<GameManager>.IN.gameLevelConfig[i];

				NGameLevelBar.GameLevelNode node = new NGameLevelBar.GameLevelNode(scrollPanel,this);
				node.configIndex = i;
				scrollPanel.AddNode(node);
			}
		}

		scrollPanel.ScrollToNow(GameSetting.info.gameLevelScrollValue);
		scrollPanel.DisableNodeFadeOut();
		//设置界面滑动速度
		scrollPanel.scrollSpeed = GameSetting.info.gameLevelMenuScrollSpeed;
		//设置界面平滑速度
		scrollPanel.lerpSpeed = GameSetting.info.gameLevelMenuSmoothSpeed;
		scrollPanel.nodeSpeed = GameSetting.info.gameLevelMenuNodeSpeed;
		
		mask.alpha = 0.0f;
		// Sets the field directly, so the scroll panel and buttons keep whatever mouseEnabled
		// state they already had.
		m_mouseEnabled = true;
		alpha = 1.0f;

		SetFadeInAnimation();
	}

	/// <summary>
	/// After the loading screen's callback, the menu fades alpha to 0 over 0.5 s. For
	/// ExitType.Return it then enters the main menu; LoadLevel adds nothing. Stop runs in both
	/// cases.
	/// </summary>
	protected override void StartExitAnimation ()
	{
		base.StartExitAnimation();

		NLoading.StartLoading(true, delegate() {
			HOTween.To (this, 0.5f, "alpha", 0).ApplyCallback(CallbackType.OnComplete, delegate() {
				switch(m_exitType)
				{
				case ExitType.Return:
                    SingletonBehavirour.GetInstance<NGameMenuUI>().Enter();
					break;
				case ExitType.LoadLevel:
					break;
				}
				Stop();
			});
		});
	}

	protected override void Update ()
	{
		base.Update();
		
		// Recomputed every frame so the clip range follows the pivots while their anchors are
		// tweening or the screen changes.
		CalculateScrollPanelClipRange();
	}
	
	protected override void OnUpdateState()
	{
		base.OnUpdateState();

		// Escape is honoured only while input is enabled, i.e. not while a sub-menu opened from
		// here is showing.
		if(m_mouseEnabled && Input.GetKeyDown(KeyCode.Escape))
		{
            Exit();
			return;
		}

		if(m_mouseEnabled)
		{
			Singleton<UIToken>.IN.ToggleSingleToken(GameToken.GameLevel);
			// Progress moves 4 units per second, so a full 0→1 change takes 0.25 s. After
			// clamping, it maps onto a mask alpha between 0 and 0.6.
			m_maskProgress -= 4 * Timer.appDeltaTime;
		}
		else
		{
			m_maskProgress += 4 * Timer.appDeltaTime;
		}

		m_maskProgress = Mathf.Clamp01(m_maskProgress);
		float alpha = Ease.linear(0,0.6f,m_maskProgress);
		if(mask.alpha != alpha)
		{
			mask.alpha = alpha;
		}


		// Saved every frame, so both enter paths can restore this position with ScrollToNow.
		GameSetting.info.gameLevelScrollValue = scrollPanel.position;
	}

	void OnButtonClick(GameObject go)
	{
		if(m_mouseEnabled == false)	return;
		if(go == quit.gameObject)
		{
			GameAudioManager.PlaySound("确定按钮");
			// Quit skips StartExitAnimation and goes straight through the loading screen to the
			// main menu.
			NLoading.StartLoading(true,()=>  
							      {
					SingletonBehavirour.GetInstance<NGameMenuUI>().Enter();
					Stop();
			});
		}
		else if(go == information.gameObject)
		{
			GameAudioManager.PlaySound("确定按钮");
			// Each sub-menu follows the same pattern: lock input, open it, and unlock when it
			// stops.
			mouseEnabled = false;
			NRuntimeEnemyInformation ui = SingletonBehavirour.GetInstance<NRuntimeEnemyInformation>();
			ui.Enter();
			ui.OnStopEvent = delegate() { mouseEnabled = true; };
		}
		else if(go == store.gameObject)
		{
			GameAudioManager.PlaySound("确定按钮");
			mouseEnabled = false;
			NSpellStore ui = SingletonBehavirour.GetInstance<NSpellStore>();
			ui.Enter();
			ui.OnStopEvent = delegate() { mouseEnabled = true; };
		}
		else if(go == spellBook.gameObject)
		{
			GameAudioManager.PlaySound("确定按钮");
			mouseEnabled = false;
			NSpellBookMenu ui = SingletonBehavirour.GetInstance<NSpellBookMenu>();
			ui.Enter();
			ui.OnStopEvent = delegate() { mouseEnabled = true; };
		}
		else if(go == setting.gameObject)
		{
			GameAudioManager.PlaySound("确定按钮");
			mouseEnabled = false;
			NMenuSetting ui = SingletonBehavirour.GetInstance<NMenuSetting>();
			ui.Enter();
			ui.OnStopEvent = delegate() { mouseEnabled = true; };
		}
	}

	/// <summary>
	/// Centres the scroll panel halfway between the pivots and clips to their distance. For
	/// example, pivots at y = 300 and y = −400 give panel y = −50 and clip height 700. WakeUp runs
	/// only when the clip range actually changed.
	/// </summary>
	void CalculateScrollPanelClipRange()
	{
		Vector3 sp = new Vector3(0,(m_topPivot.transform.localPosition.y + m_bottomPivot.transform.localPosition.y)*.5f,0);
		TransformHelper.LocalPositionY(scrollPanel.transform,sp.y);

		float s = Mathf.Abs(m_topPivot.transform.localPosition.y - m_bottomPivot.transform.localPosition.y);
		Vector4 c1 = scrollPanel.panel.clipRange;
		Vector4 c2 = new Vector4(0,0,10000,s);
		if(c2 != c1)
		{
			scrollPanel.panel.clipRange = c2;
			scrollPanel.WakeUp();
		}
	}

	void OnQuit(GameObject go)
	{
        Exit();
	}

	void OnDrawGizmos()
	{
		
	}
	
	enum ExitType
	{
		Return,
		LoadLevel,
	}
}
