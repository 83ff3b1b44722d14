/*
 * Drives one spell slot button each frame. The spell icon, cost, rune and weather-arrow overlays
 * fade in and out on their own 0..1 progress values, and the cost, rune and arrow overlays wait
 * until the spell icon is fully opaque. The slot also shows a short-lived block overlay, an
 * auto-spawn marker, a cooldown fill, a refresh flash and a selection flash. A pop-out weather
 * toolbar is rebuilt whenever the spell's context string changes. Clicking a weather entry closes
 * the toolbar and spawns the spell with the chosen weather if it can spawn now. Assigning spell
 * clears the block, cooldown, weather-menu and auto-spawn flags.
 */
using System;
using Code.Actor;
using Com.Game;
using Com.Game.Spell;
using Com.Motion.LeapLibrary;
using UnityEngine;
using Code.Tool;

public class NRunimeMenuSpellSlot : MonoBehaviour
{
	public GameObject cacheGameObject;

	public UISprite weatherArrow;

	public UISprite spellSprite;

	public UISprite spellCostSymbolSprite;

	public UILabel spellCostLabel;

	public UISprite runeSprite;

	public BoxCollider boxCollider;

	public Transform weatherTransform;

	public UISprite blockSprite;

	public UISprite runeBlockSprite;

	public UISprite autoSprite;

	public UISprite cooldownSprite;

	public UISprite cooldownRefreshSprite;

	/// <summary>
	/// Seconds left on the selection flash that SelectSpell starts.
	/// </summary>
	private float m_SelectTime;

	private Player m_player;

	private UIButtonMessage m_buttonMessage;

	/// <summary>
	/// Init looks up the child named by the string below and enables mouse input.
	/// </summary>
	[CallFunction("Init", "Init", new object[]
	{
	})]
	public UISprite selectedSprite;

	[SerializeField]
	private bool m_isBlocked;

	[SerializeField]
	private float m_cooldownDuration;

	[SerializeField]
	private bool m_showWeatherMenu;

	[SerializeField]
	private bool m_autoSpawnMode;

	private BaseSpell m_Spell;

	/// <summary>
	/// Fade progress values in 0..1, one per overlay. Update passes each one to its Handle method
	/// every frame and stores the result.
	/// </summary>
	private float m_damageDownProgress;

	private float m_spellSpriteProgres;

	private float m_runeSpriteProgress;

	private float m_costSymbolProgress;

	private float m_cooldownTime;

	private float m_weatherMenuProgress;

	private float m_blockTime;

	public UIPanel weatherToolPanel;

	public Transform weatherToolBG;

	public UISprite[] weatherSprites;

	public float weatherToolOffset;

	public float weatherToolPadding;

	/// <summary>
	/// Last context string used to build the weather toolbar, so the toolbar is rebuilt only when
	/// the context changes.
	/// </summary>
	private string m_weatherContext;

	/// <summary>
	/// Forwards to the enabled flag of the UIButtonMessage component. buttonMessage fetches that
	/// component on first use.
	/// </summary>
	public bool mouseEnable
	{
		get
		{
			return this.buttonMessage.enabled;
		}
		set
		{
			this.buttonMessage.enabled = value;
		}
	}

	public UIButtonMessage buttonMessage
	{
		get
		{
			if (this.m_buttonMessage == null)
			{
				this.m_buttonMessage = base.GetComponent<UIButtonMessage>();
			}
			return this.m_buttonMessage;
		}
	}

	private void Init()
	{
		this.selectedSprite = base.transform.Find("选择框").GetComponent<UISprite>();
		this.mouseEnable = true;
	}

	public bool isBlocked
	{
		get
		{
			return this.m_isBlocked;
		}
		// Setting true also starts a 0.3 s timer, and Update clears the flag when that timer runs
		// out. Setting false leaves the timer running.
		set
		{
			if (value)
			{
				this.m_blockTime = 0.3f;
			}
			this.m_isBlocked = value;
		}
	}

	/// <summary>
	/// A cooldown is active while its duration is nonzero. Update zeroes the duration when the
	/// elapsed time reaches it.
	/// </summary>
	public bool isCooldown
	{
		get
		{
			return this.cooldownDuration != 0f;
		}
	}

	public float cooldownDuration
	{
		get
		{
			return this.m_cooldownDuration;
		}
		set
		{
			this.m_cooldownDuration = value;
		}
	}

	public bool showWeatherMenu
	{
		get
		{
			return this.m_showWeatherMenu;
		}
		set
		{
			this.m_showWeatherMenu = value;
		}
	}

	public bool autoSpawnMode
	{
		get
		{
			return this.m_autoSpawnMode;
		}
		set
		{
			this.m_autoSpawnMode = value;
		}
	}

	public bool cooldownRefresh
	{
		// Write-only. True shows the refresh sprite at full alpha, and Update then fades it out.
		set
		{
			if (value)
			{
				this.cooldownRefreshSprite.enabled = true;
				this.cooldownRefreshSprite.alpha = 1f;
			}
			else
			{
				this.cooldownRefreshSprite.enabled = false;
				this.cooldownRefreshSprite.alpha = 0f;
			}
		}
	}

	public BaseSpell spell
	{
		get
		{
			return this.m_Spell;
		}
		// Clears all per-spell flags and timers, so a new spell starts unblocked and ready.
		set
		{
			this.m_Spell = value;
			this.m_isBlocked = false;
			this.m_cooldownTime = 0f;
			this.m_cooldownDuration = 0f;
			this.m_showWeatherMenu = false;
			this.m_autoSpawnMode = false;
		}
	}

	/// <summary>
	/// Cancels any cooldown and starts the refresh flash. At 4 alpha per second the flash fades out
	/// in 0.25 s.
	/// </summary>
	public void Refresh()
	{
		this.Cooldown(0f);
		this.cooldownRefresh = true;
	}

	public void Cooldown(float duration)
	{
		this.m_cooldownDuration = duration;
		this.m_cooldownTime = 0f;
	}

	/// <summary>
	/// Sets every progress value to 0 and calls Update once, so all overlays are drawn in their
	/// hidden state before the sprites are switched off. The weather toolbar starts parked at y =
	/// 200.
	/// </summary>
	private void Awake()
	{
		this.weatherArrow.alpha = 0f;
		this.spellSprite.alpha = 0f;
		this.spellCostSymbolSprite.alpha = 0f;
		this.spellCostLabel.alpha = 0f;
		this.m_weatherMenuProgress = 0f;
		this.selectedSprite.enabled = false;
		this.m_damageDownProgress = 0f;
		this.m_spellSpriteProgres = 0f;
		this.m_runeSpriteProgress = 0f;
		this.m_costSymbolProgress = 0f;
		this.Update();
		this.blockSprite.enabled = false;
		this.blockSprite.Stop();
		this.autoSprite.alpha = 0f;
		this.cooldownSprite.enabled = false;
		this.weatherTransform.localPosition = new Vector3(0f, 200f, 0f);
		this.selectedSprite.enabled = false;
		this.cooldownRefresh = false;
	}

	private void Update()
	{
		this.m_damageDownProgress = this.HandleDamageSymbol(this.m_damageDownProgress);
		this.m_spellSpriteProgres = this.HandleSpellSymbol(this.m_spellSpriteProgres);
		this.m_runeSpriteProgress = this.HandleRuneSymbol(this.m_runeSpriteProgress);
		this.m_costSymbolProgress = this.HandleCostSymbol(this.m_costSymbolProgress);
		// The block timer counts down on Timer.deltaTime, while the fades below use
		// Timer.appDeltaTime.
		if (this.m_blockTime > 0f)
		{
			this.m_blockTime -= Timer.deltaTime;
			if (this.m_blockTime < 0f)
			{
				this.m_blockTime = 0f;
				this.m_isBlocked = false;
			}
		}
		// When the slot becomes blocked, the block sprite turns on at alpha 0, plays its animation
		// once and is stopped once its time passes its length. It fades in or out at 4 alpha per
		// second, which is 0.25 s for a full fade.
		if (this.m_isBlocked)
		{
			if (!this.blockSprite.enabled)
			{
				this.blockSprite.enabled = true;
				this.blockSprite.alpha = 0f;
				this.blockSprite.GotoAndPlay(0);
				this.blockSprite.wrap = WrapMode.ClampForever;
			}
			if (this.blockSprite.isPlaying && this.blockSprite.time > this.blockSprite.length)
			{
				this.blockSprite.Stop();
			}
			if (this.blockSprite.alpha < 1f)
			{
				this.blockSprite.alpha += 4f * Timer.appDeltaTime;
				if (this.blockSprite.alpha > 1f)
				{
					this.blockSprite.alpha = 1f;
				}
			}
		}
		else if (this.blockSprite.alpha > 0f)
		{
			this.blockSprite.alpha -= 4f * Timer.appDeltaTime;
			if (this.blockSprite.alpha <= 0f)
			{
				this.blockSprite.alpha = 0f;
				this.blockSprite.enabled = false;
			}
		}
		if (this.m_autoSpawnMode)
		{
			if (!this.autoSprite.enabled)
			{
				this.autoSprite.enabled = true;
				this.autoSprite.alpha = 0f;
			}
			if (this.autoSprite.alpha < 1f)
			{
				this.autoSprite.alpha += 4f * Timer.appDeltaTime;
				if (this.autoSprite.alpha > 1f)
				{
					this.autoSprite.alpha = 1f;
				}
			}
		}
		else if (this.autoSprite.alpha > 0f)
		{
			this.autoSprite.alpha -= 4f * Timer.appDeltaTime;
			if (this.autoSprite.alpha <= 0f)
			{
				this.autoSprite.alpha = 0f;
				this.autoSprite.enabled = false;
			}
		}
		// The cooldown does not advance while the slot is blocked. For a 2 s cooldown, fillAmount
		// is 0.75 after 0.5 s and reaches 0 at 2 s, and then both values reset.
		if (this.isCooldown)
		{
			if (!this.cooldownSprite.enabled)
			{
				this.cooldownSprite.enabled = true;
			}
			if (!this.m_isBlocked)
			{
				this.m_cooldownTime += Timer.deltaTime;
			}
			this.cooldownSprite.fillAmount = 1f - this.m_cooldownTime / this.m_cooldownDuration;
			if (this.m_cooldownTime >= this.m_cooldownDuration)
			{
				this.m_cooldownTime = 0f;
				this.m_cooldownDuration = 0f;
			}
		}
		else
		{
			if (this.cooldownSprite.enabled)
			{
				this.cooldownSprite.enabled = false;
			}
			if (this.m_cooldownTime > 0f)
			{
				this.m_cooldownTime = 0f;
			}
		}
		if (this.cooldownRefreshSprite.enabled)
		{
			this.cooldownRefreshSprite.alpha -= 4f * Timer.appDeltaTime;
			if (this.cooldownRefreshSprite.alpha <= 0f)
			{
				this.cooldownRefreshSprite.alpha = 0f;
				this.cooldownRefreshSprite.enabled = false;
			}
		}
		// The toolbar progress moves at 2 per second, so opening or closing takes 0.5 s. The y
		// position is eased between the background's y scale and 0, and the object is deactivated
		// only once progress is back at 0.
		if (this.showWeatherMenu)
		{
			if (!this.weatherTransform.gameObject.activeSelf)
			{
				this.weatherTransform.gameObject.SetActive(true);
			}
			if (this.m_weatherMenuProgress != 1f)
			{
				this.m_weatherMenuProgress += 2f * Timer.deltaTime;
				this.m_weatherMenuProgress = Mathf.Clamp01(this.m_weatherMenuProgress);
				float num = Ease.OutCubic(this.weatherToolBG.localScale.y, 0f, this.m_weatherMenuProgress);
				this.weatherTransform.localPosition = new Vector3(0f, num, 0f);
			}
		}
		else if (this.m_weatherMenuProgress != 0f)
		{
			this.m_weatherMenuProgress -= 2f * Timer.deltaTime;
			this.m_weatherMenuProgress = Mathf.Clamp01(this.m_weatherMenuProgress);
			float y = Ease.OutCubic(this.weatherToolBG.localScale.y, 0f, this.m_weatherMenuProgress);
			this.weatherTransform.localPosition = new Vector3(0f, y, 0f);
		}
		else if (this.weatherTransform.gameObject.activeSelf)
		{
			this.weatherTransform.gameObject.SetActive(false);
		}
		if (this.selectedSprite.enabled)
		{
			this.m_SelectTime -= Timer.deltaTime;
			if (this.m_SelectTime <= 0f)
			{
				this.selectedSprite.enabled = false;
			}
		}
		// Compares strings, so the toolbar is rebuilt only when the spell's context text changes.
		if (this.spell != null && this.m_weatherContext != this.spell.context)
		{
			this.m_weatherContext = this.spell.context;
			this.UpdateWeatherToolbar(this.m_weatherContext);
		}
	}

	/// <summary>
	/// The arrow shows while the icon is fully visible and the spell's weather type is DamageDown
	/// or AllDisable. Progress moves 3 per second, so a fade takes about 0.33 s. The pixel scale is
	/// eased with endpoints 2 and 1 along with the alpha.
	/// </summary>
	private float HandleDamageSymbol(float progress)
	{
		bool flag = false;
		if (this.spellSprite.alpha >= 1f && this.spell != null)
		{
			WeatherEfficientType weatherEfficientType = this.spell.GetWeatherEfficientType();
			if (weatherEfficientType == WeatherEfficientType.DamageDown || weatherEfficientType == WeatherEfficientType.AllDisable)
			{
				flag = true;
			}
		}
		float d = 3f;
		if (flag)
		{
			progress += d * Timer.appDeltaTime;
		}
		else
		{
			progress -= d * Timer.appDeltaTime;
		}
		progress = Mathf.Clamp01(progress);
		float num = Ease.InOutQuart(0f, 1f, progress);
		float newValue = Ease.InOutQuart(2f, 1f, progress);
		if (this.weatherArrow.alpha != num)
		{
			this.weatherArrow.alpha = num;
		}
		if (this.weatherArrow.pixelScale.x != newValue)
		{
			this.weatherArrow.pixelScale = new Vector3(newValue, newValue, 1f);
		}
		return progress;
	}

	private float HandleSpellSymbol(float progress)
	{
		bool flag = this.spell != null;
		// A new sprite name resets progress to 0, so each newly assigned icon fades in again from
		// transparent.
		if (flag && this.spellSprite.spriteName != this.spell.spriteName)
		{
			progress = 0f;
			this.spellSprite.spriteName = this.spell.spriteName;
			this.spellSprite.MakePixelPerfect();
		}
		float d = 3f;
		if (flag)
		{
			progress += d * Timer.appDeltaTime;
		}
		else
		{
			progress -= d * Timer.appDeltaTime;
		}
		progress = Mathf.Clamp01(progress);
		float num = Ease.InOutQuart(0f, 1f, progress);
		float newValue = Ease.InOutQuart(0.001f, 0.56f, progress);
		// The icon's alpha comes from its colour here. It is greyed to 0.5 when the player lacks
		// mana for the spell's cost, and the player is looked up from GameManager once and cached.
		if (this.spell != null)
		{
			if (this.m_player == null)
			{
				this.m_player = Singleton<GameManager>.IN.player;
			}
			if (this.m_player.IsManaEnouge(this.spell.cost))
			{
				this.spellSprite.color = new Color(1f, 1f, 1f, num);
			}
			else
			{
				this.spellSprite.color = new Color(0.5f, 0.5f, 0.5f, num);
			}
		}
		if (this.spellSprite.pixelScale.x != newValue)
		{
			this.spellSprite.pixelScale = new Vector3(newValue, newValue, 1f);
		}
		return progress;
	}

	private float HandleRuneSymbol(float progress)
	{
		// The rune overlay needs a spell with a rune and a fully opaque icon. The block overlay is
		// shown for RuneDisable or AllDisable and follows the rune's alpha and scale.
		bool flag = this.spell != null && this.spell.rune != null && this.spellSprite.alpha >= 1f;
		if (flag)
		{
			if (this.spell.rune != null)
			{
				this.runeSprite.spriteName = this.spell.rune.equipSpriteName;
			}
			WeatherEfficientType weatherEfficientType = this.spell.GetWeatherEfficientType();
			if (weatherEfficientType == WeatherEfficientType.RuneDisable || weatherEfficientType == WeatherEfficientType.AllDisable)
			{
				if (!this.runeBlockSprite.enabled)
				{
					this.runeBlockSprite.enabled = true;
				}
			}
			else if (this.runeBlockSprite.enabled)
			{
				this.runeBlockSprite.enabled = false;
			}
		}
		else if (this.runeBlockSprite.enabled)
		{
			this.runeBlockSprite.enabled = false;
		}
		float d = 3f;
		if (flag)
		{
			progress += d * Timer.appDeltaTime;
		}
		else
		{
			progress -= d * Timer.appDeltaTime;
		}
		progress = Mathf.Clamp01(progress);
		float num = Ease.InOutQuart(0f, 1f, progress);
		float newValue = Ease.InOutQuart(0.5f, 0.4f, progress);
		if (this.runeSprite.alpha != num)
		{
			this.runeSprite.alpha = num;
		}
		if (this.runeSprite.pixelScale.x != newValue)
		{
			this.runeSprite.pixelScale = new Vector3(newValue, newValue, 1f);
		}
		if (this.runeBlockSprite.enabled)
		{
			this.runeBlockSprite.alpha = num;
			this.runeBlockSprite.pixelScale = new Vector3(newValue, newValue, 1f);
		}
		return progress;
	}

	/// <summary>
	/// The cost sprite and label fade together. The eased offset, with endpoints -10 and 0, is
	/// added to their fixed x positions of -24 and -8, so they slide sideways as they fade.
	/// </summary>
	private float HandleCostSymbol(float progress)
	{
		bool flag = this.m_Spell != null && this.spellSprite.alpha >= 1f;
		float d = 3f;
		if (flag)
		{
			progress += d * Timer.appDeltaTime;
		}
		else
		{
			progress -= d * Timer.appDeltaTime;
		}
		progress = Mathf.Clamp01(progress);
		float num = Ease.InOutQuart(0f, 1f, progress);
		float num2 = Ease.InOutQuart(-10f, 0f, progress);
		if (this.spellCostSymbolSprite.alpha != num)
		{
			this.spellCostSymbolSprite.alpha = num;
			this.spellCostLabel.alpha = num;
		}
		if (this.spell != null)
		{
			if (this.m_player == null)
			{
				this.m_player = Singleton<GameManager>.IN.player;
			}
			// The label turns red when the player lacks mana for the cost, and the text shows the
			// cost rounded to the nearest integer.
			if (this.m_player.IsManaEnouge(this.spell.cost))
			{
				this.spellCostLabel.color = new Color(1f, 1f, 1f, num);
			}
			else
			{
				this.spellCostLabel.color = new Color(1f, 0f, 0f, num);
			}
		}
		this.spellCostSymbolSprite.cachedTransform.localPosition = new Vector3(-24f + num2, -32f, 0f);
		this.spellCostLabel.cachedTransform.localPosition = new Vector3(-8f + num2, -32f, 0f);
		if (this.m_Spell != null)
		{
			this.spellCostLabel.text = string.Concat(Mathf.RoundToInt(this.m_Spell.cost));
		}
		return progress;
	}

	/// <summary>
	/// Checks a world position against the bounds of the slot's box collider.
	/// </summary>
	public bool HitTest(Vector3 wpos)
	{
		return GameTools.BoundTest(this.boxCollider.bounds, wpos);
	}

	/// <summary>
	/// Closes the menu on any click while it is open. Button names are compared exactly, including
	/// the trailing space, and an unmatched name leaves weather at 0. The spell spawns only when
	/// SpellTools allows it and the slot is neither cooling down nor blocked.
	/// </summary>
	private void OnWeatherClick(GameObject go)
	{
		if (this.showWeatherMenu)
		{
			this.showWeatherMenu = false;
			int weather = 0;
			switch (go.name)
			{
			case "魔法_晴 ":
				weather = 1;
				break;
			case "魔法_雨 ":
				weather = 2;
				break;
			case "魔法_雪 ":
				weather = 3;
				break;
			}
			if (SpellTools.IsSpellCanSpawn(this.spell) && !this.isCooldown && !this.isBlocked)
			{
				MagicActor_Wind_ChangeOfWeather magicActor_Wind_ChangeOfWeather = this.spell.Spawn() as MagicActor_Wind_ChangeOfWeather;
				BaseGame.runtimeGame.environment.AddWeatherChange(magicActor_Wind_ChangeOfWeather, (WeatherType)weather, magicActor_Wind_ChangeOfWeather.GetDuration());
			}
		}
	}

	/// <summary>
	/// Turns on the selection sprite for 0.2 s of Timer.deltaTime.
	/// </summary>
	public void SelectSpell()
	{
		this.selectedSprite.enabled = true;
		this.m_SelectTime = 0.2f;
	}

	/// <summary>
	/// A sprite is shown when its name contains any single character of the context. Shown sprites
	/// are stacked downward from -weatherToolOffset in steps of 45 + padding. With offset 10,
	/// padding 5 and two matches, they sit at -10 and -60, num ends at -110, and the background y
	/// scale becomes 110 - 5 + 10 = 115. An empty context hides every sprite.
	/// </summary>
	private void UpdateWeatherToolbar(string weatherContext)
	{
		float num = -this.weatherToolOffset;
		for (int i = 0; i < this.weatherSprites.Length; i++)
		{
			UISprite uISprite = this.weatherSprites[i];
			bool flag = false;
			if (!string.IsNullOrEmpty(weatherContext))
			{
				for (int j = 0; j < weatherContext.Length; j++)
				{
					if (uISprite.name.Contains(weatherContext[j] + string.Empty))
					{
						TransformHelper.LocalPositionY(uISprite.cachedTransform, num);
						num -= 45f + this.weatherToolPadding;
						flag = true;
						break;
					}
				}
			}
			if (flag)
			{
				if (!uISprite.gameObject.activeSelf)
				{
					uISprite.gameObject.SetActive(true);
				}
			}
			else if (uISprite.gameObject.activeSelf)
			{
				uISprite.gameObject.SetActive(false);
			}
		}
		TransformHelper.LocalScaleY(this.weatherToolBG, -num - this.weatherToolPadding + 10f);
	}
}
