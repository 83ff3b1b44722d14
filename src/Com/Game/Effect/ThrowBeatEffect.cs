/*
 * Plays a pooled throw-strike sprite once at a fixed world position, choosing its panel by whether
 * the inherited obj is a Tower, and plays a sound. The effect disposes itself as soon as the
 * animation runs past its length, with no fade.
 */
using UnityEngine;
using Com.Motion.LeapLibrary;
using Code.Actor;

namespace Com.Game.Effect
{
    public class ThrowBeatEffect : BeatEffectElement
    {
        private UISprite mSprite;        
        public void Config(Vector3 worldPosition)
        {
            mSprite = PoolKit.ResPool("StrikeEffect/投射打击效果").SpawnMono<UISprite>();
            mSprite.cachedTransform.position = worldPosition;
            // obj is only needed for the panel choice; it is cleared right after.
            if (this.obj is Tower)
            {
                UIPanelManager.AddWidgetToPanel("TowerEffect", mSprite);
            }
            else
            {
                UIPanelManager.AddWidgetToPanel("TowerRocket", mSprite);
            }
            mSprite.gameObject.SetActive(true);
            mSprite.alpha = 1.0f;
            mSprite.GotoAndPlay(0);
            obj = null;
            GameAudioManager.PlaySound("投射系打击");
        }
        public override void Update(float deltaTime)
        {
            base.Update(deltaTime);
            // Dispose fires on the first frame after the animation ends.
            if (mSprite.time>mSprite.length)
            {
                Dispose();
            }
        }
        public override void Dispose()
        {
            base.Dispose();
            // base.Dispose runs before the sprite is returned here, the opposite order to
            // IceBeatEffect.
            if (mSprite)
            {
                PoolKit.ResPool("StrikeEffect/投射打击效果").Return(mSprite.gameObject);
                mSprite = null;
            }
            this.isLiving = false;
        }
    }
}
