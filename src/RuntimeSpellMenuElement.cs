/*
 * One spell entry in a runtime spell menu, run as a small state machine that Update ticks each
 * frame. The constructor takes an icon helper from the menu's pool and registers itself in a slot;
 * on the first Update, Create moves the icon to whatever slotPosition holds by then. StartDrag
 * begins a press, and holding past a short delay spawns a second helper that follows the touch.
 * StopDrag then either hands the spell to the game bar or sends the copy back to its slot with a
 * fade. While the spell is taken out, the slot icon is greyed through Use and reset through
 * Release.
 */
using Holoville.HOTween;
using UnityEngine;

public class RuntimeSpellMenuElement
{
    /// <summary>
    /// True while the spell is taken out of its slot; StartDrag refuses to begin while it is set.
    /// </summary>
    private bool                                mIsUse;
    private float                               mStateTime;
    private RuntimeSpellMenuElementState        mState;
    private RuntimeSpellMenuUI                  mMenu;
    /// <summary>
    /// Second pooled icon that follows the finger; it exists only from the start of a real drag
    /// until it lands on the bar or finishes its return tween.
    /// </summary>
    private RuntimeSpellHelper                  mDragHelper;
    private RuntimeSpellHelper                  mHelper;
    /// <summary>
    /// Smoothed position of the drag icon, eased toward the touch point while dragging and toward
    /// the slot while returning.
    /// </summary>
    private Vector3                             mDragPosition;
    private int                                 mSlot;
    /// <summary>
    /// Time held since StartDrag, compared against the drag threshold.
    /// </summary>
    private float                               mDragTime;
    /// <summary>
    /// Set once the hold passes the threshold and the copy is created, so that setup runs only once
    /// per drag.
    /// </summary>
    private bool                                mIsStartDrag;
    private Vector3                             mSlotPosition;

    public RuntimeSpellMenuElement(RuntimeSpellMenuUI menu, Com.Game.Spell.BaseSpell spell)
    {
        mIsUse = false;
        mMenu = menu;
        mHelper = mMenu.GetSpellSpriteFormPool();
        mHelper.Init(menu.Panel_SpellRoot, spell);
        GotoState(RuntimeSpellMenuElementState.Create);
        mMenu.AddToSlot(this);
    }

    public RuntimeSpellMenuElementState state
    {
        get
        {
            return mState;
        }
    }

    public int slot
    {
        get
        {
            return mSlot;
        }
        set
        {
            mSlot = value;
        }
    }

    public Com.Game.Spell.BaseSpell spell
    {
        get
        {
            return mHelper.spell;
        }
    }

    public Vector3 slotPosition
    {
        get
        {
            return mSlotPosition;
        }
        set
        {
            mSlotPosition = value;
        }
    }

    public bool isUse
    {
        get
        {
            return mIsUse;
        }
    }

    public RuntimeSpellHelper helper
    {
        get
        {
            return mHelper;
        }
    }

    public RuntimeSpellHelper dragHelper
    {
        get
        {
            return mDragHelper;
        }
    }

    /// <summary>
    /// Every transition also zeroes the state timer.
    /// </summary>
    void GotoState(RuntimeSpellMenuElementState state)
    {
        mState = state;
        mStateTime = 0;
    }

    public void Dispose()
    {
        mMenu = null;
        // helper销毁
        mHelper.Dispose();
        mHelper = null;
    }

    public void Update()
    {
        switch (mState)
        {
            case RuntimeSpellMenuElementState.Create:
                // Create lasts a single frame: the icon snaps to its slot and the element waits
                // for input.
                GameTools.Move(mHelper.transform, mSlotPosition);
                GotoState(RuntimeSpellMenuElementState.Wait);
                break;
            case RuntimeSpellMenuElementState.Wait:
                break;
            case RuntimeSpellMenuElementState.Drag:
                mDragTime += Timer.appDeltaTime;
                // Holding for more than 0.15 seconds turns the press into a drag; letting go
                // before that counts as a tap and only returns the element to Wait.
                if (mDragTime > 0.15f)
                {
                    if (!mIsStartDrag)
                    {
                        mIsStartDrag = true;
                        // 产生拖拽元素
                        mDragHelper = mMenu.GetSpellSpriteFormPool();
                        mDragHelper.Init(mMenu.Panel_SpellRoot, mHelper.spell);
                        mDragHelper.depth = 100;
                        GameTools.Move(mDragHelper.transform, mSlotPosition);
                        mDragPosition = mSlotPosition;
                        Use();
                        GotoState(RuntimeSpellMenuElementState.Drag);
                    }
                    Vector3 ps = Toucher.mousePosition;
                    ps = UICamera.mainCamera.ScreenToWorldPoint(ps);
                    // Exponential easing: each frame the icon covers 8 × deltaTime of the
                    // remaining gap, about 13 percent at 60 frames per second (8 × 0.0167 ≈ 0.13),
                    // so it trails the finger smoothly.
                    mDragPosition = Vector3.Lerp(mDragPosition, ps, 8f * Timer.appDeltaTime);
                    GameTools.Move(mDragHelper.transform, mDragPosition);
                    // Lifting the finger after the threshold has passed ends the drag through
                    // StopDrag.
                    if (!Toucher.isTouch)
                    {
                        StopDrag();
                    }
                }
                else
                {
                    if (!Toucher.isTouch)
                    {
                        Release();
                        GotoState(RuntimeSpellMenuElementState.Wait);
                        mMenu.dragElement = null;
                    }
                }
                break;
            case RuntimeSpellMenuElementState.Return:
                // Same easing as the drag, but now toward the slot.
                mDragPosition = Vector3.Lerp(mDragPosition, mSlotPosition, 8f * Timer.appDeltaTime);
                // z is dropped so only distance in the screen plane decides arrival; a squared
                // distance of 0.0001 means within 0.01 units.
                Vector3 disVector = mSlotPosition - mDragPosition;
                disVector.z = 0;
                if (disVector.sqrMagnitude <= 0.0001f)
                {
                    float d = 0.4f;
                    // These assignments change HOTween's defaults for every tween created
                    // afterwards, not only for the three below.
                    HOTween.defUpdateType = UpdateType.TimeScaleIndependentUpdate;
                    HOTween.defEaseType = EaseType.EaseInOutBack;
                    HOTween.To(mDragHelper.transform, d, new TweenParms().Prop("position", new Vector3(mSlotPosition.x, mSlotPosition.y, mDragHelper.transform.position.z)));
                    HOTween.To(mDragHelper, d, new TweenParms().Prop("alpha", 0));
                    // All three tweens last 0.4 seconds; only the scale tween carries the
                    // completion callback, which frees the copy and returns the element to Wait.
                    HOTween.To(mDragHelper, d, new TweenParms().Prop("scale", new Holoville.HOTween.Plugins.Core.PlugVector2(new Vector2(1.5f, 1.5f))).OnComplete(delegate (){
                        // 销毁
                        mDragHelper.Dispose();
                        mDragHelper = null;
                        GotoState(RuntimeSpellMenuElementState.Wait);
                    }));
                    // ReturnEffect has no case in the switch, so the element idles until the tween
                    // callback moves it on.
                    GotoState(RuntimeSpellMenuElementState.ReturnEffect);
                }
                // This runs in the same frame as the arrival check, so the copy sits at the eased
                // position before the tween takes over.
                GameTools.Move(mDragHelper.transform, mDragPosition);
                break;
        }
        mStateTime += Timer.appDeltaTime;
    }

    /// <summary>
    /// Ignored while the spell is in use or while the element is in any state other than Wait.
    /// </summary>
    public void StartDrag()
    {
        if (mIsUse)
        {
            return;
        }
        if (mState == RuntimeSpellMenuElementState.Wait)
        {
            mDragTime = 0;
            mIsStartDrag = false;
            GotoState(RuntimeSpellMenuElementState.Drag);
        }
    }

    public void StopDrag()
    {
        // DragToBar on the game menu decides whether the drop lands; on success the copy is
        // discarded and the slot stays greyed as used.
        if (mMenu.gameMenuUI.DragToBar(this))
        {
            mDragHelper.Dispose();
            mDragHelper = null;
            GotoState(RuntimeSpellMenuElementState.Wait);
            Use();
        }
        else
        {
            // A missed drop un-greys the slot at once while the copy flies back through Return.
            Release();
            GotoState(RuntimeSpellMenuElementState.Return);
        }
        // Cleared on both paths, so the menu no longer holds this element as its drag element.
        mMenu.dragElement = null;
    }

    public void Use()
    {
        mIsUse = true;
        mHelper.sprite.color = new Color32(60, 60, 60, 255);
    }

    public void Release()
    {
        mIsUse = false;
        mHelper.sprite.color = Color.white;
    }
}
