/*
 * Keeps a pooled shield visual attached to a balloon while the state lives: Init spawns a
 * BalloonShieldHelper from the pool and plays it on the actor, and Dispose stops it before the
 * base cleanup.
 */
using UnityEngine;
using Code.Actor;

namespace Com.Game.State
{
    public class BalloonShieldState : StateElement
    {
        BalloonShieldHelper mBalloonShieldHelper;

        public BalloonShieldHelper helper { get { return mBalloonShieldHelper; } }

        public override void Init(object source, object actorObject)
        {
            base.Init(source, actorObject);

            Balloon b = actorObject as Balloon;

            mBalloonShieldHelper = PoolKit.ResPool("Other/气球护盾").SpawnMono<BalloonShieldHelper>();
            mBalloonShieldHelper.Play(b);
        }

        public override void Dispose()
        {
            if (mBalloonShieldHelper != null)
            {
                mBalloonShieldHelper.Stop();
            }
            base.Dispose();
        }
    }

}
