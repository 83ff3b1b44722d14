/*
 * Scroll prototype that draws one rune slot, sending its button messages to the scroll panel and
 * routing rune clicks to the owning slot node so it can show rune details.
 */
using UnityEngine;

public class NSpellStorePlayerElement : NNScrollPrototype
{
    public UISprite spellSprite;

    public UILabel noLabel;

    public UIButtonMessage scrollPanelButtonMessage;

    public override void AddToPanel(UIPanel panel)
    {
        base.AddToPanel(panel);

        if (scrollPanelButtonMessage != null)
        {
            scrollPanelButtonMessage.target = node.scrollPanel.gameObject;
        }
    }

    /// <summary>
    /// An empty or null sprite name blacks out the icon; the number is shown with two digits, so 3
    /// shows as 03.
    /// </summary>
    public void UpdateContext(string runeSpriteName, int no)
    {
        if (string.IsNullOrEmpty(runeSpriteName))
        {
            spellSprite.color = Color.black;
        }
        else
        {
            spellSprite.color = Color.white;
            spellSprite.spriteName = runeSpriteName;
        }

        noLabel.text = string.Format("{0:00}", no);
    }

    private void OnRuneClick(GameObject go)
    {
        NSpellStore.PlayerRuneElement node = this.node as NSpellStore.PlayerRuneElement;
        if (node != null)
        {
            node.ShowRuneInformation();
        }
    }
}
