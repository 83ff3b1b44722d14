namespace Code.Actor
{
    /// <summary>
    /// The small thunder cloud: a thunder magic the thunder rune looks for.
    /// </summary>
    public class MagicActor_L_XiaoXingYuYun : MagicActor
    {
    }
}
