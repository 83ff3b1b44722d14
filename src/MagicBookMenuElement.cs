using UnityEngine;
using Com.Game;
using Com.Game.Spell;

/// <summary>
/// One of the player's runes in the magic book (MagicBookMenuUI), resting in a rune slot. In the
/// spell edit view it can be dragged; let go over the edited spell's rune slot it is set into the
/// spell, leaves the player's rune list and fades out. Let go anywhere else it goes back.
/// </summary>
public class MagicBookMenuElement
{
    private MagicBookMenuUI mMenu;
    private bool mIsCanDrag = true;
    private bool mIsDrag;
    private bool mIsDestory;

    public Rune rune { get; private set; }

    public UISprite sprite { get; private set; }

    /// <summary>
    /// The index of the rune slot the element rests in (-1 before FindSlot).
    /// </summary>
    public int slot { get; private set; }

    public void Initialize(MagicBookMenuUI menu, Rune rune)
    {
        mMenu = menu;
        this.rune = rune;
        slot = -1;
        sprite = menu.CloneRuneSprite();
        sprite.spriteName = rune.spriteName;
    }

    /// <summary>
    /// Takes the first free rune slot and moves there.
    /// </summary>
    public void FindSlot()
    {
        for (int i = 0; i < mMenu.menuElements.Length; i++)
        {
            if (mMenu.menuElements[i] == null)
            {
                mMenu.menuElements[i] = this;
                slot = i;
                sprite.cachedTransform.position = slotPosition;
                return;
            }
        }
    }

    public void SetIsCanDrag(bool isCanDrag)
    {
        mIsCanDrag = isCanDrag;
    }

    public void StartDrag()
    {
        if (mIsCanDrag && !mIsDestory)
        {
            mIsDrag = true;
        }
    }

    /// <summary>
    /// Let go over the edited spell's rune slot the rune is set into the spell; a rune the spell
    /// held before is gone.
    /// </summary>
    public void StopDrag()
    {
        if (!mIsDrag)
        {
            return;
        }
        mIsDrag = false;
        Vector3 pos = UICamera.mainCamera.ScreenToWorldPoint(Toucher.mousePosition);
        if (mMenu.editSpell == null || !mMenu.IsTouchRuneLoadSlot(pos))
        {
            return;
        }
        BaseSpell spell = mMenu.editSpell;
        Rune old = spell.rune;
        GameManager.IN.player.spellPackage.RemoveRune(rune);
        mMenu.UpdateSpellSprite(rune);
        mMenu.EquipRuneToSpell(rune);
        if (old != null)
        {
            old.Dispose();
        }
        mMenu.menuElements[slot] = null;
        mIsDestory = true;
        mMenu.destoryElements.Add(this);
        mMenu.SelectMenuElement(null);
    }

    public void Update()
    {
        Transform t = sprite.cachedTransform;
        if (mIsDestory)
        {
            sprite.alpha = Mathf.Max(0f, sprite.alpha - 4f * Timer.appDeltaTime);
            if (sprite.alpha <= 0f)
            {
                mMenu.destoryElements.Remove(this);
                Dispose();
            }
        }
        else if (mIsDrag)
        {
            Vector3 pos = UICamera.mainCamera.ScreenToWorldPoint(Toucher.mousePosition);
            pos.z = t.position.z;
            t.position = pos;
        }
        else if (slot >= 0)
        {
            t.position = Vector3.Lerp(t.position, slotPosition, 10f * Timer.appDeltaTime);
        }
    }

    public void Dispose()
    {
        if (sprite != null)
        {
            Object.Destroy(sprite.gameObject);
            sprite = null;
        }
    }

    private Vector3 slotPosition
    {
        get
        {
            Vector3 pos = mMenu.SP_RuneSlot[slot].cachedTransform.position;
            pos.z = sprite.cachedTransform.position.z;
            return pos;
        }
    }
}
