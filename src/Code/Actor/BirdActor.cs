/*
 * Drives a bird sprite, launched from a gun sprite, through per-frame states held in a StateQueue,
 * with each change of state made by EnterSingleState. Enter registers the bird in the shared
 * static list, records the target, damage and gun, hides the sprite and starts at BuildState;
 * Update ticks the queue only while Playing. After FireState, a CrystalActor bird flies to the
 * target, settles on it and carries it off the side, while QiuXingLei and DianWangHuDun birds home
 * in and act on the target on contact. If the target stops playing, the bird switches to LeaveMap.
 * Dispose unregisters the bird and exits the queue.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Code.Actor
{
    public class BirdActor : UnitActor
    {
        public bool isEnterFlag = false;
        /// <summary>
        /// Selects the path taken once FireState finishes: QiuXingLei and DianWangHuDun go to
        /// FlyHitState, CrystalActor goes to FlyToTargetState.
        /// </summary>
        public enum BirdType
        {
            QiuXingLei,
            CrystalActor,
            DianWangHuDun,
        }
        /// <summary>
        /// 定义本Actor执行何种类型的运动和攻击模式
        /// </summary>
        public BirdType type = BirdType.CrystalActor;

        /// <summary>
        /// Side flag stored by Enter; read-only from outside.
        /// </summary>
        public bool isLeft
        {
            get
            {
                return m_isLeft;
            }
        }
        /// <summary>
        /// CrystalActor:目标物体
        /// </summary>
        public MagicActor target;
        /// <summary>
        /// The visual that every state moves and rotates; positions are applied to its
        /// cachedTransform, not to the actor's own transform.
        /// </summary>
        public UISprite  sprite;
        public Transform targetTransform;
        /// <summary>
        /// Launcher sprite whose animation Enter restarts; FireState rewinds it once it has played
        /// through.
        /// </summary>
        public UISprite  gunSprite;
        /// <summary>
        /// Scratch direction recomputed every frame by FlyToTargetState and FlyHitState, with z
        /// flattened to 0.
        /// </summary>
        public Vector3 vector;


        /// <summary>
        /// Sets the bird up for a new flight; target and gun must be non-null because their members
        /// are read here. base.Enter runs first, then the bird joins the static list, and the
        /// Contains check keeps a re-entered instance from being listed twice.
        /// </summary>
        public void Enter(bool isLeft,BirdType type, MagicActor target, float dianWangDamage, UISprite gun)
        {
            base.Enter();
            m_isLeft = isLeft;

            if (!birds.Contains(this))
            {
                birds.Add(this);
            }
            mDianWangDamage = dianWangDamage;
            // Clears the latch so Update watches the new target's liveness again.
            isTargetDie = false;
            
            this.type = type;
            this.target = target;
         
            this.gunSprite = gun;
            UIPanelManager.AddWidgetToPanel("Other", sprite);
            gunSprite.GotoAndPlay(0);
            // ClampForever holds the gun on its last frame instead of looping; FireState rewinds
            // it to frame 0 once its time passes its length.
            gunSprite.wrap = WrapMode.ClampForever;
            // Stays hidden until BuildState places it on the gun after 0.3 s.
            sprite.alpha = 0;
            // The queue is built only on the first Enter and is kept for later Enter calls on the
            // same instance; Dispose calls ExitAll but keeps the reference.
            if (mStateQueue == null)
            {
                mStateQueue = new StateQueue();
                mStateQueue.AddState(new StateQueue.Statement(BuildState));
                mStateQueue.AddState(new StateQueue.Statement(FireState));
                mStateQueue.AddState(new StateQueue.Statement(FlyToTargetState));
                mStateQueue.AddState(new StateQueue.Statement(CatchState));
                mStateQueue.AddState(new StateQueue.Statement(FlyOutState));
                mStateQueue.AddState(new StateQueue.Statement(BuildState));
                mStateQueue.AddState(new StateQueue.Statement(FireState));
                mStateQueue.AddState(new StateQueue.Statement(FlyHitState));
                mStateQueue.AddState(new StateQueue.Statement(LeaveMap));
            }
            // Cached because FlyToTarget, Catch and FlyOut read the target's position every frame,
            // and FlyOut also moves it.
            targetTransform = target.cacheTransform;
            // Every type starts at BuildState, whatever state was left over from a previous
            // flight.
            mStateQueue.EnterSingleState(new StateQueue.Statement(BuildState));
        }

        /// <summary>
        /// base.Update runs first; the bird logic runs only in the Playing state.
        /// </summary>
        public override void Update()
        {
            base.Update();
            if (mState == State.Playing)
            {
                // isTargetDie is a latch: once the target stops playing, LeaveMap is requested on
                // that frame only, before the queue ticks, and not again until the next Enter.
                if (!isTargetDie)
                {
                    if (!target.isPlaying)
                    {
                        isTargetDie = true;
                    }

                    if (isTargetDie)
                    {
                        mStateQueue.EnterSingleState(new StateQueue.Statement(LeaveMap));
                    }
                }
                mStateQueue.Update();
            }
        }

        /// <summary>
        /// 准备状态
        /// </summary>
        /// <param name="state"></param>
        private void BuildState(StateQueue.State state)
        {
            // Waits 0.3 s in this state, then snaps the sprite to the gun's x and y. It keeps the
            // sprite's own z so its depth is unchanged.
            float addTime = 0.3f;
            if (state.time > addTime)
            {
                Vector3 WRFA = gunSprite.cachedTransform.position;
                Vector3 TrnPos= sprite.cachedTransform.position;
                WRFA.z = TrnPos.z;
                sprite.cachedTransform.position = WRFA;
                sprite.alpha = 1;

                // Current and goal tilt both reset to 0 so the flight states start upright.
                m_angle = m_tangle = 0;
                sprite.cachedTransform.localEulerAngles = new Vector3(0, 0, m_angle);
                mStateQueue.EnterSingleState(new StateQueue.Statement(FireState));
                mReady = true;
            }
        }

        private void FireState(StateQueue.State state)
        {
            // On the first call the rise is planned, from the current sprite position to a point
            // 0.2 units higher.
            if (state.isEnterState)
            {
                m_start = sprite.cachedTransform.position;
                m_end = m_start + new Vector3(0, 0.2f, 0);
            }
            else
            { 
                // Rewinds and stops the gun once its animation has passed its length, so the
                // launch animation plays once per flight.
                if (gunSprite.time > gunSprite.length)
                {
                    gunSprite.GotoAndStop(0);
                }
                // Eases y with OutExpo over 1 s; x and z stay where BuildState put them.
                float time = 1f;
                float t    = state.time / time;
                Vector3 pos = sprite.transform.position;
                pos.y = Com.Motion.LeapLibrary.Ease.OutExpo(m_start.y, m_end.y, t);
                sprite.cachedTransform.position = pos;
                // t must exceed 1, so the rise lasts just over one second. m_v = 0 and m_a = 0.3
                // are the starting speed and acceleration that FlyToTargetState uses; FlyHitState
                // sets its own on entry.
                if (t > 1.0f)
                {
                    m_v = 0;
                    m_a = 0.3f;
                    switch (type)
                    {
                        case BirdType.QiuXingLei:
                        case BirdType.DianWangHuDun:
                            mStateQueue.EnterSingleState(new StateQueue.Statement(FlyHitState));
                            break;
                        case BirdType.CrystalActor:
                            mStateQueue.EnterSingleState(new StateQueue.Statement(FlyToTargetState));
                            break;
                    }   
                }
            }
        }

        private void FlyToTargetState(StateQueue.State state)
        {
            // There is no entry branch: start and end are recomputed every frame so the bird
            // follows a moving target. The aim point is 0.08 units above the target (0.03 + 0.05),
            // which is 0.05 higher than where CatchState later lowers it.
            m_start = sprite.cachedTransform.position;
            m_end = targetTransform.position + new Vector3(0, 0.03f, 0);
            m_end.y += 0.05f;
            vector = m_end - m_start;
            vector.z = 0;
            float currDist = vector.sqrMagnitude;
            // 0.1 * 0.1 * 9 = 0.09 squared, so within 0.3 units the tilt eases back to 0. Farther
            // away it leans 30 degrees toward the target's side (positive when the target is to
            // the left), plus a sine wobble of up to ±30 at 15 rad/s, blended at 3 × deltaTime per
            // frame.
            if (currDist < 0.1f * 0.1f * 9)
            {
                m_tangle = 0;
                m_angle = Mathf.Lerp(m_angle, m_tangle, 3 * Timer.deltaTime);
                sprite.cachedTransform.localEulerAngles = new Vector3(0, 0, m_angle);
            }
            else
            {
                if (vector.x < 0)
                {
                    m_tangle = 30;
                }else
                {
                    m_tangle = -30;
                }
                m_angleOffset = Mathf.Sin(state.time*15) * 30;
                m_angle = Mathf.Lerp(m_angle, m_tangle + m_angleOffset, 3 * Timer.deltaTime);
                sprite.cachedTransform.localEulerAngles = new Vector3(0, 0, m_angle);
            }

            // Speed grows after the step is taken, so the first frame moves 0; with m_a = 0.3 the
            // bird reaches 0.6 units/s after two seconds.
            float distance = m_v * Timer.deltaTime;
            m_v += m_a * Timer.deltaTime;

            // Arrival means a squared distance of at most 0.0001, that is within 0.01 units. The
            // sprite then snaps to the aim point at its own z and CatchState begins.
            if (currDist <= 0.0001f)
            {
                distance = currDist;
                vector.Normalize();
                m_end.z = m_start.z;
                sprite.cachedTransform.position = m_end;
				mStateQueue.EnterSingleState(new StateQueue.Statement(CatchState));
            }
            else
            {
                // Moves along the flattened direction in world space.
                vector.Normalize();
                sprite.cachedTransform.Translate(vector * distance, Space.World);
            }
        }

        /// <summary>
        /// 对CrystalActor有效，抓取状态
        /// </summary>
        /// <param name="state"></param>
        private void CatchState(StateQueue.State state)
        {
            // On entry, plans a drop from the hover point to 0.03 units above the target.
            if (state.isEnterState)
            {
                m_start = sprite.cachedTransform.position;
                m_end = targetTransform.position + new Vector3(0, 0.03f, 0);
            }
            else
            {
				// OutQuint over 0.5 s changes y only; once t passes 1, FlyOutState takes over.
				float time = 0.5f;
                float t = state.time / time;
                Vector3 pos = sprite.transform.position;
                pos.y = Com.Motion.LeapLibrary.Ease.OutQuint(m_start.y, m_end.y, t);
                sprite.cachedTransform.position = pos;
                if (t > 1.0f)
                {
                    mStateQueue.EnterSingleState(new StateQueue.Statement(FlyOutState));
                }
            }
        }

        private void FlyOutState(StateQueue.State state)
        {
            // The exit side follows the target's x: a negative x heads for x = -1.5, anything else
            // for +1.5. y is raised by 0.03 and z is kept.
            if (state.isEnterState)
            {
                m_start = sprite.cachedTransform.position;
                Vector3 targetPos = targetTransform.position;
                if (targetPos.x < 0)
                {
                    m_end = new Vector3(-1.5f, m_start.y + 0.03f, m_start.z);
                }
                else
                {
                    m_end = new Vector3(1.5f, m_start.y + 0.03f, m_start.z);
                }
            }
            else
            {
                // The duration is five times the squared distance. Example: from x = 0.5 to 1.5
                // with a 0.03 rise, 5 × 1.0009 ≈ 5 s. InQuad on x and y starts slow and speeds up.
                Vector3 pos = m_start - m_end;
                float time = pos.sqrMagnitude * 5;
                float t = state.time / time;
                pos = sprite.transform.position;
                pos.x = Com.Motion.LeapLibrary.Ease.InQuad(m_start.x, m_end.x, t);
                pos.y = Com.Motion.LeapLibrary.Ease.InQuad(m_start.y, m_end.y, t);
                sprite.cachedTransform.position = pos;

                Vector3 spritePos = targetTransform.position;
                if (spritePos.x < 0)
                {
                    m_tangle = 30;
                }
                else
                {
                    m_tangle = -30;
                }
                // The offset stays within 0..30, so the tilt swings between 30 and 60 degrees when
                // the target is left of 0, and between -30 and 0 otherwise.
                m_angleOffset = (Mathf.Sin(state.time * 15) + 1) * 0.5f * 30;
                m_angle = Mathf.Lerp(m_angle, m_tangle + m_angleOffset, 3 * Timer.deltaTime);
                sprite.cachedTransform.localEulerAngles = new Vector3(0, 0, m_angle);

                // Carries the target: it is placed 0.03 units below the bird and keeps its own z.
                Vector3 Vec3 = targetTransform.position;
                pos.z = Vec3.z;
                targetTransform.position = pos - new Vector3(0, 0.03f, 0);

                // At the end a CrystalActor target is stopped, while other types leave the target
                // as it is; the bird disposes in every case.
                if (t > 1.0f)
                {
                    switch (type)
                    {
                        case BirdType.QiuXingLei:
                            break;
                        case BirdType.CrystalActor:
                            target.Stop();
                            break;
                    }
                    Dispose();
                }
            }
        }

        private void FlyHitState(StateQueue.State state)
        {
            if (state.isEnterState)
            {
                // On entry, speed resets to 0 and acceleration to 1, replacing what FireState set.
                m_v = 0;
                m_a = 1;
            }
            else
            {
                float at = Timer.deltaTime;
                // Re-aims every frame at the target's current position.
                m_start = sprite.cachedTransform.position;
                MagicActor t = target;
                m_end = t.position;
                vector = m_end - m_start;
                vector.Normalize();
                vector.z = 0;
                // The goal tilt is the angle between the direction and up, approached by easing at
                // 3 × deltaTime per frame.
                m_tangle = GameTools.Angle((Vector2)vector, Vector2.up);
                m_angleOffset = (Mathf.Sin(state.time * 15) + 1) * 0.5f * 30;
                m_angleOffset = 0;
                m_angle = Mathf.Lerp(m_angle, m_tangle, 3 * Timer.deltaTime) + m_angleOffset;
                sprite.cachedTransform.localEulerAngles = new Vector3(0, 0, m_angle);

                // The step is v·dt + a·dt², after which speed grows by a·dt.
                float distance = m_v * at + m_a * at * at;
                m_v += m_a * at;

                float currDist = vector.sqrMagnitude;
                {
                    // The hit test uses the sprite's point with zero extents. A DianWangHuDun
                    // target takes mDianWangDamage and a QiuXingLei target gets BombNow, and the
                    // bird disposes in both cases. A target of any other type is not acted on
                    // here.
                    if (t.HitTest(sprite.cachedTransform.position, Vector3.zero))
                    {

                        if (t is MagicActor_L_DianWangHuDun)
                        {
                            MagicActor_L_DianWangHuDun na = t as MagicActor_L_DianWangHuDun;
                            na.HitTheMagicActor(this, mDianWangDamage);

                            Dispose();
                        }
                        else if (t is MagicActor_L_QiuXingLei)
                        {
                            MagicActor_L_QiuXingLei na = t as MagicActor_L_QiuXingLei;
                            na.BombNow();

                            Dispose();
                        }
                    }
                }

                if (distance <= currDist)
                {
                    sprite.cachedTransform.position = sprite.cachedTransform.position + vector * distance;
                }
            }
        }

        private void LeaveMap(StateQueue.State state)
        {
            // Drifts toward the side of x = 0 the sprite is already on, at 0.8 units/s outward and
            // 0.3 units/s upward. Example: from x = 0.5 it takes (1.5 - 0.5) / 0.8 = 1.25 s to
            // pass 1.5 and dispose.
            float offsetX = 0.8f;
            float offsetY = 0.3f;

            Vector3 pos = sprite.cachedTransform.position;
            if (pos.x < 0)
            {
                pos.x -= offsetX * Timer.deltaTime;
                pos.y += offsetY * Timer.deltaTime;
                sprite.cachedTransform.position = pos;

                if (pos.x < -1.5f)
                {
                    Dispose();
                }
            }
            else
            {
                pos.x += offsetX * Timer.deltaTime;
                pos.y += offsetY * Timer.deltaTime;
                sprite.cachedTransform.position = pos;

                if (pos.x > 1.5f)
                {
                    Dispose();
                }
            }
        }

        /// <summary>
        /// base.Dispose runs first; then the references are cleared, the bird leaves the static
        /// list and all queued states are exited.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            target = null;
            targetTransform = null;
            if (birds.Contains(this))
            {
                birds.Remove(this);
            }
            mStateQueue.ExitAll();
        }

        /// <summary>
        /// Shared by all birds: Enter adds each bird once and Dispose removes it, so the list holds
        /// the birds between those two calls.
        /// </summary>
        public static List<BirdActor> birds = new List<BirdActor>();


        private bool m_isLeft;
        public bool isTargetDie;

        /// <summary>
        /// Reused by several states, and each state gives it its own meaning on entry or every
        /// frame.
        /// </summary>
        private Vector3 m_start;
        private Vector3 m_end;


        private float m_angle;   //当前使用的角度
        private float m_tangle;  //目标角度
        private float m_angleOffset; //角度偏移值


        /// <summary>
        /// Speed and acceleration for the accelerating flights; FireState seeds them for
        /// FlyToTargetState, and FlyHitState sets its own on entry.
        /// </summary>
        private float m_v;
        private float m_a;

        private StateQueue mStateQueue;


        /// <summary>
        /// Damage passed to a DianWangHuDun target on hit; set for each flight by Enter.
        /// </summary>
        private float mDianWangDamage;
    }

}
