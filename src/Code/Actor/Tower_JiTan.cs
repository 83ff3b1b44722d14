/*
 * An altar floor that makes floors on one side of it invulnerable with GodState and stretches a
 * pooled protective wall effect over them. UpdateActor picks up or down at random once. Then, on
 * every unpaused frame, it removes the states it added the frame before, walks the stick in that
 * direction protecting each floor until it meets another altar, and sizes the wall from this
 * floor's edge to the farthest protected floor. Active spawns the effect before base activation.
 * Dispose and Dead return the effect to the pool, and Dead and pause also clear the added states.
 */
namespace Code.Actor
{
    using System.Collections;
    using System.Collections.Generic;
    using Com.Game.State;
    using UnityEngine;

    public class Tower_JiTan : Tower
    {
        public UISprite SP_Light;

        /// <summary>
        /// True protects the floors below and false the floors above. It is chosen once per
        /// UpdateActor run.
        /// </summary>
        public bool isDown;
        private float mMovtion;

        // 光芒特效
        private JiTanTowerEffectLighting mEffectLighting;

        /// <summary>
        /// The floors given GodState on the latest frame. It is cleared and rebuilt every unpaused
        /// frame, so a floor that leaves the stick loses protection on the next frame.
        /// </summary>
        private List<Tower> mProtectTowers = new List<Tower>();
        /// <summary>
        /// 祭坛层循环音效
        /// </summary>
        private AudioObject m_audioObject;


        public override void SetColorDirect(Color color)
        {
            base.SetColorDirect(color);

            if (mEffectLighting != null)
            {
                // The wall's alpha follows the light sprite rather than the colour passed in.
                mEffectLighting.alpha = SP_Light.alpha;
            }
        }

        public override void Active()
        {
            // Spawned before base.Active so that UpdateActor can call Play on it.
            mEffectLighting = PoolKit.ResPool("Other/楼层_祭坛楼层_保护墙").SpawnMono<JiTanTowerEffectLighting>();
            base.Active();
        }

        protected override IEnumerator UpdateActor()
        {
            isDown = false;
            // An even coin flip that overwrites the false set just above.
            isDown = UnityEngine.Random.value > 0.5f;
            mMovtion = 0;

            mEffectLighting.Play();
            // 播放循环音效
            m_audioObject = GameAudioManager.PlaySound("祭坛层-循环");

            while (true)
            {
                if (!mIsActorPaused)
                {
                    ClearLastPortectTower();

                    if (isDown)
                    {
                        // The light plays forward when guarding downward and backward when
                        // guarding upward. Clamping its time keeps it inside 0 to length when the
                        // direction reverses.
                        SP_Light.speed = 1;
                        if (SP_Light.time < 0)
                        {
                            SP_Light.time = 0;
                        }

                        float _length = 0;

                        Tower _bottomestTower = this;
                        // Returning true at the first altar ends the walk, so this altar's
                        // protection never reaches past another altar.
                        Actor.cacheTowerInfo.DoLowerStickTower(bottomStick, (Tower tw) =>
                        {
                            if (tw is Tower_JiTan)
                            {
                                return true;
                            }
                            else
                            {
                                _bottomestTower = tw;

                                mProtectTowers.Add(tw);
                                if (!tw.actorStatement.Contains<GodState>())
                                {
                                    // GodState is added only if the floor lacks it.
                                    // ClearLastPortectTower later calls Kill on that floor's
                                    // states with this altar.
                                    tw.actorStatement.AddState<GodState>(this, 999999);
                                }

                                return false;
                            }
                        });

                        // If nothing below was protected, _bottomestTower is still this floor and
                        // the length is 0. For example, a lowest protected floor with minY 0 under
                        // an altar with minY 10 gives -10, a wall reaching 10 units down.
                        _length = _bottomestTower.minY - minY;

                        mEffectLighting.Move(new Vector3(0, minY, 0));
                        mEffectLighting.SetLength(_length);
                    }
                    else
                    {
                        SP_Light.speed = -1;
                        if (SP_Light.time > SP_Light.length)
                        {
                            SP_Light.time = SP_Light.length;
                        }

                        float _length = 0;

                        Tower _toppestTower = this;
                        Actor.cacheTowerInfo.DoUpperStickTower(topStick, (Tower tw) =>
                        {
                            if (tw is Tower_JiTan)
                            {
                                return true;
                            }
                            else
                            {
                                _toppestTower = tw;
                                mProtectTowers.Add(tw);
                                if (!tw.actorStatement.Contains<GodState>())
                                {
                                    tw.actorStatement.AddState<GodState>(this, 999999);
                                }

                                return false;
                            }
                        });

                        // Upward, the wall runs from this floor's top to the highest protected
                        // floor's top, which gives a positive length.
                        _length = _toppestTower.maxY - maxY;

                        mEffectLighting.Move(new Vector3(0, maxY, 0));
                        mEffectLighting.SetLength(_length);
                    }
                }

                yield return 0;
            }
        }

        private void ClearLastPortectTower()
        {
            // Kill is called only on floors that are still living, but the list is emptied either
            // way.
            if (mProtectTowers.Count > 0)
            {
                for (int i = 0; i < mProtectTowers.Count; i++)
                {
                    Tower target = mProtectTowers[i];
                    if (target.isLiving)
                    {
                        target.actorStatement.Kill(this);
                    }
                }

                mProtectTowers.Clear();
            }
        }

        public override void Dispose()
        {
            if (mEffectLighting != null)
            {
                PoolKit.ResPool("Other/楼层_祭坛楼层_保护墙").Return(mEffectLighting.cacheGameObject);
                mEffectLighting = null;
            }

            base.Dispose();
            // 退出循环音效
            if (m_audioObject)
            {
                m_audioObject.Stop(0.2f);
                m_audioObject = null;
            }
        }

        public override void Dead()
        {
            // 退出循环音效
            if (GameAudioManager.IsPlaying("祭坛层-循环"))
            {
                GameAudioManager.Stop("祭坛层-循环");
            }

            if (mEffectLighting != null)
            {
                PoolKit.ResPool("Other/楼层_祭坛楼层_保护墙").Return(mEffectLighting.cacheGameObject);
                mEffectLighting = null;
            }

            ClearLastPortectTower();

            base.Dead();
            // 退出循环音效
            if (m_audioObject)
            {
                m_audioObject.Stop(0.2f);
                m_audioObject = null;
            }
        }

        protected override void OnPauseState()
        {
            base.OnPauseState();
            // Clearing on pause removes the protection for as long as the altar is paused, since
            // the loop only re-adds it when unpaused.
            ClearLastPortectTower();

            sprites[0].GotoAndStop(0);
            sprites[1].GotoAndStop(0);
            SP_Light.GotoAndStop(0);
            mEffectLighting.cacheGameObject.SetActive(false);
            if (m_audioObject)
            {
                m_audioObject.Pause(0.2f);
            }
        }

        protected override void OnResumeState()
        {
            base.OnResumeState();
            sprites[0].Play();
            sprites[1].Play();
            SP_Light.Play();
            mEffectLighting.cacheGameObject.SetActive(true);
            m_audioObject.Play(0f);
        }
    }
}
