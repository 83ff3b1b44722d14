/*
 * Shows the end-of-level award screen: the level's background texture, the newly awarded runes in
 * a row, and one slot per player pivot for runes already in the player's spell package. Show wraps
 * pooled rune sprites in RuneInfo entries and calls Enter. The enter fade then raises an inquiry,
 * and only that inquiry's callback puts the menu into the Update state, where OnUpdateState
 * re-spaces the award runes and eases every sprite toward its target each frame. Click handlers
 * are gated by the GameAwardSell token and sell runes for money through NCommentMenu's sell event.
 * OnQuit moves the remaining award runes into the package when the rune limit allows.
 */
using UnityEngine;

using System.Collections.Generic;

using Holoville.HOTween;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins.Core;

using Com.Game;
using Com.Game.Spell;


public class NAwardSellUI : NMenuUI
{
    /// <summary>
    /// Pairs one pooled rune sprite with the rune it shows and the local position the sprite eases
    /// toward; a null rune marks an empty slot.
    /// </summary>
    private class RuneInfo
    {
        public UISprite sprite;
        public Rune rune;
        public Vector2 defalutPosition;

        private UIButtonMessage m_message;

        /// <summary>
        /// Looks up the sprite's UIButtonMessage on first use and caches it; Dispose drops the
        /// cache along with the sprite.
        /// </summary>
        public UIButtonMessage msg { get { if (m_message == null && sprite != null) { m_message = sprite.GetComponent<UIButtonMessage>(); } return m_message; } }

        public bool isEmpty { get { return rune == null; } }

        /// <summary>
        /// Stores the rune and deactivates the sprite in both branches; Show turns the sprite back
        /// on right after this call, while selling a player rune calls this with null and leaves
        /// that slot's sprite hidden.
        /// </summary>
        public void InitInfo(Rune rune)
        {
            this.rune = rune;

            if (rune != null)
            {
                sprite.gameObject.SetActive(false);
            }
            else
            {
                sprite.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Moves the sprite one Hotweener.OutExpo step toward defalutPosition on x and y, leaving z
        /// unchanged; OnUpdateState calls it every frame with the frame delta.
        /// </summary>
        public void Update(float deltaTime)
        {
            Vector3 sprite_position = sprite.cachedTransform.localPosition;
            sprite_position.x = Hotweener.OutExpo(sprite_position.x, defalutPosition.x, deltaTime);
            sprite_position.y = Hotweener.OutExpo(sprite_position.y, defalutPosition.y, deltaTime);

            sprite.cachedTransform.localPosition = sprite_position;
        }

        /// <summary>
        /// Returns the sprite to the same pool path CreateSprite spawns from and drops all
        /// references; the rune itself is not disposed here, so callers that sell a rune dispose it
        /// separately.
        /// </summary>
        public void Dispose()
        {
            PoolKit.ResPool("MenuElement/GameAward/AwardSellRune").Return(sprite.gameObject);

            m_message = null;

            sprite = null;
            rune = null;
        }
    }

    [ComponentDependent]
    public UIPanel panel;
    public UIPanel runePanel;
    public NGButton getAllButton;
    public UILabel runeCountLabel;
    public NGButton quitButton;

    public UITexture backgroundTexture;
    public Transform[] awardPivot;
    public Transform[] playerPivot;

    /// <summary>
    /// Award entries are removed as they are sold; player entries stay at one per player pivot,
    /// filled or empty.
    /// </summary>
    private List<RuneInfo> awardRune;
    private List<RuneInfo> playerRune;

    /// <summary>
    /// Drives both panels together so the enter and exit tweens can animate a single property by
    /// name.
    /// </summary>
    public float alpha
    {
        get { return panel.alpha; }
        set { panel.alpha = value; runePanel.alpha = value; }
    }

    /// <summary>
    /// Spawns a pooled sprite under the award pivots' parent; a real rune gets a white tint and its
    /// sprite name, while a null rune gives a black placeholder for an empty player slot.
    /// </summary>
    private UISprite CreateSprite(Rune rune)
    {
        UISprite sprite_instance = PoolKit.ResPool("MenuElement/GameAward/AwardSellRune").SpawnMono<UISprite>();
        TransformHelper.AddChild(sprite_instance.cachedTransform, awardPivot[0].parent, true, true, true);
        sprite_instance.MakePixelPerfect();

        if (rune != null)
        {
            sprite_instance.color = Color.white;
            sprite_instance.spriteName = rune.spriteName;
        }
        else
        {
            sprite_instance.color = Color.black;
        }

        return sprite_instance;
    }

    public void Show(Texture2D levelTexture, List<Rune> runes)
    {
        backgroundTexture.mainTexture = levelTexture;

        if (awardRune == null)
            awardRune = new List<RuneInfo>();

        if (playerRune == null)
            playerRune = new List<RuneInfo>();

        // Award runes are spread evenly over a 500-unit row centred on zero: with 3 runes offset_x
        // is 125 and the x positions are -125, 0 and 125; y comes from the matching award pivot,
        // so awardPivot needs at least runes.Count entries.
        int rune_count = runes.Count;
        float offset_x = 500.0f / (rune_count + 1);

        for (int i = 0; i < runes.Count; i++)
        {
            RuneInfo rune_info = new RuneInfo()
            {
                sprite = CreateSprite(runes[i]),
                defalutPosition = awardPivot[i].localPosition
            };
            rune_info.defalutPosition.x = -250.0f + offset_x * (i + 1);

            rune_info.InitInfo(runes[i]);
            awardRune.Add(rune_info);

            rune_info.sprite.gameObject.SetActive(true);
            rune_info.Update(1.0f);

            // set button message
            rune_info.msg.target = gameObject;
            rune_info.msg.functionName = "OnAwardRuneClick";
        }

        // Every player pivot gets an entry: indices below the package's rune count show that rune
        // and forward clicks to OnPlayerRuneClick, and the rest become black empty slots with an
        // empty function name.
        SpellPackage player_package = GameManager.IN.player.spellPackage;
        for (int i = 0; i < playerPivot.Length; i++)
        {
            RuneInfo rune_info;

            if (i < player_package.runeCount)
            {
                rune_info = new RuneInfo()
                {
                    sprite = CreateSprite(player_package.GetRuneAt(i)),
                    defalutPosition = playerPivot[i].localPosition
                };
                rune_info.InitInfo(player_package.GetRuneAt(i));
                playerRune.Add(rune_info);

                rune_info.sprite.gameObject.SetActive(true);
                rune_info.Update(1.0f);

                // set button message
                rune_info.msg.target = gameObject;
                rune_info.msg.functionName = "OnPlayerRuneClick";
            }
            else
            {
                rune_info = new RuneInfo()
                {
                    sprite = CreateSprite(null),
                    defalutPosition = playerPivot[i].localPosition
                };
                rune_info.InitInfo(null);
                playerRune.Add(rune_info);

                rune_info.sprite.gameObject.SetActive(true);
                rune_info.Update(1.0f);

                // set button message
                rune_info.msg.target = gameObject;
                rune_info.msg.functionName = "";
            }
        }

        Enter();
    }

    #region UIView 入场出场
    protected override void StartEnterAnimation()
    {
        base.StartEnterAnimation();

        // Starts transparent and fades in over 0.5 s; the rune limit inquiry appears only when the
        // fade completes, and its callback is what switches to the Update state, so the per-frame
        // animation and the token that click handlers need both wait for it.
        alpha = 0.0f;

        TweenDelegate.TweenCallback callback = () =>
        {
            NInquiryMenu.Show(NInquiryMenu.Mode.TooManyRune, () => { m_state = MenuState.Update; });
        };
        
        Hotweener.To(this, 0.5f, "alpha", new PlugFloat(1.0f), EaseType.EaseInExpo, 0.0f, callback, null);
        TransformHelper.LocalPositionY(panel.cachedTransform, 0.0f);

        UpdateRuneCountLabel();
    }

    protected override void StartExitAnimation()
    {
        base.StartExitAnimation();

        TweenDelegate.TweenCallback callback = () =>
        {
            Stop();
        };
        Hotweener.To(this, 0.5f, "alpha", new PlugFloat(0.0f), EaseType.EaseInExpo, 0.0f, callback, null);
    }

    /// <summary>
    /// Counts package runes plus unsold award runes against the configured limit; over the limit
    /// the count is wrapped in an NGUI colour tag, e.g. 10 owned plus 3 awarded with a limit of 12
    /// gives [FF0000]13[-]/12.
    /// </summary>
    private void UpdateRuneCountLabel()
    {
        int totalRuneCount = GameManager.IN.player.spellPackage.runeCount + awardRune.Count;
        int runeLimit = GameSetting.info.runeLimit;
        if (totalRuneCount > runeLimit)
        {
            runeCountLabel.text = "[FF0000]" + totalRuneCount + "[-]/" + runeLimit;
        }
        else
        {
            runeCountLabel.text = totalRuneCount + "/" + runeLimit;
        }
    }
    #endregion

    protected override void OnUpdateState()
    {
        base.OnUpdateState();
        // Claims the GameAwardSell token each frame; every click handler returns early without it.
        UIToken.IN.ToggleSingleToken(GameToken.GameAwardSell);

        UpdateRuneCountLabel();

        // award rune animation
        int award_count = awardRune.Count;
        // Spacing is recomputed each frame because selling removes award runes; after one of three
        // is sold, offset_x becomes about 166.7 and the remaining two glide to about -83.3 and
        // 83.3.
        float offset_x = 500.0f / (award_count + 1);
        for (int i = 0; i < award_count; i++)
        {
            RuneInfo rune_info = awardRune[i];
            rune_info.defalutPosition.x = -250.0f + offset_x * (i + 1);

            awardRune[i].Update(Timer.appDeltaTime);
        }

        // player rune animation
        for (int i = 0; i < playerRune.Count; i++)
        {
            playerRune[i].Update(Timer.appDeltaTime);
        }
    }

    /// <summary>
    /// Clears the background reference and unloads the level texture before the base stop, so the
    /// asset is released each time the screen closes.
    /// </summary>
    public override void Stop()
    {
        // release background texture
        Texture2D levelTexture = backgroundTexture.mainTexture as Texture2D;
        backgroundTexture.mainTexture = null;
        Resources.UnloadAsset(levelTexture);

        base.Stop();
    }

    #region 按钮事件
    private void OnAwardRuneClick(GameObject go)
    {
        if (!UIToken.IN.HasToken(GameToken.GameAwardSell))
            return;

        // Matches the clicked object against each award sprite; the lambda captures this
        // iteration's rune_info, so the sell event later acts on the rune that was clicked.
        for (int i = 0, imax = awardRune.Count; i < imax; i++)
        {
            RuneInfo rune_info = awardRune[i];
            if (rune_info.sprite.gameObject == go)
            {
                NCommentMenu.ShowMenu().ShowRuneInformationView(rune_info.sprite.cachedTransform.position, rune_info.rune, true).SetSellEvent
                    (() => 
                        {
                            // Credits the sell price, removes the rune from the package, disposes
                            // both the rune and its view and drops the entry, after which
                            // OnUpdateState re-spaces the rest.
                            GameManager.IN.player.money += rune_info.rune.sellPrice;

                            SpellPackage spellPackage = GameManager.IN.player.spellPackage;
                            spellPackage.RemoveRune(rune_info.rune);
                            rune_info.rune.Dispose();
                            rune_info.Dispose();
                            awardRune.Remove(rune_info);
                        }
                 );
                
                break;
            }                
        }
    }

    /// <summary>
    /// Sets each player slot sprite's depth to 0; OnSell calls it before selling every award rune.
    /// </summary>
    private void ResetDepth()
    {
        for (int i = 0, imax = playerRune.Count; i < imax; i++)
        {
            RuneInfo rune_info = playerRune[i];
            rune_info.sprite.depth = 0;
        }
    }

    private void OnPlayerRuneClick(GameObject go)
    {
        if (!UIToken.IN.HasToken(GameToken.GameAwardSell))
            return;

        for (int i = 0, imax = playerRune.Count; i < imax; i++)
        {
            RuneInfo rune_info = playerRune[i];
            if (rune_info.sprite.gameObject == go)
            {
                NCommentMenu.ShowMenu().ShowRuneInformationView(rune_info.sprite.cachedTransform.position, rune_info.rune, true).SetSellEvent
                    (() =>
                        { 
                            GameManager.IN.player.money += rune_info.rune.sellPrice; 

                            SpellPackage spellPackage = GameManager.IN.player.spellPackage; 
                            spellPackage.RemoveRune(rune_info.rune); 
                            rune_info.rune.Dispose(); 
                            // The slot stays in playerRune with a null rune, so its pivot keeps an
                            // entry.
                            rune_info.InitInfo(null); 
                        }
                    );
                
                break;
            }                
        }
    }

    private void OnSell(GameObject go)
    {
        if (!UIToken.IN.HasToken(GameToken.GameAwardSell))
            return;

        ResetDepth();

        // i never advances: RemoveAt shifts the next rune into index 0, so the loop drains the
        // list, crediting each rune's sell price and disposing it along with its sprite.
        for (int i = 0; i < awardRune.Count;)
        {
            RuneInfo rune_info = awardRune[i];
            GameManager.IN.player.money += rune_info.rune.sellPrice;

            rune_info.rune.Dispose();
            rune_info.Dispose();

            awardRune.RemoveAt(i);
        }
    }

    private void OnQuit(GameObject go)
    {
        if (!UIToken.IN.HasToken(GameToken.GameAwardSell))
            return;

        SpellPackage spellPackage = GameManager.IN.player.spellPackage;
        // Quitting is allowed only if every unsold award rune fits; e.g. 10 owned plus 3 awarded
        // with a limit of 12 shows the TooManyRune inquiry instead.
        if (spellPackage.runeCount + awardRune.Count <= GameSetting.info.runeLimit)
        {
            for (int i = 0; i < awardRune.Count; i++)
            {
                // The rune now belongs to the package, so only its view is disposed.
                spellPackage.AddRune(awardRune[i].rune);
                awardRune[i].Dispose();
            }
            awardRune.Clear();

            // The return to the main menu is passed to the loading screen as its callback.
            NLoading.StartLoading(true, () => { BaseGame.runtimeGame.ReturnMainMenu(); });
        }
        else
        {
            NInquiryMenu.Show(NInquiryMenu.Mode.TooManyRune);
        }
    }        
    #endregion
}
