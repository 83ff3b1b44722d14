/*
 * A marker state that never times out; only Kill or Dispose ends it.
 */
using UnityEngine;
using Code.Actor;

namespace Com.Game.State
{
    public class FlyOutState : StateElement
    {
        public override bool IsTimeup(float deltaTime)
        {
            return false;
        }
    }
}
