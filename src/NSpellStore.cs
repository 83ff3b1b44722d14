/*
 * Runs the spell store menu: a strip of seven store products (spells or runes) plus a scrolling
 * list of the player's rune slots. On entry it builds one scroll node per rune slot and spawns
 * pooled NSpellStoreElement products. Products report taps, drags and drops back here to update
 * the shared information panel and to buy. BuySelectedElement acts on the product in the Select
 * state and runs the purchase through confirmation dialogs. Scroll-panel input stays off while a
 * dialog or the badge store is open, and each of their exit paths turns it back on.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;
using Com.Data.Database;
using Com.Game.Spell;
using Com.Game;

public class NSpellStore : NMenuUI
{
    /// <summary>
    /// Scroll-panel node for one rune slot of the player; a null rune marks an empty slot that can
    /// take a bought rune.
    /// </summary>
    public class PlayerRuneElement : NNScrollPanel.Node
    {
        /// <summary>
        /// Index stored by UpdateNodeInformation and used only to number the slot on screen.
        /// </summary>
        private int m_index;

        public PlayerRuneElement(NNScrollPanel scrollPanel, NSpellStore store, Rune rune) : base(scrollPanel)
        {
            this.store = store;
            this.rune = rune;
        }

        public NSpellStore store { get; private set; }
        public Rune rune { get; set; }

        /// <summary>
        /// Each slot takes a fixed 64 units along the scroll axis; BuySelectedElement uses this to
        /// centre a node.
        /// </summary>
        public override float volume
        {
            get
            {
                return 64f;
            }
        }

        public override void UpdateNodeInformation(int index, NNScrollPanel.Node previous)
        {
            base.UpdateNodeInformation(index, previous);

            m_index = index;
        }

        /// <summary>
        /// Passes null for an empty slot, which the prototype draws as a black sprite; the label
        /// shows index + 1, so the first node reads 1.
        /// </summary>
        public override void DrawPrototype(float scrollOffset)
        {
            base.DrawPrototype(scrollOffset);

            NSpellStorePlayerElement prototype = this.prototype as NSpellStorePlayerElement;
            prototype.UpdateContext(rune != null ? rune.spriteName : null, m_index + 1);
        }

        /// <summary>
        /// Does nothing for an empty slot; otherwise opens the rune view with a sell action
        /// attached.
        /// </summary>
        public void ShowRuneInformation()
        {

            if (rune != null)
            {
                NCommentMenu.ShowMenu().ShowRuneInformationView(this.prototype.cacheTransform.position, rune, true).SetSellEvent
                    (() =>
                    {
                        // The sell order is credit sellPrice, remove the rune from the package,
                        // dispose it, then clear the node so Refresh redraws the slot as empty.
                        GameManager.IN.player.money += rune.sellPrice;

                        SpellPackage spellPackage = GameManager.IN.player.spellPackage;
                        spellPackage.RemoveRune(rune);
                        rune.Dispose();
                        rune = null;

                        this.scrollPanel.Refresh();
                    });

            }
        }
    }

    public UISprite spellSprite;
    public UILabel badgeLabel;
    public UILabel spellNameLabel;
    public UILabel spellCommentLabel;
    public UILabel runeMatchSpellLabel;
    public UILabel spellTypeLabel;
    public UILabel spellWeatherLabel;
    public UILabel spellCostLabel;
    public UILabel spellCooldownLabel;
    public UILabel spellPriceLabel;
    public UIWidget[] spellSymbolWidgets;

    public Transform[] storeSlotSprites;
    public UIPanel[] panels;

    private SpellInformationType m_spellInfoType;
    private SpellInformationState m_spellInfoState;
    private float m_spellInfoAlpha;

    [SerializeField]
    private UIPanel m_dragPanel;
    [SerializeField]
    private NNScrollPanel m_scrollPanel;

    private List<NSpellStoreElement> m_storeElements;

    /// <summary>
    /// The getter reads only the first panel, so panels must hold at least one entry; the setter
    /// fades every panel together.
    /// </summary>
    public float globalAlpha
    {
        get
        {
            return panels[0].alpha;
        }
        set
        {
            for (int i = 0, length = panels.Length; i < length; i++)
            {
                panels[i].alpha = value;
            }
        }
    }
    /// <summary>
    /// Sets the alpha of the main information widgets and the symbol widgets; badgeLabel and
    /// runeMatchSpellLabel keep their own alpha.
    /// </summary>
    public float spellInfoAlpha
    {
        get { return m_spellInfoAlpha; }
        set
        {
            m_spellInfoAlpha = value;
            spellSprite.alpha = value;

            spellNameLabel.alpha = value;
            spellCommentLabel.alpha = value;
            spellTypeLabel.alpha = value;
            spellWeatherLabel.alpha = value;
            spellCostLabel.alpha = value;
            spellCooldownLabel.alpha = value;
            spellPriceLabel.alpha = value;
            for (int i = 0; i < spellSymbolWidgets.Length; i++)
            {
                spellSymbolWidgets[i].alpha = value;
            }
        }
    }

    public NNScrollPanel scrollPanel { get { return m_scrollPanel; } }
    public UIPanel dragPanel { get { return m_dragPanel; } }

    public override MenuSoundType soundType { get { return MenuSoundType.Menu; } }

    /// <summary>
    /// Slot indices come from the product loop (0 to 6), so storeSlotSprites needs at least seven
    /// entries.
    /// </summary>
    public Vector3 GetSlotPosition(int index)
    {
        return storeSlotSprites[index].localPosition;
    }

    protected override void StartEnterAnimation()
    {
        base.StartEnterAnimation();

        // Starts fully transparent so the fade tween below always runs from 0 to 1.
        globalAlpha = 0f;
        spellInfoAlpha = 0f;

        GameManager gameManager = Singleton<GameManager>.IN;
        Player player = gameManager.player;

        // Always adds exactly runeLimit nodes; with a limit of 10 and 3 owned runes, 3 nodes show
        // runes and 7 are empty. Runes beyond the limit get no node.
        m_scrollPanel.Clear();
        for (int i = 0, length = GameSetting.info.runeLimit; i < length; ++i)
        {
            Rune rune = null;
            if (i < player.spellPackage.runeCount)
            {
                rune = player.spellPackage.GetRuneAt(i);
            }
            m_scrollPanel.AddNode(new PlayerRuneElement(m_scrollPanel, this, rune));
        }
        scrollPanel.ScrollToNow(0f);
        scrollPanel.DisableNodeFadeOut();

        // A new list is made on each entry; Stop disposes whatever is still in it.
        m_storeElements = new List<NSpellStoreElement>();
        // Seven products are requested, and the loop reads indices 0 to 6, so the returned array
        // must have at least seven entries.
        System.Object[] products = StoreKeeper.SpawnStoreProduct(7);
        for (int i = 0; i < 7; ++i)
        {
            NSpellStoreElement storeElement = PoolKit.ResPool("MenuElement/SpellStore/StoreProduct").SpawnMono<NSpellStoreElement>();

            System.Object product = products[i];
            bool first = i == 0;

            // Any product that is not a BaseSpell is treated as a Rune.
            if (product is BaseSpell)
            {
                storeElement.Initialize(product as BaseSpell, this, i);

                // The first product is shown in the information panel and animated into Select, so
                // a purchase works right after the menu opens.
                if (first)
                {
                    ShowSpellInformation(product as BaseSpell);
                }
            }
            else
            {
                storeElement.Initialize(product as Rune, this, i);

                if (first)
                {
                    ShowSpellInformation(product as Rune);
                }
            }

            if (first) storeElement.GotoSelectState();

            m_storeElements.Add(storeElement);
        }


        m_scrollPanel.scrollSpeed = GameSetting.info.spellStoreMenuScrollSpeed;
        m_scrollPanel.lerpSpeed = GameSetting.info.spellStoreMenuSmoothSpeed;
        m_scrollPanel.nodeSpeed = GameSetting.info.spellStoreMenuNodeSpeed;

        // Slides the menu up from -200 to 0 while fading in. The state becomes Update only when
        // the fade completes, so OnUpdateState input is ignored until then.
        const float posY = 0f;
        TransformHelper.LocalPositionY(this.transform, -200f + posY);
        HOTween.To(this.transform, GameSetting.info.menuFadeSpeed,
            new TweenParms().
            Prop("localPosition", new PlugVector3Y(posY)).
            Ease(EaseType.EaseOutExpo));
        HOTween.To(this, GameSetting.info.menuFadeSpeed, "globalAlpha", 1).ApplyCallback
        (
            Holoville.HOTween.CallbackType.OnComplete,
            () =>
            {
                m_state = MenuState.Update;
            }
        );
    }

    /// <summary>
    /// Mirrors the entry animation; Stop runs only after the fade out finishes.
    /// </summary>
    protected override void StartExitAnimation()
    {
        base.StartExitAnimation();

        HOTween.To(this.transform, GameSetting.info.menuFadeSpeed,
            new TweenParms().
            Prop("localPosition", new PlugVector3Y(-200f)).
            Ease(EaseType.EaseOutExpo));
        HOTween.To(this, GameSetting.info.menuFadeSpeed, "globalAlpha", 0).ApplyCallback
        (
            Holoville.HOTween.CallbackType.OnComplete,
            () => Stop()
        );
    }

    /// <summary>
    /// Escape exits at once; otherwise the menu is held at Y 0 each frame and the SpellStore token
    /// is kept active.
    /// </summary>
    protected override void OnUpdateState()
    {
        base.OnUpdateState();

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Exit();
            return;
        }

        const float posY = 0f;
        TransformHelper.LocalPositionY(this.transform, posY);

        Singleton<UIToken>.IN.ToggleSingleToken(GameToken.SpellStore);
    }

    /// <summary>
    /// Clears the rune nodes and returns the remaining products to the pool before the base stop;
    /// products already bought were removed from the list when bought.
    /// </summary>
    public override void Stop()
    {
        scrollPanel.Clear();

        for (int i = 0; i < m_storeElements.Count; i++)
        {
            m_storeElements[i].Dispose();
        }

        base.Stop();
    }

    /// <summary>
    /// Shows a spell. It re-enables the stat labels and symbol widgets that the rune view hides,
    /// and blanks the rune match label.
    /// </summary>
    public void ShowSpellInformation(BaseSpell spell)
    {
        // Resets the comment label's pivot and localization before its text is replaced.
        spellCommentLabel.pivot = UIWidget.Pivot.TopLeft;
        spellCommentLabel.GetComponent<NGLocalizationLabel>().UpdateLocalization();
        spellCommentLabel.MarkAsChanged();

        spellInfoAlpha = 1f;

        this.spellSprite.enabled = true;
        this.spellSprite.spriteName = spell.spriteName;
        this.spellSprite.cachedTransform.localScale = new Vector3(90, 90, 1);
        this.spellNameLabel.text = spell.config.localizationName;
        this.spellCommentLabel.text = spell.commentText;
        this.runeMatchSpellLabel.text = string.Empty;

        this.spellTypeLabel.enabled = true;
        this.spellWeatherLabel.enabled = true;
        this.spellCostLabel.enabled = true;
        this.spellCooldownLabel.enabled = true;
        this.spellTypeLabel.text = spell.config.localizationClass;
        this.spellWeatherLabel.text = spell.config.localizationWeather;
        this.spellCostLabel.text = spell.cost + string.Empty;
        this.spellCooldownLabel.text = spell.cooldown + string.Empty;
        for (int i = 0; i < spellSymbolWidgets.Length; i++)
        {
            UIWidget spellSymbolWidget = spellSymbolWidgets[i];
            if (!spellSymbolWidget.enabled)
            {
                spellSymbolWidget.enabled = true;
            }
        }
        this.spellPriceLabel.text = spell.price + string.Empty;
    }

    /// <summary>
    /// Shows a rune. It hides the spell-only stats and symbols, builds the match text from the
    /// config name plus a suffix from the data library, and moves the comment label to Y 50.
    /// </summary>
    public void ShowSpellInformation(Rune rune)
    {
        spellInfoAlpha = 1f;

        this.spellSprite.enabled = true;
        this.spellSprite.spriteName = rune.spriteName;
        this.spellSprite.cachedTransform.localScale = new Vector3(90, 90, 1);
        this.spellNameLabel.text = rune.config.localizationName;
        this.spellCommentLabel.text = rune.commentText;
        this.runeMatchSpellLabel.text = rune.config.matchSpellName + DataLibrary.IN.FindParam("本地化.咒文说明菜单.咒文后缀").stringValue;

        this.spellTypeLabel.enabled = false;
        this.spellWeatherLabel.enabled = false;
        this.spellCostLabel.enabled = false;
        this.spellCooldownLabel.enabled = false;
        for (int i = 0; i < spellSymbolWidgets.Length; i++)
        {
            UIWidget spellSymbolWidget = spellSymbolWidgets[i];
            if (spellSymbolWidget.enabled)
            {
                spellSymbolWidget.enabled = false;
            }
        }
        this.spellPriceLabel.text = rune.price + string.Empty;


        TransformHelper.LocalPositionY(this.spellCommentLabel.cachedTransform, 50f);
        this.spellCommentLabel.pivot = UIWidget.Pivot.TopLeft;

    }

    /// <summary>
    /// Empties the panel without changing alpha; used when no products remain.
    /// </summary>
    public void ClearSpellInforamtion()
    {
        this.spellSprite.enabled = false;
        this.spellNameLabel.text = string.Empty;
        this.spellCommentLabel.text = string.Empty;
        this.spellTypeLabel.enabled = false;
        this.spellWeatherLabel.enabled = false;
        this.spellCostLabel.enabled = false;
        this.spellCooldownLabel.enabled = false;
        for (int i = 0; i < spellSymbolWidgets.Length; i++)
        {
            UIWidget spellSymbolWidget = spellSymbolWidgets[i];
            if (spellSymbolWidget.enabled)
            {
                spellSymbolWidget.enabled = false;
            }
        }

    }


    private void OnBuyButtonClick(GameObject go)
    {
        BuySelectedElement();

        GameAudioManager.PlaySound("确定按钮");
    }

    /// <summary>
    /// Blocks scroll input while the badge store is open and restores it from that menu's stop
    /// event.
    /// </summary>
    private void OnBadgeStoreClick(GameObject go)
    {
        GameAudioManager.PlaySound("确定按钮");

        scrollPanel.mouseEnabled = false;
        NBadgeStoreMenu menu = SingletonBehavirour.GetInstance<NBadgeStoreMenu>();
        menu.Enter();
        menu.OnStopEvent = () => scrollPanel.mouseEnabled = true;
    }

    private void OnQuit()
    {
        GameAudioManager.PlaySound("确定按钮");

        Exit();
    }

    /// <summary>
    /// Buys the first product in the Select state; if none is selected, for example while one is
    /// still animating, nothing happens.
    /// </summary>
    public void BuySelectedElement()
    {
        for (int i = 0; i < m_storeElements.Count; i++)
        {
            NSpellStoreElement _element = m_storeElements[i];

            if (_element.state != NSpellStoreElement.State.Select)
            {
                continue;
            }

            // Scroll input stays off until the dialog closes; every callback below turns it back
            // on.
            scrollPanel.mouseEnabled = false;

            // The float price is rounded before comparing with money, for example 120.4 becomes
            // 120.
            int _price = Mathf.RoundToInt(_element.price);
            if (GameManager.IN.player.money >= _price)
            {
                NInquiryMenu.Show(NInquiryMenu.Mode.Buy,
                () =>
                {
                    // With a full rune package the TooManyRune dialog shows and the method returns
                    // before the product is destroyed, so it stays in the store.
                    if (_element.type == NSpellStoreElement.Type.Rune)
                    {
                        if (GameManager.IN.player.spellPackage.runeCount >= GameSetting.info.runeLimit)
                        {
                            NInquiryMenu.Show(NInquiryMenu.Mode.TooManyRune,
                                () =>
                                {
                                    scrollPanel.mouseEnabled = true;
                                }
                            );
                            return;
                        }

                        // The rune goes into the first empty slot node, and money is only deducted
                        // when such a node is found.
                        Rune rune = _element.context as Rune;
                        PlayerRuneElement element = scrollPanel.FindNode
                        (
                            node =>
                            {
                                PlayerRuneElement playerElement = node as PlayerRuneElement;
                                return playerElement.rune == null;
                            }
                        ) as PlayerRuneElement;
                        if (element != null)
                        {
                            GameManager.IN.player.spellPackage.AddRune(rune);
                            element.rune = rune;
                            scrollPanel.Refresh();
                            // Centres the slot in view. A node at 640 with volume 64 in a 400-unit
                            // view scrolls to 640 - 200 + 32 = 472.
                            scrollPanel.ScrollTo(element.position - scrollPanel.scrollVolume * 0.5f + element.volume * 0.5f);
                            // The FirstRune tutorial opens only once, guarded by the player flag.
                            if (!GameManager.IN.player.isAlreadyGetRune)
                            {
                                GameManager.IN.player.isAlreadyGetRune = true;
                                NTutorialUI menu = SingletonBehavirour.GetInstance<NTutorialUI>();
                                menu.Enter(TutorialType.FirstRune);
                            }
                            GameManager.IN.player.money -= _price;
                        }
                    }
                    else
                    {
                        // A bought spell shows the acquisition screen and is created in the spell
                        // package by its config name.
                        NMagicGetUI magicGetMenu = SingletonBehavirour.GetInstance<NMagicGetUI>();
                        magicGetMenu.InitAndEnter(new string[] { _element.contextName });

                        GameManager.IN.player.spellPackage.CreateSpell(new string[] { _element.contextName });
                        GameManager.IN.player.money -= _price;
                    }

                    // Starts the shrink animation that later returns the product to the pool, and
                    // drops it from the list so it can't be bought again.
                    _element.GotoDestoryState();
                    m_storeElements.RemoveAt(i);

                    // The next remaining product is selected and shown; when the list is empty the
                    // panel is cleared.
                    if (m_storeElements.Count > 0)
                    {
                        _element = m_storeElements[0];
                        _element.GotoSelectState();
                        switch (_element.type)
                        {
                            case NSpellStoreElement.Type.Spell:
                                ShowSpellInformation(_element.context as BaseSpell);
                                break;
                            case NSpellStoreElement.Type.Rune:
                                ShowSpellInformation(_element.context as Rune);
                                break;
                            default:
                                break;
                        }
                    }
                    else
                    {
                        ClearSpellInforamtion();
                    }
                    scrollPanel.mouseEnabled = true;
                    return;
                },
                () =>
                {

                    scrollPanel.mouseEnabled = true;
                },
                _element.price,
                DataLibrary.IN.FindParam((_element.type == NSpellStoreElement.Type.Spell ? "魔法." : "咒文.") + _element.contextName + ".名称").stringValue
                );
            }
            else
            {
                // Not enough money: both dialog answers only restore scroll input.
                NInquiryMenu.Show(NInquiryMenu.Mode.GetMoney,
                () =>
                {
                    scrollPanel.mouseEnabled = true;
                }
                ,
                () =>
                {
                    scrollPanel.mouseEnabled = true;
                }
                );
            }

            // Returns after the first selected product, so one call buys at most one item.
            return;
        }
    }

    /// <summary>
    /// In the editor, selecting the object refills panels from its child panels.
    /// </summary>
    void OnDrawGizmosSelected()
    {
        panels = this.GetComponentsInChildren<UIPanel>();
    }

    private enum SpellInformationState
    {
        Normal = 0,
        Animation
    }
    private enum SpellInformationType
    {
        Spell = 0,
        Rune
    }

}
