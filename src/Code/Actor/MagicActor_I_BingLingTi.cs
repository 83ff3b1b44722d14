namespace Code.Actor
{
    /// <summary>
    /// The ice crystal body: an ice magic the floors' guns aim at.
    /// </summary>
    public class MagicActor_I_BingLingTi : MagicActor
    {
    }
}
