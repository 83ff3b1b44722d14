/*
 * The base class for homing rockets, driven by a three-value flag. Update calls UpdateFireState on
 * the launch frame, which plays the launch sound and switches to Fly, then UpdateFlyState every
 * frame after that. In flight the rocket moves along its own up axis and eases its rotation toward
 * the last direction to its target, so it turns in an arc. Touching the target calls HitTarget
 * with a blast box and then Bomb, which stops the flight sound, spawns a pooled explosion and
 * disposes. Leaving the world also disposes the rocket.
 */
using UnityEngine;
using Com.Game.Effect;

namespace Code.Actor
{
    /// <summary>
    /// 火箭塔导弹的特化类
    /// </summary>
    public class RocketActor : UnitActor
    {
        /// <summary>
        /// 是否在左半边
        /// </summary>
        public bool isLeft = false;
        /// <summary>
        /// Found with GetComponent in Enter when it is not assigned.
        /// </summary>
        public UISprite cacheSprite;
        /// <summary>
        /// Full touch width; the flight hit test uses half of it as extents.
        /// </summary>
        public float touchSize;
        public float bombSize;
        protected enum Flag
        {
            Fire,
            Fly,
            Bomb,
        }

        protected bool mIsBomb = false;
        [SerializeField]
        protected Flag mflag = Flag.Fire;
        protected float mAngle = 0;
        protected float mSpeed = 0;
        protected MagicActor mTargetActor;
        /// <summary>
        /// Last direction toward the target, with z flattened; it is kept after the target is
        /// dropped so the rocket holds its heading.
        /// </summary>
        protected Vector3 mLastVector;

        private AudioObject m_audioObject;
        /// <summary>
        /// Blast damage loaded from the data library in Enter; the fortress-tower rocket passes it
        /// to crystals.
        /// </summary>
        protected float lh;

        /// <summary>
        /// Resets the flag to Fire and alpha to 0, then reloads damage, speed and both sizes from
        /// the data library, overwriting any values a subclass set before calling it.
        /// </summary>
        public override void Enter()
        {
            base.Enter();
            mflag = Flag.Fire;
            if (cacheSprite == null)
            {
                cacheSprite = GetComponent<UISprite>();
            }
            if (cacheSprite)
            {
                cacheSprite.alpha = 0;
            }

             lh = Com.Data.Database.DataLibrary.IN.FindParam("楼层.导弹楼层.爆炸伤害").floatValue;
            mSpeed = Com.Data.Database.DataLibrary.IN.FindParam("楼层.导弹楼层.导弹飞行速度").floatValue;
            touchSize = Com.Data.Database.DataLibrary.IN.FindParam("楼层.导弹楼层.碰撞半径").floatValue;
            bombSize = Com.Data.Database.DataLibrary.IN.FindParam("楼层.导弹楼层.爆炸半径").floatValue;
        }

        protected virtual void UpdateFireState()
        {
            mReady = true;
            GameAudioManager.PlaySound("导弹发射");
            mflag = Flag.Fly;
        }

        /// <summary>
        /// Raises alpha by deltaTime each frame, so a fade from 0 takes about one second, then
        /// holds it at 1.
        /// </summary>
        protected void FadeIn()
        {
            if (cacheSprite.alpha < 1)
            {
                cacheSprite.alpha = cacheSprite.alpha + Timer.deltaTime;
            }
            else
            {
                cacheSprite.alpha = 1;
            }
        }

        protected virtual void UpdateFlyState()
        {

         
            // Starts the looping flight sound once and keeps it until Bomb or the world exit stops
            // it.
            if (!m_audioObject)
            {
                m_audioObject = GameAudioManager.PlaySound("导弹飞行-循环");
            }

            FadeIn();
            Vector3 wpos = cacheTransform.position;


            if (mTargetActor != null)
            {
                mLastVector = mTargetActor.position - cacheTransform.position;
                mLastVector.z = 0;
                // Contact is the target's HitTest at the rocket's position with half of touchSize
                // as extents. The result of HitTarget is ignored, and Bomb follows any contact.
                if (mTargetActor.HitTest(wpos, new Vector3(touchSize * 0.5f, touchSize * 0.5f, 0)))
                {
                    HitTarget(new Bounds(wpos, new Vector3(bombSize, bombSize, 0)));
                    Bomb();
                    return;
                }


            }

            float dt = Timer.deltaTime;
            float speed = mSpeed * dt;
            // Moves along the current up axis, so the path follows the rotation rather than the
            // target vector directly.
            wpos += cacheTransform.up * speed;
            GameTools.Move(cacheTransform, wpos);
            // LerpAngle closes a fraction dt × 5 of the angle gap each frame. At dt = 0.02 that is
            // 10%, so a 90 degree gap shrinks by 9 degrees on the first frame.
            float targetAngle = GameTools.Angle(mLastVector, new Vector2(0, 1));
            mAngle = Mathf.LerpAngle(mAngle, targetAngle, dt * 5);
            cacheTransform.localEulerAngles = new Vector3(0, 0, mAngle);

            // A target that stops playing is dropped after this frame's move; the subclasses then
            // search for a new one.
            if (mTargetActor != null && !mTargetActor.isPlaying)
            {
                mTargetActor = null;
            }

            // Leaving the world with a 0.3 margin fades the flight sound out over 0.2 and disposes
            // the rocket.
            if (GameTools.IsOutOfWorld(wpos, new Vector3(0.3f, 0.3f, 0)))
            {
                if (m_audioObject)
                {
                    m_audioObject.Stop(0.2f);
                    m_audioObject = null;
                }
                Dispose();
                return;
            }
        }

        /// <summary>
        /// Dispatches on the flag only while mIsPlaying; the Bomb flag has no branch.
        /// </summary>
        protected void Update()
        {
            if (mIsPlaying)
            {
                switch (mflag)
                {
                    case Flag.Fire:
                        UpdateFireState();
                        break;
                    case Flag.Fly:
                        UpdateFlyState();
                        break;
                }
            }
        }

        /// <summary>
        /// 导弹炸开
        /// </summary>
        protected virtual void Bomb()
        {
            if (m_audioObject)
            {
                m_audioObject.Stop(0.2f);
                m_audioObject = null;
            }
            // The flag is set to Bomb, then an explosion effect from the pool plays at the current
            // position before the rocket disposes.
            mflag = Flag.Bomb;
            SimpleSpriteHelper helper = PoolKit.ResPool("Other/导弹爆炸").SpawnMono<SimpleSpriteHelper>();
            helper.Play(cacheTransform.position);
            Dispose();
        }

        /// <summary>
        /// The base version hits nothing and returns false; subclasses apply damage here.
        /// </summary>
        protected virtual bool HitTarget(Bounds bounds)
        {
            bool isHit = false;
            return isHit;
        }

        protected override void OnDrawGizmos()
        {
            base.OnDrawGizmos();
            if (cacheTransform)
            {
                Gizmos.color = Color.green;
                Gizmos.DrawWireSphere(cacheTransform.position, touchSize);

                Gizmos.color = Color.red;
                Gizmos.DrawWireSphere(cacheTransform.position, bombSize);
            }
        }
    }

}
