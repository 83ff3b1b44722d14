namespace Code.Actor
{
    /// <summary>
    /// The icy touch (冻结): while it acts the sky town's crystals show the ice.
    /// </summary>
    public class MagicActor_I_IcyTouch : MagicActor
    {
    }
}
