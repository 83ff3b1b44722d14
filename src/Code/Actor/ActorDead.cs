/*
 * Delays an actor's destruction. Dead starts a countdown of duration seconds (0.5 by default) and
 * stops the actor's actions. Each Update subtracts Timer.deltaTime and, at zero or below, runs
 * bomb, disposes the actor and clears isDeading, so the sequence fires once. DeadNow runs the same
 * steps at once.
 */
using UnityEngine;

namespace Code.Actor
{
    public class ActorDead
    {
        protected Actor m_actor;

        /// <summary>
        /// 是否正在死亡
        /// </summary>
        public bool isDeading { get; private set; }

        /// <summary>
        /// 死亡延迟持续时间
        /// </summary>
        public float duration { get; set; }

        protected float m_deadTime;

        public ActorDead(Actor actor)
        {
            m_actor = actor;
            this.isDeading = false;
            this.duration = 0.5f;
        }

        public virtual void Dead()
        {
            isDeading = true;
            // Calling Dead again during the countdown restarts it from the full duration.
            m_deadTime = duration;
            m_actor.StopActorAction();
        }

        //执行死亡一瞬间，不用延迟
        public virtual void DeadNow()
        {
            isDeading = true;
            m_deadTime = 0f;
            m_actor.StopActorAction();
            this.bomb();
            this.DisposeActor();
            this.Dispose();
        }

        protected virtual void bomb()
        {
            m_actor.OnBomb();
        }

        /// <summary>
        /// Must be called each frame for the countdown to advance; nothing happens while isDeading
        /// is false.
        /// </summary>
        public virtual void Update()
        {
            if (this.isDeading)
            {
                m_deadTime -= Timer.deltaTime;
                if (m_deadTime <= 0)
                {
                    bomb();
                    DisposeActor();
                    Dispose();
                }
            }
        }

        protected virtual void DisposeActor()
        {
            this.m_actor.Dispose();
        }

        public virtual void Dispose()
        {
            this.isDeading = false;
        }
    }
}
