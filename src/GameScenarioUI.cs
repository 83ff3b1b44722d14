using Com.Game;

/// <summary>
/// The scenario of a chosen level: it takes the level the campaign menu hands on and enters it
/// with the level's own day time and weather.
/// </summary>
public class GameScenarioUI : MenuUI
{
    /// <summary>
    /// Plays the scenario of the level at levelIndex in the level configs and enters that level.
    /// </summary>
    public void Play(int levelIndex)
    {
        base.Play();
        GameLevelConfig config = GameManager.IN.gameLevelConfig[levelIndex];
        BaseGame.EnterLevel(config.level, config.day == 0, config.weather);
    }
}
