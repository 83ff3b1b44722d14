/*
 * Drives the in-game HUD: the spell slot bar, the mana and crystal readouts, and the pause, menu
 * and slot buttons. Each frame Update refreshes the pause sprite, eases the mana number toward the
 * player's value and counts floating crystals. While paused, a touch is hit-tested against towers,
 * then balloons, then magic actors to show an info panel. Slot helpers find, swap and fill slots
 * for drag-and-drop, and the click handlers route to Pause and Resume, the settings menu, the
 * spell book or a spell cast.
 */
using System.Collections.Generic;
using UnityEngine;
using Code.Actor;
using Com.Game;
using Com.Game.Spell;
using Holoville.HOTween;

public class NRuntimeMenuUI : NMenuUI
{
    /// <summary>
    /// Local y of the message line, drawn as a guide by OnDrawGizmos.
    /// </summary>
    public const float MESSAGE_Y = -154f;
    public const float MESSAGE_PADDING = 10f;

    public List<NRunimeMenuSpellSlot> spellSlots;
    public Transform messageQueueRoot;
    //平常显示不受窗口影响的UI
    public UIAnchor anchor;
    public UILabel magicLabel;
    public UILabel magicRecoveryLabel;
    public UILabel crystalLabel;
    public UISprite pauseSprite;
    public UISprite speedUpSprite;
    public UIButtonMessage pauseButton;
    public NGButton menuButton;

    /// <summary>
    /// Toggled by the speed button and cleared by the menu button. Update shows the pause sprite
    /// and runs touch inspection only while it is true.
    /// </summary>
    bool m_isPause;
    /// <summary>
    /// Displayed mana, eased toward the real value and kept whole.
    /// </summary>
    float m_mana;

    /// <summary>
    /// Locks or unlocks both the pause button and the menu button's collider; the tutorial locks
    /// them for the length of its run.
    /// </summary>
    public void SetMenuButtonEnable(bool enable)
    {
        pauseButton.enabled = enable;
        menuButton.collider.enabled = enable;
    }

    protected override void Awake()
    {
        base.Awake();
        anchor.enabled = true;
        m_mana = 0;
    }

    /// <summary>
    /// Looks a slot up by the spell's name, so spell must not be null, and any slot holding a spell
    /// of the same name matches.
    /// </summary>
    public NRunimeMenuSpellSlot FindSpellSlot(BaseSpell spell)
    {
        return FindSpellSlot(spell.name);
    }

    /// <summary>
    /// Returns the first filled slot whose spell name matches, or null.
    /// </summary>
    public NRunimeMenuSpellSlot FindSpellSlot(string spellName)
    {
        for (int i = 0, len = spellSlots.Count; i < len; i++)
        {
            NRunimeMenuSpellSlot slot = spellSlots[i];
            if (slot.spell != null && slot.spell.name == spellName)
            {
                return slot;
            }
        }
        return null;
    }

    void Update()
    {
        if (m_isPause)
        {
            pauseSprite.spriteName = "暂停按钮-选中时";
            // The world point under the touch is tested against towers, balloons and magic actors
            // in that order. Once one of them shows info, _isTouch skips the later collections.
            if (Toucher.isTouch)
            {
                Vector3 _mouse = Toucher.mousePosition;
                _mouse = GameObjectReference.IN.mainUICamera.ScreenToWorldPoint(_mouse);
                bool _isTouch = false;
                if (!_isTouch)
                {
                    BaseGame.runtimeGame.towerCollection.DoAllHitable((tw) =>
                    {
                        if (tw.HitTest(_mouse))
                        {
                            NActorInfoUI.ShowInfo(tw);
                            _isTouch = true;
                            return true;
                        }
                        return false;
                    });
                }
                if (!_isTouch)
                {
                    BaseGame.runtimeGame.balloonCollection.DoAllHitable((b) =>
                    {
                        if (b.HitTest(_mouse))
                        {
                            NActorInfoUI.ShowInfo(b);
                            _isTouch = true;
                            return true;
                        }
                        return false;
                    });
                }
                if (!_isTouch)
                {
                    BaseGame.runtimeGame.magicCollection.DoAllHitable((m) =>
                    {
                        // These two magic types are never offered for inspection.
                        if (m is MagicActor_I_BingZhui || m is MagicActor_L_DianWangHuDun)
                            return false;

                        if (m.isTouchable() && m.HitTest(_mouse, Vector3.zero))
                        {
                            NActorInfoUI.ShowInfo(m);
                            _isTouch = true;
                            return true;
                        }
                        return false;
                    });
                }
            }
            Singleton<UIToken>.IN.ToggleSingleToken(GameToken.GamePause);
        }
        else
        {
            pauseSprite.spriteName = "暂停按钮";
        }

        //游戏法力
        int totalMan = GameManager.IN.player.manaConsumer.totalValue;
        float addMana = GameManager.IN.player.GetManaValue();
        // Closes 30% of the gap each frame, snaps to the target once within 1, then rounds. Going
        // from 0 toward 100, the label reads 30, 51, 66, 76 and so on, ending exactly at 100.
        m_mana += (addMana - m_mana) * 0.3f;
        if (Mathf.Abs(addMana - m_mana) <= 1f)
        {
            m_mana = addMana;
        }
        m_mana = Mathf.RoundToInt(m_mana);
        magicLabel.text = m_mana + string.Empty;
        // A zero or positive rate reads like +5; a negative one reads like -5 wrapped in an NGUI
        // colour tag.
        magicRecoveryLabel.text = totalMan >= 0 ? ("+" + totalMan) : ("[FF0000]" + "-" + (-totalMan) + "[-]");

        //游戏浮空结晶
        int _crystalNum = 0;
        // The callback never returns true, so every floating crystal it is offered is counted. The
        // label shows the count over the limit, such as 2/5.
        BaseGame.runtimeGame.magicCollection.DoAllHitable((m) =>
        {
            if (m is MagicActor_Wind_FloatingCrystal)
            {
                _crystalNum++;
            }
            return false;
        });
        crystalLabel.text = _crystalNum + "/" + GameSetting.info.floatingCrystalLimit;
    }

    /// <summary>
    /// Drops dragSpell into the first slot containing wpos, and a source slot takes the target's
    /// previous spell. Dragging A from slot 0 onto slot 2 holding B leaves B in slot 0 and A in
    /// slot 2; onto an empty slot, slot 0 ends up empty. Returns null and changes nothing when no
    /// slot is hit.
    /// </summary>
    public NRunimeMenuSpellSlot AcceptMenuSpellSlot(BaseSpell dragSpell, Vector3 wpos, NRunimeMenuSpellSlot fromSlot)
    {
        for (int i = 0; i < spellSlots.Count; i++)
        {
            NRunimeMenuSpellSlot slot = spellSlots[i];
            if (slot.HitTest(wpos))
            {
                if (fromSlot != null)
                {
                    fromSlot.spell = slot.spell;
                }
                slot.spell = dragSpell;
                return slot;
            }
        }
        return null;
    }

    /// <summary>
    /// Same drop rule for an element from a spell list: the hit slot takes the element's spell, the
    /// element is marked used, and a source slot receives the displaced spell.
    /// </summary>
    public NRunimeMenuSpellSlot AcceptDragRuntimeSpellElement(NRuntimeMenuSpellElement element, Vector3 wpos, NRunimeMenuSpellSlot dragForm)
    {
        for (int i = 0; i < spellSlots.Count; i++)
        {
            NRunimeMenuSpellSlot slot = spellSlots[i];
            if (slot.HitTest(wpos))
            {
                if (dragForm != null)
                {
                    dragForm.spell = slot.spell;
                }
                element.context.isUsed = true;
                slot.spell = element.context.spell;
                return slot;
            }
        }
        return null;
    }

    public void SelectSpellSlot(BaseSpell spell)
    {
        NRunimeMenuSpellSlot slot = FindSpellSlot(spell);
        // Unity's bool conversion treats a missing or destroyed slot as false.
        if (slot)
        {
            slot.SelectSpell();
        }
    }

    /// <summary>
    /// Toggles m_isPause, applies Pause or Resume to match, then plays the button sound.
    /// </summary>
    void OnSpeedButtonClick(GameObject go)
    {

        m_isPause = !m_isPause;
        if (m_isPause)
        {
            Pause();
        }
        else
        {
            Resume();
        }
        GameAudioManager.PlaySound("确定按钮");
    }

    /// <summary>
    /// Refreshes every filled slot except one holding the spell named 急冻.
    /// </summary>
    void OnRefreshButtonClick(GameObject go)
    {
        NRuntimeMenuUI ui = SingletonBehavirour.GetInstance<NRuntimeMenuUI>();
        for (int i = 0, len = ui.spellSlots.Count; i < len; i++)
        {
            NRunimeMenuSpellSlot slot = ui.spellSlots[i];

            if (slot.spell != null && slot.spell.name != "急冻")
            {
                slot.Refresh();
            }
        }
    }

    void OnMagicUpButtonClick(GameObject go)
    {
        // Adds a fixed 200 mana.
        GameManager.IN.player.IncreaseMana(200);
    }

    /// <summary>
    /// Undoes Pause step by step: particles, environment, timer, menu state and audio, then moves
    /// both button tokens back to Game.
    /// </summary>
    public void Resume()
    {
        if (GameObjectReference.IN.bingBaoParticles.isPaused)
        {
            GameObjectReference.IN.bingBaoParticles.Play();
        }
        BaseGame.runtimeGame.environment.Resume();
        Timer.Resume(this);
        GameProgress.CloseMenu();
        GameAudioManager.ResumeAllSound();
        pauseButton.token = GameToken.Game;
        menuButton.token = GameToken.Game;
    }

    /// <summary>
    /// Freezes the particles, the environment and this timer, opens the menu state and pauses
    /// audio. It also turns camera mouse input on and moves both buttons to the GamePause token.
    /// </summary>
    public void Pause()
    {
        if (GameObjectReference.IN.bingBaoParticles.isPlaying)
        {
            GameObjectReference.IN.bingBaoParticles.Pause();
        }
        BaseGame.runtimeGame.environment.Pause();
        Timer.Pause(this);
        GameProgress.OpenMenu();
        GameObjectReference.IN.cameraController.mouseEnable = true;
        GameAudioManager.PauseAllSound();
        pauseButton.token = GameToken.GamePause;
        menuButton.token = GameToken.GamePause;
    }

    void OnMenuButtonClick(GameObject go)
    {
        // Pausing first freezes the game under the settings menu. m_isPause and the tokens are
        // then reset to their unpaused values, so Update neither shows the pause sprite nor runs
        // touch inspection while settings is open.
        Pause();
        if (m_isPause)
        {
            m_isPause = false;
        }
        pauseButton.token = GameToken.Game;
        menuButton.token = GameToken.Game;

        NRuntimeSetting setting = SingletonBehavirour.GetInstance<NRuntimeSetting>();
        // Settings opens only when it isn't already active, and camera input is turned off for it.
        if (setting.state == MenuState.None)
        {
            GameObjectReference.IN.cameraController.mouseEnable = false;
            setting.Enter();
            GameAudioManager.PlaySound("确定按钮");
        }
    }

    /// <summary>
    /// In the editor this draws the message line across ±320 local units and, when the slot list is
    /// empty, fills it from child slots.
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawLine(transform.TransformPoint(new Vector3(-320, MESSAGE_Y, 0)), transform.TransformPoint(new Vector3(320, MESSAGE_Y, 0)));

        if (spellSlots.Count == 0)
        {
            spellSlots = new List<NRunimeMenuSpellSlot>(GetComponentsInChildren<NRunimeMenuSpellSlot>());
        }
    }

    /// <summary>
    /// Routes a slot click. Nothing happens while a black hole plays; the spell book takes the
    /// click in its Update state; otherwise it is handled only while the game runs and time isn't
    /// frozen.
    /// </summary>
    void OnSpellSlotClick(GameObject go)
    {
        if (BaseGame.runtimeGame.isBlackholePlaying)
        {
            return;
        }
        NRuntimeSpellBook book = SingletonBehavirour.GetInstance<NRuntimeSpellBook>();
        if (book.state == MenuState.Update)
        {
            book.OnSpellSlotClick(go);
        }
        else if (GameProgress.isGamePlaying && Timer.timeScale != 0)
        {
            NRunimeMenuSpellSlot slot = go.GetComponent<NRunimeMenuSpellSlot>();
            if (slot.spell == null) return;

            BaseSpell spell = slot.spell;
            // A floating crystal past the limit shows the limit message for 2 seconds, reusing one
            // that is already shown.
            if (spell.name == "浮空结晶" && !GameManager.IN.player.isCanSpawnCrystal)
            {
                NRuntimeMessage.SendMessageOrContinue(null, NRuntimeMessage.MessageType.CrystalLimit, 2f);
                return;
            }
            // This spell opens or closes the slot's weather menu instead of casting, and only when
            // the slot is neither blocked nor cooling down.
            if (spell.name == "变天")
            {
                if (!slot.isBlocked && !slot.isCooldown)
                {
                    slot.showWeatherMenu = !slot.showWeatherMenu;
                }
                return;
            }
            if (!slot.isBlocked)
            {
                // With this rune the spell toggles. An existing MagicActor_T_ChuiZi is stopped and
                // auto-spawn is turned off; otherwise the spell spawns and auto-spawn is turned
                // on.
                if (spell.name == "抛锚" && spell.rune != null && spell.rune.name == "永无休止")
                {
                    MagicActor_T_ChuiZi chuiZi = null;
                    BaseGame.runtimeGame.magicCollection.DoAllHitable((m) =>
                    {
                        if (m is MagicActor_T_ChuiZi)
                        {
                            chuiZi = m as MagicActor_T_ChuiZi;
                            return true;
                        }
                        return false;
                    });
                    if (chuiZi != null)
                    {
                        chuiZi.Stop();
                        slot.autoSpawnMode = false;
                    }
                    else
                    {
                        spell.Spawn();
                        slot.autoSpawnMode = true;
                    }
                    return;
                }
                // Ordinary spells cast only when SpellTools allows it and the slot isn't cooling
                // down.
                if (SpellTools.IsSpellCanSpawn(spell) && !slot.isCooldown)
                {
                    spell.Spawn();
                }
            }
        }
    }
}
