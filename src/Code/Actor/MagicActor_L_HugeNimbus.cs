namespace Code.Actor
{
    /// <summary>
    /// The huge thunder cloud: a thunder magic the thunder rune looks for.
    /// </summary>
    public class MagicActor_L_HugeNimbus : MagicActor
    {
    }
}
