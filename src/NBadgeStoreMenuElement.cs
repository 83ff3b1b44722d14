/*
 * One pooled grid cell of the badge store: it holds a store config, shows its name, badge amount,
 * icon and price, and routes button clicks to the store menu by message name. The store panel
 * measures the whole grid from this cell's background bounds.
 */
using UnityEngine;


using Com.Game;
using Com.Data.Database;

public class NBadgeStoreMenuElement : MonoBehaviour
{
    public string poolKey;

    public UILabel nameLabel;
    public UILabel badgeLabel;
    public UISprite sprite;
    public UILabel priceLabel;
    public UISprite backgroundSprite;

    public NGButton button;

    public StoreUnitConfig config { get; private set; }

    /// <summary>
    /// World-space bounds of the background sprite; StorePanel.Layout sizes every cell from the
    /// first element's value.
    /// </summary>
    public Bounds bounds { get { return backgroundSprite.GetGlobalBounds(); } }

    public void ApplyBadgeStoreMenu(NBadgeStoreMenu storeMenu)
    {
        button.clickState.target = storeMenu.gameObject;
        button.clickState.functionName = "OnBadgeStoreElementClick";
    }

    public void UpdateElement(StoreUnitConfig config)
    {
        this.config = config;

        // update 
        UpdateElement();
    }

    public void UpdateElement()
    {
        // name
        nameLabel.text = config.displayName;
        badgeLabel.text = config.badge + "";

        sprite.spriteName = "徽章商城_" + config.name;
        sprite.MakePixelPerfect();

        // Prices of zero or less show the localized free-price parameter instead of a dollar
        // amount.
        if (config.price > 0)
        {
            priceLabel.text = "$ " + config.price;
        }
        else
        {
            priceLabel.text = DataLibrary.IN.FindParam("本地化.徽章商城.免费").stringValue;
        }
    }

    public void Dispose()
    {
        config = null;
        PoolKit.ResPool(poolKey).Return(gameObject);
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.magenta;
        Gizmos.DrawWireCube(transform.position, bounds.size);
    }
}
