namespace Code.Actor
{
    /// <summary>
    /// The hammer of the anchor spell (抛锚) with the endless rune: it lasts until its slot stops it.
    /// </summary>
    public class MagicActor_T_ChuiZi : MagicActor
    {
    }
}
