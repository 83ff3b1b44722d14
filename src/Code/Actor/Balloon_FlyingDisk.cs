/*
 * Balloon that resets its direction to straight up before every movement step, overriding the
 * spawn spread; its coroutine only yields.
 */
using System.Collections;
using UnityEngine;

namespace Code.Actor
{
    public class Balloon_FlyingDisk : Balloon
    {
        public override void ActorMovtion()
        {
            this.direction = Vector3.up;
            base.ActorMovtion();
        }

        protected override System.Collections.IEnumerator UpdateActor()
        {
            while (true)
            {
                yield return 0;
            }
        }
    }
}
