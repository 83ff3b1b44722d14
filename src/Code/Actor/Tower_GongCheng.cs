/*
 * An engineering floor that heals floors stacked above and below it at a fixed interval.
 * UpdateConfig reads the heal amount, the interval, the number of floors to heal in each direction
 * and a self-heal flag from the parameter table. UpdateActor spawns a pooled lighting effect and
 * then counts unpaused time; each time the interval passes it calls HealTower, restarts the side
 * animations and plays a sound. Pause and resume freeze the sprites and hide or show the effect,
 * while Dispose and Dead stop the effect and drop it. SetColorDirect keeps the effect's alpha in
 * step with the tower sprite.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Code.Actor
{
    public class Tower_GongCheng : Tower
    {
        /// <summary>
        /// Inspector-set sprites. left and right each need at least two entries: index 0 is the
        /// pulse animation and index 1 is the overlay whose alpha is driven here.
        /// </summary>
        [Serializable]
        public class Data
        {
            public UISprite tower;
            public UISprite[] left;
            public UISprite[] right;

        }

        [ReferenceFinder]
        [SerializeField]private Tower_GongCheng.Data mData;

        // 光源特效
        private GongChengTowerEffectLighting mEffectLighting;

        private int PARAM_RecoveryValue;
        private float PARAM_RecoveryInterval;
        private int PARAM_RecoveryCount;
        private bool PARAM_RecoverySelf;

        public override void UpdateConfig()
        {
            base.UpdateConfig();

            PARAM_RecoveryValue = Com.Data.Database.DataLibrary.IN.FindParam("楼层.工程楼层.生命恢复").intValue;
            PARAM_RecoveryInterval = Com.Data.Database.DataLibrary.IN.FindParam("楼层.工程楼层.治疗间隔").floatValue;
            PARAM_RecoveryCount = Com.Data.Database.DataLibrary.IN.FindParam("楼层.工程楼层.治疗层数").intValue;
            // Self-heal is on only when the stored string equals "是" exactly; any other value
            // turns it off.
            PARAM_RecoverySelf = (Com.Data.Database.DataLibrary.IN.FindParam("楼层.工程楼层.是否自疗").stringValue == "是");
        }

        public override void SetColorDirect(Color color)
        {
            base.SetColorDirect(color);
            // The index-1 overlays stay white and only copy the tower's alpha, so they fade with
            // the tower without taking its tint.
            mData.left[1].color = new UnityEngine.Color(1, 1, 1, mData.tower.alpha);
            mData.right[1].color = new UnityEngine.Color(1, 1, 1, mData.tower.alpha);

            if (mEffectLighting != null)
            {
                mEffectLighting.alpha = mData.tower.alpha;
            }
        }

        protected override IEnumerator UpdateActor()
        {
            ShowAll();
            // The effect is spawned here, not in Active. OnPauseState and OnResumeState use
            // mEffectLighting with no null check, so they depend on this line having run.
            mEffectLighting = PoolKit.ResPool("Other/楼层_工程楼层_光芒").SpawnMono<GongChengTowerEffectLighting>();
            mEffectLighting.Play();

            float time = 0;

            while (true)
            {
                if (mIsActorPaused == false)
                {
                    // Time builds up only while unpaused, so a pause delays the next heal instead
                    // of skipping it.
                    time += Timer.deltaTime;

                    // The check is strict and time is reset to 0, so any leftover is dropped. With
                    // an interval of 2 and 0.5 s frames, time goes 0.5, 1.0, 1.5, 2.0, 2.5, and
                    // the heal fires on the fifth frame, every 2.5 s.
                    if (time > PARAM_RecoveryInterval)
                    {
                        time = 0;
                        HealTower(this, PARAM_RecoveryValue, PARAM_RecoveryCount, PARAM_RecoverySelf);

                        mData.left[0].GotoAndPlay(0);
                        mData.right[0].GotoAndPlay(0);

                        // The overlays are shown at the ghost alpha for the pulse. OnPauseState
                        // sets them back to 0.
                        mData.left[1].alpha = mGhostAlpha;
                        mData.right[1].alpha = mGhostAlpha;
                        mData.left[1].GotoAndPlay(0);
                        mData.right[1].GotoAndPlay(0);
                        GameAudioManager.PlaySound("工程层");
                    }

                    // The effect follows the floor's position on every unpaused frame.
                    mEffectLighting.Move(cacheTransform.position);
                }

                yield return 0;
            }
        }

        public override void Dispose()
        {
            if (mEffectLighting != null)
            {
                mEffectLighting.Stop();
                mEffectLighting = null;
            }

            base.Dispose();
        }

        public override void Dead()
        {
            if (mEffectLighting != null)
            {
                mEffectLighting.Stop();
                mEffectLighting = null;
            }

            base.Dead();
        }

        protected override void OnPauseState()
        {
            base.OnPauseState();
            mData.tower.GotoAndStop(0);
            mData.left[0].GotoAndStop(0); mData.right[0].GotoAndStop(0);
            mData.left[1].alpha = 0f;
            mData.right[1].alpha = 0f;
            mEffectLighting.cacheGameObject.SetActive(false);
        }

        protected override void OnResumeState()
        {
            base.OnResumeState();
            mData.tower.GotoAndPlay(0);
            mEffectLighting.cacheGameObject.SetActive(true);
        }

        /// <summary>
        /// 查找上中下三条线楼层
        /// </summary>
        /// <param name="tower"></param>
        /// <param name="power"></param>
        private void HealTower(Tower tower, float power, int count, bool healSelf)
        {
            // Separate counters let each direction heal up to count floors on its own.
            int _tCount = count;
            int _bCount = count;

            if (healSelf)
            {
                tower.ChangeLife(power);
            }
            // The walk stops when the callback returns true. With count 2, the first floor above
            // returns false and the second returns true, so two floors are healed. With count 0 or
            // less, the first floor is still healed, because the check comes after it.
            Actor.cacheTowerInfo.DoUpperStickTower(tower.topStick, (Tower tw) =>
            {
                tw.ChangeLife(power);
                _tCount--;

                return _tCount <= 0;
            });

            Actor.cacheTowerInfo.DoLowerStickTower(tower.bottomStick, (Tower tw) =>
            {
                tw.ChangeLife(power);
                _bCount--;

                return _bCount <= 0;
            });
        }
    }
}
