namespace Code.Actor
{
    /// <summary>
    /// The icicle (冰锥): an ice magic the player places on the field.
    /// </summary>
    public class MagicActor_I_BingZhui : MagicActor
    {
    }
}
