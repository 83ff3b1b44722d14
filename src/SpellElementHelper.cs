/*
 * Drives one spell button in the spell bar. Init binds it to a panel, a source sprite and a spell,
 * hides that sprite and shows a copy; Dispose undoes this and returns the object to its pool.
 * Per-frame methods called from outside (UpdateSpell, UpdateMaskProgress, UpdateCostText,
 * UpdateBlock, UpdateWeatherBar) each refresh one overlay, several of them fading alpha by
 * Timer.deltaTime. The weather bar's instant placement, timed slide and click handler share
 * mIsShowWeatherBar and mShowTime. Init must run before the others, since it sets mSpell and the
 * collider used for the cost test.
 */
using System;
using UnityEngine;
using Com.Motion.LeapLibrary;
using Com.Game.Spell;

public class SpellElementHelper : MonoBehaviour
{
	public UISprite sprite;

	public GameObject cacheGameObject;

	public Transform cacheTransform;

	// 根据情况显示不同的底
	public UISprite SP_Mask;

	// 魔法阻挡
	public UISprite SP_Block;

	public UISprite SP_Cost;

	public UILabel TL_Cost;

	// 五行菜单闪现
	public UIPanel PANEL_Weather;

	// 真正的魔法图
	public UISprite SP_Spell;

	// 符文图
	public UISprite SP_RuneSprite;

	// 魔法受限图
	public UISprite SP_DamageDownSprite;

	public UISprite SP_WeatherBar;

	public UISprite SP_Auto;

	public UISprite SP_WhiteTexture;

	/// <summary>
	/// Static, so every instance tests against the collider found by the most recent Init.
	/// </summary>
	private static BoxCollider mBoxCollider;

	// 天气板子
	private bool mIsShowWeatherBar;

	private float mShowTime;

	public System.Action<int> OnWeatherBtnClick;

	public bool isShowWeather
	{
		get
		{
			return mIsShowWeatherBar;
		}
		set
		{
			// Only a real change restarts the slide in UpdateWeatherBar from time 0; setting the
			// same value leaves a running animation alone.
			if (mIsShowWeatherBar != value)
				mShowTime = 0;
			mIsShowWeatherBar = value;
		}
	}

	private Com.Game.Spell.BaseSpell mSpell;

	public void Init(UIPanel panel, UISprite sprite, Com.Game.Spell.BaseSpell spell)
	{
		this.sprite = sprite;
		mSpell = spell;

		// The source sprite is hidden and its image copied onto SP_Spell; Dispose turns the source
		// sprite back on.
		this.sprite.enabled = false;
		SP_Spell.spriteName = sprite.spriteName;
		cacheTransform.parent = panel.cachedTransform;
		// The cost is tested against the background collider of the bar that holds the panel.
		mBoxCollider = NGUITools.FindInParents<GameMenuUI>(panel.gameObject).SP_SpellSlotBG.collider as BoxCollider;
		cacheTransform.localScale = Vector3.one;
		cacheTransform.localPosition = new Vector3(0, 0, 1);

		SP_Block.alpha = 0;
		SP_Block.gameObject.SetActive(false);
		UpdateWeatherBarNow(false);
		SP_WhiteTexture.alpha = 0f;

		SetAutoMode(false);
	}

	public void SetAutoMode(bool isToggle)
	{
		SP_Auto.gameObject.SetActive(isToggle);
	}

	public void ResetSkill()
	{
		SP_WhiteTexture.alpha = 1;
	}

	public void Update()
	{
		if (SP_WhiteTexture.alpha > 0)
		{
			// Starting at 1 from ResetSkill, the flash fades out over one second of Timer time and
			// is floored at 0.
			SP_WhiteTexture.alpha -= Timer.deltaTime;
			if (SP_WhiteTexture.alpha < 0)
				SP_WhiteTexture.alpha = 0;
		}
	}

	// 更新魔法的状态
	public void UpdateSpell()
	{
		// 魔法状态
		WeatherEfficientType efficientType = mSpell.GetWeatherEfficientType();
		// The damage icon shows for AllDisable or DamageDown, while the rune is greyed to half
		// brightness for AllDisable or RuneDisable.
		if (efficientType == WeatherEfficientType.AllDisable || efficientType == WeatherEfficientType.DamageDown)
			SP_DamageDownSprite.gameObject.SetActive(true);
		else
			SP_DamageDownSprite.gameObject.SetActive(false);
		// 符文
		if (mSpell.rune != null)
		{
			SP_RuneSprite.gameObject.SetActive(true);
			SP_RuneSprite.spriteName = mSpell.rune.equipSpriteName;
			if (efficientType == WeatherEfficientType.AllDisable || efficientType == WeatherEfficientType.RuneDisable)
			{
				SP_RuneSprite.color = new Color(0.5f, 0.5f, 0.5f, 1f);
			}
			else
			{
				SP_RuneSprite.color = Color.white;
			}
		}
		else
		{
			SP_RuneSprite.gameObject.SetActive(false);
		}
	}

	// 更新魔法五行(瞬间)
	public void UpdateWeatherBarNow(bool isShow)
	{
		mIsShowWeatherBar = isShow;
		// Any value above 0.3 makes the next UpdateWeatherBar clamp to its end point, so the slide
		// is not replayed; when hidden, that call also deactivates PANEL_Weather.
		mShowTime = 10;
		if (mIsShowWeatherBar)
		{
			Vector3 localPosition = SP_WeatherBar.cachedTransform.localPosition;
			localPosition.y = -145;
			SP_WeatherBar.cachedTransform.localPosition = localPosition;
		}
		else
		{
			Vector3 localPosition = SP_WeatherBar.cachedTransform.localPosition;
			localPosition.y = 65;
			SP_WeatherBar.cachedTransform.localPosition = localPosition;
		}
	}

	public void UpdateWeatherBar()
	{
		mShowTime += Timer.deltaTime;
		var tTime = 0.3f;
		if (mShowTime > tTime)
		{
			mShowTime = tTime;
			if (!mIsShowWeatherBar)
				PANEL_Weather.gameObject.SetActive(false);
		}
		if (mIsShowWeatherBar)
		{
			Vector3 localPosition = SP_WeatherBar.cachedTransform.localPosition;
			// The fraction runs from 0 to 1 over 0.3 s: for example, 0.15 s elapsed gives 0.5,
			// eased between y 65 and -145.
			localPosition.y = Ease.OutQuint(65, -145, mShowTime / tTime);
			SP_WeatherBar.cachedTransform.localPosition = localPosition;
		}
		else
		{
			Vector3 localPosition = SP_WeatherBar.cachedTransform.localPosition;
			localPosition.y = Ease.InQuint(-145, 65, mShowTime / tTime);
			SP_WeatherBar.cachedTransform.localPosition = localPosition;
		}
	}

	public void UpdateMaskProgress(float percent)
	{
		percent = Mathf.Clamp01(percent);
		// 完全恢复
		if (percent == 0)
		{
			SP_Mask.alpha = 0;
			return;
		}

		SP_Mask.gameObject.SetActive(true);

		SP_Mask.alpha = 0.5f;
		// The fill shows what remains, so percent 0.25 gives fillAmount 0.75.
		SP_Mask.fillAmount = 1 - percent;
		SP_Mask.depth = 1000;
		SP_Mask.cachedTransform.localScale = sprite.cachedTransform.localScale;
	}

	// 更新花费魔力
	public void UpdateCostText(int cost)
	{
		Bounds boundsBox = mBoxCollider.bounds;
		// 是否在区域内
		Vector3 lCenter = cacheTransform.position;
		// Matching z makes the test depend only on x and y, so the cost fades in while the button
		// sits over the bar background and fades out elsewhere, at 2 per second (about 0.5 s).
		lCenter.z = boundsBox.center.z;
		var m_result = true;
		if (boundsBox.Contains(lCenter))
			m_result = false;

		TL_Cost.text = cost + "";
		if (!m_result)
		{
			if (TL_Cost.alpha < 1)
			{
				TL_Cost.alpha += 2 * Timer.deltaTime;
				SP_Cost.alpha = TL_Cost.alpha;
			}
		}
		else
		{
			if (TL_Cost.alpha > 0)
			{
				TL_Cost.alpha -= 2 * Timer.deltaTime;
				SP_Cost.alpha = TL_Cost.alpha;
			}
		}
	}

	public void UpdateBlock(bool isBlocked)
	{
		if (isBlocked)
		{
			if (!SP_Block.gameObject.activeSelf)
			{
				SP_Block.gameObject.SetActive(true);
				SP_Block.alpha = 1f;
			}
			// When blocked, the overlay is shown at full alpha and its animation restarted
			// whenever stopped; when unblocked, it fades at 2 per second, then is deactivated and
			// stopped once alpha reaches 0.
			if (!SP_Block.isPlaying)
				SP_Block.GotoAndPlay(0);
		}
		else
		{
			if (SP_Block.alpha > 0)
			{
				SP_Block.alpha -= 2 * Timer.deltaTime;
			}
			else
			{
				if (SP_Block.gameObject.activeSelf)
				{
					SP_Block.gameObject.SetActive(false);
					SP_Block.Stop();
				}
			}
		}
	}

	public void Dispose()
	{
		mSpell = null;
		sprite.enabled = true;
		OnWeatherBtnClick = null;
		// References are cleared before the object returns to the pool, so a reused instance keeps
		// no old spell or click handler.
		PoolKit.Pool<ResourcePoolUnit>("Other/技能菜单栏魔法按钮控件").Return(cacheGameObject);
	}

	private void OnWeatherButtonClick(GameObject go)
	{
		// 显示中保证(如果有些时候返回了getData,刚好要显示)
		if (mIsShowWeatherBar)
		{
			Com.Game.Environment environment = Com.Game.BaseGame.runtimeGame.environment;
			// Button names HIT_0 to HIT_2 map to indices 0 to 2; any other name sends nothing, but
			// the bar still starts hiding.
			switch (go.name)
			{
				case "HIT_0":
					if (OnWeatherBtnClick != null) OnWeatherBtnClick(0);
					break;
				case "HIT_1":
					if (OnWeatherBtnClick != null) OnWeatherBtnClick(1);
					break;
				case "HIT_2":
					if (OnWeatherBtnClick != null) OnWeatherBtnClick(2);
					break;
			}
			isShowWeather = false;
		}
	}
}
