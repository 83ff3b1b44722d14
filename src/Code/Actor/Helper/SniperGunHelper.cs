/*
 * Runs a sniper turret that aims its sprite and fires pooled bullets; its owner must call
 * UpdateGun every frame. After 1.5 seconds idle, each call runs FindTarget and rotates a little
 * toward the result. Once aligned, isFire is set, and the next call spawns a SniperBullectActor at
 * firePosition along the sprite's up vector and restarts the timer. FindTarget prefers
 * MagicActor_I_BingZhui targets (type 0, damage 150) over floating crystals on the gun's side
 * (type 1, damage 100). Play resets all aiming and timing state.
 */
using UnityEngine;
using Code.Actor;

namespace Code.Actor.Helper
{
    public class SniperGunHelper : MonoBehaviour
    {
        static private UIPanel mPanel;

        public UISprite sprite;

        /// <summary>
        /// bulletOffset is in the gun's local space; this converts it to a world point.
        /// </summary>
        public Vector3 firePosition
        {
            get { return transform.TransformPoint(bulletOffset); }
        }

        /// <summary>
        /// The barrel direction follows the rotated sprite, not the gun root.
        /// </summary>
        public Vector3 fireVector { get { return sprite.cachedTransform.up; } }

        public Vector3 bulletOffset;

        public bool isRight;
        /// <summary>
        /// mTime counts up to mInterval. It is not reset while searching or aiming, so each call
        /// after 1.5 seconds searches again until a shot fires.
        /// </summary>
        private float mTime;
        private float mInterval;
        private bool isFire;
        /// <summary>
        /// mTarAngle is stepped by 0.3 per aiming call regardless of frame time; mAngle chases it
        /// and is what gets applied.
        /// </summary>
        private float mTarAngle;
        private float mAngle;

        private int mFireType;
        private int mFireDamage;
        public void Play()
        {
            if (mPanel == null)
            {
                mPanel = UIPanelManager.IN.FindPanel("Other");
            }
            sprite.cachedTransform.localEulerAngles = new Vector3(0f, 0f, 0f);
            sprite.alpha = 1f;
            mTarAngle = 0f;
            mAngle = 0f;
            mTime = 0f;
            mInterval = 1.5f;
            isFire = false;
        }

        public void Stop()
        {

        }

        public void UpdateGun()
        {
            if (!isFire)
            {
                mTime += Timer.deltaTime;
                // Firing takes two calls: this one aims and sets isFire, and the next one spawns
                // the bullet.
                if (mTime >= mInterval)
                {
                    Vector3 targetPosition;
                    bool isFound = FindTarget(out mFireType, out targetPosition);
                    mFireDamage = 100;
                    if (isFound)
                    {
                        if (mFireType == 0)
                        {
                            mFireDamage = 150;
                            // For a type 0 target the real position is replaced by a point 10
                            // units straight above the muzzle, so the gun aims upward at the
                            // muzzle's own x.
                            targetPosition = firePosition + Vector3.up * 10f;
                        } else if (mFireType == 1) {
                            mFireDamage = 100;
                        }
                        isFire = RotateTowards(targetPosition, isRight);
                    }
                }
            }
            else
            {
                SniperBullectActor actor = PoolKit.ResPool("Other/楼层_狙击楼层_子弹").SpawnMono<SniperBullectActor>();
                // The bullet takes the type and damage chosen when the target was found, and the
                // sprite's current up vector.
                actor.Enter(mFireType, null, mFireDamage, firePosition, fireVector);
                isFire = false;
                mTime = 0f;
            }
        }

        /// <summary>
        /// Aims only when the target lies on the gun's side: x &lt; 0 for the left gun, x &gt; 0
        /// for the right. Otherwise it returns false without rotating.
        /// </summary>
        private bool RotateTowards(Vector3 target, bool isRight)
        {
            if ((!isRight && target.x < 0f) || (isRight && target.x > 0f))
            {
                Vector3 target1 = transform.TransformPoint(bulletOffset);
                Vector3 dir = target - target1;
                dir.z = 0;
                // The dot product uses the root transform's right vector and is not normalised.
                // Its sign picks which way mTarAngle is stepped.
                float dot = Vector3.Dot(dir, transform.right);
                if (dot < 0)
                {
                    mTarAngle += 0.3f;
                    mAngle = Mathf.Lerp(mAngle, mTarAngle, 3f * Timer.deltaTime);
                    if (!isRight)
                    {
                        // The left gun's angle stays within 0..90 degrees and the right gun's
                        // within -90..0.
                        mAngle = Mathf.Clamp(mAngle, 0f, 90f);
                    }
                    else
                    {
                        mAngle = Mathf.Clamp(mAngle, -90f, 0f);
                    }
                    sprite.cachedTransform.localEulerAngles = new Vector3(0f, 0f, mAngle);
                }
                else
                {
                    mTarAngle -= 0.3f;
                    mAngle = Mathf.Lerp(mAngle, mTarAngle, 3f * Timer.deltaTime);
                    if (!isRight)
                    {
                        mAngle = Mathf.Clamp(mAngle, 0f, 90f);
                    }
                    else
                    {
                        mAngle = Mathf.Clamp(mAngle, -90f, 0f);
                    }
                    sprite.cachedTransform.localEulerAngles = new Vector3(0f, 0f, mAngle);
                }
                // Aim counts as done when the lateral component is under 0.01 in magnitude.
                if (Mathf.Abs(dot) < 0.01f)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Makes two passes over the hitable actors. Any MagicActor_I_BingZhui wins with type 0,
        /// with no side check here. Otherwise the first floating crystal on this gun's side is
        /// taken with type 1. The left gun accepts x &lt;= 0 and the right gun x &gt; 0, so x = 0
        /// belongs to the left.
        /// </summary>
        private bool FindTarget(out int type, out Vector3 pos) {
            bool _complete = false;
            type = 0;
            pos = Vector3.zero;
            Vector3 _pos = Vector3.zero;
            Com.Game.BaseGame.runtimeGame.magicCollection.DoAllHitable((MagicActor m)=> {
                if (m is MagicActor_I_BingZhui) {
                    _pos = m.position;
                    _complete = true;
                    return true;
                }
                return false;
            });
            if (_complete) {
                type = 0;
                pos = _pos;
                return true;
            }

            Com.Game.BaseGame.runtimeGame.magicCollection.DoAllHitable((MagicActor m)=> {
                if (m is MagicActor_Wind_FloatingCrystal) {
                    Vector3 wpos = m.cacheTransform.position;
                    if ((!isRight && wpos.x <= 0f) || (isRight && wpos.x > 0f)) {
                        _complete = true;
                        _pos = m.position;
                        return true;
                    }
                }
                return false;
            });
            if (_complete) {
                type = 1;
                pos = _pos;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Shows the muzzle point in the scene view as a small green sphere.
        /// </summary>
        private void OnDrawGizmos()
        {
            Gizmos.color = Color.green;
            Gizmos.DrawWireSphere(firePosition, 0.02f);
        }
    }
}
