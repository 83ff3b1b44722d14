/*
 * Drives the in-game spell book menu. Play pauses Timer and mouse camera control. On the first
 * open only, it creates a RuntimeSpellMenuElement for each spell in the player's package, fills
 * the details panel from the first element found, and tweens the panel, root panels, elements and
 * selection rectangle into view. mIsReady turns true only when the rectangle's fade-in ends, and
 * until then OnSlotButtonPress and OnQuit ignore input. Stop plays the reverse tweens and resumes
 * time and the camera. When its last tween completes, it hides everything, resets element
 * positions and clears isSpellBookActive. AddToSlot gives each element a world position in a
 * 40-slot grid with 8 slots per spell type.
 */
using System;
using System.Collections.Generic;
using Com.Game;
using UnityEngine;

using CallFunction = Code.Tool.CallFunctionAttribute;

public class RuntimeSpellMenuUI : MenuUI
{
    /// <summary>
    /// The attribute names InstOnEditor, the method that fills m_spellUnitSlotData with the 40 slot
    /// transforms.
    /// </summary>
    [SerializeField, CallFunction("InstOnEditor")]
    bool CALL_InstOnEditor = false;

    public class ReferenceData
    {
        public Transform[] slot;
        public UISprite spellSpriteSource;
        public UIPanel spellRootPanel;
        public UISprite[] spellImage;
        public UISprite[] spellLevel;
        public UISprite weatherEffect;
        public UILabel spellName;
        public UILabel spellType;
        public UILabel weatherType;
        public UILabel spellCost;
        public UILabel spellCooldown;
        public UILabel spellComment;

        public UILabel runeTitle;
        public UILabel runeComment;

        public UISprite selectedRect;
    }

    /// <summary>
    /// Created on the first Play through referenceFinder and reused on later opens.
    /// </summary>
    ReferenceData data = null;

    public List<Transform> m_spellUnitSlotData;
    public UISprite SP_SpellSpriteSource;

    public UIPanel Panel_SpellRoot;
    public UIPanel[] Panel_Root;
    public UISprite[] SP_SpellLogo;
    public UISprite[] SP_Level;
    public UISprite SP_WeatherLogo;

    public UILabel TL_SpellName;
    public UILabel TL_SpellType;
    public UILabel TL_Weather;
    public UILabel TL_Cost;
    public UILabel TL_Cooldown;
    public UILabel TL_SpellComment;

    public UILabel TL_RuneTitle;
    public UILabel TL_RuneComment;

    public UISprite SP_SelectedRect;

    public GameMenuUI gameMenuUI;

    // Use this for initialization
    void InstOnEditor()
    {
        // Rebuilds the list from the panel's 40 numbered slot children, so list index i holds slot
        // child i, which is the index AddToSlot reads.
        m_spellUnitSlotData = new List<Transform>();
        Transform spellPanel = transform.FindChild("Panel_辅助");

        for (int i = 0; i < 40; i++)
        {
            Transform spellSlotNoew = spellPanel.FindChild("魔法Slot_" + i);
            m_spellUnitSlotData.Add(spellSlotNoew);
        }
   
    }

    public class SpellElement
    {
        public Com.Game.Spell.BaseSpell spell;
        public UISprite sprite;

        public int type;
        public int slot;

        /// <summary>
        /// The sprite must still be set here, because its GameObject is destroyed before the
        /// reference is cleared.
        /// </summary>
        public void Dispose()
        {
            this.spell = null;
            GameObject.Destroy(this.sprite.gameObject);
            this.sprite = null;
        }
    }

    List<UISprite> mElementSpritePool = new List<UISprite>();
    /// <summary>
    /// Set to false at the start of both Play and Stop. It becomes true when the opening fade of
    /// SP_SelectedRect completes or when the close tween finishes.
    /// </summary>
    bool mIsReady = false;

    Player m_player;
    List<DragSpriteHelper>[] m_spellUnitList;
    public DragSpriteHelper dragSpriteHelper
    {
        get;
        set;
    }

    public RuntimeSpellMenuElement dragElement;

    /// <summary>
    /// One list per spell type index, with five types. The array is built on the first Play and
    /// kept, so later opens reuse the same elements.
    /// </summary>
    List<RuntimeSpellMenuElement>[] mElementSlot;

    public Action OnCloseEvent
    {
        get;
        set;
    }

    protected override void Awake()
    {
        base.Awake();

        // The menu object starts hidden, and Play activates it.
        gameObject.SetActive(false);
    }

    public override void Play()
    {
        base.Play();

        if (data == null)
        {
            data = referenceFinder.CreateInstance<ReferenceData>();
        }
        
        // Stop undoes both of these steps by re-enabling mouseEnable and calling Timer.Resume with
        // this same object.
        GameObjectReference.IN.cameraController.mouseEnable = false;
        Timer.Pause(this);
        mIsReady = false;
        gameObject.SetActive(true);
        GameTools.Move(transform, 0, 0);

        // Elements are created only while mElementSlot is still null, which happens on the first
        // open alone.
        if (mElementSlot == null)
        {
            mElementSlot = new List<RuntimeSpellMenuElement>[5];

            for (int i = 0; i < mElementSlot.Length; i++)
                mElementSlot[i] = new List<RuntimeSpellMenuElement>();

            Player player = GameManager.IN.player;
            for (int i = 0; i < player.spellPackage.spells.Count; i++)
            {
                var spell = player.spellPackage.spells[i];

                var element = new RuntimeSpellMenuElement(this, spell);
            }
        }
        // The rectangle is hidden first so that its active state works as a first-element flag in
        // the loop: the first element in type order gets its details shown and the rectangle moved
        // onto it.
        SP_SelectedRect.gameObject.SetActive(false);
        for (int i = 0; i < mElementSlot.Length; i++)
        {
            var list = mElementSlot[i];
            for (int j = 0; j < list.Count; j++)
            {
                var element = list[j];
                element.helper.gameObject.SetActive(true);
                if (!SP_SelectedRect.gameObject.activeSelf)
                {
                    UpdateSpellProperty(element.spell);
                    GameTools.Move(SP_SelectedRect.cachedTransform, element.slotPosition);
                    SP_SelectedRect.gameObject.SetActive(true);
                }
            }
        }
        BaseGame.runtimeGame.isSpellBookActive = true;
        Holoville.HOTween.HOTween.defEaseType = Holoville.HOTween.EaseType.EaseInOutBack;
        // These are global HOTween defaults, so they also apply to tweens created elsewhere
        // afterward. Time-scale-independent updating lets the menu tweens advance regardless of
        // Time.timeScale.
        Holoville.HOTween.HOTween.defUpdateType = Holoville.HOTween.UpdateType.TimeScaleIndependentUpdate;
        float openToCloseTime = 0.5f;
        // The menu starts 200 units below its rest position and slides up to zero over 0.5 s.
        transform.localPosition = new Vector3(0, -200, 0);
        Holoville.HOTween.HOTween.To(transform, openToCloseTime, new Holoville.HOTween.TweenParms().Prop("localPosition", Vector3.zero));

        for (int i = 0; i < Panel_Root.Length; i++)
        {
            var panel = Panel_Root[i];
            panel.alpha = 0;
            // Only the last root panel waits 0.8 s before fading in, and the others start at once.
            Holoville.HOTween.HOTween.To(panel, openToCloseTime, new Holoville.HOTween.TweenParms().Prop("alpha", 1).Delay(i == Panel_Root.Length - 1 ? 0.8f : 0));
        }
        for (int i = 0; i < mElementSlot.Length;i++ )
        {
            var list = mElementSlot[i];
            for (int j = 0; j < list.Count; j++)
            {
                var element = list[j];
                element.helper.gameObject.SetActive(true);
                // Each element draws its own delay between 0.5 and 0.8 s, so elements appear
                // staggered, fading in and growing from 0.1 to full scale.
                var randomTime = UnityEngine.Random.Range(0.5f, 0.8f);
                element.helper.alpha = 0;
                element.helper.scale = new Vector2(0.1f, 0.1f);
                Holoville.HOTween.HOTween.To(element.helper, openToCloseTime, new Holoville.HOTween.TweenParms().Prop("alpha", 1).Delay(randomTime));
                Holoville.HOTween.HOTween.To(element.helper, openToCloseTime, new Holoville.HOTween.TweenParms().Prop("scale", new Holoville.HOTween.Plugins.Core.PlugVector2(new Vector2(1, 1))).Delay(randomTime));
                
            }
        }
        SP_SelectedRect.alpha = 0;
        // This fade ends at 0.8 + 0.5 = 1.3 s, which is no earlier than the latest possible
        // element tween (at most 0.8 + 0.5 s). Input therefore opens only after the whole intro
        // has played.
        Holoville.HOTween.HOTween.To(SP_SelectedRect, openToCloseTime, new Holoville.HOTween.TweenParms().Prop("alpha", 1).Delay(0.8f).OnComplete(
            () =>
            {
                mIsReady = true;
            }));

    }

    public override void Stop()
    {
        mIsReady = false;
        
        GameObjectReference.IN.cameraController.mouseEnable = true;

        Timer.Resume(this);
        Holoville.HOTween.HOTween.defEaseType = Holoville.HOTween.EaseType.EaseInOutBack;
        Holoville.HOTween.HOTween.defUpdateType = Holoville.HOTween.UpdateType.TimeScaleIndependentUpdate;
        float openToCloseTime = 0.5f;
        transform.localPosition = new Vector3(0, 0, 0);
        // This is the mirror of the Play slide: the menu moves from zero to 200 units down over
        // 0.5 s.
        Holoville.HOTween.HOTween.To(transform, openToCloseTime, new Holoville.HOTween.TweenParms().Prop("localPosition", new Holoville.HOTween.Plugins.Core.PlugVector3(new Vector3(0,-200,0))));
        
        for (int i = 0; i < Panel_Root.Length; i++)
        {
            var panel = Panel_Root[i];
            panel.alpha = 1;
            Holoville.HOTween.HOTween.To(panel, openToCloseTime, new Holoville.HOTween.TweenParms().Prop("alpha", 0));
        }
        for (int i = 0; i < mElementSlot.Length; i++)
        {
            var list = mElementSlot[i];
            for (int j = 0; j < list.Count; j++)
            {
                var element = list[j];
                RuntimeSpellHelper helper = element.helper;
                helper.alpha = 1;
                Holoville.HOTween.HOTween.To(helper, openToCloseTime, new Holoville.HOTween.TweenParms().Prop("alpha", 0));
                // Each helper drops 200 units from its current spot. The completion callback below
                // moves it back to its slotPosition for the next opening.
                Holoville.HOTween.HOTween.To(helper.transform, openToCloseTime, new Holoville.HOTween.TweenParms().Prop("localPosition",helper.transform.localPosition + new Vector3(0,-200,0)));
            }
        }

        SP_SelectedRect.alpha = 1;
        Holoville.HOTween.HOTween.To(SP_SelectedRect, openToCloseTime, new Holoville.HOTween.TweenParms().Prop("alpha", 0));

        // Only this tween's completion finishes the close. Its callback calls base.Stop, hides the
        // menu, resets every element and clears isSpellBookActive.
        Holoville.HOTween.HOTween.To(SP_SelectedRect.transform, openToCloseTime, new Holoville.HOTween.TweenParms().Prop("localPosition", SP_SelectedRect.transform.localPosition + new Vector3(0, -200, 0)).OnComplete(
            () =>
            {
                base.Stop();
                mIsReady = true;
                gameObject.SetActive(false);
                for (int i = 0; i < mElementSlot.Length; i++)
                {
                    var list = mElementSlot[i];
                    for (int j = 0; j < list.Count; j++)
                    {
                        var element = list[j];
                        element.helper.gameObject.SetActive(false);
                        GameTools.Move(element.helper.transform, element.slotPosition);
                        
                    }
                }
                SP_SelectedRect.gameObject.SetActive(false);
                BaseGame.runtimeGame.isSpellBookActive = false;
            }));

        // The close event fires as soon as Stop starts, not when the tween completes, and it is
        // cleared so each registration runs once.
        if (OnCloseEvent != null)
        {
            OnCloseEvent();
            OnCloseEvent = null;
        }

    }

    public void AddToSlot(RuntimeSpellMenuElement element)
    {
        // Type indexes 0 to 4 match mElementSlot, and each type owns 8 consecutive grid slots. For
        // example, the third element of type 2 gets index 2*8 + 3 - 1 = 18. The grid holds at most
        // 8 elements per type.
        var type = element.spell.typeIdx;
        var list = mElementSlot[type];

        list.Add(element);
        var realSlotIndex = (type * 8) + list.Count - 1;
        // This is a world position read from m_spellUnitSlotData, so InstOnEditor must already
        // have filled that list.
        element.slotPosition = this.m_spellUnitSlotData[realSlotIndex].transform.position;
        
        
    }

    protected override void Update()
    {
        base.Update();
        // Elements are ticked only while the menu is playing.
        if (isPlaying)
        {
            for (int i = 0; i < mElementSlot.Length; i++)
            {
                var list = mElementSlot[i];
                for (int j = 0; j < list.Count; j++)
                {
                    var element = list[j];
                    element.Update();
                }
            }
        }
    }

    /// <summary>
    /// Called with the pressed sprite's GameObject. Only an element in Wait state whose helper
    /// sprite matches starts dragging and becomes the selection. Any other press is ignored.
    /// </summary>
    void OnSlotButtonPress(GameObject go)
    {
        if (!mIsReady)
            return;

        for (int i = 0; i < mElementSlot.Length; i++)
        {
            var list = mElementSlot[i];
            for (int j = 0; j < list.Count; j++)
            {
                var element = list[j];
                if (element.helper.sprite.gameObject == go && element.state == RuntimeSpellMenuElementState.Wait)
                {
                    element.StartDrag();
                    GameTools.Move(SP_SelectedRect.cachedTransform, element.helper.transform.position);
                    UpdateSpellProperty(element.spell);
                    return;
                }
            }
        }

    }

    public RuntimeSpellHelper GetSpellSpriteFormPool()
    {
        var helper = PoolKit.ResPool("Other/魔法书魔法元件").SpawnMono<RuntimeSpellHelper>();
        // Each spawned sprite's UIButtonMessage targets this menu, which is how presses reach
        // OnSlotButtonPress.
        helper.sprite.GetComponent<UIButtonMessage>().target = gameObject;

        return helper;
    }

    /// <summary>
    /// Closing needs the menu to be open, its intro to be finished and no element to be mid-drag.
    /// Otherwise the quit press is ignored.
    /// </summary>
    void OnQuit(GameObject go)
    {
        if (!isPlaying)
            return;

        if (!mIsReady)
            return;

        if (dragElement != null)
            return;

        Stop();
    }

    /// <summary>
    /// Fills the details panel for one spell. The type, weather and comment labels get fixed text,
    /// and the cost is rounded to an integer. A null spell blanks every label and hides the rune
    /// and weather icons.
    /// </summary>
    private void UpdateSpellProperty(Com.Game.Spell.BaseSpell spell)
    {
        
        if (spell != null)
        {
            TL_SpellName.text = spell.name;//魔法名称
            TL_SpellType.text = "指向型魔法";
            TL_Weather.text = "最佳天气:晴";
            TL_Cost.text = Mathf.RoundToInt(spell.cost) + "";//魔力消耗
            TL_Cooldown.text = spell.cooldown + "";//魔法冷却
            TL_SpellComment.text = "魔法说明";

            Com.Game.Spell.WeatherEfficientType weatherType = spell.GetWeatherEfficientType();

            if (spell.rune != null)
            {
                SP_SpellLogo[1].spriteName = spell.rune.equipSpriteName;
                SP_SpellLogo[2].spriteName = spell.rune.spriteName;
                // The rune icons are dimmed to half brightness when the weather disables either
                // everything or the rune effect.
                if (weatherType == Com.Game.Spell.WeatherEfficientType.AllDisable|| weatherType == Com.Game.Spell.WeatherEfficientType.RuneDisable)
                {
                    SP_SpellLogo[1].color = new Color(0.5f,0.5f,0.5f,1);
                    SP_SpellLogo[2].color = new Color(0.5f, 0.5f, 0.5f,1);
                }
                else
                {
                    SP_SpellLogo[1].color = new Color(1, 1, 1, 1);
                    SP_SpellLogo[2].color = new Color(1, 1, 1, 1);
                }
            }
            else
            {
                SP_SpellLogo[1].alpha = 0;
                SP_SpellLogo[2].alpha = 0;
            }
            SP_WeatherLogo.alpha = 1;
            // AllDisable or DamageDown selects the reduced-power sprite, and every other type
            // selects the full-power one. MakePixelPerfect then resizes the widget to the new
            // sprite.
            if (weatherType == Com.Game.Spell.WeatherEfficientType.AllDisable || weatherType == Com.Game.Spell.WeatherEfficientType.DamageDown)
            {
                SP_WeatherLogo.spriteName = "Runtime_power70";
                SP_WeatherLogo.MakePixelPerfect();
            }
            else
            {
                SP_WeatherLogo.spriteName = "Runtime_power100";
                SP_WeatherLogo.MakePixelPerfect();
            }

            if (spell.rune != null)
            {
                TL_RuneTitle.text = spell.rune.name;
                TL_RuneComment.text = "XXXXX";
            }
            else
            {
                TL_RuneTitle.text = string.Empty;
                TL_RuneComment.text = string.Empty;
            }

            for(int i = 0 ; i < 3 ; ++i)
            {
                // Marker i shows when the level is at least i: level 0 shows one marker, level 1
                // shows two, and level 2 or above shows all three.
                SP_Level[i].gameObject.SetActive(spell.level >= i);
            }

            SP_SpellLogo[0].spriteName = spell.spriteName;
            SP_SpellLogo[0].alpha = 1;
        }
        else
        {
            SP_SpellLogo[1].alpha = 0;
            SP_SpellLogo[2].alpha = 0;
            SP_WeatherLogo.alpha = 0;
            TL_SpellName.text = string.Empty;
            TL_SpellType.text = string.Empty;
            TL_Weather.text = string.Empty;
            TL_Cost.text = string.Empty;
            TL_Cooldown.text = string.Empty;
            TL_SpellComment.text = string.Empty;


            TL_RuneTitle.text = string.Empty;
            TL_RuneComment.text = string.Empty;
        }
    }

    
}
