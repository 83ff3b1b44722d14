namespace Com.Game.Spell
{
    public class BaseSpell
    {
        public BaseSpell(string name) { }
    }
}
