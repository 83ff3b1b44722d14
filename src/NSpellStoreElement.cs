/*
 * A store product icon that sits in a numbered slot of the store's drag panel and can be tapped,
 * selected and dragged onto the rune list to buy it. Taps call back into NSpellStore to show its
 * details, and releasing the drag over the scroll panel calls BuySelectedElement. A static list
 * and a static drag reference are shared by all products, so only one is dragged at a time and
 * selecting one deselects the rest. Tweens move it between Normal, Select and Pool, passing
 * through Animation.
 */
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;
using Com.Game.Spell;

public class NSpellStoreElement : MonoBehaviour
{
    public enum Type
    {
        Spell = 0,
        Rune,
    }

    /// <summary>
    /// Animation covers a running select or deselect tween; Pool marks an element that is being
    /// destroyed.
    /// </summary>
    public enum State
    {
        Normal = 0,
        Select,
        Animation,
        Pool,
    }

    public const string POOL_PATH = "MenuElement/SpellStore/StoreProduct";

    /// <summary>
    /// Registry of every initialized product, shared by all instances; OnTouch walks it to deselect
    /// the others.
    /// </summary>
    private static List<NSpellStoreElement> m_elements = new List<NSpellStoreElement>();
    /// <summary>
    /// The single product being dragged, or null.
    /// </summary>
    private static NSpellStoreElement m_dragElement;
    private static float m_dragDelayTime;

    public static bool isDraging { get { return m_dragElement != null; } }


    public Type type { get; private set; }
    public Transform cacheTransform { get; private set; }

    public UISprite spellSprite;
    public UISprite selectSprite;
    public State state;

    private NSpellStore m_spellStore;
    private object m_context;

    public Vector3 slotPosition { get { return m_spellStore.GetSlotPosition(slot); } }
    public int slot { get; set; }

    public object context { get { return m_context; } }
    /// <summary>
    /// Config name of the spell or rune; the store uses it to create spells and to build the
    /// localized name lookup.
    /// </summary>
    public string contextName
    {
        get
        {
            switch (type)
            {
                case Type.Spell:
                   {
                        BaseSpell spell = m_context as BaseSpell;
                       return spell.config.name;
                   }
                case Type.Rune:
                   {
                        Rune rune = m_context as Rune;
                        return rune.config.name;
                   }
            }
            return string.Empty;
        }
    }
    public float price
    {
        get
        {
            switch (type)
            {
                case Type.Spell:
                    {
                        BaseSpell spell = m_context as BaseSpell;
                        return spell.price;
                    }
                case Type.Rune:
                    {
                        Rune rune = m_context as Rune;
                        return rune.price;
                    }
            }
            return 0f;
        }
    }

    /// <summary>
    /// Pooled objects are reused, so this resets all visual state and registers the element. It is
    /// re-parented to the store's drag panel at its slot with unit scale, at base depths 100 and
    /// 101. The rune overload differs only in type, context and select frame.
    /// </summary>
    public void Initialize(BaseSpell spell, NSpellStore spellStore, int slot)
    {
        if (cacheTransform == null)
        {
            cacheTransform = transform;
        }

        this.slot = slot;
        m_spellStore = spellStore;

        m_elements.Add(this);

        this.transform.parent = spellStore.dragPanel.cachedTransform;
        this.transform.localPosition = slotPosition;
        this.transform.localScale = Vector3.one;

        spellSprite.ParentHasChanged();
        selectSprite.ParentHasChanged();

        this.state = State.Normal;
        spellSprite.cachedTransform.localScale = new Vector3(62, 62, 1);
        selectSprite.cachedTransform.localScale = new Vector3(62, 62, 1);
        selectSprite.alpha = 0;

        this.type = Type.Spell;
        m_context = spell;
        spellSprite.spriteName = spell.spriteName;
        selectSprite.spriteName = "魔法选中示意框";

        this.gameObject.SetActive(true);

        spellSprite.depth = 100;
        selectSprite.depth = 101;
    }

    public void Initialize(Rune rune, NSpellStore spellStore, int slot)
    {
        if (cacheTransform == null)
        {
            cacheTransform = transform;
        }

        this.slot = slot;
        m_spellStore = spellStore;

        m_elements.Add(this);

        this.transform.parent = spellStore.dragPanel.cachedTransform;
        this.transform.localPosition = slotPosition;
        this.transform.localScale = Vector3.one;

        spellSprite.ParentHasChanged();
        selectSprite.ParentHasChanged();

        this.state = State.Normal;
        spellSprite.cachedTransform.localScale = new Vector3(62, 62, 1);
        selectSprite.cachedTransform.localScale = new Vector3(62, 62, 1);
        selectSprite.alpha = 0;

        this.type = Type.Rune;
        m_context = rune;
        spellSprite.spriteName = rune.spriteName;
        selectSprite.spriteName = "咒文选中示意框";

        this.gameObject.SetActive(true);

        spellSprite.depth = 100;
        selectSprite.depth = 101;
    }

    /// <summary>
    /// Touch input is ignored in Animation until the spell sprite tween completes and the state
    /// becomes Normal.
    /// </summary>
    public void GotoNormalState()
    {
        state = State.Animation;

        HOTween.To(selectSprite.cachedTransform, 0.5f, new TweenParms().Prop("localScale", new Vector3(62, 62, 1)).Ease(EaseType.EaseOutBack));
        HOTween.To(selectSprite, 0.5f, new TweenParms().Prop("alpha", 0).Ease(EaseType.EaseOutBack));
        HOTween.To(spellSprite.cachedTransform, 0.5f, new TweenParms().Prop("localScale", new Vector3(62, 62, 1)).Ease(EaseType.EaseOutBack).OnComplete(()=>
        {
            state = State.Normal;
        }));
    }

    /// <summary>
    /// Ends in Select, the only state BuySelectedElement will buy from.
    /// </summary>
    public void GotoSelectState()
    {
        state = State.Animation;

        HOTween.To(selectSprite.cachedTransform, 0.5f, new TweenParms().Prop("localScale", new Vector3(90, 90, 1)).Ease(EaseType.EaseOutBack));
        HOTween.To(selectSprite, 0.5f, new TweenParms().Prop("alpha", 1).Ease(EaseType.EaseOutBack));
        HOTween.To(spellSprite.cachedTransform, 0.5f, new TweenParms().Prop("localScale", new Vector3(90, 90, 1)).Ease(EaseType.EaseOutBack).OnComplete(() =>
        {
            state = State.Select;
        }));
    }

    /// <summary>
    /// Pool is set at once, so Update stops moving the element and OnTouch ignores it; Dispose runs
    /// after the 0.5 second shrink.
    /// </summary>
    public void GotoDestoryState()
    {
        state = State.Pool;

        HOTween.To(selectSprite.cachedTransform, 0.5f, new TweenParms().Prop("localScale", new Vector3(0.001f, 0.001f, 1f)).Ease(EaseType.EaseOutExpo));
        HOTween.To(selectSprite, 0.5f, new TweenParms().Prop("alpha", 0).Ease(EaseType.EaseOutExpo));
        HOTween.To(spellSprite.cachedTransform, 0.5f, new TweenParms().Prop("localScale", new Vector3(0.001f, 0.001f, 1f)).Ease(EaseType.EaseOutExpo).OnComplete(() =>
        {
            Dispose();
        }));
    }

    /// <summary>
    /// While dragged, the icon follows the pointer only after 0.2 seconds and is drawn above the
    /// others. It moves 10 × deltaTime of the gap per frame, about a sixth at 60 fps. On release, a
    /// drop over the scroll panel triggers a buy.
    /// </summary>
    void Update()
    {
        if (m_dragElement == this)
        {
            m_dragDelayTime += Timer.appDeltaTime;

            Vector3 mousePosition = UICamera.mainCamera.ScreenToWorldPoint(Toucher.mousePosition);

            if (m_dragDelayTime > 0.2f)
            {
                Vector3 position = cacheTransform.position;

                mousePosition.z = cacheTransform.position.z;
                position = Vector3.Lerp(position, mousePosition, 10f * Timer.appDeltaTime);

                cacheTransform.position = position;

                spellSprite.depth = 200;
                selectSprite.depth = 201;

            }

            if (!Toucher.isTouch)
            {
                GameAudioManager.PlaySound("拾起（拖动时）");
                
                m_dragElement = null;


                if (m_spellStore.scrollPanel.HitTest(mousePosition))
                {
                    m_spellStore.BuySelectedElement();
                }
            }
        }

        // Undragged products glide back to their slot only while scroll input is enabled, so they
        // freeze while a dialog is open.
        if (m_dragElement != this && m_spellStore.scrollPanel.mouseEnabled && state != State.Pool)
        {
            Vector3 localposition = cacheTransform.localPosition;
            Vector3 position = slotPosition;

            if (localposition != position)
            {
                position.z = cacheTransform.position.z;
                localposition = Vector3.Lerp(localposition, position, 10f * Timer.appDeltaTime);

                cacheTransform.localPosition = localposition;



            }
            spellSprite.depth = 100;
            selectSprite.depth = 101;
        }
    }

    /// <summary>
    /// Unregisters the element, drops its references and returns it to the pool; it must be
    /// initialized again before use.
    /// </summary>
    public void Dispose()
    {
        m_elements.Remove(this);
        m_context = null;
        m_spellStore = null;

        PoolKit.ResPool(POOL_PATH).Return(this.gameObject);
    }

    /// <summary>
    /// A Normal product becomes selected and starts a drag. A selected one only starts a drag.
    /// Elements in Animation or Pool ignore the touch.
    /// </summary>
    private void OnTouch(GameObject go)
    {
        if (m_dragElement != null)
        {
            return;
        }

        if (state == State.Normal)
        {
            m_dragElement = this;
            m_dragDelayTime = 0f;

            switch (type)
            {
                case Type.Spell:
                    m_spellStore.ShowSpellInformation(m_context as BaseSpell);
                    break;
                case Type.Rune:
                    m_spellStore.ShowSpellInformation(m_context as Rune);
                    break;
            }

            // Deselects every other product not already Normal, including ones still animating.
            for (int i = 0; i < m_elements.Count; i++)
            {
                NSpellStoreElement element = m_elements[i];
                if (element == this || element.state == State.Normal)
                {
                    continue;
                }
                element.GotoNormalState();
            }
            GotoSelectState();

            GameAudioManager.PlaySound("拾起（拖动时）");
            GameAudioManager.PlaySound("换页");
        }
        else
        {
            if (state == State.Select)
            {
                m_dragElement = this;
            }
            else
            {
                return;
            }                
        }
    }
}
