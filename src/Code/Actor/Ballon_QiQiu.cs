/*
 * Balloon whose per-frame coroutine only yields, adding no behaviour beyond the base.
 */
using System.Collections;

namespace Code.Actor
{
    public class Ballon_QiQiu : Balloon
    {
        protected override System.Collections.IEnumerator UpdateActor()
        {
            while (true)
            {
                yield return 0;
            }
        }
    }
}
