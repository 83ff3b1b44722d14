/*
 * Tracks timed states on game actors. ActorStateController owns one ActorStatement per actor and
 * ticks them all from its Update. An ActorStatement holds the actor's StateElement list. Each tick
 * it counts down every live element, updates the ones still running and then disposes and removes
 * the ones marked unavailable. Kill, Clear and timeouts only mark or dispose elements, so removal
 * always waits for the next Update. StateElement is the base every state derives from.
 */
using System;
using System.Collections.Generic;
using Code.Actor;
using UnityEngine;
using Com.Game;

namespace Com.Game.State
{
    /// <summary>
    /// Statements are never removed from the list. KillState only marks one unavailable, and its
    /// next Update then disposes all of its elements.
    /// </summary>
    public class ActorStateController : Singleton<ActorStateController>
    {
        [SerializeField]
        private List<ActorStatement> mStatements;

        void Update()
        {
            for (int i = 0; i < mStatements.Count; i++)
            {
                ActorStatement statement = mStatements[i];
                statement.Update();
            }
        }

        /// <summary>
        /// Returns the existing statement for this actor if there is one, so calling this twice
        /// never makes a duplicate; one that KillState marked is made live again, empty. Returns
        /// null for a null actor.
        /// </summary>
        public static ActorStatement CreateState(Actor actor)
        {
            if (actor != null)
            {
                ActorStatement statement = Find(actor);
                if (statement == null)
                {
                    statement = new ActorStatement();
                    statement.InitOnStart(actor);

                    Singleton<ActorStateController>.IN.mStatements.Add(statement);
                }
                else if (!statement.isAvailable)
                {
                    statement.Dispose();
                    statement.InitOnStart(actor);
                }
                return statement;
            }
            else
                return null;
        }

        /// <summary>
        /// Does nothing for a null actor or one with no statement.
        /// </summary>
        public static void KillState(Actor actor)
        {
            if (actor != null)
            {
                ActorStatement statement = Find(actor);
                if (statement != null)
                {
                    statement.isAvailable = false;
                }
            }
        }

        public static ActorStatement Find(Actor actor)
        {
            for (int i = 0; i < Singleton<ActorStateController>.IN.mStatements.Count; ++i)
            {
                ActorStatement statement = Singleton<ActorStateController>.IN.mStatements[i];
                // Casting to object forces a reference comparison against the stored actor.
                if (statement.actor == (object)actor)
                {
                    return statement;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Base for all states. time is the remaining seconds and counts down in IsTimeup. duration
    /// keeps the starting value. isAvailable false means ActorStatement.Update will dispose and
    /// remove the element.
    /// </summary>
    [System.Serializable]
    public class StateElement
    {
        public bool isAvailable;

        public object source;
        public object actorObject;
        protected Actor mActor;

        public float time;
        public float duration;

        /// <summary>
        /// Subclasses call this first, because it sets mActor, which their own setup reads.
        /// </summary>
        public virtual void Init(object source , object actorObject)
        {
            this.source = source;
            this.actorObject = actorObject;
            this.mActor = actorObject as Actor;
            isAvailable = true;
        }

        /// <summary>
        /// 计算传入的事件并返回是否事件结束
        /// </summary>
        public virtual bool IsTimeup(float deltaTime)
        {
            time -= deltaTime;
            if (time <= 0f)
            {
                isAvailable = false;
                return true;
            }
            return false;
        }

        public virtual void Update(float deltaTime)
        {
        }

        /// <summary>
        /// Overrides call this last, after releasing their own pooled objects. Dispose can run
        /// twice on one element, once from Kill and again during removal.
        /// </summary>
        public virtual void Dispose()
        {
            time = 0;
            isAvailable = false;
            source = null;
            actorObject = null;
        }
    }

    /// <summary>
    /// Owns the state list for one actor. isAvailable starts false, so a statement does nothing
    /// until InitOnStart.
    /// </summary>
    [System.Serializable]
    public class ActorStatement
    {
        public object actor;

        [SerializeField]
        private List<StateElement> mStates = new List<StateElement>();

        public ActorStatement()
        {
            isAvailable = false;
        }

        public void InitOnStart(object actor)
        {
            this.actor = actor;
            isAvailable = true;
        }

        public bool isAvailable { get; set; }
        public List<StateElement> states { get { return mStates; } }

        public void Update()
        {
            if (isAvailable)
            {
                if (mStates.Count > 0)
                {
                    float delta = Timer.deltaTime;
                    for (int i = 0; i < mStates.Count; i++)
                    {
                        StateElement element = mStates[i];
                        // Elements that time out this frame skip Update. Count is read on every
                        // pass, so states added during the loop are ticked in the same frame.
                        if (element.isAvailable && !element.IsTimeup(delta))
                        {
                            element.Update(delta);
                        }
                    }
                    // Every element marked unavailable, by timeout, Kill or its own Dispose, is
                    // disposed again and dropped here.
                    mStates.RemoveAll((StateElement element) =>
                    {
                        if (!element.isAvailable)
                        {
                            element.Dispose();
                            return true;
                        }
                        return false;
                    });
                }
            }
            else
            {
                // A dead statement drops all its elements, disposing each.
                if (mStates.Count > 0)
                {
                    mStates.RemoveAll((StateElement element) =>
                    {
                        element.Dispose();
                        return true;
                    });
                }
            }
        }

        public void Dispose()
        {
            if (mStates.Count > 0)
            {
                for (int i = 0; i < mStates.Count; i++)
                {
                    StateElement element = mStates[i];
                    element.Dispose();
                }
                mStates.Clear();
            }
            isAvailable = false;
        }

        public T AddState<T>(object AddSource, float duration) where T : StateElement
        {
            Type type = typeof(T);
            // Burning and freezing rule each other out, and adding either also kills earlier ones
            // of the same kind. This runs before the new Init, so the old state's cleanup happens
            // first.
            if (type == typeof(FreezeState) || type == typeof(BurningState))
            {
                Kill<BurningState>();
                Kill<FreezeState>();
            }
            StateElement element = System.Activator.CreateInstance<T>() as StateElement;
            // time and duration are set before Init, so Init can read them (LightingState) or
            // replace them (BurningState, FreezeState).
            element.time = element.duration = duration;
            element.Init(AddSource, actor);
            mStates.Add(element);
            return element as T;
        }

        /// <summary>
        /// Only live elements count, unlike Find and FindAll, which also return disposed entries
        /// still in the list.
        /// </summary>
        public bool Contains<T>() where T : StateElement
        {
            for (int i = 0; i < mStates.Count; i++)
            {
                StateElement element = mStates[i];
                if (element.isAvailable && element is T)
                    return true;
            }
            return false;
        }

        public bool Contains<T>(object target) where T : StateElement
        {
            for (int i = 0; i < mStates.Count; i++)
            {
                StateElement element = mStates[i];
                if (element.isAvailable && element is T && (element.source == target))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// All Kill overloads dispose without removing; the entry leaves the list on the next
        /// Update.
        /// </summary>
        public void Kill(object target)
        {
            for (int i = 0; i < mStates.Count; i++)
            {
                StateElement element = mStates[i];
                if (element.source == target)
                {
                    element.Dispose();
                }
            }
        }

        public void Kill<T>() where T : StateElement
        {
            for (int i = 0; i < mStates.Count; i++)
            {
                StateElement element = mStates[i];
                if (element is T)
                {
                    element.Dispose();
                }
            }
        }

        public void Kill<T>(object target) where T : StateElement
        {
            for (int i = 0; i < mStates.Count; i++)
            {
                StateElement element = mStates[i];
                if (element.source == target && element is T)
                {
                    element.Dispose();
                }
            }
        }

        /// <summary>
        /// Skips elements already unavailable and leaves every entry in the list.
        /// </summary>
        public void Clear()
        {
            for (int i = 0; i < mStates.Count; i++)
            {
                StateElement element = mStates[i];
                if (element.isAvailable)
                    element.Dispose();
            }
        }

        public StateElement Find<T>(object target) where T : StateElement
        {
            for (int i = 0; i < mStates.Count; i++)
            {
                StateElement element = mStates[i];
                if (element.source == target && element is T)
                    return element;
            }
            return null;
        }

        public T Find<T>() where T : StateElement
        {
            for (int i = 0; i < mStates.Count; i++)
            {
                T t = mStates[i] as T;
                // Any non-null result of the as-cast passes, so this returns the first element of
                // type T or null.
                if (t is T)
                    return t;
            }
            return null;
        }

        public List<T> FindAll<T>(object target) where T : StateElement
        {
            List<T> elements = new List<T>();
            for (int i = 0; i < mStates.Count; i++)
            {
                StateElement element = mStates[i];
                if (element.source == target && element is T)
                {
                    elements.Add(element as T);
                }
            }
            return elements;
        }

        /// <summary>
        /// Returns a new list each call and ignores isAvailable.
        /// </summary>
        public List<T> FindAll<T>() where T : StateElement
        {
            List<T> elements = new List<T>();
            for (int i = 0; i < mStates.Count; i++)
            {
                StateElement element = mStates[i];
                if (element is T)
                {
                    elements.Add(element as T);
                }
            }
            return elements;
        }
    }
}
