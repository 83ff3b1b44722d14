namespace Com.Game.Spell
{
    /// <summary>
    /// Whether a spell holds a rune of a given name, and whether that rune is gold.
    /// </summary>
    public enum RuneEquipState
    {
        None,
        Normal,
        Gold,
    }
}
