using UnityEngine;
using Com.Game;
using Com.Game.Spell;

/// <summary>
/// What a GameStoreElement holds.
/// </summary>
public enum GameStoreElementType
{
    Rune,
    Spell
}

/// <summary>
/// Where a GameStoreElement is: resting in its slot (Wait), following the pointer (Drag), going
/// back to its slot (Back) or fading out after it was bought or sold (Destory).
/// </summary>
public enum GameStoreElementState
{
    None,
    Wait,
    Drag,
    Back,
    Destory
}

/// <summary>
/// One item of the poet's store (GameStoreMenuUI): a rune or spell for sale in one of the store's
/// slots, or one of the player's runes in the item bar. A store item dropped on the item bar, or
/// bought with the buy button, takes its price from the player's money and goes to the player; a
/// player's rune sold with the button gives its sell price back and leaves.
/// </summary>
public class GameStoreElement
{
    private GameStoreMenuUI mMenu;

    public GameStoreElementType type { get; private set; }
    public Rune rune { get; private set; }
    public BaseSpell spell { get; private set; }

    /// <summary>
    /// True for an item for sale, false for one of the player's runes.
    /// </summary>
    public bool isStore { get; private set; }

    public GameStoreElementState state { get; private set; }

    public UISprite sprite { get; private set; }

    public GameObject gameObject
    {
        get { return sprite.gameObject; }
    }

    /// <summary>
    /// The world position of the element's slot.
    /// </summary>
    public Vector3 position { get; set; }

    public string spriteName
    {
        get { return type == GameStoreElementType.Rune ? rune.spriteName : spell.spriteName; }
    }

    /// <summary>
    /// The price the store asks, or for a player's rune what the store pays for it.
    /// </summary>
    public int price
    {
        get
        {
            if (type == GameStoreElementType.Spell)
            {
                return spell.price;
            }
            return isStore ? rune.price : rune.sellPrice;
        }
    }

    public GameStoreElement(GameStoreMenuUI menu, GameStoreElementType type, Rune rune, BaseSpell spell, bool isStore)
    {
        mMenu = menu;
        this.type = type;
        this.rune = rune;
        this.spell = spell;
        this.isStore = isStore;
        state = GameStoreElementState.None;
        sprite = menu.CloneElementObject().GetComponent<UISprite>();
        sprite.spriteName = spriteName;
        sprite.gameObject.SetActive(true);
    }

    /// <summary>
    /// Puts the element in the first free slot of the store or of the player's item bar. With no
    /// free slot it fades out.
    /// </summary>
    public void FindSlot()
    {
        GameStoreElement[] slots = isStore ? mMenu.storeElements : mMenu.playerElements;
        Vector3[] positions = isStore ? mMenu.POS_STORE_SLOT : mMenu.POS_PLAYER_SLOT;
        for (int i = 0; i < slots.Length; i++)
        {
            if (slots[i] == null)
            {
                slots[i] = this;
                if (positions != null && i < positions.Length)
                {
                    position = positions[i];
                }
                GotoState(GameStoreElementState.Back);
                return;
            }
        }
        GotoDestory();
    }

    public void GotoState(GameStoreElementState state)
    {
        this.state = state;
    }

    public void Update()
    {
        Transform t = sprite.cachedTransform;
        switch (state)
        {
            case GameStoreElementState.Drag:
                Vector3 pos = UICamera.mainCamera.ScreenToWorldPoint(Toucher.mousePosition);
                pos.z = t.position.z;
                t.position = pos;
                break;
            case GameStoreElementState.Back:
                t.position = Vector3.Lerp(t.position, position, 10f * Timer.appDeltaTime);
                if ((t.position - position).sqrMagnitude < 0.000001f)
                {
                    t.position = position;
                    GotoState(GameStoreElementState.Wait);
                }
                break;
            case GameStoreElementState.Destory:
                sprite.alpha = Mathf.Max(0f, sprite.alpha - 4f * Timer.appDeltaTime);
                if (sprite.alpha <= 0f)
                {
                    mMenu.destoryElements.Remove(this);
                    Destory();
                }
                break;
        }
    }

    public void StartDrag()
    {
        GotoState(GameStoreElementState.Drag);
        mMenu.SelectElement(this);
    }

    /// <summary>
    /// A store item let go over the player's item bar is bought; anything else goes back to its
    /// slot.
    /// </summary>
    public void StopDrag()
    {
        if (state != GameStoreElementState.Drag)
        {
            return;
        }
        GotoState(GameStoreElementState.Back);
        if (isStore)
        {
            Vector3 pos = UICamera.mainCamera.ScreenToWorldPoint(Toucher.mousePosition);
            Bounds bounds = mMenu.BCC_BadgePanel.bounds;
            pos.z = bounds.center.z;
            if (bounds.Contains(pos))
            {
                Buy();
            }
        }
    }

    /// <summary>
    /// Ends a drag without a drop: the element goes back to its slot.
    /// </summary>
    public void ClearDrag()
    {
        GotoState(GameStoreElementState.Back);
    }

    /// <summary>
    /// Buys the item when the player has the money (and room for a rune, or not the spell yet):
    /// the price is taken, a rune moves to the item bar and a spell goes into the player's
    /// package. A new item fills the store's slot.
    /// </summary>
    public void Buy()
    {
        Player player = GameManager.IN.player;
        int cost = price;
        if (!isStore || player.money < cost)
        {
            return;
        }
        if (type == GameStoreElementType.Rune ? player.spellPackage.isRuneFull : player.spellPackage.isContainSpell(spell.name))
        {
            return;
        }
        player.money -= cost;
        LeaveSlot();
        if (type == GameStoreElementType.Rune)
        {
            player.spellPackage.AddRune(rune);
            isStore = false;
            FindSlot();
        }
        else
        {
            player.spellPackage.CreateSpell(spell.name);
            GotoDestory();
        }
        mMenu.NewStoreElement();
        mMenu.SelectElement(isStore ? null : this);
    }

    /// <summary>
    /// Sells one of the player's runes: its sell price is paid and it leaves the package.
    /// </summary>
    public void Sell()
    {
        if (isStore)
        {
            return;
        }
        Player player = GameManager.IN.player;
        player.money += price;
        player.spellPackage.RemoveRune(rune);
        LeaveSlot();
        GotoDestory();
        mMenu.SelectElement(null);
    }

    public void UpdatePropertyView()
    {
        string name = type == GameStoreElementType.Rune ? rune.nameText : spell.config.localizationName;
        string comment = type == GameStoreElementType.Rune ? rune.commentText : spell.commentText;
        mMenu.UpdatePropertyView(spriteName, name, comment, price, isStore);
    }

    public void Destory()
    {
        if (sprite != null)
        {
            Object.Destroy(sprite.gameObject);
        }
    }

    private void LeaveSlot()
    {
        GameStoreElement[] slots = isStore ? mMenu.storeElements : mMenu.playerElements;
        for (int i = 0; i < slots.Length; i++)
        {
            if (slots[i] == this)
            {
                slots[i] = null;
            }
        }
    }

    private void GotoDestory()
    {
        GotoState(GameStoreElementState.Destory);
        mMenu.destoryElements.Add(this);
    }
}
