/*
 * A floating-fortress rocket. After launch it climbs straight up for forwardDelay seconds while
 * fading in, then homes in through RocketActor, and picks a floating crystal on its side when it
 * has no target. On contact it hits each floating crystal inside the blast box for a fixed 150,
 * plays an explosion sound, and spawns a throw effect for each crystal whose HitTheMagicActor
 * returns false.
 */
using UnityEngine;
using Com.Game;
using Com.Game.Effect;

namespace Code.Actor
{
    /// <summary>
    /// 悬空堡垒的导弹Unit特化类
    /// </summary>
    public class CitadelTowerRocketActor : RocketActor
    {
        /// <summary>
        /// 导弹的飞行动画名
        /// </summary>
        private static string[] mFlyAnimName;

        /// <summary>
        /// 导弹发射后自动飞行时间
        /// </summary>
        protected float mFireForwardDelay;

        public CitadelTowerRocketActor()
        {
        }

        /// <summary>
        /// 执行本Unit的进入
        /// </summary>
        /// <param name="isLeft">是否是在左半边</param>
        /// <param name="speed">速度</param>
        /// <param name="forwardDelay">导弹的连续飞行时间</param>
        /// <param name="magic">魔法物</param>
        /// <param name="wpos">世界坐标</param>
        /// <param name="up">导弹的朝向</param>
        public void Enter(bool isLeft, float speed, float forwardDelay, MagicActor magic, Vector3 wpos, Vector3 up)
        {
            // Unlike the other rockets, this sets speed from its argument; it is applied again
            // after Enter(), which reloads mSpeed from data.
            this.isLeft = isLeft;
            mTargetActor = magic;
            mIsBomb = false;
            // Position and heading are set before the rocket joins the "TowerEffect" panel; mAngle
            // resets so the turn easing starts from 0.
            cacheTransform.position = wpos;
            cacheTransform.up = up;
            UIPanelManager.AddWidgetToPanel("TowerEffect", cacheTransform);
            mAngle = 0;

            // Restarts the looping flight animation; Enter() then sets alpha to 0 for the fade-in.
            cacheSprite.GotoAndPlay(0);
            cacheSprite.wrap = WrapMode.Loop;
            mSpeed = speed;
            mFireForwardDelay = forwardDelay;

            Enter();
            mSpeed = speed;
        }

        protected override void UpdateFireState()
        {

            base.UpdateFireState();
            mReady = true;
        }

        protected override void UpdateFlyState()
        {
            // During the delay the heading memory is forced to up so the later easing starts from
            // straight up. The rocket moves in world y at mSpeed regardless of its rotation.
            if (mFireForwardDelay > 0)
            {
                FadeIn();
                Vector3 pos = cacheTransform.position;
                mLastVector = Vector3.up;
                mFireForwardDelay -= Timer.deltaTime;
                GameTools.Move(cacheTransform, pos.x, pos.y + mSpeed * Timer.deltaTime);
                return;
            }

            // With no target, a successful search ends this frame without moving, and the base
            // steers from the next frame on. If the search fails, the base keeps flying on the
            // last heading.
            if (mTargetActor == null)
            {
                if (GameTools.FindFloatingCrystal(isLeft, out mTargetActor))
                {
                    return;
                }
            }
            base.UpdateFlyState();
        }

        /// <summary>
        /// 导弹炸开
        /// </summary>
        protected override void Bomb()
        {
            mReady = false;
            base.Bomb();
        }

        protected override bool HitTarget(Bounds bounds)
        {
            bool _isHit = false;
            // The callback marks a hit for any floating crystal whose HitTest passes against the
            // blast box's center and extents, and returns false for every actor.
            BaseGame.runtimeGame.magicCollection.DoAllHitable(delegate(MagicActor m)
            {
                if (m is MagicActor_Wind_FloatingCrystal)
                {
                    MagicActor_Wind_FloatingCrystal crystal = m as MagicActor_Wind_FloatingCrystal;
                    if (crystal.HitTest(bounds.center, bounds.extents))
                    {
                        _isHit = true;
                        GameAudioManager.PlaySound("导弹爆炸");
                        // The throw effect is spawned only when HitTheMagicActor returns false.
                        if (!crystal.HitTheMagicActor(this, 150))
                        {
                            BeatEffect.Spawn<ThrowBeatEffect>(crystal).Config(bounds.center);
                        }
                    }
                }
                return false;
            });
            return _isHit;
        }
    }

}
