/*
 * Fills the labels of one store option panel and exposes its button collider and UIButtonMessage,
 * so the store can wire and match clicks. Each Config method activates the cached GameObject and
 * writes the count; only the buy variant also writes discount and price. OnDrawGizmos looks up all
 * five references again by child name whenever the editor draws gizmos.
 */
using UnityEngine;

public class BuyOptionHelper : MonoHelper
{
    public BadgeStoreMenuUI.OptionType optionType;

    public UILabel Label_Number;
    public UILabel Label_Off;
    public UILabel Label_Price;
    
    public BoxCollider bbc;
    public UIButtonMessage msg;



    /* Methods */
    public void ConfigBuyOption(int number, float off, float price)
    {
        cacheGameObject.SetActive(true);

        // configure data
        Label_Number.text = number + string.Empty;
        Label_Off.text = off + string.Empty;
        // The price always shows two decimals, so 2.2 becomes "2.20". The off value uses default
        // float formatting, so 20 shows as "20".
        Label_Price.text = string.Format("{0:f2}", price);
    }

    public void ConfigLikeOption(int number)
    {
        cacheGameObject.SetActive(true);

        // configure data
        Label_Number.text = number + string.Empty;
    }

    public void ConfigFollowOption(int number)
    {
        cacheGameObject.SetActive(true);

        // configure data
        Label_Number.text = number + string.Empty;
    }

    void OnDrawGizmos()
    {
        Label_Number = ReferenceUtility.Find<UILabel>(this.gameObject, "Label数量");
        Label_Off = ReferenceUtility.Find<UILabel>(this.gameObject, "LabelOff");
        Label_Price = ReferenceUtility.Find<UILabel>(this.gameObject, "Label价格");

        bbc = ReferenceUtility.Find<BoxCollider>(this.gameObject, "Sprite (购买按钮)");
        msg = ReferenceUtility.Find<UIButtonMessage>(this.gameObject, "Sprite (购买按钮)");
    }
}
