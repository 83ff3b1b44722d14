/*
 * Holds UI and camera tuning values in one lazily created SettingInfo. UpdateConfig fills three
 * limits and fade values from DataLibrary parameters and sets the scroll, smooth and node speeds
 * from constants multiplied by a scale. Other settings keep their field defaults.
 */
using System;
using Com.Data.Database;
using Com.Game;

public static class GameSetting
{
    private static SettingInfo m_settingInfo;
    public static SettingInfo info
    {
        get
        {
            // The info object is created on first access, so UpdateConfig can write to it before
            // any other reader has touched it.
            if (m_settingInfo == null)
            {
                m_settingInfo = new SettingInfo();
            }
            return m_settingInfo;
        }
    }
    public static void UpdateConfig()
    {
        info.floatingCrystalLimit = DataLibrary.IN.FindParam("设定.数据设定集.浮空结晶上限").intValue;
        info.runeLimit = DataLibrary.IN.FindParam("设定.数据设定集.咒文库上限").intValue;
        info.menuFadeSpeed = DataLibrary.IN.FindParam("设定.菜单参数.菜单进入时间").floatValue;
        // The scale is fixed at 1, so every speed below equals its literal, for example 1.55 × 1 =
        // 1.55.
        float scale = 1f;
        info.gameLevelMenuScrollSpeed = 1.55f * scale;
        info.gameLevelMenuSmoothSpeed = 4 * scale;
        info.gameLevelMenuNodeSpeed = 1 * scale;
        info.spellStoreMenuScrollSpeed = 1.4f * scale;
        info.spellStoreMenuSmoothSpeed = 3 * scale;
        info.spellStoreMenuNodeSpeed = 1 * scale;
        info.spellBookMenuScrollSpeed = 1.4f * scale;
        info.spellBookMenuSmoothSpeed = 3 * scale;
        // This writes spellBookMenuNodeSpeed, so the spell-book menu nodes move
        // at the same rate as the spell-store ones.
        info.spellBookMenuNodeSpeed = 1 * scale;
        info.enemyInfoMenuScrollSpeed = 1.4f * scale;
        info.enemyInfoMenuSmoothSpeed = 3 * scale;
        info.runtimeSpellBookMenuScrollSpeed = 1.55f * scale;
        info.runtimeSpellBookMenuSmoothSpeed = 3 * scale;
        info.runtimeCameraScrollSpeed = 0.6f * scale;
        info.runtimeCameraSmoothSpeed = 2f * scale;
        info.badgeStoreScrollSpeed = 1.55f * scale;
        info.badgeStoreSmoothSpeed = 4f * scale;
    }
    [Serializable]
    public class SettingInfo
    {
        public int floatingCrystalLimit;
        public int runeLimit;
        /// <summary>
        /// miniMenuFadeSpeed, gameLevelScrollValue and viewRange are not set by UpdateConfig; they
        /// keep these initial values unless written elsewhere.
        /// </summary>
        public float miniMenuFadeSpeed = 0.3f;
        public float gameLevelScrollValue;
        public float menuFadeSpeed;
        public float gameLevelMenuScrollSpeed;
        public float gameLevelMenuSmoothSpeed;
        public float gameLevelMenuNodeSpeed;
        public float spellStoreMenuScrollSpeed;
        public float spellStoreMenuSmoothSpeed;
        public float spellStoreMenuNodeSpeed;
        public float spellBookMenuScrollSpeed;
        public float spellBookMenuSmoothSpeed;
        public float spellBookMenuNodeSpeed;
        public float enemyInfoMenuScrollSpeed;
        public float enemyInfoMenuSmoothSpeed;
        public float runtimeSpellBookMenuScrollSpeed;
        public float runtimeSpellBookMenuSmoothSpeed;
        public float runtimeCameraScrollSpeed;
        public float runtimeCameraSmoothSpeed;
        public float badgeStoreScrollSpeed;
        public float badgeStoreSmoothSpeed;
        public float viewRange;
    }
}
