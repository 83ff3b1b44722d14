namespace Code.Actor
{
    /// <summary>
    /// The lightning net shield: a thunder magic that the bird floors go after and hit.
    /// </summary>
    public class MagicActor_L_DianWangHuDun : MagicActor
    {
    }
}
