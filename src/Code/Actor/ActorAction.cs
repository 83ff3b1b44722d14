/*
 * Base for actions that stay alive while they hold a source object; disposing clears the source,
 * which marks the action as removable. Timed actions add up Timer.deltaTime and dispose themselves
 * once the total reaches their duration.
 */
using UnityEngine;

namespace Code.Actor
{
	public class ActorAction 
	{
	    protected object mSource;
        protected bool mTimeLimit;
        protected float mDuration;
        protected float mTime;

        public ActorAction()
        {

        }

        public bool isCanDestory
        {
            get
            {
                return mSource == null;
            }
        }

        public void Init(object target)
        {
            mSource = target;
            mTimeLimit = false;
            mTime = 0;
        }

        public void Init(object target, float duration)
        {
            mSource = target;
            mDuration = duration;
            mTimeLimit = true;
            mTime = 0;
        }

        /// <summary>
        /// Only timed, live actions count down. With duration 0.5 and deltaTime 0.02, the action
        /// disposes on about the 25th call.
        /// </summary>
        public void UpdateTime(Actor actor)
        {
            if (mSource != null && mTimeLimit)
            {
                mTime += Timer.deltaTime;
                if (mTime >= mDuration)
                {
                    this.Dispose();
                }
            }
        }

        /// <summary>
        /// OnUpdate runs only while the source is still set.
        /// </summary>
        public void Update(Actor actor)
        {
            if (!isCanDestory)
            {
                this.OnUpdate(actor);
            }
        }

        protected virtual void OnUpdate(Actor actor)
        {

        }

        public virtual void Dispose()
        {
            mSource = null;
        }
	}
}
