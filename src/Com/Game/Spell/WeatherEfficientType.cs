namespace Com.Game.Spell
{
    /// <summary>
    /// How the weather of the running level bears on a spell: in full, with its damage down, with
    /// its rune suppressed, or both.
    /// </summary>
    public enum WeatherEfficientType
    {
        AllEfficient,
        DamageDown,
        RuneDisable,
        AllDisable,
    }
}
