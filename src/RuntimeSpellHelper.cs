/*
 * Shows one spell icon with a rune overlay and a damage-down overlay, and keeps both in step with
 * the spell's weather state every frame. Init binds a spell and parents the object under a panel,
 * Update reads the spell again each frame, and Dispose hands the GameObject back to its pool
 * instead of destroying it.
 */
using Com.Game.Spell;
using UnityEngine;

public class RuntimeSpellHelper : MonoBehaviour
{
    public BaseSpell spell { get; private set; }
    public UISprite sprite;
    public UISprite rune;
    public UISprite damageDown;

    /// <summary>
    /// Setting the depth puts the rune and damage-down overlays one above the icon so both draw
    /// over it; for example, depth 100 gives the overlays 101.
    /// </summary>
    public int depth
    {
        get
        {
            return sprite.depth;
        }
        set
        {
            sprite.depth = value;
            rune.depth = value + 1;
            damageDown.depth = value + 1;
        }
    }
    public float alpha
    {
        get
        {
            return sprite.alpha;
        }
        set
        {
            sprite.alpha=value;
            rune.alpha=value;
            damageDown.alpha=value;
        }
    }
    /// <summary>
    /// Kept as a property so a tween can drive it by name; the setter always writes z as 1.
    /// </summary>
    public Vector2 scale
    {
        get
        {
            Vector3 scale = this.transform.localScale;
            return new Vector2(scale.x, scale.y);
        }
        set
        {
            this.transform.localScale = new Vector3(value.x, value.y, 1);
        }
    }
    
    public void Init(UIPanel panel,BaseSpell spell)
    {
        this.spell = spell;
        this.sprite.spriteName = spell.spriteName;
        // All three widgets are reset to white because Use can leave a pooled icon tinted grey
        // from earlier use.
        this.damageDown.color = this.rune.color = this.sprite.color = Color.white;
        // The rune overlay stays hidden until Update finds a rune on the spell.
        this.rune.enabled = false;

        this.transform.parent = panel.transform;
        this.transform.localScale = Vector3.one;
        this.gameObject.SetActive(true);
    }

    public void Update()
    {
        Com.Game.Spell.WeatherEfficientType weatherEffType = spell.GetWeatherEfficientType();
        // The sprite name and enabled flag are written only when they differ, so nothing is
        // reassigned while the state is unchanged.
        if (spell.rune != null)
        {
            if (rune.spriteName != spell.rune.equipSpriteName)
            {
                rune.spriteName = spell.rune.equipSpriteName;
            }
            if (rune.enabled == false)
            {
                rune.enabled = true;
            }
            if (weatherEffType == WeatherEfficientType.AllDisable ||
                weatherEffType == WeatherEfficientType.RuneDisable)
            {
                // Half grey marks a rune that the current weather switches off.
                rune.color = new Color(0.5f, 0.5f, 0.5f, 1);
            }
            else
            {
                rune.color = Color.white;
            }
        }
        else
        {
            if (rune.enabled == true)
            {
                rune.enabled = false;
            }
        }

        // AllDisable shows both the greyed rune and the damage-down overlay.
        if (weatherEffType ==WeatherEfficientType.AllDisable ||
            weatherEffType == WeatherEfficientType.DamageDown)
        {
            damageDown.enabled = true;
        }
        else
        {
            damageDown.enabled = false;
        }
    }

    public void Dispose()
    {
        PoolKit.ResPool("Other/魔法书魔法元件").Return(this.gameObject);
    }
}
