/*
 * Shows a pooled exclamation sprite on the "TowerEffect" panel at the top corner of the actor's
 * bounds. It follows the actor each Update and goes back to the same pool on Dispose.
 * IsShockOffset only stores the flag that Config sets.
 */
using UnityEngine;
using Code.Actor;

namespace Com.Game.State
{
    public class GhostShockState : StateElement
    {
        UISprite mSprite;
        bool mIsShockOffset;

        float mTime;
        float mDeltaY;
        float mLastY;

        public bool IsShockOffset { get { return mIsShockOffset; } }

        public void Config(bool isShockOffset)
        {
            mIsShockOffset = isShockOffset;
        }

        public override void Init(object source, object actorObject)
        {
            base.Init(source, actorObject);

            mTime = 0f;
            mDeltaY = 0f;
            mLastY = 0f;

            mSprite = PoolKit.ResPool("Other/魔法_鬼哭_感叹号").SpawnMono<UISprite>();
            mSprite.gameObject.SetActive(true);

            UIPanelManager.AddWidgetToPanel("TowerEffect", mSprite);

            mSprite.GotoAndPlay(0);
            mSprite.wrap = WrapMode.ClampForever;

            // Init calls Update once so the sprite is placed before the first frame tick.
            Update(0);
        }

        public override void Update(float deltaTime)
        {
            // Update does not call the base, and the sprite is placed at bounds.max, the
            // upper-right corner of the actor's bounds.
            Bounds _bound = mActor.cacheBounds;
            Vector3 _pos = _bound.max ;
            GameTools.Move(mSprite.cachedTransform, _pos);
        }

        public override void Dispose()
        {
            if (mSprite != null)
            {
                PoolKit.ResPool("Other/魔法_鬼哭_感叹号").Return(mSprite.gameObject);
                mSprite = null;
            }
            base.Dispose();
        }
    }
}
