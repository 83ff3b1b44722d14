/*
 * A fortress-tower rocket. Enter runs the base Enter first, so speed, damage lh and sizes come
 * from the data library, then places the rocket on the "Crystal" panel with a restarted looping
 * animation. It climbs straight up for forwardDelay seconds, then homes toward a floating crystal
 * on its side. On contact it applies lh to crystals in the blast box, and reports a hit only for a
 * crystal whose HitTheMagicActor returns false, with the callback returning true right after that
 * crystal.
 */
using UnityEngine;
using Com.Game;
using Com.Game.Effect;

namespace Code.Actor
{
    /// <summary>
    /// 要塞塔的导弹Unit特化类
    /// </summary>
    public class FortressTowerRocketActor : RocketActor
    {
        /// <summary>
        /// 导弹的飞行动画名
        /// </summary>
        private static string[] mFlyAnimName;

        /// <summary>
        /// 导弹发射后自动飞行时间
        /// </summary>
        protected float mFireForwardDelay;

        public FortressTowerRocketActor()
        {
        }

        /// <summary>
        /// 执行本Unit的进入
        /// </summary>
        /// <param name="isLeft">是否是在左半边</param>
        /// <param name="forwardDelay">导弹的连续飞行时间</param>
        /// <param name="magic">魔法物</param>
        /// <param name="wpos">世界坐标</param>
        /// <param name="up">导弹的朝向</param>
        public void Enter(bool isLeft, float forwardDelay, MagicActor magic, Vector3 wpos, Vector3 up)
        {
            this.isLeft = isLeft;
            // Running the parameterless Enter first means nothing below overwrites the data values
            // it loads; its alpha reset to 0 sets up the fade-in.
            base.Enter();
            mTargetActor = magic;
            mIsBomb = false;
            cacheTransform.position = wpos;
            cacheTransform.up = up;
            UIPanelManager.AddWidgetToPanel("Crystal", cacheTransform);
            mAngle = 0;

            cacheSprite.GotoAndPlay(0);
            cacheSprite.wrap = WrapMode.Loop;
            mFireForwardDelay = forwardDelay;

        }

        protected override void UpdateFlyState()
        {
            // While the delay lasts, the heading memory is forced to up and the rocket moves in
            // world y only, at mSpeed.
            if (mFireForwardDelay > 0)
            {
                FadeIn();
                Vector3 pos = cacheTransform.position;
                mLastVector = Vector3.up;
                mFireForwardDelay -= Timer.deltaTime;
                GameTools.Move(cacheTransform, pos.x, pos.y + mSpeed * Timer.deltaTime);
                return;
            }

            // A successful crystal search skips movement this frame.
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
            BaseGame.runtimeGame.magicCollection.DoAllHitable(delegate(MagicActor m)
            {
                if (m is MagicActor_Wind_FloatingCrystal)
                {
                    MagicActor_Wind_FloatingCrystal crystal = m as MagicActor_Wind_FloatingCrystal;
                    if (crystal.HitTest(bounds.center, bounds.extents))
                    {
                        // When HitTheMagicActor returns true, the crystal is not counted and the
                        // callback returns false. No sound is played here, unlike the other rocket
                        // types.
                        if (!crystal.HitTheMagicActor(this, lh))
                        {
                            BeatEffect.Spawn<ThrowBeatEffect>(crystal).Config(bounds.center);
                            _isHit = true;
                            return true;
                        }
                    }
                }
                return false;
            });
            return _isHit;
        }
    }
}
