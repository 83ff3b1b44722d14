/*
 * Pushes an actor off the side of the world over three seconds, then disposes it. It never times
 * out. Config picks the side and caches the running game. Each Update eases x toward one unit past
 * the world bound with OutQuint, tilts the actor up to 15 degrees and lets it sink slowly. Config
 * must run before the first Update, which reads the cached game.
 */
using UnityEngine;
using Code.Actor;
using Com.Motion.LeapLibrary;

namespace Com.Game.State
{
    public class PushOutState : StateElement
    {
        bool mLeft;
        BaseGame game;
        private float mTime;

        public override bool IsTimeup(float deltaTime)
        {
            return false;
        }

        public override void Init(object source, object actorObject)
        {
            base.Init(source, actorObject);
        }

        public void Config(bool left)
        {
            this.mLeft = left;
            this.game = BaseGame.runtimeGame;
        }
        public override void Update(float deltaTime)
        {
            // While the black hole plays, the whole update is skipped, base tick included, so the
            // push pauses.
            if (game.isBlackholePlaying)
            {
                return;
            }
            base.Update(deltaTime);

            float max = 0;
            if (mLeft)
            {
                max = game.worldBound.min.x - 1;
            }
            else
            {
                max = game.worldBound.max.x + 1;
            }

            // Progress uses Timer.deltaTime, not the deltaTime argument. At 1.5 seconds pct is
            // 0.5.
            mTime += Timer.deltaTime;

            mActor.position.y -= 0.1f * Timer.deltaTime;

            float pct = mTime / 3f;

            // The ease starts from x = 0, not from the actor's current x. The tilt is negated for
            // a rightward push.
            float x = Ease.OutQuint(0, max, pct);
            mActor.position.x = x;
            float r = Ease.OutQuint(0, 15, pct);
            if (!mLeft)
            {
                r = -r;
            }

            mActor.cacheTransform.localEulerAngles = new Vector3(0, 0, r);

            GameTools.Move(mActor.cacheTransform, mActor.position);

            if (mLeft)
            {
                if (mTime >= 3f)
                {
                    mActor.Dispose();
                }
            }
            else
            {
                if (mTime >= 3f)
                {
                    mActor.Dispose();
                }
            }

            if (pct >= 1)
            {
                mActor.Dispose();
            }
        }
    }
}
