/// <summary>
/// The touch areas that UIToken grants input to: the game field and each menu or dialogue that
/// takes input over it. The values run 0..n-1 without gaps, as UIToken requires.
/// </summary>
public enum GameToken
{
    Game,
    GamePause,
    MainMenu,
    GameLevel,
    GameInformation,
    Setting,
    Comment,
    InQuire,
    Loading,
    Tutorial,
    Ending,
    GameAward,
    GameAwardSell,
    MagicGet,
    EnemyInformation,
    SpellBook,
    RuntimeSpellBook,
    SpellStore,
    BadgeStore,
}
