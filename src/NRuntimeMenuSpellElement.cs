/*
 * Draws one spell slot in the runtime spell menu from a SpellElementData context. Update redraws
 * the slot every frame. It fades used spells to grey and shows the weather warning arrow, the rune
 * icon, the rune block and the selection highlight. With no context or no spell, every icon is
 * hidden. Enable and Disable switch the cached GameObject on or off, and Hide shrinks the slot
 * before disabling it. ConfigDragElement turns an element into a dragged copy that has no slot
 * ring, no touch input and no grey fade.
 */
using UnityEngine;
using Com.Game.Spell;
using Holoville.HOTween;
using Holoville.HOTween.Plugins.Core;
using Holoville.HOTween.Core;
using Com.Motion.LeapLibrary;
using EaseType = Holoville.HOTween.EaseType;


public class NRuntimeMenuSpellElement : MonoBehaviour
{
    public GameObject cacheGameObject;

    public Transform cacheTransform;

    public UISprite weatherArrow;

    /// <summary>
    /// 魔法元素
    /// </summary>
    public UISprite spellSprite;

    public UISprite runeSprite;

    public UISprite runeBlockSprite;

    /// <summary>
    /// 魔法环
    /// </summary>
    public UISprite slotSprite;

    /// <summary>
    /// 选中魔法
    /// </summary>
    public UISprite selectedSprite;

    public UIButtonMessage buttonMessage;

    public BoxCollider boxCollider;

    #region 成员变量
    /// <summary>
    /// This reports whether cacheGameObject is active, not the component's enabled flag.
    /// </summary>
    public bool enabled 
    {
        get { return cacheGameObject.activeSelf; }
    }

    public SpellElementData context { get; set; }

    /// <summary>
    /// 拖动魔法元素
    /// </summary>
    private bool m_isDragElement;
    #endregion

    public bool canTouch
    {
        get
        {
            return this.boxCollider.enabled;
        }
        set
        {
            this.boxCollider.enabled = value;
        }
    }

    /// <summary>
    /// A slot caught mid-Hide has a shrunken scale, so its tween is killed and its scale restored
    /// before it is shown.
    /// </summary>
    public void Enable()
    {
        if (cacheTransform.localScale.x != 1)
        {
            HOTween.Kill(cacheTransform);
            cacheTransform.localScale = Vector3.one;
        }

        if (!cacheGameObject.activeSelf)
        {
            cacheGameObject.SetActive(true);
        }     
    }

    public void Disable()
    {
        if (cacheGameObject.activeSelf)
        {
            cacheGameObject.SetActive(false);
        }
    }

    public void ConfigDragElement()
    {
        m_isDragElement = true;
        this.slotSprite.enabled = false;
        this.canTouch = false;
    }

    /// <summary>
    /// The colour fade value and its target live on the data rather than the element. Dispose
    /// clears the use and selection flags and the spell but leaves the colour values.
    /// </summary>
    public class SpellElementData
    {
        public bool isUsed = false;
        public bool isSelected = false;
        public BaseSpell spell = null;
        public float color = 1;
        public float targetColor = 1;
        public SpellElementData(NRuntimeSpellBook spellBook, BaseSpell spell)
        {
            this.spell = spell;
            this.spellBook = spellBook;
        }

        public NRuntimeSpellBook spellBook { get; private set; }

        public NRuntimeMenuSpellElement displayElement { get; set; }

        public void Dispose() { isUsed = false; isSelected = false; spell = null; }
    }

    public void Hide()
    {
        HOTween.Kill(this.cacheTransform);
        // The element shrinks to near zero over 0.2 seconds, then is deactivated and restored to
        // full scale so the next Enable starts at normal size.
        HOTween.To(this.cacheTransform, 0.2f, new TweenParms().Prop("localScale", new Vector3(0.001f, 0.001f, 1)).Ease(EaseType.EaseInExpo).OnComplete(() =>
        {
            Disable();
            cacheTransform.localScale = Vector3.one;
        }));
    }

    public void Update()
    {
        this.slotSprite.alpha = 1;

        if (context != null)
        {
            if (context.spell != null)
            {
                BaseSpell spell = context.spell;
                if (!m_isDragElement && context.isUsed)
                {
                    // A used spell in a normal slot fades toward 0.4 grey, while the dragged copy
                    // stays at full brightness.
                    context.targetColor = 0.4f;
                }
                else
                {
                    context.targetColor = 1.0f;
                }

                if (!m_isDragElement)
                {
                    // Each frame moves the colour 30 percent of the way to its target. For
                    // example, going from 1 to 0.4 gives 0.82, then 0.694, and so on.
                    context.color = Mathf.Lerp(context.color, context.targetColor, 0.3f);
                    this.spellSprite.color = new Color(context.color, context.color, context.color, 1);
                }
                else
                {
                    this.spellSprite.color = Color.white;
                }

                if (!this.spellSprite.enabled)
                {
                    this.spellSprite.enabled = true;
                }
                

                spellSprite.spriteName = spell.spriteName;
                spellSprite.cachedTransform.localScale = new Vector3(62, 62, 1);

                WeatherEfficientType weatherType = spell.GetWeatherEfficientType();

                // The warning arrow shows when weather lowers damage or disables everything.
                if (weatherType ==  WeatherEfficientType.DamageDown || weatherType == WeatherEfficientType.AllDisable)
                {
                    this.weatherArrow.alpha = 1;
                }
                else
                {
                    this.weatherArrow.alpha = 0;
                }

                if (spell.rune != null)
                {
                    if (!this.runeSprite.enabled)
                    {
                        this.runeSprite.enabled = true;
                    }

                    runeSprite.spriteName = spell.rune.equipSpriteName;
                    runeSprite.cachedTransform.localScale = new Vector3(32, 32, 1);

                    runeBlockSprite.cachedTransform.localScale = new Vector3(40, 40, 1);

                    // The block over the rune shows when weather disables runes or everything.
                    if (weatherType == WeatherEfficientType.RuneDisable || weatherType == WeatherEfficientType.AllDisable)
                    {
                        this.runeBlockSprite.enabled = true;
                    }
                    else
                    {
                        this.runeBlockSprite.enabled = false;
                    }
                }
                else
                {
                    if (this.runeSprite.enabled)
                    {
                        this.runeSprite.enabled = false;
                    }

                    this.runeBlockSprite.enabled = false;
                }
                if (context.isSelected)
                {
                    this.selectedSprite.alpha = 1;
                }
                else
                {
                    this.selectedSprite.alpha = 0;
                }
            }
            else
            {
                // A context without a spell hides every icon, the same as having no context at
                // all.
                this.weatherArrow.alpha = 0;

                if (this.spellSprite.enabled)
                {
                    this.spellSprite.enabled = false;
                }

                if (this.runeSprite.enabled)
                {
                    this.runeSprite.enabled = false;
                }
                this.runeBlockSprite.enabled = false;

                this.selectedSprite.alpha = 0;
            }
        }
        else
        {
            this.weatherArrow.alpha = 0;

            if (this.spellSprite.enabled)
            {
                this.spellSprite.enabled = false;
            }

            if (this.runeSprite.enabled)
            {
                this.runeSprite.enabled = false;
            }
            this.runeBlockSprite.enabled = false;

            this.selectedSprite.alpha = 0;
        }
    }
}
