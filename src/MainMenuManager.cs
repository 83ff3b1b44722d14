using UnityEngine;

/// <summary>
/// Holds the menus of the main menu scene and hands them to each other: the level list opens the
/// store, the spell book and the settings, and hands a chosen level to the scenario menu.
/// </summary>
public class MainMenuManager : Singleton<MainMenuManager>
{
    public MenuUI mainMenuUI;
    public CampaignMenuUI campaignMenuUI;
    public GameStoreMenuUI GameStoreMenuUi;
    public BadgeStoreMenuUI badgeStoreMenuUI;
    public MagicBookMenuUI magicBookMenuUI;
    public MenuUI settingMenuUI;
    public GameScenarioUI gameScenarioUI;
}
