/*
 * Balloon with an idle per-frame coroutine that adds nothing beyond base Balloon.
 */
using System.Collections;


using System.Collections.Generic;

using Com.Game.State;

namespace Code.Actor
{
    public class Balloon_GuoTie : Balloon
    {
        protected override IEnumerator UpdateActor()
        {
            while (true)
            {
                yield return 0;
            }
        }
    }
}
