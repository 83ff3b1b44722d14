/*
 * Boomerang hit effect that overrides Config(object), so Spawn alone sets it up. It spawns a
 * pooled sprite with a 0.3 s clamped animation, keeps it hidden until the first Update and follows
 * the actor while the actor lives. The sprite goes back to the pool once its time exceeds its
 * length.
 */
using UnityEngine;

namespace Com.Game.Effect
{
    public class HuiXuanBiaoBeatEffect : BeatEffectElement
    {
        private UISprite mSprite;
        private Code.Actor.Actor mActor;
        private float mTime;

        public override void Config(object obj)
        {
            base.Config(obj);
			// A non-null obj that is not an Actor throws InvalidCastException here.
			mActor = (Code.Actor.Actor)obj;
            mSprite = PoolKit.ResPool("StrikeEffect/回旋镖打击效果").SpawnMono<UISprite>();
			if(obj is Code.Actor.Tower)
			{
            	UIPanelManager.AddWidgetToPanel("TowerEffect", mSprite);
			}
			else
				UIPanelManager.AddWidgetToPanel("TowerRocket", mSprite);
            mSprite.gameObject.SetActive(true);
            mSprite.GotoAndPlay(0);
			mSprite.length = 0.3f;
			mSprite.wrap = WrapMode.ClampForever;
			// Disabled until the first Update turns it on.
			mSprite.enabled = false;
			GameAudioManager.PlaySound ("回旋镖打击");
        }

        public override void Update(float deltaTime)
        {
            base.Update(deltaTime);
			if(!mSprite.enabled)
			{
				mSprite.enabled = true;
			}

            if (mSprite.time > mSprite.length)
            {
                Dispose();
            }
            else
            {
				// Once the actor dies its reference is dropped, and the sprite stays where it last
				// was.
				if(mActor!=null && !mActor.isLiving)
					mActor = null;
				
				if(mActor)
				{
	                GameTools.Move(mSprite.cachedTransform, mActor.position);
				}
            }
        }

        public override void Dispose()
        {
            base.Dispose();
            if (mSprite)
            {
                PoolKit.ResPool("StrikeEffect/回旋镖打击效果").Return(mSprite.gameObject);
                mSprite = null;
            }
			if(mActor!=null) mActor = null;
        }
    }
}
