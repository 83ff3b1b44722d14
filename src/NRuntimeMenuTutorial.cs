/*
 * Runs a scripted in-game tutorial as a state machine held in mFlag. Play locks the menu buttons
 * and camera input, spawns towers and scrolls the camera. Update is called each frame: it runs
 * each Init step once and repeats each Cast or Drag step. The public event methods are fed by
 * spell and sun-shine drag events; they record player actions in mPlayerAction and move mFlag
 * forward. The steps go camera move, direct spell, target spell, sun-shine drag, then closing
 * dialogue, with mDelayTime pausing between some of them, and Stop ends the run and restores
 * input.
 */
using System;
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;
using Holoville.HOTween.Plugins.Core;
using Com.Game;
using Com.Game.Spell;
using Com.Game.State;

[System.Serializable]
public class NRuntimeMenuTutorial
{
    /// <summary>
    /// Invoked by Stop and then cleared, so a handler added before a run fires at most once for it.
    /// </summary>
    public Action OnCompleteEvent;

    bool mIsPlaying;
    public bool isPlaying { get { return mIsPlaying; } }

    enum Flag
    {
        None,
        /// <summary>
        /// 镜头移动效果
        /// </summary>
        CameraMove,
        /// <summary>
        /// 开始瞬发法术流程
        /// </summary>
        InitDirectSpell,
        /// <summary>
        /// 施放瞬发法术
        /// </summary>
        CastDirectSpell,
        /// <summary>
        /// 开始目标法术流程
        /// </summary>
        InitTargetSpell,
        /// <summary>
        /// 施放目标法术
        /// </summary>
        CastTargetSpell,
        /// <summary>
        /// 开始阳光指环流程
        /// </summary>
        InitDragSunShine,
        /// <summary>
        /// 施放阳光指环
        /// </summary>
        DragSunShine,
        /// <summary>
        /// 显示嘴后一段对白
        /// </summary>
        ShowEndingDialogue,
    }
    /// <summary>
    /// Current step. Update acts only on the Init, Cast and DragSunShine values, so None,
    /// CameraMove and ShowEndingDialogue are waiting states that only a callback leaves.
    /// </summary>
    Flag mFlag;
    /// <summary>
    /// True while the player is mid-action, such as a spawned spell that hasn't landed or a drag
    /// under way. While it is false, the CastTargetSpell and DragSunShine steps keep replaying the
    /// finger hint.
    /// </summary>
    bool mPlayerAction;

    UIPanel mTutorialPanel;
    /// <summary>
    /// Set while a finger hint is showing and cleared only when HideDragTargetSpell's fade-out
    /// finishes, so the per-frame restart requests can't stack animations.
    /// </summary>
    bool mTutorialPanelDraging;
    UIPanel mSpellPointer;
    /// <summary>
    /// Seconds to wait before the next step runs; Update counts it down and skips the switch while
    /// it is positive. OnMagicAttack sets it to 1 after the first spell lands and 3 after the
    /// second.
    /// </summary>
    float mDelayTime;

    /// <summary>
    /// 玩游戏，使用教程
    /// </summary>
    public void Play()
    {
        mIsPlaying = true;
        mFlag = Flag.CameraMove;

        SpawnTower(7);

        NRuntimeMenuUI ui = SingletonBehavirour.GetInstance<NRuntimeMenuUI>();
        // The menu and pause buttons stay locked until Stop.
        ui.SetMenuButtonEnable(false);

        // Camera input stays off for the whole run, and only the final dialogue callback turns it
        // back on. The flag stays CameraMove, which Update ignores, until this 2-second scroll to
        // 0 percent completes.
        GameObjectReference.IN.cameraController.mouseEnable = false;
        GameObjectReference.IN.cameraController.ScrollToPercentAnimation(0f, 2f, () =>
        {
            mFlag = Flag.InitDirectSpell;
        });

        // Cached here because every later step shows, moves or hides this pointer.
        mSpellPointer = GameObjectReference.IN.SpellPointerTutorialPanel;
    }

    void ClearAllSpell()
    {
        NRuntimeMenuUI ui = SingletonBehavirour.GetInstance<NRuntimeMenuUI>();
        for (int i = 0; i < ui.spellSlots.Count; i++)
        {
            ui.spellSlots[i].spell = null;
        }
    }

    /// <summary>
    /// Leaves mouse input on only for filled slots whose spell name matches one of the arguments;
    /// empty slots are not touched. Called with no arguments, it turns every filled slot off, as
    /// the sun-shine step does.
    /// </summary>
    void SetSpellEnable(params string[] spells)
    {
        NRuntimeMenuUI ui = SingletonBehavirour.GetInstance<NRuntimeMenuUI>();
        for (int i = 0; i < ui.spellSlots.Count; i++)
        {
            NRunimeMenuSpellSlot slot = ui.spellSlots[i];
            if (slot.spell != null)
            {
                slot.mouseEnable = false;
                for (int j = 0; j < spells.Length; j++)
                {
                    if (slot.spell.name == spells[j])
                    {
                        slot.mouseEnable = true;
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Asks only the first BaseTowerStateInfo in the game's state list to spawn, then returns; with
    /// none in the list nothing spawns.
    /// </summary>
    void SpawnTower(int count)
    {
        for (int i = 0; i < BaseGame.runtimeGame.stateInfos.Count; i++)
        {
            BaseTowerStateInfo info = BaseGame.runtimeGame.stateInfos[i] as BaseTowerStateInfo;
            if (info != null)
            {
                info.SpawnTowerNow(count);
                return;
            }
        }
    }

    /// <summary>
    /// Must be called every frame by the owner and does nothing until Play. While the delay is
    /// positive, whole frames pass with no step run.
    /// </summary>
    public void Update()
    {
        if (mIsPlaying)
        {
            if (mDelayTime > 0f)
            {
                mDelayTime -= Timer.appDeltaTime;
                return;
            }

            NRuntimeMenuUI ui = SingletonBehavirour.GetInstance<NRuntimeMenuUI>();
            switch (mFlag)
            {
                case Flag.InitDirectSpell:
                    BaseGame.runtimeGame.dialogueUI.PlayTutorialDialogue("0-1 SpellCast", false);

                    mFlag = Flag.CastDirectSpell;
                    SetSpellEnable("抛锚");
                    mPlayerAction = false;
                    break;

                case Flag.CastDirectSpell:
                    // Keeps the bobbing pointer over the slot until OnMagicAttack moves the flag
                    // on.
                    UpdateSpellPointer(ui.FindSpellSlot("抛锚"));
                    break;

                case Flag.InitTargetSpell:
                    // Advances the tutorial dialogue that InitDirectSpell started.
                    BaseGame.runtimeGame.dialogueUI.Next();

                    SetSpellEnable("愤怒的小鸟");
                    mPlayerAction = false;
                    mFlag = Flag.CastTargetSpell;
                    StartDragTargetSpellAnimation();
                    break;

                case Flag.CastTargetSpell:
                    // Replays the finger hint whenever the player isn't holding a spell; the guard
                    // inside StartDragTargetSpellAnimation stops duplicates while one is running.
                    if (!mPlayerAction)
                    {
                        StartDragTargetSpellAnimation();
                    }
                    UpdateSpellPointer(ui.FindSpellSlot("愤怒的小鸟"));
                    break;

                case Flag.InitDragSunShine:
                    mSpellPointer.gameObject.SetActive(false);
                    // None parks the machine while the camera scrolls; the scroll callback then
                    // sets DragSunShine.
                    mFlag = Flag.None;
                    SetSpellEnable();
                    mTutorialPanelDraging = false;
                    GameObjectReference.IN.cameraController.ScrollToYAnimation(BaseGame.runtimeGame.skyTown.position.y, 2f, () =>
                    {
                        // A level that ended during the scroll has stopped the tutorial.
                        if (!mIsPlaying) return;
                        BaseGame.runtimeGame.dialogueUI.Next();
                        mFlag = Flag.DragSunShine;
                    });
                    break;

                case Flag.DragSunShine:
                    if (!mPlayerAction)
                    {
                        StartDragSunShineAnimation();
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Moves the finger panel from the spell's slot toward the top tower. With no top tower nothing
    /// starts and the drag flag stays false, so Update tries again on the next frame.
    /// </summary>
    void StartDragTargetSpellAnimation()
    {
        if (mTutorialPanelDraging) return;

        Code.Actor.Tower toppest = Code.Actor.Tower.baseTower.toppest;
        if (toppest != null)
        {
            mTutorialPanelDraging = true;
            mTutorialPanel = GameObjectReference.IN.DragTargetSpellTutorialPanel;
            mTutorialPanel.gameObject.SetActive(true);
            mTutorialPanel.alpha = 0f;
            NRuntimeMenuUI ui = SingletonBehavirour.GetInstance<NRuntimeMenuUI>();
            NRunimeMenuSpellSlot slot = ui.FindSpellSlot("愤怒的小鸟");
            Vector2 uiPosition = slot.spellSprite.cachedTransform.position;
            // Only x and y follow the slot. The target z is copied from the panel below, so the
            // tween moves it within the UI plane only.
            TransformHelper.PositionXY(mTutorialPanel.cachedTransform, uiPosition.x, uiPosition.y);
            Vector3 wcenter = toppest.position;
            wcenter.z = mTutorialPanel.cachedTransform.position.z;

            // Killing earlier tweens first stops a pending fade-out from HideDragTargetSpell from
            // hiding the panel and clearing the flag mid-animation.
            HOTween.Kill(mTutorialPanel);
            HOTween.Kill(mTutorialPanel.cachedTransform);
            // When the move ends, the panel fades out, which clears the drag flag and lets a later
            // Update replay the hint.
            Hotweener.To(mTutorialPanel.cachedTransform, 1.5f, "position", new PlugVector3(wcenter), EaseType.Linear, 1f, () =>
            {
                HideDragTargetSpell();
            });
            Hotweener.To(mTutorialPanel, 0.5f, "alpha", new PlugFloat(1f), EaseType.Linear, 0.5f);
        }
    }

    /// <summary>
    /// Places the pointer above the slot and bobs it: the y offset 0.02 + sin(5t)·0.05 ranges from
    /// -0.03 to 0.07, one cycle about every 1.26 seconds. The slot must be found, because its
    /// sprite position is read.
    /// </summary>
    void UpdateSpellPointer(NRunimeMenuSpellSlot slot)
    {
        if (!mSpellPointer.gameObject.activeSelf)
        {
            mSpellPointer.gameObject.SetActive(true);
        }
        Vector3 position = slot.spellSprite.cachedTransform.position;
        TransformHelper.PositionXY(mSpellPointer.cachedTransform, position.x, position.y + 0.02f + Mathf.Sin(Timer.appTime * 5f) * 0.05f);
    }

    /// <summary>
    /// Same sequence as the target-spell hint, but it runs from the sun's position to the sky town,
    /// and it has no null check.
    /// </summary>
    void StartDragSunShineAnimation()
    {
        if (mTutorialPanelDraging) return;

        mTutorialPanelDraging = true;
        mTutorialPanel = GameObjectReference.IN.DragSunShineTutorialPanel;
        mTutorialPanel.gameObject.SetActive(true);
        mTutorialPanel.alpha = 0f;
        Vector2 uiPosition = BaseGame.runtimeGame.sun.transform.position;
        TransformHelper.PositionXY(mTutorialPanel.cachedTransform, uiPosition.x, uiPosition.y);
        Vector3 wcenter = BaseGame.runtimeGame.skyTown.position;
        wcenter.z = mTutorialPanel.cachedTransform.position.z;

        HOTween.Kill(mTutorialPanel);
        HOTween.Kill(mTutorialPanel.cachedTransform);
        Hotweener.To(mTutorialPanel.cachedTransform, 1.5f, "position", new PlugVector3(wcenter), EaseType.Linear, 1f, () =>
        {
            HideDragTargetSpell();
        });
        Hotweener.To(mTutorialPanel, 0.5f, "alpha", new PlugFloat(1f), EaseType.Linear, 0.5f);
    }

    /// <summary>
    /// 隐藏教程手指面板
    /// </summary>
    public void HideDragTargetSpell()
    {
        // Fades the current panel out over 0.3 seconds. The drag flag drops only when the fade
        // ends, so restart requests made during the fade are ignored.
        HOTween.Kill(mTutorialPanel);
        HOTween.Kill(mTutorialPanel.cachedTransform);
        Hotweener.To(mTutorialPanel, 0.3f, "alpha", new PlugFloat(0f), EaseType.Linear, 0f, () =>
        {
            mTutorialPanel.gameObject.SetActive(false);
            mTutorialPanelDraging = false;
        });
    }

    /// <summary>
    /// 结束教程流程
    /// </summary>
    public void Stop()
    {
        // Clearing mIsPlaying first makes the pending camera-scroll callback above return early.
        // The completion handler is invoked and then dropped.
        mIsPlaying = false;
        mFlag = Flag.None;

        if (OnCompleteEvent != null)
        {
            OnCompleteEvent();
            OnCompleteEvent = null;
        }

        NRuntimeMenuUI ui = SingletonBehavirour.GetInstance<NRuntimeMenuUI>();
        ui.SetMenuButtonEnable(true);
        // Gives mouse input back to every filled slot, undoing SetSpellEnable.
        for (int i = 0; i < ui.spellSlots.Count; i++)
        {
            NRunimeMenuSpellSlot slot = ui.spellSlots[i];
            if (slot.spell != null)
            {
                slot.mouseEnable = true;
            }
        }
    }

    /// <summary>
    /// A spawned spell marks the player as acting; in the target step it also hides the finger
    /// hint. Events in any other step are ignored.
    /// </summary>
    public void OnMagicSpawn(Code.Actor.MagicActor magic)
    {
        if (mFlag == Flag.CastDirectSpell)
        {
            mPlayerAction = true;
        }
        else if (mFlag == Flag.CastTargetSpell)
        {
            mPlayerAction = true;
            HideDragTargetSpell();
        }
    }

    /// <summary>
    /// A cancelled spell puts the player back to idle; in the target step the hint restarts at once
    /// rather than waiting for Update.
    /// </summary>
    public void OnMagicCancle(Code.Actor.MagicActor magic)
    {
        if (mFlag == Flag.CastDirectSpell)
        {
            mPlayerAction = false;
        }
        else if (mFlag == Flag.CastTargetSpell)
        {
            mPlayerAction = false;
            StartDragTargetSpellAnimation();
        }
    }

    /// <summary>
    /// A landed spell ends its step: the pointer hides, and the next Init step runs after 1 second
    /// for the direct spell or 3 seconds for the target spell.
    /// </summary>
    public void OnMagicAttack(object magic)
    {
        if (mFlag == Flag.CastDirectSpell)
        {
            mPlayerAction = false;
            mFlag = Flag.InitTargetSpell;
            mSpellPointer.gameObject.SetActive(false);
            mDelayTime = 1f;
        }
        else if (mFlag == Flag.CastTargetSpell)
        {
            mPlayerAction = false;
            mFlag = Flag.InitDragSunShine;
            mSpellPointer.gameObject.SetActive(false);
            mDelayTime = 3f;
        }
    }

    /// <summary>
    /// Drag callbacks count only in the DragSunShine step. Starting a drag hides the hint, and a
    /// cancel lets Update replay it.
    /// </summary>
    public void OnSunShineDragStart()
    {
        if (mFlag == Flag.DragSunShine)
        {
            mPlayerAction = true;
            HideDragTargetSpell();
        }
    }

    public void OnSunShineDragCancle()
    {
        if (mFlag == Flag.DragSunShine)
        {
            mPlayerAction = false;
        }
    }

    /// <summary>
    /// Finishing the drag moves to the closing dialogue and lets it play on its own. The assignment
    /// replaces any earlier all-complete handler; when the dialogue ends, the camera scrolls back
    /// to 0 percent, mouse input returns and Stop runs.
    /// </summary>
    public void OnSunShineDragComplete()
    {
        if (mFlag == Flag.DragSunShine)
        {
            mPlayerAction = false;
            mFlag = Flag.ShowEndingDialogue;
            BaseGame.runtimeGame.dialogueUI.Next();
            BaseGame.runtimeGame.dialogueUI.autoComplete = true;
            BaseGame.runtimeGame.dialogueUI.OnAllDialogueCompleteEvent = () =>
            {
                GameObjectReference.IN.cameraController.ScrollToPercentAnimation(0f, 2f, () =>
                {
                    GameObjectReference.IN.cameraController.mouseEnable = true;
                    Stop();
                });
            };
        }
    }
}
