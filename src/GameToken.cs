/// <summary>
/// The touch areas that UIToken turns on and off: one per menu or screen that takes input. The
/// values run from 0 without gaps, as UIToken fills its table by index.
/// </summary>
public enum GameToken
{
    Game,
    GamePause,
    MainMenu,
    GameLevel,
    GameInformation,
    Loading,
    InQuire,
    Setting,
    Comment,
    SpellBook,
    SpellStore,
    BadgeStore,
    EnemyInformation,
    RuntimeSpellBook,
    MagicGet,
    Tutorial,
    GameAward,
    GameAwardSell,
    Ending,
}
