/*
 * Shows a marker that follows an actor. For 0.5 s it bobs by a small eased offset around the
 * actor's position, then fades out and returns to its pool. If the actor stops living, it stops
 * following and starts fading at once. Stop clears the actor reference.
 */
using Code.Actor;

using Com.Game.Helper;
using UnityEngine;

public class PowerReduceHelper : SimpleSpriteHelper
{
    private Actor mActor;

    private float mOffsetY = 0;

    public void Play(Actor actor)
    {
        Init();
        AddToOtherPanel(actor.position);
        mActor = actor; 

        mOffsetY = 0; 
        // The marker starts invisible and is shown on the first Update in which the actor is
        // alive.
        mSprite.alpha = 0; 
    }

    public override void Stop()
    {
        base.Stop();
        mActor = null;
    }

    public void Update()
    {
        if (mIsPlaying)
        {
            mTime += Timer.deltaTime;
            float time = 0.5f;
            
            if (mActor.isLiving)
            {

                if (mSprite.alpha == 0)
                {
                    mSprite.alpha = 1;
                }
                
                mOffsetY = Com.Motion.LeapLibrary.Ease.OutBack(0.02f, -0.02f, mTime / time); 
                GameTools.Move(mSprite.cachedTransform, mActor.position + new Vector3(0, mOffsetY, 0));
            }

            // Alpha drops by 2 per second, so a full-opacity marker fades in about 0.5 s before
            // Stop is called.
            if (mTime > time || !mActor.isLiving)
            {
                if (mSprite.alpha > 0) {
                    mSprite.alpha -= 2 * Timer.deltaTime; 
                } else {
                    Stop();
                }
            }
        }
    }
}
