namespace Code.Actor
{
    /// <summary>
    /// The ice vortex: an ice magic the floors' guns aim at.
    /// </summary>
    public class MagicActor_I_BingXueXuanWo : MagicActor
    {
    }
}
