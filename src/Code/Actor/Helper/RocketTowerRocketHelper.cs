/*
 * Drives one pooled homing rocket from launch to explosion. Play attaches it to the "TowerEffect"
 * panel, resets its heading and starts the looping flight animation. Each frame Update either
 * waits for the bomb animation to finish and then calls Stop, or moves the rocket along its own up
 * vector at mSpeed per second. With a target in mMagic, it turns toward that target and explodes
 * on contact. Without one, it flies straight and searches for a floating crystal on its isLeft
 * side. Stop returns the object to the pool, and the inherited mIsBomb flag separates flight from
 * explosion.
 */
using UnityEngine;
using Code.Actor;
using Code.Actor.Helper;

namespace Code.Actor.Helper
{
    public class RocketTowerRocketHelper : RocketHelper
    {
        /// <summary>
        /// Both animation lists are looked up on the first Play and then shared by every instance.
        /// </summary>
        static private string[] mFlyAnimName;
        static private string[] mBombAnimName;

        public bool isLeft;
        /// <summary>
        /// Current target; it is dropped once it stops playing and is refilled by the search in the
        /// straight-flight branch.
        /// </summary>
        protected MagicActor mMagic;
        /// <summary>
        /// Heading in degrees; it is eased toward the target each frame and reset to 0 on every
        /// Play.
        /// </summary>
        protected float mAngle;
        /// <summary>
        /// World units per second; at 0.2 and 60 fps the rocket moves about 0.0033 units a frame.
        /// </summary>
        protected float mSpeed;

        public override void Play(Vector3 wpos, Vector3 up)
        {
            base.Play(wpos, up);
            UIPanelManager.AddWidgetToPanel("TowerEffect", cacheTransform);
            // Both arrays are filled together, so testing one of them is enough.
            if (mFlyAnimName == null) {
                mFlyAnimName = cacheSprite.FindAnimationList("导弹楼层_飞行");
                mBombAnimName = cacheSprite.FindAnimationList("导弹楼层_爆炸");
            }
            mAngle = 0f;
            cacheSprite.SetAnimationDirect(mFlyAnimName);
            cacheSprite.GotoAndPlay(0);
            // Loop keeps the flight animation repeating until Bomb replaces it.
            cacheSprite.wrap = WrapMode.Loop;
            mSpeed = 0.2f;
        }

        public override void Stop()
        {
            base.Stop();
            // This is the same pool key that RocketTowerGunHelper spawns rockets from.
            PoolKit.ResPool("Other/楼层_导弹楼层_导弹").Return(gameObject);
        }

        /// <summary>
        /// ClampForever holds the last frame, so Update can compare time against length to know
        /// when to call Stop.
        /// </summary>
        protected virtual void Bomb() {
            cacheSprite.SetAnimationDirect(mBombAnimName);
            cacheSprite.GotoAndPlay(0);
            cacheSprite.wrap = WrapMode.ClampForever;
        }

        /// <summary>
        /// A null magic is allowed; the rocket then flies straight and searches on the isLeft side.
        /// </summary>
        public void Config(bool isLeft, MagicActor magic) {
            this.isLeft = isLeft;
            mMagic = magic;
        }

        protected override void Update()
        {
            base.Update();

            // After the explosion starts the rocket no longer moves; it only waits for the
            // animation time to pass its length.
            if (mIsBomb)
            {
                if (cacheSprite.time > cacheSprite.length) {
                    Stop();
                }
                return;
            }

            // Clearing a finished target makes the straight-flight branch run in this same frame.
            if (mMagic != null && !mMagic.isPlaying) {
                mMagic = null;
            }

            if (mMagic != null)
            {
                // The direction is taken from the position before this frame's move, with z zeroed
                // so steering stays in the screen plane.
                Vector3 newOrient = mMagic.position - cacheTransform.position;
                newOrient.z = 0f;
                Vector3 newPos = cacheTransform.position;
                float time = Timer.deltaTime;
                float offset = mSpeed * time;
                // The rocket advances along its current up vector rather than straight at the
                // target, so it curves toward it over several frames.
                newPos += cacheTransform.up * offset;
                GameTools.Move(cacheTransform, newPos);

                // Contact is tested with half-size 0.025. On a hit, a 0.2-sized box (extents 0.1)
                // around the same point is checked against floating crystals.
                if (mMagic.HitTest(newPos, new Vector3(0.025f, 0.025f, 0f)))
                {
                    HitAllCrystalActor(new Bounds(newPos, new Vector3(0.2f, 0.2f, 0f)));
                    mIsBomb = true;
                    Bomb();
                    return;
                }

                float angle = GameTools.Angle(newOrient, new Vector2(0f, 1f));
                // LerpAngle handles wrap-around; at a deltaTime of 0.02 the factor 5*time closes
                // 10% of the remaining angle.
                mAngle = Mathf.LerpAngle(mAngle, angle, 5f * time);
                cacheTransform.localEulerAngles = new Vector3(0f, 0f, mAngle);

                if (GameTools.IsOutOfWorld(newPos, new Vector3(0.2f, 0.2f, 0f)))
                {
                    Stop();
                }
            }
            else
            {
                Vector3 newPos = cacheTransform.position;

                float temp = Timer.deltaTime;
                float direction = mSpeed * temp;
                newPos += cacheTransform.up * direction;
                GameTools.Move(cacheTransform, newPos);

                if (GameTools.IsOutOfWorld(newPos, new Vector3(0.2f, 0.2f, 0f)))
                {
                    Stop();
                    return;
                }

                // The search runs after the move, so a newly found target is first steered toward
                // on the next frame.
                GameTools.FindFloatingCrystal(isLeft, out mMagic);
            }
        }

        /// <summary>
        /// Returns true if any crystal triggered the effect, though Update ignores the result. A
        /// crystal counts only when it overlaps the bounds and HitTheMagicActor with 150 returns
        /// false.
        /// </summary>
        private bool HitAllCrystalActor(Bounds bounds) {
            bool _isHit = false;
            Com.Game.BaseGame.runtimeGame.magicCollection.DoAllHitable((MagicActor m)=> {
                if (m is MagicActor_Wind_FloatingCrystal && m.HitTest(bounds.center, bounds.extents)
                    && !m.HitTheMagicActor(this, 150f)) {
                    Com.Game.Effect.BeatEffect.Spawn<Com.Game.Effect.ThrowBeatEffect>(m).Config(bounds.center);
                    _isHit = true;
                    return true;
                }
                return false;
            });
            return _isHit;
        }
    }
}
