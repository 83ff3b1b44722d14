using System.Collections;

namespace Code.Actor
{
    /// <summary>
    /// The floating crystal (浮空结晶): a wind magic that floats where it is put and draws the
    /// floors' rockets, birds and the citadel's orbs, which hit it instead of the sky town. It
    /// floats until a hit takes its life.
    /// </summary>
    public class MagicActor_Wind_FloatingCrystal : MagicActor
    {
        protected override IEnumerator MagicActionUpdate()
        {
            while (true)
            {
                yield return 0;
            }
        }
    }
}
