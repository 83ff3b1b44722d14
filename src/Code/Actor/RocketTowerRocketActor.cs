/*
 * A rocket-tower rocket. It is launched with an explicit damage and target, starts fully visible
 * with its flight animation, and homes through RocketActor with no climb phase. When it has no
 * target it searches for a floating crystal on its side. On contact it applies mDamage to each
 * floating crystal in the blast box, playing the explosion sound, and shows a throw effect for
 * each crystal whose HitTheMagicActor returns false.
 */
using UnityEngine;
using Com.Game;
using Com.Game.Effect;

namespace Code.Actor
{
    /// <summary>
    /// 火箭塔的导弹Unit特化类
    /// </summary>
    public class RocketTowerRocketActor : RocketActor
    {
        /// <summary>
        /// 导弹的飞行动画名
        /// </summary>
        private static string[] mFlyAnimName;
        private float mDamage;

        public RocketTowerRocketActor()
        {
        }

        /// <summary>
        /// 执行本Unit的进入
        /// </summary>
        /// <param name="isLeft">是否是在左半边</param>
        /// <param name="damage">伤害</param>
        /// <param name="speed">速度</param>
        /// <param name="magic">魔法物</param>
        /// <param name="wpos">世界坐标</param>
        /// <param name="up">导弹的朝向</param>
        public void Enter(bool isLeft,float damage, float speed, MagicActor magic, Vector3 wpos, Vector3 up)
        {
            this.isLeft = isLeft;
            mTargetActor = magic;
            mDamage = damage;
            // Enter() reads the sizes again from the same keys, and the mSpeed set below is
            // replaced when Enter() reloads it from the data library.
            touchSize = Com.Data.Database.DataLibrary.IN.FindParam("楼层.导弹楼层.碰撞半径").floatValue;
            bombSize = Com.Data.Database.DataLibrary.IN.FindParam("楼层.导弹楼层.爆炸半径").floatValue;
            mIsBomb = false;
            cacheTransform.position = wpos;
            cacheTransform.up = up;
            UIPanelManager.AddWidgetToPanel("TowerEffect", cacheTransform);

            // The animation list is looked up once, from the first rocket's sprite, and the static
            // field shares it with every later instance.
            if (mFlyAnimName == null)
            {
                mFlyAnimName = cacheSprite.FindAnimationList("导弹楼层_飞行");
            }

            mAngle = 0;
            mSpeed = speed;
            Enter();
            // Applied after Enter(), so that method's alpha reset to 0 is overridden; with alpha
            // at 1, FadeIn only holds it there.
            cacheSprite.SetAnimationDirect(mFlyAnimName);
            cacheSprite.GotoAndPlay(0);
            cacheSprite.wrap = WrapMode.Loop;
            cacheSprite.alpha = 1;

        }

        protected override void UpdateFireState()
        {

            base.UpdateFireState();
            mReady = true;
        }

        protected override void UpdateFlyState()
        {
            // A successful search skips this frame's movement.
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
                // Using the as-cast as a condition relies on Unity's object-to-bool conversion,
                // which is false for null and for destroyed objects.
                if (m as MagicActor_Wind_FloatingCrystal)
                {
                    MagicActor_Wind_FloatingCrystal crystal = m as MagicActor_Wind_FloatingCrystal;
                    if (crystal.HitTest(bounds.center, bounds.extents))
                    {
                        _isHit = true;
                        GameAudioManager.PlaySound("导弹爆炸");
                        // mDamage is applied to each crystal that passes the test, and the
                        // callback returns false for every actor.
                        if (!crystal.HitTheMagicActor(this, mDamage))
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
