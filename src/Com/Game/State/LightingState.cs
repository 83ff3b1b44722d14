/*
 * Strikes an actor with lightning for the state's duration. Init picks a pooled strike sprite and
 * panel by whether the actor is a Tower or a balloon. It also sets how many whole-second hits
 * remain. Each Update flashes the sprite and moves it onto the actor. Each time the remaining time
 * drops past a whole second, Update deals mDamagePerSecond to the actor. When SetValue enabled it,
 * Update also hits every other hittable balloon and tower near the actor. Dispose returns the
 * sprite to the pool it came from.
 */
using UnityEngine;
using Code.Actor;

namespace Com.Game.State
{
    public class LightingState : StateElement
    {
        BaseGame game;

        static float mRootZ;
        static UIPanel mRoot;

        bool mHitNearActor;
        int mHitCount;
        float mDamagePerSecond;

        bool mIsTower;
        UISprite mSprite;

        public override bool IsTimeup(float deltaTime)
        {
            return base.IsTimeup(deltaTime);
        }

        /// <summary>
        /// Init sets mHitNearActor back to false, so call SetValue after AddState for the chain
        /// flag to stick.
        /// </summary>
        public void SetValue(bool mIsHitNear, float damagePerSecond)
        {
            mDamagePerSecond = damagePerSecond;
            mHitNearActor = mIsHitNear;
        }

        public override void Init(object source, object actorObject)
        {
            base.Init(source, actorObject);

            if (game == null)
            {
                game = BaseGame.runtimeGame;
            }

            mIsTower = mActor is Tower;

            if (mIsTower)
            {
                mSprite = PoolKit.ResPool("StrikeEffect/闪电打击效果").SpawnMono<UISprite>();
                UIPanelManager.AddWidgetToPanel("TowerEffect", mSprite);
            }
            else
            {
                mSprite = PoolKit.ResPool("StrikeEffect/闪电打击效果-气球").SpawnMono<UISprite>();
                UIPanelManager.AddWidgetToPanel("TowerRocket", mSprite);
            }
            mSprite.gameObject.SetActive(true);
            // The sprite stays hidden until the first Update turns it on.
            mSprite.enabled = false;
            mSprite.length = 0.2f;
            mSprite.wrap = WrapMode.Loop;
            mSprite.GotoAndPlay(0);

            mHitNearActor = false;
            // AddState sets time before Init, so this counts the hits. With duration 2.5,
            // mHitCount is 3, and hits land on the first tick and then as time falls below 2 and
            // below 1.
            mHitCount = Mathf.CeilToInt(time);

            GameAudioManager.PlaySound("雷电打击特效");
        }

        public override void Update(float deltaTime)
        {
            base.Update(deltaTime);
			
			//when timeladder slow to minimum speed, lighting animation becomes wierd, because it use marmoset's time(Time.deltaTime)
			if(!mSprite.enabled)
			{
				mSprite.enabled = true;
			}

            if (mDamagePerSecond > 0f || mHitNearActor)
            {
                // Repeating strikes get a sawtooth alpha that resets each second; at time 2.3 it
                // is 0.3.
                mSprite.alpha = Mathf.Repeat(time, 1f);
            }
            else
            {
                mSprite.alpha = GameTools.GetFadeValue(time/duration, 0.1f / duration);
            }

            if (mActor != null && !mActor.isLiving)
            {
                mActor = null;
            }

            if (mActor != null)
            {
                GameTools.Move(mSprite.cachedTransform, mActor.position);

                int count = Mathf.FloorToInt(time);
                // Hits fire only when the floor of the remaining time drops below the stored
                // count. A hit never fires twice for the same second, and the final stretch below
                // zero is cut off by IsTimeup.
                if (count < mHitCount)
                {
                    mHitCount = count;

                    if (mDamagePerSecond > 0)
                    {
                        mActor.HitTheActor(this, mDamagePerSecond, mActor.position, Vector3.down);
                    }

                    if (mHitNearActor)
                    {

                        // The limit is compared with the squared distance in the XY plane only,
                        // because z is zeroed. Other actors inside it take the same damage as the
                        // struck one.
                        var disLimit = 7.3852543e-03f;
                        Vector3  pivot = mActor.cacheTransform.position;

                        // Callbacks return false for every actor, which presumably means iteration
                        // continues over all of them. Only actors within the squared XY distance
                        // limit are hit.
                        game.balloonCollection.DoAllHitable((Balloon b) =>
                        {
                            if (mActor != b)
                            {
                                var pos = b.cacheTransform.position;
                                var offset = pos - pivot;
                                offset.z = 0;
                                if(offset.sqrMagnitude < disLimit)
                                {
                                    b.HitTheActor(this, mDamagePerSecond, pos, Vector3.down);    
                                }
                               
                            }
                            return false;
                        });
                        game.towerCollection.DoAllHitable((Tower tw) => {
                            if (mActor != tw)
                            {
                                var pos = tw.cacheTransform.position;
                                var offset = pos - pivot;
                                offset.z = 0;
                                if (offset.sqrMagnitude < disLimit)
                                {
                                    tw.HitTheActor(this, mDamagePerSecond, pos, Vector3.down);
                                }
                            }
                            return false;
                        });
                    }
                }
            }
        }

        public override void Dispose()
        {
            if (mSprite)
            {
                // The sprite must go back to the pool key it was spawned from, chosen by the same
                // tower test as in Init.
                if (mIsTower)
                {
                    PoolKit.ResPool("StrikeEffect/闪电打击效果").Return(mSprite.gameObject);
                }
                else
                {
                    PoolKit.ResPool("StrikeEffect/闪电打击效果-气球").Return(mSprite.gameObject);
                }
            }
            base.Dispose();
        }
    }
}
