/*
 * Main menu. Awake starts the menu music unless returnGameMenu is set, then enters. A normal entry
 * plays particles and fades effects and panels in. A return entry clears the flag, stops particles
 * and, after a short timer tween, opens the level menu. Each update picks and positions a
 * background texture for the screen aspect, places the logo for the active language, and treats
 * two Escape presses within a second as quit. Buttons dispatch on their GameObject name.
 */
using Holoville.HOTween;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins;
using Holoville.HOTween.Plugins.Core;
using Com.Game;
using Com.Data;
using Com.Data.Database;
using Com.Game.Spell;
using UnityEngine;


public class NGameMenuUI : NMenuUI
{
	public UIPanel[] panel;
	public int partcleMaterialDepth;
	public Material[] partcleMaterials;
	public ParticleSystem[] particleSystems;

	ScreenAspectSet m_set = ScreenAspectSet.None;
	public UIRoot root;
	public UITexture mainMenuTexture;
	public UIStretch mainMenuTextureStretch;
	public UISprite logoSprite;
	public UIAnchor logoAnchor;
	public UIStretch logoStretch;
	public UIAnchor buttonBarAnchor;
	public float[] logoAnchorPaddingX;

	float m_effectAlpha;

	
	protected override void Awake()
	{
		if(!returnGameMenu)
			Singleton<MusicAudioPlayer>.IN.Play("主界面");

		Enter();
	}

	/// <summary>
	/// Read by Awake and StartEnterAnimation; StartEnterAnimation clears it. When true, the menu
	/// skips its music and forwards straight to the level menu.
	/// </summary>
	public static bool returnGameMenu = false;


	#region 属性

	/// <summary>
	/// alpha drives both the panels and particle alpha; contextAlpha drives only the panels.
	/// </summary>
	public float alpha
	{
		set
		{
			for(int i=0;i<panel.Length;i++)
			{
				panel[i].alpha = value;
			}
			effectAlpha = value;
		}

		get { return panel[0].alpha; }
	}

	public float contextAlpha
	{
		set
		{
			for(int i=0;i<panel.Length;i++)
			{
				panel[i].alpha = value;
			}
		}
		get{ return panel[0].alpha; }
	}

	/// <summary>
	/// Rewrites the alpha of each particle alive at the moment of the call; particles emitted
	/// afterwards keep their own colour.
	/// </summary>
	public float effectAlpha
	{
		set
		{
			m_effectAlpha = value;
			for(int i=0;i<particleSystems.Length;i++)
			{
				ParticleSystem ps = particleSystems[i];
				int count = ps.particleCount;
				ParticleSystem.Particle[] partcles = new ParticleSystem.Particle[count];

				ps.GetParticles(partcles);
				for(int j=0;j<count;j++)
				{
					ParticleSystem.Particle p = partcles[j];
					Color c = p.color;
					c.a = m_effectAlpha;
					p.color = c;

					partcles[j] = p;
				}

				ps.SetParticles(partcles,count);
			}
		}
		get { return m_effectAlpha; }
	}


	#endregion

	protected override void StartEnterAnimation ()
	{
		base.StartEnterAnimation ();

		LayoutLogo();
		// Clearing the remembered aspect forces UpdateMainMenuTexture to reload the background.
		m_set = ScreenAspectSet.None;
		UpdateMainMenuTexture();

		TransformHelper.LocalPositionXY(transform,0,0);
		SpellTools.weatherActived = false;

		// −1 makes the first Escape press show the toast instead of quitting.
		m_quitButtonClickTime = -1;

		contextAlpha = 0;
		effectAlpha = 0;
		if(!returnGameMenu){
			for(int i=0;i<particleSystems.Length;i++)
			{
				ParticleSystem ps = particleSystems[i];
				ps.Simulate(0);
				ps.Play();
			}
			NLoading.StartLoading(false,null);
		
			// Particles fade in linearly over 3 s. Panels follow with EaseInExpo over 3 s after a
			// 1 s delay, then the menu enters Update.
			Hotweener.MoveTo(this,3,"effectAlpha", 1 ,EaseType.Linear,0,null,null);
			Hotweener.MoveTo(this,3,"contextAlpha", 1 ,EaseType.EaseInExpo,1,delegate() {
				m_state = MenuState.Update;
			},null);
		}else{


			returnGameMenu = false;
			for(int i=0;i<particleSystems.Length;i++)
			{
				ParticleSystem ps = particleSystems[i];
				ps.Simulate(0f);
				ps.Stop();
			}

			 
			// contextAlpha was just set to 0, so this tweens 0→0 and works purely as a 0.2 s timer
			// before opening the level menu.
			Hotweener.MoveTo(this,0.1f,"contextAlpha",contextAlpha,EaseType.EaseInExpo,0.1f,delegate() {
				m_state = MenuState.Update;
				
				SingletonBehavirour.GetInstance<NGameLevelMenu>().Enter();
                Stop();
			},null);
		}

	}

	protected override void StartExitAnimation ()
	{
		base.StartExitAnimation ();

		NLoading.StartLoading(true, delegate() {
            SingletonBehavirour.GetInstance<NGameLevelMenu>().Enter();
            Stop();
		});
	}
	
	protected override void OnUpdateState()
	{
		base.OnUpdateState();
		
		Singleton<UIToken>.IN.ToggleSingleToken(GameToken.MainMenu);

		// The render queue is reapplied every frame.
		for(int i=0,j=partcleMaterials.Length;i<j;i++)
		{
			partcleMaterials[i].renderQueue = partcleMaterialDepth;
		}

		UpdateMainMenuTexture();

		// 当原始背景的高度超出当前分辨率的高度的时候，对背景进行一定平移。
		// 最大的偏移是图片和当前分辨率的差的一半
		Vector3 bgSize = mainMenuTexture.cachedTransform.localScale;
		// Example: a 1200-high background with manualHeight 960 is shifted to y = −(240)·0.25 =
		// −60.
		if(bgSize.y > root.manualHeight)
		{
			mainMenuTexture.cachedTransform.localPosition = new Vector3(0,-(bgSize.y - root.manualHeight)*0.25f,0);
		}
		else
		{
			mainMenuTexture.cachedTransform.localPosition = default(Vector3);
		}

		LayoutLogo();

		if(Input.GetKeyDown(KeyCode.Escape))
		{
			// A second Escape within 1 s quits. Otherwise it shows the toast and restarts the
			// one-second window.
			if(Time.realtimeSinceStartup - m_quitButtonClickTime > 1.0f)
			{
				AndroidHelper.Toast("再一次点击返回按钮，将退出游戏!",5000);
				m_quitButtonClickTime = Time.realtimeSinceStartup;
			}
			else
			{
				Application.Quit();
			}
		}
	}    
	float m_quitButtonClickTime;

	void LayoutLogo()
	{
		Vector3 padding = logoAnchor.padding;
		// Indexed by the active language, so logoAnchorPaddingX needs an entry for every language
		// index.
		padding.x = logoAnchorPaddingX[DataLibrary.activeLocalizationLanguage];
		logoAnchor.padding = padding;
	}

	void UpdateMainMenuTexture()
	{
		// 根据当前环境的比例计算背景图片的应该载入的大小
		float aspect = (float)Screen.width/(float)Screen.height;

		ScreenAspectSet set = ScreenAspectSet.Normal;
		
		// Aspects of 0.64 or less count as Narrow; for example, 720×1280 gives 0.5625.
		if(aspect <= 0.64f) set = ScreenAspectSet.Narrow;

		if(m_set != set)
		{
			m_set = set;

			// 清除上次的
			Texture2D oldtex = mainMenuTexture.mainTexture as Texture2D;
			if(oldtex)
			{
				mainMenuTexture.mainTexture = null;
				Resources.UnloadAsset(oldtex);
				mainMenuTexture.color = Color.black;
			}

			// The path uses the enum's numeric value, so Normal loads ".../1" and Narrow loads
			// ".../2".
			Texture2D tex = Resources.Load("Data/Image/MainMenu/" + (int)m_set) as Texture2D;
			if(tex)
			{
				mainMenuTexture.mainTexture = tex;
				mainMenuTexture.color = Color.white;

				mainMenuTextureStretch.initialSize = new Vector2((float)tex.width / (float)tex.height, 1);
				mainMenuTexture.cachedTransform.localScale = new Vector3(tex.width, tex.height, 1);
			}

			// 调整LOGO的宽度

			if(m_set == ScreenAspectSet.Normal)
			{
				logoAnchor.relativeOffset = new Vector2(0, 0.23f);
				logoSprite.MakePixelPerfect();
				Vector3 scale = logoSprite.cachedTransform.localScale;
				// The logo's stretch size is its pixel-perfect size relative to the background
				// texture; the Narrow branch shrinks it a further 0.85.
				logoStretch.relativeSize = new Vector2(scale.x / tex.width, scale.y / tex.height);
				buttonBarAnchor.relativeOffset = new Vector2(0, 0.2f);
			}
			else
			{
				logoAnchor.relativeOffset = new Vector2(0, 0.203f);
				logoSprite.MakePixelPerfect();
				Vector3 scale = logoSprite.cachedTransform.localScale;
				logoStretch.relativeSize = new Vector2(scale.x / tex.width * 0.85f, scale.y / tex.height * 0.85f);
				buttonBarAnchor.relativeOffset = new Vector2(0, 0.2f);
			}
		}
	}

	void ClearMainMenuTexture()
	{
		m_set = ScreenAspectSet.None;

		// 清除上次的
		Texture2D oldtex = mainMenuTexture.mainTexture as Texture2D;
		if(oldtex)
		{
			mainMenuTexture.mainTexture = null;
			Resources.UnloadAsset(oldtex);
			mainMenuTexture.color = Color.black;
		}
	}
	
	void OnButtonClick(GameObject go)
	{
		// Buttons respond only once the enter animation has reached MenuState.Update.
		if(m_state != MenuState.Update)	return;
		switch(go.name)
		{
		case "语言":
			// Cycles to the next language, wrapping to 0. Configs are reloaded and localized
			// widgets refreshed so the new language shows immediately.
			int index = DataLibrary.activeLocalizationLanguage;
			++index;
			if(index >= DataLibrary.IN.languageCount) index = 0;
			DataLibrary.IN.UpdateLocallization(index);

			Singleton<GameManager>.IN.LoadAllConfig();
			NGLocalizationWidget.UpdateAllLocalizationWidget();

			GameAudioManager.PlaySound("主菜单按钮");
			break;
		case "开始游戏":
			GameAudioManager.PlaySound("开始游戏");
            Exit();
			break;
		case "发表评论":
			Application.OpenURL(DataLibrary.IN.FindParam("徽章商城.腾讯微博.跳转").stringValue);
			GameAudioManager.PlaySound("主菜单按钮");
			break;
		case "推荐应用":
			GameAudioManager.PlaySound("主菜单按钮");
			break;
		case "退出":
			Application.Quit();
			break;
		}
	}

	void OnDrawGizmos()
	{
		// Editor-only preview: picks a padding entry from the logo sprite name, which needs
		// exactly three entries.
		if(!Application.isPlaying && logoAnchorPaddingX.Length == 3)
		{
			int type = 0;
			if(logoSprite.spriteName == "简体名") type = 0;
			else if(logoSprite.spriteName == "英文名") type = 1;
			else if(logoSprite.spriteName == "繁体名") type = 2;

			Vector3 padding = logoAnchor.padding;
			padding.x = logoAnchorPaddingX[type];
			logoAnchor.padding = padding;
		}
	}

	enum ScreenAspectSet
	{
		None,
		Normal,
		Narrow,
	}
}
