using System;
using UnityEngine;

/// <summary>
/// A sprite that rests in a slot frame and can be picked up and dragged with the pointer. A
/// press selects it and starts the drag; the release ends it and the sprite goes back to its
/// slot unless the owner disposed of it. A paused helper ignores presses.
/// </summary>
public class DragSpriteHelper : MonoBehaviour
{
    public enum DragType
    {
        Frame,
        Drag
    }

    private Transform mSlot;
    private UISprite mSprite;

    public int id { get; private set; }

    /// <summary>
    /// What the sprite stands for (a rune in the spell book).
    /// </summary>
    public object linkTarget { get; private set; }

    public DragType type { get; private set; }

    public bool isSelected { get; private set; }

    public bool isPause { get; set; }

    public Action<DragSpriteHelper> onSelected;
    public Action<DragSpriteHelper> onStartDrag;
    public Action<DragSpriteHelper> onStopDrag;

    public UISprite sprite
    {
        get
        {
            if (mSprite == null)
            {
                mSprite = GetComponent<UISprite>();
            }
            return mSprite;
        }
    }

    /// <summary>
    /// Places the sprite on its slot and shows the linked rune's picture.
    /// </summary>
    public void Init(int id, Transform slot, object linkTarget)
    {
        this.id = id;
        this.linkTarget = linkTarget;
        mSlot = slot;
        type = DragType.Frame;
        Com.Game.Spell.Rune rune = linkTarget as Com.Game.Spell.Rune;
        if (rune != null)
        {
            sprite.spriteName = rune.spriteName;
        }
        transform.position = slot.position;
    }

    public void UnSelected()
    {
        isSelected = false;
    }

    public void Dispose()
    {
        mSlot = null;
        linkTarget = null;
        Destroy(gameObject);
    }

    private void OnPress(bool isPressed)
    {
        if (isPressed)
        {
            if (isPause)
            {
                return;
            }
            isSelected = true;
            if (onSelected != null)
            {
                onSelected(this);
            }
            type = DragType.Drag;
            if (onStartDrag != null)
            {
                onStartDrag(this);
            }
        }
        else if (type == DragType.Drag)
        {
            type = DragType.Frame;
            if (onStopDrag != null)
            {
                onStopDrag(this);
            }
            if (mSlot != null)
            {
                transform.position = mSlot.position;
            }
        }
    }

    private void Update()
    {
        if (type == DragType.Drag && !isPause)
        {
            Vector3 pos = UICamera.mainCamera.ScreenToWorldPoint(Toucher.mousePosition);
            pos.z = transform.position.z;
            transform.position = pos;
        }
    }
}
