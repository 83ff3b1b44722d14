/*
 * Plays a pooled fire-hit sprite once at a world position and returns it to the pool when its
 * animation time passes its length. Config(Vector3) reads obj to choose a panel, so it must follow
 * Spawn's binding. It then clears obj.
 */
using UnityEngine;

namespace Com.Game.Effect
{
    public class FireBeatEffect : BeatEffectElement
    {
        private UISprite mSprite;
        public void Config(Vector3 worldPosition)
        {
            mSprite = PoolKit.ResPool("StrikeEffect/火焰打击效果").SpawnMono<UISprite>();
            mSprite.cachedTransform.position = worldPosition;
			if(this.obj is Code.Actor.Tower)
			{
            	UIPanelManager.AddWidgetToPanel("TowerEffect", mSprite);
			}
			else
				UIPanelManager.AddWidgetToPanel("TowerRocket", mSprite);
            mSprite.gameObject.SetActive(true);
            mSprite.GotoAndPlay(0);
            // With obj cleared, KillAll on the struck object no longer matches this effect.
            this.obj = null;
            GameAudioManager.PlaySound("火系打击");
        }

        public override void Update(float deltaTime)
        {
            base.Update(deltaTime);

            if (mSprite.time > mSprite.length)
            {
                Dispose();
            }
        }

        public override void Dispose()
        {
            base.Dispose();
            if (mSprite != null)
            {
                PoolKit.ResPool("StrikeEffect/火焰打击效果").Return(mSprite.gameObject);
                mSprite = null;
            }

            isLiving = false;
        }
    }
}
