/*
 * Presents a spell book's drag-and-drop visuals, a tutorial that animates a spell flying into an
 * empty menu slot, scroll-list rows of two spells each, and a formatter that fills numbered
 * placeholders in description text. NRuntimeSpellPrototype turns a press on a row into either a
 * spell drag on the book or a scroll of the panel, depending on which axis the pointer moves along
 * first. While the tutorial is playing, its Update is polled each frame; it shows
 * NRuntimeSpellBookDragSpell at the first spell's position and tweens it toward a target slot.
 * Once any menu slot holds a spell, the tutorial stops for good.
 */
using Com.Game;
using Com.Game.Spell;
using Holoville.HOTween;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>
/// Floating icon with selector, weather, rune and rune-block overlays; the tutorial positions it
/// and tweens it between book and menu slot.
/// </summary>
public class NRuntimeSpellBookDragSpell : MonoBehaviour
{
    public UISprite spellSymbol;

    public UISprite selector;

    public UISprite weather;

    public UISprite rune;

    public UISprite runeBlock;

    public UISprite handSprtie;

    /// <summary>
    /// Fades every overlay in from zero over 0.2 to 0.3 seconds while the symbol shrinks from 0.8
    /// to 0.55 pixel scale.
    /// </summary>
    public void Show(BaseSpell spell)
    {
        gameObject.SetActive(true);
        // Overlays are enabled or disabled before the fade, so a disabled sprite stays hidden even
        // though its alpha is tweened.
        UpdateSpellInfomation(spell);
        spellSymbol.alpha = 0f;
        selector.alpha = 0f;
        weather.alpha = 0f;
        rune.alpha = 0f;
        runeBlock.alpha = 0f;
        // Restores full scale, since Hide leaves the object shrunk to 0.3 and only deactivated.
        base.transform.localScale = Vector3.one;
        spellSymbol.pixelScale = new Vector3(0.8f, 0.8f, 1f);
        Hotweener.MoveTo(spellSymbol, 0.2f, "alpha", 1, EaseType.EaseInQuart, 0f, null, null);
        Hotweener.MoveTo(spellSymbol, 0.2f, "pixelScale", new Vector3(0.55f, 0.55f, 1f), EaseType.EaseInQuart, 0f, null, null);
        Hotweener.MoveTo(selector, 0.3f, "alpha", 1, EaseType.EaseInQuart, 0f, null, null);
        Hotweener.MoveTo(weather, 0.3f, "alpha", 1, EaseType.EaseInQuart, 0f, null, null);
        Hotweener.MoveTo(rune, 0.3f, "alpha", 1, EaseType.EaseInQuart, 0f, null, null);
        Hotweener.MoveTo(runeBlock, 0.3f, "alpha", 1, EaseType.EaseInQuart, 0f, null, null);
    }

    /// <summary>
    /// Shrinks the object to 0.3 scale and fades all overlays to zero over 0.2 seconds, then
    /// deactivates it.
    /// </summary>
    public void Hide()
    {
        Hotweener.MoveTo(base.transform, 0.2f, "localScale", new Vector3(0.3f, 0.3f, 1f), EaseType.EaseInQuart, 0f, null, null);
        Hotweener.MoveTo(spellSymbol, 0.2f, "alpha", 0, EaseType.EaseInQuart, 0f, null, null);
        Hotweener.MoveTo(selector, 0.2f, "alpha", 0, EaseType.EaseInQuart, 0f, null, null);
        Hotweener.MoveTo(weather, 0.2f, "alpha", 0, EaseType.EaseInQuart, 0f, null, null);
        Hotweener.MoveTo(rune, 0.2f, "alpha", 0, EaseType.EaseInQuart, 0f, null, null);
        // Only the rune-block fade carries the completion callback; all five fades share the same
        // duration, so the object deactivates when they finish together.
        Hotweener.MoveTo(runeBlock, 0.2f, "alpha", 0, EaseType.EaseInQuart, 0f, delegate
        {
            gameObject.SetActive(false);
        }, null);
    }

    /// <summary>
    /// Enables each overlay only when its condition holds and touches the enabled flag only when it
    /// differs from the wanted state.
    /// </summary>
    public void UpdateSpellInfomation(BaseSpell spell)
    {
        // With no spell, every overlay, selector included, is hidden.
        if (spell == null)
        {
            if (spellSymbol.enabled)
            {
                spellSymbol.enabled = false;
            }
            if (weather.enabled)
            {
                weather.enabled = false;
            }
            if (selector.enabled)
            {
                selector.enabled = false;
            }
            if (rune.enabled)
            {
                rune.enabled = false;
            }
            if (runeBlock.enabled)
            {
                runeBlock.enabled = false;
            }
            return;
        }
        if (!spellSymbol.enabled)
        {
            spellSymbol.enabled = true;
        }
        spellSymbol.spriteName = spell.spriteName;
        WeatherEfficientType weatherEfficientType = spell.GetWeatherEfficientType();
        // AllDisable and DamageDown show the weather marker; any other type hides it.
        if (weatherEfficientType == WeatherEfficientType.AllDisable || weatherEfficientType == WeatherEfficientType.DamageDown)
        {
            if (!weather.enabled)
            {
                weather.enabled = true;
            }
        }
        else if (weather.enabled)
        {
            weather.enabled = false;
        }
        if (!selector.enabled)
        {
            selector.enabled = true;
        }
        // Without a rune, both the rune icon and its block marker are hidden and the method ends.
        if (spell.rune == null)
        {
            if (rune.enabled)
            {
                rune.enabled = false;
            }
            if (runeBlock.enabled)
            {
                runeBlock.enabled = false;
            }
            return;
        }
        if (!rune.enabled)
        {
            rune.enabled = true;
        }
        rune.spriteName = spell.rune.equipSpriteName;
        // The block marker goes over the rune for AllDisable or RuneDisable weather; every other
        // type clears it.
        if (weatherEfficientType == WeatherEfficientType.AllDisable || weatherEfficientType == WeatherEfficientType.RuneDisable)
        {
            if (!runeBlock.enabled)
            {
                runeBlock.enabled = true;
            }
            return;
        }
        if (runeBlock.enabled)
        {
            runeBlock.enabled = false;
        }
    }
}
/// <summary>
/// Serialized so its sprite references can be set in the inspector; the owning spell book drives it
/// through Play, Update and Stop.
/// </summary>
[Serializable]
public class NRuntimeSpellBookTutorial
{
    [SerializeField]
    private NRuntimeSpellBookDragSpell mDragSpell;

    [SerializeField]
    private UISprite mHandSprite;

    /// <summary>
    /// Book consulted for drag state, spell positions, used-spell checks and its scroll panel's
    /// drag flag.
    /// </summary>
    private NRuntimeSpellBook mSpellBook;

    /// <summary>
    /// True from the moment a fly animation starts until it finishes or is cut short by a real
    /// drag.
    /// </summary>
    private bool mSpellAnimationPlaying;

    /// <summary>
    /// Seconds left before the next fly animation may start; counts down by Timer.appDeltaTime.
    /// </summary>
    private float mSpellAnimationDelay;

    /// <summary>
    /// Latched once any menu slot is filled; after that no further animation starts.
    /// </summary>
    private bool mSpellAnimationComplete;

    public NRuntimeSpellBookTutorial(NRuntimeSpellBook spellBook)
    {
        this.mSpellBook = spellBook;
    }

    public bool isPlaying { get; set; }

    /// <summary>
    /// Starts the tutorial dialogue and resets animation state so the first fly can begin on the
    /// next Update with no delay.
    /// </summary>
    public void Play()
    {
        this.isPlaying = true;
        BaseGame.runtimeGame.dialogueUI.PlayTutorialDialogue("0-0 DragMagic", false);
        this.mSpellAnimationPlaying = false;
        this.mSpellAnimationDelay = 0f;
        this.mSpellAnimationComplete = false;
    }

    /// <summary>
    /// Clears isPlaying, so Update does nothing from then on, and deactivates the drag icon at once
    /// without a fade.
    /// </summary>
    public void Stop()
    {
        this.isPlaying = false;
        this.mDragSpell.gameObject.SetActive(false);
    }

    public void Update()
    {
        if (this.isPlaying)
        {
            // Countdown may go below zero; the start condition only checks for zero or less.
            if (this.mSpellAnimationDelay > 0f)
            {
                this.mSpellAnimationDelay -= Timer.appDeltaTime;
            }
            // A real drag by the player cancels the demo: running tweens on the icon are killed
            // before Hide so the move does not keep running against the shrink.
            if (this.mSpellBook.isSpellDragNow && this.mSpellAnimationPlaying)
            {
                this.mSpellAnimationPlaying = false;
                HOTween.Kill(this.mDragSpell.transform);
                this.mDragSpell.Hide();
            }

            if (!this.mSpellAnimationComplete)
            {
                bool allSlotsEmpty = true;
                NRuntimeMenuUI menuUI = SingletonBehavirour.GetInstance<NRuntimeMenuUI>();
                // Slots from index 4 upward are scanned first, then 3 down to 0; this requires at
                // least four slots or the indexing throws.
                for (int i = 4; i < menuUI.spellSlots.Count; i++)
                {
                    NRunimeMenuSpellSlot slot = menuUI.spellSlots[i];
                    if (slot.spell != null)
                    {
                        allSlotsEmpty = false;
                    }
                }
                for (int j = 3; j >= 0; j--)
                {
                    NRunimeMenuSpellSlot slot = menuUI.spellSlots[j];
                    if (slot.spell != null)
                    {
                        allSlotsEmpty = false;
                    }
                }
                // A spell in any slot means the player has done the step, so the dialogue and the
                // tutorial both stop.
                if (!allSlotsEmpty)
                {
                    this.mSpellAnimationComplete = true;
                    HOTween.Kill(this.mDragSpell.transform);
                    this.mDragSpell.Hide();
                    BaseGame.runtimeGame.dialogueUI.Stop();
                    this.Stop();
                }
            }

            // A new fly starts only when none is running, the delay has run out, the player is not
            // dragging and the tutorial is not finished.
            if ((!this.mSpellAnimationPlaying) && this.mSpellAnimationDelay <= 0f && (!this.mSpellBook.isSpellDragNow) && (!this.mSpellAnimationComplete))
            {
                bool slotsEmpty = true;
                NRunimeMenuSpellSlot targetSlot = null;
                NRuntimeMenuUI menuUI = SingletonBehavirour.GetInstance<NRuntimeMenuUI>();
                // The first empty slot is picked in the order 4 upward, then 3 down to 0. Since
                // the fly only starts when every slot is empty, with six slots the target is slot
                // 4, and with exactly four it is slot 3.
                for (int k = 4; k < menuUI.spellSlots.Count; k++)
                {
                    NRunimeMenuSpellSlot slot = menuUI.spellSlots[k];
                    if (slot.spell == null)
                    {
                        if (targetSlot == null)
                        {
                            targetSlot = slot;
                        }
                    }
                    else
                    {
                        slotsEmpty = false;
                    }
                }
                for (int l = 3; l >= 0; l--)
                {
                    NRunimeMenuSpellSlot slot = menuUI.spellSlots[l];
                    if (slot.spell == null)
                    {
                        if (targetSlot == null)
                        {
                            targetSlot = slot;
                        }
                    }
                    else
                    {
                        slotsEmpty = false;
                    }
                }
                // Also waits while the book's scroll panel is being dragged.
                if (targetSlot != null && slotsEmpty && (!this.mSpellBook.spellScrollPanel.isDrag))
                {
                    this.mSpellAnimationPlaying = true;
                    // Demonstrates with the spell named by the first magic config entry, looked up
                    // in the player's spell package.
                    BaseSpell spell = GameManager.IN.player.spellPackage.GetSpell(GameManager.IN.magicConfig[0].name);
                    // If that spell is already in use, the icon is not shown, yet MoveSpellElement
                    // still runs and resets the animation flags when it finishes.
                    if (!this.mSpellBook.IsSpellUsed(spell.name))
                    {
                        this.mDragSpell.transform.position = this.mSpellBook.GetSpellPosition(spell.name);
                        this.mDragSpell.Show(spell);
                        // Parents the hand sprite to the icon at zero local offset so it travels
                        // along with it.
                        this.mHandSprite.cachedTransform.parent = this.mDragSpell.transform;
                        this.mHandSprite.cachedTransform.localPosition = Vector3.zero;
                        this.mHandSprite.MakePixelPerfect();
                        this.mHandSprite.gameObject.SetActive(true);
                    }
                    this.MoveSpellElement(targetSlot);
                }
            }
        }
    }

    /// <summary>
    /// Tweens the icon's world position to the slot's sprite over 2 seconds after a 1 second delay;
    /// on completion it hides the icon and hand and sets a 2 second wait before the next attempt.
    /// </summary>
    private void MoveSpellElement(NRunimeMenuSpellSlot _slot)
    {
        Hotweener.To(this.mDragSpell.transform, 2f, "position", new Holoville.HOTween.Plugins.Core.PlugVector3(_slot.spellSprite.cachedTransform.position), EaseType.EaseOutQuart, 1f, delegate
        {
            this.mSpellAnimationPlaying = false;
            this.mDragSpell.Hide();
            this.mHandSprite.gameObject.SetActive(false);
            this.mSpellAnimationDelay = 2f;
        }, null);
    }
}
/// <summary>
/// Scroll-list row view that draws two spell cells and turns presses on them into selection, spell
/// drag or panel scroll.
/// </summary>
public class NRuntimeSpellPrototype : NNScrollPrototype
{
    /// <summary>
    /// Row data holding two slots; the value returned by volume is fixed at 85 for every row.
    /// </summary>
    public class SpellNode : NNScrollPanel.Node
    {
        /// <summary>
        /// One cell's spell plus an isLoaded flag; a loaded cell is drawn dimmed and cannot start a
        /// drag.
        /// </summary>
        public class SlotInfo
        {
            public BaseSpell spell;

            public bool isLoaded;

            public SlotInfo(BaseSpell spell)
            {
                this.spell = spell;
                this.isLoaded = false;
            }

            public void Dispose()
            {
                this.spell = null;
            }
        }

        private NRuntimeSpellBook m_spellBook;

        private SlotInfo[] m_slots;

        public SlotInfo[] slots
        {
            get
            {
                return this.m_slots;
            }
        }

        public override float volume
        {
            get
            {
                return 85f;
            }
        }

        /// <summary>
        /// Either spell may be null, which leaves that cell drawn empty.
        /// </summary>
        public SpellNode(NRuntimeSpellBook spellBook, NNScrollPanel scrollPanel, BaseSpell spell0, BaseSpell spell1) : base(scrollPanel)
        {
            this.m_spellBook = spellBook;
            this.m_slots = new SlotInfo[]
            {
                new SlotInfo(spell0),
                new SlotInfo(spell1)
            };
        }

        /// <summary>
        /// Matches by reference, slot 0 first, so the same spell in both cells returns slot 0; null
        /// returns the first empty slot, or null if neither is empty.
        /// </summary>
        public SlotInfo GetSlot(BaseSpell spell)
        {
            if (this.m_slots[0].spell == spell)
            {
                return this.m_slots[0];
            }
            if (this.m_slots[1].spell == spell)
            {
                return this.m_slots[1];
            }
            return null;
        }

        /// <summary>
        /// Redraws both cells, marking a cell as selected when its spell is the book's current
        /// selection.
        /// </summary>
        public override void DrawPrototype(float scrollOffset)
        {
            base.DrawPrototype(scrollOffset);
            NRuntimeSpellPrototype spellPrototype = this.prototype as NRuntimeSpellPrototype;
            spellPrototype.UpdateSpellInfomation(0, this.m_slots[0].spell, this.m_spellBook.currentSelectedSpell == this.m_slots[0].spell);
            spellPrototype.UpdateSpellInfomation(1, this.m_slots[1].spell, this.m_spellBook.currentSelectedSpell == this.m_slots[1].spell);
        }

        public override void UpdateNodeInformation(int index, NNScrollPanel.Node previous)
        {
            base.UpdateNodeInformation(index, previous);
        }

        public override void Dispose()
        {
            this.m_spellBook = null;
            this.m_slots = null;
            base.Dispose();
        }
    }

    /// <summary>
    /// Sprite set for one cell; info is indexed 0 for the top cell and 1 for the bottom one.
    /// </summary>
    [Serializable]
    public class SpellInfo
    {
        public UISprite spell;

        public UISprite selector;

        public UISprite weather;

        public UISprite rune;

        public UISprite runeBlock;

        public UISprite background;
    }

    public NRuntimeSpellPrototype.SpellInfo[] info;

    /// <summary>
    /// Press tracking: whether a press is pending, which cell it hit, and where the pointer was
    /// when it began.
    /// </summary>
    private bool m_isPress;

    private int m_pressIndex;

    private Vector2 m_pressPosition;

    /// <summary>
    /// Same overlay rules as the drag icon, plus dimming for loaded cells and a selector shown only
    /// when isSelected is true.
    /// </summary>
    public void UpdateSpellInfomation(int index, BaseSpell spell, bool isSelected)
    {
        NRuntimeSpellPrototype.SpellInfo spellInfo = this.info[index];
        if (spell == null)
        {
            if (spellInfo.spell.enabled)
            {
                spellInfo.spell.enabled = false;
            }
            if (spellInfo.selector.enabled)
            {
                spellInfo.selector.enabled = false;
            }
            if (spellInfo.weather.enabled)
            {
                spellInfo.weather.enabled = false;
            }
            if (spellInfo.rune.enabled)
            {
                spellInfo.rune.enabled = false;
            }
            if (spellInfo.runeBlock.enabled)
            {
                spellInfo.runeBlock.enabled = false;
            }
            return;
        }
        if (!spellInfo.spell.enabled)
        {
            spellInfo.spell.enabled = true;
        }
        spellInfo.spell.spriteName = spell.spriteName;
        // Reads the loaded flag from the row this prototype is currently bound to, so node must be
        // a SpellNode.
        NRuntimeSpellPrototype.SpellNode spellNode = this.node as NRuntimeSpellPrototype.SpellNode;
        if (spellNode.slots[index].isLoaded)
        {
            // Loaded cells are drawn at 30 percent grey to show they are already placed.
            spellInfo.spell.color = new Color(0.3f, 0.3f, 0.3f, 1f);
        }
        else
        {
            spellInfo.spell.color = new Color(1f, 1f, 1f, 1f);
        }
        WeatherEfficientType weatherEfficientType = spell.GetWeatherEfficientType();
        if (weatherEfficientType == WeatherEfficientType.AllDisable || weatherEfficientType == WeatherEfficientType.DamageDown)
        {
            if (!spellInfo.weather.enabled)
            {
                spellInfo.weather.enabled = true;
            }
        }
        else if (spellInfo.weather.enabled)
        {
            spellInfo.weather.enabled = false;
        }
        if (isSelected)
        {
            if (!spellInfo.selector.enabled)
            {
                spellInfo.selector.enabled = true;
            }
        }
        else if (spellInfo.selector.enabled)
        {
            spellInfo.selector.enabled = false;
        }
        if (spell.rune != null)
        {
            if (!spellInfo.rune.enabled)
            {
                spellInfo.rune.enabled = true;
            }
            spellInfo.rune.spriteName = spell.rune.equipSpriteName;
            // In the rune branch, the early returns only follow a state change; every path ends
            // the method there in any case.
            if (weatherEfficientType == WeatherEfficientType.AllDisable || weatherEfficientType == WeatherEfficientType.RuneDisable)
            {
                if (!spellInfo.runeBlock.enabled)
                {
                    spellInfo.runeBlock.enabled = true;
                    return;
                }
            }
            else if (spellInfo.runeBlock.enabled)
            {
                spellInfo.runeBlock.enabled = false;
                return;
            }
        }
        else
        {
            if (spellInfo.rune.enabled)
            {
                spellInfo.rune.enabled = false;
            }
            if (spellInfo.runeBlock.enabled)
            {
                spellInfo.runeBlock.enabled = false;
            }
        }
    }

    public override void Initialize()
    {
        base.Initialize();
    }

    public override void AddToPanel(UIPanel panel)
    {
        base.AddToPanel(panel);
    }

    /// <summary>
    /// Records only the first press until Update clears it; the object named Top maps to cell 0,
    /// anything else to cell 1.
    /// </summary>
    private void OnPrototypePress(GameObject go)
    {
        if (this.m_isPress)
        {
            return;
        }
        this.m_isPress = true;
        this.m_pressPosition = Toucher.mousePosition;
        if (go.name == "Top")
        {
            this.m_pressIndex = 0;
            return;
        }
        this.m_pressIndex = 1;
    }

    /// <summary>
    /// A click selects the cell's spell and plays the page sound only when the cell holds a spell.
    /// </summary>
    private void OnPrototypeClick(GameObject go)
    {
        NRuntimeSpellBook spellBook = SingletonBehavirour.GetInstance<NRuntimeSpellBook>();
        NRuntimeSpellPrototype.SpellNode spellNode = this.node as NRuntimeSpellPrototype.SpellNode;
        if (go.name == "Top")
        {
            if (spellNode.slots[0].spell != null)
            {
                spellBook.SelectSpell(spellNode.slots[0].spell);
                GameAudioManager.PlaySound("换页");
            }
        }
        else
        {
            if (spellNode.slots[1].spell != null)
            {
                spellBook.SelectSpell(spellNode.slots[1].spell);
                GameAudioManager.PlaySound("换页");
            }
        }
    }

    /// <summary>
    /// Decides what a pending press becomes from how far the pointer has moved since it began.
    /// </summary>
    private void Update()
    {
        if (this.m_isPress)
        {
            Vector2 delta = Toucher.mousePosition - this.m_pressPosition;
            // Vertical movement is tested first; for example, on a 1080-pixel-tall screen more
            // than 21.6 pixels starts a drag, even if the horizontal move is also large.
            if (Mathf.Abs(delta.y) > Screen.height * 0.02f)
            {
                NRuntimeSpellBook spellBook = SingletonBehavirour.GetInstance<NRuntimeSpellBook>();
                NRuntimeSpellPrototype.SpellNode.SlotInfo slotInfo = ((NRuntimeSpellPrototype.SpellNode)(this.node)).slots[this.m_pressIndex];
                BaseSpell spell = slotInfo.spell;
                // A loaded or empty cell cannot start a drag; while the vertical threshold is
                // passed, the horizontal branch is skipped, so the press lasts until release.
                if (!slotInfo.isLoaded && spell != null)
                {
                    spellBook.StartDragSpell(slotInfo, spell);
                    this.m_isPress = false;
                }
            }
            else if (Mathf.Abs(delta.x) > Screen.width * 0.02f && this.node != null && this.node.scrollPanel != null)
            {
                // A horizontal move past 2 percent of screen width hands the press to the scroll
                // panel so the list scrolls instead.
                this.node.scrollPanel.OnScrollPanelPress(base.gameObject);
                this.m_isPress = false;
            }
            // Releasing the touch always ends the pending press.
            if (!Toucher.isTouch)
            {
                this.m_isPress = false;
            }
        }
    }
}
/// <summary>
/// Replaces each #index# or #index:format# placeholder with the value at that index, wrapped in
/// bracketed color markup using textColor.
/// </summary>
public static class CommentResolver
{
    private static Dictionary<string, int> indexCache;

    public static string textColor = "32FFFF";

    /// <summary>
    /// For example, Resolve("Deal #0# damage", 12.6) gives "Deal [32FFFF]13[-] damage", and "#0:%#"
    /// with 0.256 gives "[32FFFF]26%[-]".
    /// </summary>
    public static string Resolve(string comment, params object[] valuesObjects)
    {
        // A null template throws at once rather than being treated as empty.
        if (comment == null)
        {
            throw new NullReferenceException();
        }
        string result = string.Empty;
        // Null while copying plain text; a non-null string means the characters are being
        // collected between an opening and a closing '#'.
        string token = null;
        int length = comment.Length;
        for (int i = 0; i < length; i++)
        {
            char c = comment[i];
            if (c == '#')
            {
                if (token == null)
                {
                    token = string.Empty;
                }
                else
                {
                    // The index is the text before the first ':'; int.Parse throws if it is empty
                    // or not numeric.
                    string key = string.Empty;
                    int tokenLength = token.Length;
                    for (int j = 0; j < tokenLength; j++)
                    {
                        char c2 = token[j];
                        if (c2 == ':')
                        {
                            break;
                        }
                        key += c2;
                    }
                    int index = int.Parse(key);
                    // When a colon is present, key is replaced by everything after it, so the
                    // switch below sees the format such as "p" or "%".
                    if (key.Length < tokenLength)
                    {
                        key = token.Substring(key.Length + 1, tokenLength - 1 - key.Length);
                    }
                    if (index >= 0 && index < valuesObjects.Length)
                    {
                        // Any value type works if its ToString parses as a float; the sign is
                        // dropped, so negative values show as positive.
                        float value = float.Parse(valuesObjects[index].ToString());
                        if (value < 0f)
                        {
                            value = -value;
                        }
                        switch (key)
                        {
                            // Format p prints the absolute value without rounding, for example 1.5
                            // stays "1.5".
                            case "p":
                                {
                                    string previous = result;
                                    result = previous + "[" + textColor + "]" + value + "[-]";
                                    break;
                                }
                            // Format % scales by 100 and rounds, so 0.256 becomes 26.
                            case "%":
                                {
                                    value *= 100f;
                                    value = Mathf.RoundToInt(value);
                                    string previous = result;
                                    result = previous + "[" + textColor + "]" + value + "%[-]";
                                    break;
                                }
                            // Without a format, or with an unknown one, the value is rounded to a
                            // whole number.
                            default:
                                {
                                    value = Mathf.RoundToInt(value);
                                    if (value < 0f)
                                    {
                                        value = -value;
                                    }
                                    string previous = result;
                                    result = previous + "[" + textColor + "]" + value + "[-]";
                                    break;
                                }
                        }
                    }
                    else
                    {
                        // An index outside the supplied values throws, with the raw token in the
                        // message.
                        throw new IndexOutOfRangeException("超出参数范围 " + token);
                    }
                    token = null;
                }
            }
            else if (token == null)
            {
                // Plain text outside placeholders is copied as is; text after an unmatched final
                // '#' is never appended.
                result += c;
            }
            else
            {
                token += c;
            }
        }
        return result;
    }
}
