using System;
using UnityEngine;

/// <summary>
/// Drags one sprite of a list with the pointer. A click on a sprite selects its index and picks it
/// up; while the touch lasts the sprite follows the pointer, and on release OnDragComplete says
/// whether the drop was taken. A drop that is not taken puts the sprite back where it was.
/// </summary>
public class DragSprite
{
    public enum State
    {
        None,
        Drag
    }

    private UISprite mSprite;
    private int mIndex;
    private Vector3 mOrigin;

    public State state
    {
        get;
        private set;
    }

    /// <summary>
    /// Called with the index of the sprite that was clicked.
    /// </summary>
    public Action<int> OnSelect;

    /// <summary>
    /// Called with the index of the dropped sprite; returns true when the drop was taken.
    /// </summary>
    public Func<int, bool> OnDragComplete;

    public void OnClickSprite(UISprite sprite, int idx)
    {
        mSprite = sprite;
        mIndex = idx;
        mOrigin = sprite.cachedTransform.position;
        state = State.Drag;
        if (OnSelect != null)
        {
            OnSelect(idx);
        }
    }

    public void Update()
    {
        if (state != State.Drag)
        {
            return;
        }
        if (Toucher.isTouch)
        {
            Vector3 pos = UICamera.mainCamera.ScreenToWorldPoint(Toucher.mousePosition);
            pos.z = mOrigin.z;
            mSprite.cachedTransform.position = pos;
            return;
        }
        state = State.None;
        bool taken = OnDragComplete != null && OnDragComplete(mIndex);
        if (!taken)
        {
            mSprite.cachedTransform.position = mOrigin;
        }
        mSprite = null;
    }
}
