/*
 * Drives the in-battle spell book menu. It lists the player's spells as two-slot rows in a scroll
 * panel and shows details of the selected spell. Before a level starts it lets the player drag
 * spells between the book and the menu's spell slots. Opening refills the rows from the spell
 * package and restores the loaded slots from saved config IDs. While the menu is open,
 * DragSpellInformation follows the pointer each frame and drops the spell into a menu slot on
 * release. Closing the first, pre-battle visit writes the slot contents back to the spell package.
 */
using UnityEngine;
using Com.Game;
using Com.Game.Spell;
using Holoville.HOTween;
using System.Collections.Generic;
using Com.Data.Database;
using Com.Motion.LeapLibrary;
using Holoville.HOTween.Plugins;
using System;

public class NRuntimeSpellBook : NMenuUI
{
    public UIPanel rootPanel;
    public UIPanel spellLibraryPanel;
    public UIPanel spellDragPanel;
    public NNScrollPanel spellScrollPanel;

    public UILabel titleLabel;
    public UILabel startButtonLabel;

    public UILabel spellNameLabel;
    public UISprite spellNameBG;
    public UISprite spellSymbol;
    public UISprite runeSymbol;
    public UISprite runeBlockSymbol;
    public UISprite spellWeather;
    public UILabel spellComment;
    public UILabel spellType;
    public UILabel weatherType;
    public UILabel cost;
    public UILabel cooldown;
    public UISprite[] spellLevel;
    public UISprite[] propertySymbol;

    public Com.Motion.LeapLibrary.EaseType easeType;

    /// <summary>
    /// Per-spell element data for this menu. Nothing in this class reads or writes it.
    /// </summary>
    private List<NRuntimeMenuSpellElement> m_spellElements = new List<NRuntimeMenuSpellElement>();
    private List<NRuntimeMenuSpellElement.SpellElementData> m_spellDatas;
    private NRuntimeMenuSpellElement.SpellElementData m_selectSpellElementData;
    private Player m_player;
    private NRuntimeMenuUI m_menuUI;
    private InformationData m_informationData;
    /// <summary>
    /// Tutorial shown on the first pre-battle visit of level 1. Its Update is pumped from this
    /// menu's Update, and while it plays Escape cannot close the menu.
    /// </summary>
    [SerializeField]
    private NRuntimeSpellBookTutorial mBookTutorial;
    /// <summary>
    /// Created lazily on the first enter animation, because its constructor reads the dragSprite
    /// field.
    /// </summary>
    private DragSpellInformation dragSpellInfo;

    /// <summary>
    /// Sets all three panels to one alpha and reads back only the root panel's alpha. The enter and
    /// exit tweens animate this property by its name string "globalAlpha", so renaming it breaks
    /// the fades.
    /// </summary>
    public float globalAlpha
    {
        set 
        {
            this.rootPanel.alpha = value;
            this.spellLibraryPanel.alpha = value;
            this.spellDragPanel.alpha = value;
        }

        get { return this.rootPanel.alpha; }
    }

    /// <summary>
    /// True while the book is opened as pre-battle preparation. In that mode it shows start-button
    /// labels, grants level spells, and allows dragging and saving. Exit clears it.
    /// </summary>
    public bool isFirstEnter { get; set; }

    public override MenuSoundType soundType
    {
        get { return MenuSoundType.Menu; }
    }

    /// <summary>
    /// The information helper and the tutorial are created here and not in a Unity callback.
    /// Members that run before any enter, such as OnRuneSlotClick's null check, can therefore rely
    /// on them.
    /// </summary>
    public NRuntimeSpellBook()
    {
        m_informationData = new InformationData(this);
        mBookTutorial = new NRuntimeSpellBookTutorial(this);
    }

    /// <summary>
    /// Rebuilds the scroll rows from the player's sorted spell list, then selects the first spell
    /// and re-syncs the menu slots from the save. There are at least 18 rows, and each row holds
    /// two spells. For example, 5 spells give ceil(2.5) = 3, which is raised to 18 rows, while 40
    /// spells give 20 rows. Row i takes spells 2i and 2i+1, so with 5 spells row 2 gets spells[4]
    /// on the left and null on the right.
    /// </summary>
    public void CreateElementForPlayer()
    {
        m_player.spellPackage.SortSpell();

        List<BaseSpell> spells = m_player.spellPackage.spells;                 //背包中的技能
        int spellCount = spells.Count;
        int nodeCount = Mathf.Max(Mathf.CeilToInt(spellCount / 2f), 18);        //技能节点数量
        for (int i = 0; i < nodeCount; i++)
        {
            int slotLeftIndex = i * 2;
            int slotRightIndex = i * 2 + 1;
            var node = new NRuntimeSpellPrototype.SpellNode(this, this.spellScrollPanel, slotLeftIndex < spellCount ? spells[slotLeftIndex] : null, slotRightIndex < spellCount ? spells[slotRightIndex] : null);
            this.spellScrollPanel.AddNode(node);
        }
        // Jumps straight to the top so a rebuilt list does not start at a stale scroll offset.
        this.spellScrollPanel.ScrollToNow(0f);

        // An empty package selects null, which blanks the detail panel.
        if (spellCount > 0)
        {
            this.SelectSpell(spells[0]);
        }
        else
        {
            this.SelectSpell(null);
        }
        // Run last so the loaded flags are computed against the rows built above.
        this.RefreshLoadedSpell();
    }


    /// <summary>
    /// Empties the scroll panel and resets its offset. It is always paired with
    /// CreateElementForPlayer when the list must be rebuilt.
    /// </summary>
    private void ClearAllSpellNode()
    {
        this.spellScrollPanel.Clear();
        this.spellScrollPanel.ScrollToNow(0f);
    }

    /// <summary>
    /// Rebuilds the list and slides the menu in from y -200 to -42 while fading it from 0 to 1.
    /// Mouse input stays off until the slide tween completes. On completion it switches to the
    /// Update state and, on a pre-battle visit, grants the spells the level lists. Tweens on this
    /// object and its transform are killed first, so a pending exit tween cannot also run and call
    /// Stop.
    /// </summary>
    protected override void StartEnterAnimation()
    {
        base.StartEnterAnimation();
        if (this.isFirstEnter)
        {
            this.titleLabel.text = DataLibrary.IN.FindParam("本地化.游戏魔法书.战前准备").stringValue;
            this.startButtonLabel.text = DataLibrary.IN.FindParam("本地化.游戏魔法书.开始按钮").stringValue;
        }
        else 
        {
            this.titleLabel.text = DataLibrary.IN.FindParam("本地化.游戏魔法书.魔法书").stringValue;
            this.startButtonLabel.text = DataLibrary.IN.FindParam("本地化.游戏魔法书.关闭").stringValue;
        }
        
        this.spellScrollPanel.scrollSpeed = GameSetting.info.runtimeSpellBookMenuScrollSpeed;
        this.spellScrollPanel.lerpSpeed = GameSetting.info.runtimeSpellBookMenuSmoothSpeed;

        if (this.dragSpellInfo == null)
        {
            this.dragSpellInfo = new DragSpellInformation(this);
        }

        // The menu UI and the player are looked up once and reused on later enters.
        if (this.m_menuUI == null)
        {
            this.m_menuUI = SingletonBehavirour.GetInstance<NRuntimeMenuUI>();
            this.m_player = Singleton<GameManager>.IN.player;
        }

        this.ClearAllSpellNode();
        this.CreateElementForPlayer();

        this.spellScrollPanel.mouseEnabled = false;
        this.gameObject.SetActive(true);
        this.globalAlpha = 0f;
        TransformHelper.LocalPositionXY(this.transform, 0f, -200f);

        HOTween.Kill(this);
        HOTween.To(this, GameSetting.info.menuFadeSpeed, new TweenParms().Prop("globalAlpha", 1));

        HOTween.Kill(this.transform);
        HOTween.To(this.transform, GameSetting.info.menuFadeSpeed, new TweenParms().Prop("localPosition", new PlugVector3Y(-42f)).Ease(Holoville.HOTween.EaseType.EaseOutExpo).OnComplete(() => 
        {
            this.m_state = MenuState.Update;
            this.spellScrollPanel.mouseEnabled = true;
            if (this.isFirstEnter)
            {
                // The level parameter is a list of spell names separated by '、'. Names starting
                // with "变天" share one spell whose context string gathers the weather part of each
                // name. Every other name becomes its own spell if the package lacks it.
                string spellStr = DataLibrary.IN.FindParam(string.Format("关卡.{0}.获得魔法", BaseGame.runtimeLevel.level)).stringValue;
                if (string.IsNullOrEmpty(spellStr) == false)
                {
                    List<string> getSpellNames = new List<string>();
                    Player player = Singleton<GameManager>.IN.player;
                    foreach (var name in spellStr.Split('、'))
                    {
                        if (name.StartsWith("变天") == false)
                        {
                            if (player.spellPackage.isContainSpell(name) == false)
                            {
                                player.spellPackage.CreateSpell(name);
                                getSpellNames.Add(name);
                            }
                        }
                        else
                        {
                            if (player.spellPackage.isContainSpell("变天") == false)
                            {
                                // The text after the first three characters becomes the weather
                                // added to the shared spell's context.
                                string weatherStr = name.Substring(3, name.Length - 3);
                                BaseSpell withweatherSpell = player.spellPackage.CreateSpell("变天");
                                withweatherSpell.context = weatherStr;
                                getSpellNames.Add("变天");
                            }
                            else
                            {
                                BaseSpell withweatherSpell = player.spellPackage.GetSpell("变天");
                                string weatherStr = name.Substring(3, name.Length - 3);
                                // The weather is appended only if the context does not already
                                // contain it, so repeating a visit does not duplicate it or
                                // re-announce the spell.
                                if (withweatherSpell.context.Contains(weatherStr) == false)
                                {
                                    withweatherSpell.context += weatherStr;
                                    getSpellNames.Add("变天");
                                }
                            }
                        }
                    }
                    // Only new or extended spells are announced. The list is then rebuilt so the
                    // new spells show up in the rows.
                    if (getSpellNames.Count > 0)
                    {
                        SingletonBehavirour.GetInstance<NMagicGetUI>().InitAndEnter(getSpellNames.ToArray());
                       
                        this.ClearAllSpellNode();
                        this.CreateElementForPlayer();
                    }

                    if (BaseGame.runtimeLevel.level == 1)
                    {
                        this.mBookTutorial.Play();
                    }
                }
            }
            // From here the menu's spell slots send their clicks with the spell-book token, which
            // routes them to this menu instead of the game.
            this.ToggleSpellSlot(true);
        }));
    }

    /// <summary>
    /// Gives the spell slots back to the game token and plays the enter tween in reverse. Stop is
    /// called only after the slide back to y -200 finishes.
    /// </summary>
    protected override void StartExitAnimation()
    {
        base.StartExitAnimation();
        this.ToggleSpellSlot(false);
        HOTween.Kill(this);
        HOTween.To(this, GameSetting.info.menuFadeSpeed, new TweenParms().Prop("globalAlpha", 0));

        HOTween.Kill(this.transform);
        HOTween.To(this.transform, GameSetting.info.menuFadeSpeed, new TweenParms().Prop("localPosition", new PlugVector3Y(-200f)).Ease(Holoville.HOTween.EaseType.EaseOutExpo).OnComplete(() =>
        {
            this.Stop();
        }));
    }

    /// <summary>
    /// Slot contents are written to the spell package only when leaving the pre-battle visit.
    /// In-battle visits cannot drag, so they have nothing to save.
    /// </summary>
    public override void Exit()
    {
        base.Exit();
        if (isFirstEnter)
        {
            this.SaveLoadedSpell();
        }
        this.isFirstEnter = false;
    }

    /// <summary>
    /// Escape quits only when no drag is in progress and the tutorial is not playing. On every
    /// other frame, including a frame where Escape is ignored, it claims the input token and
    /// advances the drag.
    /// </summary>
    protected override void OnUpdateState()
    {
        base.OnUpdateState();
        if (dragSpellInfo.isStartDrag == false && mBookTutorial.isPlaying == false && Input.GetKeyDown(KeyCode.Escape))
        {
            this.OnQuit(null);
        }
        else 
        {
            Singleton<UIToken>.IN.ToggleSingleToken(GameToken.RuntimeSpellBook);
            dragSpellInfo.Update();
        }
    }

    /// <summary>
    /// A null spell blanks the panel. Selecting the spell already shown does nothing, so the panel
    /// is rebuilt only when the selection changes.
    /// </summary>
    private void UpdateSpellInfomation(BaseSpell spell)
    {
        if (spell == null)
        {
            ClearSpellInformationInternel();
            m_informationData.spell = null;
            return;
        }

        if (m_informationData.spell != spell)
        {
            m_informationData.spell = spell;
            m_informationData.updated = true;
            UpdateSpellInformationInternel();
        }
    }

    /// <summary>
    /// Fills the detail panel for the current spell. Reset first zeroes every alpha, and this
    /// method then sets them back to 1 further down. Running the method again without a new
    /// selection does nothing, because the updated flag is cleared at its start.
    /// </summary>
    private void UpdateSpellInformationInternel()
    {
        if (m_informationData.updated)
        {
            m_informationData.updated = false;
            this.m_informationData.Reset();

            BaseSpell spell = m_informationData.spell;

            this.spellSymbol.enabled = true;
            this.spellSymbol.spriteName = spell.spriteName;
            this.spellNameLabel.text = spell.config.localizationName;
            this.spellNameBG.GetComponent<UIStretch>().Refresh();
            this.spellNameBG.GetComponent<UIAnchor>().Refresh();

            // Five level pips. Pip i is lit when i + 1 <= level, so level 3 lights pips 0 to 2.
            // The spellLevel array needs at least five entries.
            for (int i = 0; i < 5; i++)
            {
                if (i + 1 <= spell.level)
                {
                    this.spellLevel[i].enabled = true;
                }
                else
                {
                    this.spellLevel[i].enabled = false;
                }
            }

            this.spellComment.text = spell.commentText;
            this.spellWeather.enabled = true;

            // Only the power icon depends on the weather type here. AllEfficient and RuneDisable
            // show the full-power sprite, and DamageDown and AllDisable show the reduced one.
            WeatherEfficientType type = spell.GetWeatherEfficientType();
            switch (type)
            {
                case WeatherEfficientType.AllEfficient:
                case WeatherEfficientType.RuneDisable:
                    this.spellWeather.spriteName = "战斗UI_power100";
                    break;
                case WeatherEfficientType.DamageDown:
                case WeatherEfficientType.AllDisable:
                    this.spellWeather.spriteName = "战斗UI_power70";
                    break;
            }

            if (spell.rune == null)
            {
                runeSymbol.enabled = false;
                runeBlockSymbol.enabled = false;
            }
            else
            {
                this.runeSymbol.enabled = true;
                this.runeSymbol.spriteName = spell.rune.spriteName;

                // The rune is drawn normally only when the weather leaves runes working. For the
                // other types it is greyed to 0.3 and covered with the block sprite.
                switch (type)
                {
                    case WeatherEfficientType.AllEfficient:
                    case WeatherEfficientType.DamageDown:
                        this.runeSymbol.color = Color.white;
                        this.runeBlockSymbol.enabled = false;
                        break;
                    default:
                        this.runeSymbol.color = new Color(0.3f, 0.3f, 0.3f, 1f);
                        this.runeBlockSymbol.enabled = true;
                        break;

                }
            } 

            // The [C0DAC5] ... [-] wrappers are NGUI color markup that tint the value text.
            this.spellType.text = "[C0DAC5]" + spell.config.localizationClass + "[-]";

            // typeIdx 0 and 4 show the localized all-weather label instead of the spell's own
            // weather.
            if (spell.typeIdx == 0 || spell.typeIdx == 4)
            {
                this.weatherType.text = "[C0DAC5]" + DataLibrary.IN.FindParam("本地化.天气类型.全天候").stringValue + "[-]";
            }
            else 
            {
                this.weatherType.text = "[C0DAC5]" + spell.config.localizationWeather + "[-]";
            }
            // Cost and cooldown are shown rounded to the nearest integer.
            this.cost.text = "[C0DAC5]" + Mathf.RoundToInt(spell.cost) + "[-]";

            this.cooldown.text = "[C0DAC5]" + Mathf.RoundToInt(spell.cooldown) + "[-]";

            float globalAlpha = 1f;
            Vector3 scale;
            float spriteScale;

            globalAlpha = 1f;
            this.spellSymbol.alpha = globalAlpha;
            scale = new Vector3(77, 77, 1f);
            this.spellSymbol.cachedTransform.localScale = scale;
            

            this.spellNameLabel.alpha = globalAlpha;
            this.spellWeather.alpha = globalAlpha;
            for (int i = 0; i < spellLevel.Length; i++)
            {
                this.spellLevel[i].alpha = globalAlpha;
            }

            spriteScale = 64f;
            this.runeSymbol.alpha = globalAlpha;
            this.runeSymbol.cachedTransform.localScale = new Vector3(spriteScale, spriteScale, 1f);
            this.runeBlockSymbol.alpha = globalAlpha;
            this.runeBlockSymbol.cachedTransform.localScale = new Vector3(spriteScale, spriteScale, 1f);

            this.spellComment.alpha = globalAlpha;
            this.spellType.alpha = globalAlpha;
            this.cost.alpha = globalAlpha;
            this.weatherType.alpha = globalAlpha;
            this.cooldown.alpha = globalAlpha;
        }
    }

    /// <summary>
    /// Hides or empties every detail widget and clears the time and updated flags. Alphas are left
    /// untouched, so the next fill makes the widgets visible again.
    /// </summary>
    private void ClearSpellInformationInternel()
    {
        this.m_informationData.time = 0f;
        this.m_informationData.updated = false;
        this.spellSymbol.enabled = false;
        this.spellNameLabel.text = string.Empty;
        for (int i = 0; i < 5; i++)
        {
            this.spellLevel[i].enabled = false;
        }
        this.spellComment.text = string.Empty;
        this.spellWeather.enabled = false;
        this.runeSymbol.enabled = false;
        this.runeBlockSymbol.enabled = false;
        this.spellType.text = string.Empty;
        this.weatherType.text = string.Empty;
        this.cost.text = string.Empty;
        this.cooldown.text = string.Empty;
    }

    /// <summary>
    /// Only SelectSpell sets this.
    /// </summary>
    public BaseSpell currentSelectedSpell { get; private set; }

    public bool isSpellDragNow 
    {
        get { return this.dragSpellInfo.isStartDrag; }
    }

    /// <summary>
    /// Finds the first row slot holding a spell with this name and returns that slot's loaded flag.
    /// It returns false when no row holds the spell.
    /// </summary>
    public bool IsSpellUsed(string name)
    {
        for (int i = 0; i < this.spellScrollPanel.nodeCount; i++)
        {
            var node = this.spellScrollPanel.GetNodeAt(i) as NRuntimeSpellPrototype.SpellNode;
            if (node.slots[0].spell != null && node.slots[0].spell.name == name)
            {
                return node.slots[0].isLoaded;
            }

            if (node.slots[1].spell != null && node.slots[1].spell.name == name)
            {
                return node.slots[1].isLoaded;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the world position of the sprite that shows the named spell. Rows without an
    /// NRuntimeSpellPrototype are skipped. When nothing matches, the result is Vector3.zero and not
    /// an error.
    /// </summary>
    public Vector3 GetSpellPosition(string name)
    {
        for (int i = 0; i < this.spellScrollPanel.nodeCount; i++)
        {
            var node = this.spellScrollPanel.GetNodeAt(i) as NRuntimeSpellPrototype.SpellNode;
            var prototype = node.prototype as NRuntimeSpellPrototype;
            if (prototype != null)
            {
                if (node.slots[0].spell != null && node.slots[0].spell.name == name)
                {
                    return prototype.info[0].spell.cachedTransform.position;
                }

                if (node.slots[1].spell != null && node.slots[1].spell.name == name)
                {
                    return prototype.info[1].spell.cachedTransform.position;
                }
            }
        }
        return Vector3.zero;
    }

    /// <summary>
    /// Re-tags the UIButtonMessage on every menu spell slot. True routes the slots to the spell
    /// book, and false routes them back to the game.
    /// </summary>
    public void ToggleSpellSlot(bool toggle)
    {
        if (toggle)
        {
            var menuUI = SingletonBehavirour.GetInstance<NRuntimeMenuUI>();
            for (int i = 0; i < menuUI.spellSlots.Count; i++)
            {
                menuUI.spellSlots[i].GetComponent<UIButtonMessage>().token = GameToken.RuntimeSpellBook;
            }
        }
        else
        {
            var menuUI = SingletonBehavirour.GetInstance<NRuntimeMenuUI>();
            for (int i = 0; i < menuUI.spellSlots.Count; i++)
            {
                menuUI.spellSlots[i].GetComponent<UIButtonMessage>().token = GameToken.Game;
            }
        }
    }

    /// <summary>
    /// The scroll panel is refreshed after the selection changes so the rows can redraw against the
    /// new currentSelectedSpell.
    /// </summary>
    public void SelectSpell(BaseSpell spell)
    {
        currentSelectedSpell = spell;
        this.UpdateSpellInfomation(spell);
        this.spellScrollPanel.Refresh();
    }

    /// <summary>
    /// Dragging out of the book is allowed only on the pre-battle visit, except in the editor,
    /// where it is always allowed.
    /// </summary>
    public void StartDragSpell(NRuntimeSpellPrototype.SpellNode.SlotInfo spellNodeSlot, BaseSpell spell)
    {
        if (this.isFirstEnter == false && Application.isEditor == false)
        {
            return;
        }

        this.dragSpellInfo.StartDragSpell(spellNodeSlot, spell);
    }

    public void StartDragSpell(NRunimeMenuSpellSlot fromSlot)
    { 
    
    }

    #region 魔法从魔法书拖出拖回
    #region ReturnDragSpell

    /// <summary>
    /// Pairs a flag with the slot it depends on. isReturnElement is true exactly while returnSlot
    /// is set, and Clear unsets it.
    /// </summary>
    private class ReturnDragSpellElement
    {
        public bool isReturnElement
        {
            get { return this.returnSlot != null; }
        }
        public NRunimeMenuSpellSlot returnSlot;

        public void Clear()
        {
            returnSlot = null;
        }
    }

    #endregion
    #endregion

    #region DragSpell

    /// <summary>
    /// Drag state for one spell at a time. A drag starts either from a book row slot (nodeSlot) or
    /// from a menu spell slot (isFromSlot). Update moves the drag sprite to the pointer and ends
    /// the drag when the touch is released. Dispose resets all state, so a later start is accepted.
    /// </summary>
    private class DragSpellInformation
    {
        public NRuntimeSpellBook spellBook { get; set; }

        public bool isStartDrag { get; private set; }
        public bool isFromSlot
        {
            get { return m_slot != null; }
        }
        public NRuntimeSpellPrototype.SpellNode.SlotInfo nodeSlot
        {
            get { return m_nodeSlot; }
        }

        private NRuntimeSpellPrototype.SpellNode.SlotInfo m_nodeSlot;
        private NRunimeMenuSpellSlot m_slot;
        
        private Transform m_spellTrans;
        private NRuntimeSpellBookDragSpell m_dragSprite;

        private BaseSpell m_spell;

        public DragSpellInformation(NRuntimeSpellBook spellBook)
        {
            this.spellBook = spellBook;
            this.m_spellTrans = spellBook.dragSprite.transform;
            this.m_dragSprite = spellBook.dragSprite;
        }

        /// <summary>
        /// A second start during a drag is ignored. The pickup sound plays even when the spell is
        /// null, but a drag begins only for a real spell.
        /// </summary>
        public void StartDragSpell(NRuntimeSpellPrototype.SpellNode.SlotInfo spellNodeSlot, BaseSpell spell)
        {
            if (this.isStartDrag)
            {
                return;
            }

            GameAudioManager.PlaySound("拾起（拖动时）");
            if (spell != null)
            {
                isStartDrag = true;

                this.m_nodeSlot = spellNodeSlot;
                this.m_spell = spell;
                this.spellBook.SelectSpell(spell);
                GameAudioManager.PlaySound("换页");

                this.m_dragSprite.Show(spell);
                this.Update();
                // The book refreshes the row flags so the source row slot counts as loaded while
                // its spell is being dragged.
                this.spellBook.RefreshDragableSpell();
            }
        }

        /// <summary>
        /// The spell is taken out of the menu slot for the duration of the drag. The slot is passed
        /// back on release so the menu can decide where the spell ends up.
        /// </summary>
        public void StartDragSpell(NRunimeMenuSpellSlot fromSlot)
        {
            if (this.isStartDrag || fromSlot == null || fromSlot.spell == null)
            {
                return;
            }

            GameAudioManager.PlaySound("拾起（拖动时）");

            this.isStartDrag = true;

            this.m_slot = fromSlot;
            this.m_spell = m_slot.spell;
            this.spellBook.SelectSpell(m_spell);
            GameAudioManager.PlaySound("换页");

            this.m_dragSprite.Show(m_spell);
            this.m_slot.spell = null;

            this.Update();
        }

        /// <summary>
        /// Called once at the start and then every frame from OnUpdateState. The pointer's screen
        /// position is turned into UI-camera world space, and only x and y are applied to the drag
        /// sprite.
        /// </summary>
        public void Update()
        {
            if (this.isStartDrag)
            {
                var prevPosition = this.m_spellTrans.position;
                var worldPosition = UICamera.mainCamera.ScreenToWorldPoint(Toucher.mousePosition);
 
                TransformHelper.PositionXY(this.m_spellTrans, worldPosition.x, worldPosition.y);
                
                // On release, the menu UI receives the spell, the drop point and the origin slot
                // (null when the drag came from the book). State is cleared before
                // RefreshDragableSpell, so the source row is no longer excluded and its flag
                // reflects where the spell actually landed.
                if (Toucher.isTouch == false)
                {
                    GameAudioManager.PlaySound("拾起（拖动时）");
                    var menuUI = SingletonBehavirour.GetInstance<NRuntimeMenuUI>();
                    if(isFromSlot == false)
                    { 
                        menuUI.AcceptMenuSpellSlot(this.m_spell, worldPosition, null);
                    }
                    else
                    {
                        menuUI.AcceptMenuSpellSlot(this.m_spell, worldPosition, this.m_slot);
                    }  

                    this.m_dragSprite.Hide();
                    Dispose();
                    this.spellBook.RefreshDragableSpell();
                }
            }
        }

        public void Dispose()
        {
            this.isStartDrag = false;
            this.m_nodeSlot = null;
            this.m_slot = null;
            this.m_spell = null;
        }
    }

    #endregion

    #region InformationData

    /// <summary>
    /// Detail-panel state: the spell shown, a dirty flag checked by UpdateSpellInformationInternel,
    /// and a timer. This class only ever resets the timer to zero.
    /// </summary>
    private class InformationData
    {
        public bool updated;
        public NRuntimeSpellBook book;
        public BaseSpell spell;
        public float time;

        public InformationData(NRuntimeSpellBook book)
        {
            this.book = book;
        }

        /// <summary>
        /// Hides the detail widgets by alpha instead of disabling them. runeBlockSymbol is not part
        /// of this set.
        /// </summary>
        public void Reset()
        {
            this.time = 0f;
            this.book.spellSymbol.alpha = 0f;
            this.book.spellNameLabel.alpha = 0f;
            this.book.spellWeather.alpha = 0f;
            for (int i = 0; i < book.spellLevel.Length; i++)
            {
                book.spellLevel[i].alpha = 0f;
            }
            book.runeSymbol.alpha = 0f;
            book.spellComment.alpha = 0f;

            book.spellType.alpha = 0f;
            book.cost.alpha = 0f;
            book.weatherType.alpha = 0f;
            book.cooldown.alpha = 0f;
        }
    }

    #endregion

    /// <summary>
    /// Must be assigned before the first enter, because DragSpellInformation's constructor reads
    /// its transform.
    /// </summary>
    public NRuntimeSpellBookDragSpell dragSprite;

    /// <summary>
    /// Pumps the tutorial every frame in any menu state, independent of OnUpdateState.
    /// </summary>
    protected override void Update()
    {
        base.Update();
        mBookTutorial.Update();
    }

    /// <summary>
    /// Recomputes each row slot's loaded flag only while the menu is entering, updating or exiting.
    /// A slot counts as loaded if its spell sits in a menu spell slot, or if it is the book slot
    /// the current drag started from. Every row is redrawn afterwards.
    /// </summary>
    public void RefreshDragableSpell()
    {
        if (m_state == MenuState.Enter || m_state == MenuState.Update || m_state == MenuState.Exit)
        {
            NRuntimeSpellPrototype.SpellNode.SlotInfo exceptSlot = null;
            if (this.dragSpellInfo.isStartDrag && this.dragSpellInfo.nodeSlot != null)
            {
                exceptSlot = this.dragSpellInfo.nodeSlot;
            }

            for (int i = 0; i < this.spellScrollPanel.nodeCount; i++)
            {
                var node = this.spellScrollPanel.GetNodeAt(i) as NRuntimeSpellPrototype.SpellNode;
                node.slots[0].isLoaded = this.SpellLoadOnMenuSlot(node.slots[0].spell) || exceptSlot == node.slots[0];
                node.slots[1].isLoaded = this.SpellLoadOnMenuSlot(node.slots[1].spell) || exceptSlot == node.slots[1];
                node.Refresh();
            }
        }
    }

    /// <summary>
    /// Stores one config ID per menu spell slot by index, using -1 for an empty slot.
    /// RefreshLoadedSpell reads the same values back.
    /// </summary>
    private void SaveLoadedSpell()
    {
        Debug.Log("保存装载的魔法");

        var player = Singleton<GameManager>.IN.player;
        var menuUI = SingletonBehavirour.GetInstance<NRuntimeMenuUI>();
        var spellSlots = menuUI.spellSlots;

        for (int i = 0; i < spellSlots.Count; i++)
        {
            NRunimeMenuSpellSlot slot = spellSlots[i];
            if (slot.spell == null)
            {
                player.spellPackage.SetLoadedSpellConfigID(i, -1);
            }
            else
            {
                player.spellPackage.SetLoadedSpellConfigID(i, slot.spell.magicConfigIndex);
            }
        }
    }

    /// <summary>
    /// Restores each menu slot from the stored config IDs. An ID whose spell is no longer in the
    /// package leaves the slot empty and triggers one player save after the loop.
    /// </summary>
    public void RefreshLoadedSpell()
    {
        Debug.Log("从存档中读取加载的魔法");

        bool isReCrate = false; 

        var player = Singleton<GameManager>.IN.player;
        var menuUI = SingletonBehavirour.GetInstance<NRuntimeMenuUI>();
        var spellSlots = menuUI.spellSlots;
        for (int i = 0; i < spellSlots.Count; i++)
        {
            var slot = spellSlots[i];
            var spellID = player.spellPackage.GetLoadedSpellConfigID(i);
            if (spellID == -1)
            {
                slot.spell = null;
            }
            else
            {
                var spell = player.spellPackage.GetSpell(Singleton<GameManager>.IN.magicConfig[spellID].name);
                if (spell == null)
                {
                    isReCrate = true;
                }
                slot.spell = spell;
            }
        }

        this.RefreshDragableSpell();

        if (isReCrate)
        {
            Singleton<GameManager>.IN.player.Save();
        }
    }

    /// <summary>
    /// A null spell is never treated as loaded. Otherwise the spell is loaded exactly when the menu
    /// UI finds a slot holding it.
    /// </summary>
    private bool SpellLoadOnMenuSlot(BaseSpell spell)
    {
        if (spell == null)
        {
            return false;
        }

        var menuUI = SingletonBehavirour.GetInstance<NRuntimeMenuUI>();
        return menuUI.FindSpellSlot(spell) != null;
    }

    /// <summary>
    /// A click on a filled menu slot picks that spell up, but only on the pre-battle visit, only in
    /// the Update state and only when no drag is running.
    /// </summary>
    public void OnSpellSlotClick(GameObject go)
    {
        if (this.isFirstEnter == false)
        {
            return;
        }
        if (this.dragSpellInfo.isStartDrag)
        {
            return;
        }

        if (this.m_state == MenuState.Update)
        {
            var slot = go.GetComponent<NRunimeMenuSpellSlot>();
            if (slot.spell != null)
            {
                dragSpellInfo.StartDragSpell(slot);

            }
        }
    }

    /// <summary>
    /// Acts only when the shown spell has a rune. A working rune opens its detail view at the
    /// clicked object's position, and a disabled rune shows the locked-rune prompt.
    /// </summary>
    public void OnRuneSlotClick(GameObject go)
    {
        if (this.m_informationData != null && this.m_informationData.spell != null && this.m_informationData.spell.rune != null)
        {
            BaseSpell spell = this.m_informationData.spell;
            if (spell.isRuneDiable == false)
            {
                NCommentMenu.ShowMenu().ShowRuneInformationView(go.transform.position, this.m_informationData.spell.rune,false);
            }
            else 
            {
                NInquiryMenu.Show(NInquiryMenu.Mode.LockRune, null, null);
            }
        }
    }

    /// <summary>
    /// Outside the pre-battle visit this closes at once. Before battle it counts filled slots
    /// against the number that could be filled, which is the smaller of the slot count and the
    /// owned spell count. For example, with 4 slots, 2 owned spells and 2 equipped, the limit is 2
    /// and the menu exits directly. Zero equipped spells or a partial fill open a prompt first.
    /// </summary>
    private void OnQuit(GameObject go)
    {
        this.spellScrollPanel.mouseEnabled = false;
        if (this.isFirstEnter)
        {
            int spellNum = 0;
            NRuntimeMenuUI menuUI = SingletonBehavirour.GetInstance<NRuntimeMenuUI>();
            for (int i = 0; i < menuUI.spellSlots.Count; i++)
            {
                if (menuUI.spellSlots[i].spell != null)
                {
                    spellNum++;
                }
            }

            int spellSlotsNum = menuUI.spellSlots.Count;
            spellSlotsNum = Mathf.Min(spellSlotsNum, Singleton<GameManager>.IN.player.spellPackage.spells.Count);
            if (spellNum == 0)
            {
                // Switching to the Exit state while a prompt is open stops OnUpdateState from
                // running. Each prompt's callbacks restore the Update state, and the cancel
                // callback also turns mouse input back on.
                this.m_state = MenuState.Exit;
                NInquiryMenu.Show(NInquiryMenu.Mode.NoSpellEquip, () =>
                {
                    this.spellScrollPanel.mouseEnabled = true;
                    this.m_state = MenuState.Update;
                }, null);
            }
            else if (spellNum < spellSlotsNum)
            {
                if (BaseGame.runtimeLevel.level > 1)
                {
                    this.m_state = MenuState.Exit;
                    NInquiryMenu.Show(NInquiryMenu.Mode.StartGame, () =>
                    {
                        this.m_state = MenuState.Update;
                        this.Exit();
                    }, () =>
                    {
                        this.spellScrollPanel.mouseEnabled = true;
                        this.m_state = MenuState.Update;
                    });
                }
                else if (menuUI.FindSpellSlot("抛锚") == null || menuUI.FindSpellSlot("愤怒的小鸟") == null)
                {
                    this.m_state = MenuState.Exit;
                    NInquiryMenu.Show(NInquiryMenu.Mode.TutorialSpellEquip, () =>
                    {
                        this.spellScrollPanel.mouseEnabled = true;
                        this.m_state = MenuState.Update;
                    }, null);
                }
                else
                {
                    this.m_state = MenuState.Exit;
                    NInquiryMenu.Show(NInquiryMenu.Mode.StartGame, () =>
                    {
                        this.m_state = MenuState.Update;
                        this.Exit();
                    }, () =>
                    {
                        this.spellScrollPanel.mouseEnabled = true;
                        this.m_state = MenuState.Update;
                    });
                }
            }
            else
            {
                this.Exit();
            }
        }
        else
        {
            this.Exit();
        }
    }
}
