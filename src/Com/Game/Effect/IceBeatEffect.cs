/*
 * Plays a pooled ice-strike sprite on the actor held in the inherited obj, with a sound. The
 * sprite follows that actor's position and rotation while the actor is living. Once the animation
 * passes its length, the sprite fades out, then returns to its pool and the effect marks itself
 * not living.
 */
using UnityEngine;
using Com.Motion.LeapLibrary;
using Code.Actor;

namespace Com.Game.Effect
{
    public class IceBeatEffect : BeatEffectElement
    {
        private Actor mActor;
        private Vector3 pivotOffset;
        private Vector3 dir;
        private UISprite mSprite;
        private bool isTower;
        public void Config(Vector3 pivotOffset, Vector3 dir)
        {
            // Config reads the inherited obj, so obj must already hold the target actor before
            // this call.
            mActor = obj as Actor;
            this.pivotOffset = pivotOffset;
            this.dir = dir;
            isTower = mActor is Tower;
            mSprite = PoolKit.ResPool("StrikeEffect/冰冻打击效果").SpawnMono<UISprite>();
            // Tower targets draw on one panel and every other actor on another.
            if (isTower)
            {
                UIPanelManager.AddWidgetToPanel("TowerEffect", mSprite);
            }
            else
            {
                UIPanelManager.AddWidgetToPanel("TowerRocket", mSprite);
            }
            mSprite.alpha = 1.0f;
            mSprite.gameObject.SetActive(true);
            mSprite.GotoAndPlay(0);
            GameAudioManager.PlaySound("冰系打击");            
        }
        public override void Update(float deltaTime)
        {
            base.Update(deltaTime);
            // A dead actor is dropped, so the sprite stays where it last was instead of tracking a
            // corpse.
            if (mActor && !mActor.isLiving)
            {
                mActor = null;
            }
            if (mActor)
            {
                mSprite.cachedTransform.position = mActor.cacheTransform.position;                
                mSprite.cachedTransform.localEulerAngles = mActor.cacheTransform.localEulerAngles;                

            }
            if (mSprite.time>mSprite.length)
            {
                // The fade runs at 2 per second, so the sprite disappears about 0.5 s after its
                // animation ends.
                mSprite.alpha-=2.0f*deltaTime;
                if (mSprite.alpha<=0)
                {
                    Dispose();
                }
            }
        }
        public override void Dispose()
        {
            // The null check makes a second Dispose skip returning the sprite to the pool again.
            if (mSprite)
            {
                PoolKit.ResPool("StrikeEffect/冰冻打击效果").Return(mSprite.gameObject);
                mSprite = null;
            }
            base.Dispose();
            mActor = null;
            this.isLiving = false;            
        }
    }
}
