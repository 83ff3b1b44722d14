/*
 * Tower floor actor in a stack that is held as a doubly linked list through top and bottom, with
 * the static baseTower at the bottom. Calling OnMovtion on the base moves the whole stack: the
 * base rises at a set speed, and each floor above falls with an eased speed until it rests on the
 * floor below. The call then recurses upward through top. SeparateFormTowerQueue relinks the
 * neighbours of a leaving floor, and bombing, pushing out and disposing all call it before the
 * floor stops taking part. The class also owns a lazily created time counter, a dust effect
 * created on activation, and random destruction sounds.
 */
using System.Collections.Generic;
using UnityEngine;

using Com.Game;
using Com.Game.State;

using LeapMotion2 = Com.Motion.LeapLibrary;
using System;
using Com.Motion;
using Com.Game.Effect;

namespace Code.Actor
{
    [RequireComponent(typeof(TowerUtility))]
    public class Tower : Actor
    {
        /// <summary>
        /// Bottom of the shared stack; all towers read and relink it.
        /// </summary>
        public static Tower baseTower { get; set; }

        /// <summary>
        /// Emptied every frame while the floor is living.
        /// </summary>
        private List<Tower> mStickHitTowers = new List<Tower>();
        public TowerConfig config
        {
            get
            {
                return cacheGameManager.towerConfig[cacheConfigID];
            }
        }
        public Tower top
        {
            get;
            set;
        }
        public Tower bottom
        {
            get;
            set;
        }
        /// <summary>
        /// If this floor has no top, the walk starts at baseTower instead of this floor. The result
        /// is then the top of the base's stack, or null when there is no base.
        /// </summary>
        public Tower toppest
        {
            get
            {
                Tower t = this;
                if (top != null)
                {
                    t = top;
                }
                else
                {
                    t = baseTower;
                }

                if (t != null)
                {
                    while (t.top != null)
                    {
                        t = t.top;
                    }
                }
                return t;
            }
        }
        public override string configName
        {
            get
            {
                return config.name;
            }
        }

        protected TimeCountController m_timeCount = null;
        /// <summary>
        /// Created on first read. Setting null stops and drops the existing counter; any non-null
        /// value is ignored.
        /// </summary>
        public TimeCountController timeCountController
        {
            get
            {
                if (m_timeCount == null)
                {
                    m_timeCount = GameTools.CreateTimeCountor();
                }
                return m_timeCount;
            }
            set
            {
                if( value == null && m_timeCount)
                {
                    m_timeCount.Stop();
                    m_timeCount = null;
                }
            }
        }

        /// <summary>
        /// The floor above counts as touching when its gap is under 0.01, and overlap counts too.
        /// For example, maxY 2.0 and top.minY 2.005 give a gap of 0.005, so they are stuck.
        /// </summary>
        public Tower topStick
        {
            get
            {
                if (top != null && top.minY - maxY < 0.01f)
                {
                    return top;
                }

                return null;
            }
        }
        public Tower bottomStick
        {
            get
            {
                if (bottom != null && minY - bottom.maxY < 0.01f)
                {
                    return bottom;
                }

                return null;
            }
        }

        #region falling
        float mFallingAcceleration = 0f;
        float mFallTime;
        float mInertiaTime;
        float mSleepTime;
        float mDustDistance;
        TowerDustController mDust;

        /// <summary>
        /// Zeroes the fall speed and starts a 0.3 s inertia period during which FallingAcceleration
        /// keeps returning 0.
        /// </summary>
        public void StopFalling()
        {
            mFallingAcceleration = 0f;
            mFallTime = 0f;
            mInertiaTime = 0.3f;
        }
        /// <summary>
        /// The result is used by OnMovtion as a vertical speed per second. After the inertia
        /// period, it eases from its own previous value toward -0.6, with t = fall time / 2 capped
        /// at 1, so from 2 s onward it returns -0.6.
        /// </summary>
        public virtual float FallingAcceleration()
        {
            if( mInertiaTime > 0f )
            {
                mInertiaTime -= Timer.deltaTime;
                mFallingAcceleration = 0f;
            }
            else
            {
                float max = -0.6f;
                mFallTime += Timer.deltaTime;
                float t = mFallTime / 2f;
                if( t > 1f )
                {
                    t = 1f;
                }
                mFallingAcceleration = LeapMotion2.Ease.OutQuart( mFallingAcceleration, max, t );
            }
            return mFallingAcceleration;
        }

        public override void UpdateConfig()
        {
            base.UpdateConfig();

            // Maximum life comes from the config entry for the cached config ID; OnActive then
            // fills life to it.
            mMaxLife = cacheGameManager.towerConfig[mCacheConfigID].Life;
        }

        protected override void OnActive()
        {
            base.OnActive();

            SetLife(mMaxLife);
            // Registers the floor with the shared tower info and gives it a dust effect that
            // OnMovtion plays.
            cacheTowerInfo.Add(this);

            mDust = TowerDustController.CreateForTower(this);
        }

        public override void OnBomb()
        {
            base.OnBomb();
            // Unlinking comes first so the floors above are relinked to this floor's bottom and
            // fall onto it.
            SeparateFormTowerQueue();
            SetEnable(false);
            lifeUI.enabled = false;
            
            GameTools.CreateTowerBomb(cacheTransform.position);

            PlaySoundOfTowerBomb();

            mDust.Dispose();
            mDust = null;
        }

        protected virtual void PlaySoundOfTowerBomb()
        {
            // Random.Range with ints excludes the upper bound, so each of the two picks chooses
            // one of four sounds.
            int r = UnityEngine.Random.Range(0, 4);
            if (r == 0)
            {
                GameAudioManager.PlaySound("人飞出声1");
            }
            else if (r == 1)
            {
                GameAudioManager.PlaySound("人飞出声2");
            }
            else if (r == 2)
            {
                GameAudioManager.PlaySound("人飞出声3");
            }
            else if (r == 3)
            {
                GameAudioManager.PlaySound("人飞出声4");
            }

            r = UnityEngine.Random.Range(0, 4);
            if (r == 0)
            {
                GameAudioManager.PlaySound("楼层死亡1");
            }
            else if (r == 1)
            {
                GameAudioManager.PlaySound("楼层死亡2");
            }
            else if (r == 2)
            {
                GameAudioManager.PlaySound("楼层死亡3");
            }
            else if (r == 3)
            {
                GameAudioManager.PlaySound("楼层死亡4");
            }
        }

        public override void Dispose()
        {
            // Stops the counter and leaves the stack before the base class disposes.
            if ( m_timeCount ) {
                m_timeCount.Stop();
                m_timeCount = null;
            }

            SeparateFormTowerQueue();
            base.Dispose();
        }

        protected override void Update()
        {
            base.Update();

            if( isLiving )
            {
                mStickHitTowers.Clear();
            }
        }

        public override void OnMovtion()
        {
            // Only floors that are linked or are the base move at all.
            if( top != null || bottom != null || baseTower == this )
            {
                if (baseTower != this)
                {
                    float mag = FallingAcceleration() * Timer.deltaTime;
                    position.y += mag;
                    if (bottom != null)
                    {
                        // On contact, the floor snaps to the top of the floor below. The speed is
                        // reset through StopFalling only after 0.5 s of continuous contact,
                        // because mSleepTime is refilled on every airborne frame.
                        if (minY < bottom.maxY) // 下方有障碍物 
                        {
                            mSleepTime -= Timer.deltaTime;
                            if (mSleepTime <= 0f)
                            {
                                StopFalling();
                            }
                            //一次下移0.04f时播放灰尘
                            if (mDustDistance >= 0.04f)
                            {
                                // mDustDistance holds the largest gap seen while airborne. A drop
                                // of 0.05 plays dust on landing; a drop of 0.03 does not.
                                mDust.Play();
                            }
                            mDustDistance = 0f;
                            minY = bottom.maxY;
                        }
                        else
                        {
                            mSleepTime = 0.5f;
                            mDustDistance = Mathf.Max(mDustDistance, ( minY - bottom.maxY ) );
                        }
                    }
                }
                else
                {
                    float t = Com.Game.State.BaseTowerStateInfo.baseTowerUpSpeed;
                    // When pushing is off, the base holds still, before any motion impact is
                    // applied.
                    if (!cacheRuntimeGame.canTowerPush)
                    {
                        t = 0f;
                    }
                    t = MotionImpactState.ApplyBaseTowerMotionImpact(t);
                    position.y += (t * Timer.deltaTime);
                }
                // hitOffset is added only to the rendered transform, so it never builds up in
                // position.
                transform.position = position + hitOffset;

                #region 天空之城伤害计算
                HitSkyTower();
                #endregion
                if (top)
                {
                    // Recursing upward means each floor moves after the one below it in the same
                    // frame, with call depth equal to the stack height.
                    top.OnMovtion();
                }
            }
        }

        /// <summary>
        /// Puts this floor under the current base and makes it the new base.
        /// </summary>
        public void SetBaseTowerOnQueue()
        {
            top = baseTower;
            if (baseTower)
            {
                baseTower.bottom = this;
            }
            bottom = null;
            baseTower = this;
        }

        public void SeparateFormTowerQueue()
        {
            if (baseTower == this)
            {
                // When the base leaves, the floor above takes over and no longer links down.
                baseTower = top;
                if (top)
                {
                    top.bottom = null;
                }
            }
            else
            {
                // A floor in the middle joins its neighbours directly. A second call on an
                // unlinked, non-base floor has no effect.
                if (bottom)
                {
                    bottom.top = top;
                }
                if (top)
                {
                    top.bottom = bottom;
                }
            }
            top = null;
            bottom = null;
        }
        #endregion

        #region rendering
        public override void SetColorDirect(Color color)
        {
            base.SetColorDirect(color);
            if( m_timeCount != null ) {
                // The counter's alpha follows the colour alpha scaled by the ghost alpha.
                m_timeCount.alpha = color.a * mGhostAlpha;
            }
        }
        
        #endregion

        public virtual void PushOut( bool isLeft )
        {
            // Only living floors can be pushed out. The floor is paused and unlinked, and its
            // states are replaced with a single PushOutState carrying the direction.
            if (!isLiving)
            {
                return;
            }

            Pause(true);
            SeparateFormTowerQueue();
            actorStatement.Clear();
            actorStatement.AddState<PushOutState>(this, 0f).Config(isLeft);
            StopAllCoroutines();
            BeatEffect.KillAll(this);

            ActorSelectorUI.Hide(this);
        }

        /// <summary>
        /// Adds state T, with this floor as source and a 0.3 s duration, to floors reached above
        /// and below, skipping floors that already have it. Each delegate returns true once it has
        /// run count + 1 times for its direction; with count 2, that is the third call.
        /// </summary>
        protected static void ProtectTower<T>(Tower tower, int count) where T : StateElement
        {
            int _tCount = count + 1;
            int _bCount = count + 1;
            cacheTowerInfo.DoUpperStickTower(tower, delegate (Tower tw) {
                if (!tw.actorStatement.Contains<T>())
                {
                    tw.actorStatement.AddState<T>(tower, 0.3f);
                }
                _tCount--;
                if (_tCount <= 0)
                {
                    return true;
                }
                return false;
            });
            cacheTowerInfo.DoLowerStickTower(tower, delegate (Tower tw)
            {
                if (!tw.actorStatement.Contains<T>())
                {
                    tw.actorStatement.AddState<T>(tower, 0.3f);
                }
                _bCount--;
                if (_bCount <= 0)
                {
                    return true;
                }
                return false;
            });
        }

        protected virtual void OnActorClick(GameObject go)
        {
            // Clicks show the info panel and play a sound only while the actor is living.
            if (isActorLiving)
            {
                NActorInfoUI.ShowInfo(this);
                GameAudioManager.PlaySound("确定按钮");
            }
        }

        public override string ToString()
        {
            return string.Format("[楼层:{0}]", name);
        }

        public void StickHit(object source, float damage, Tower tower)
        {
            // Applies damage downward at the floor's position; later calls skip while
            // mAlreadyStickHit stays set.
            if(!mAlreadyStickHit)
            {
                mAlreadyStickHit = true;
                HitTheActor(source, damage, position, Vector3.down);
            }
        }
    }
}
