/*
 * Holds an actor's actions in insertion order and ticks them each frame. Removable entries are
 * disposed and dropped, every live entry advances its timer, and only the last live entry runs its
 * effect.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace Code.Actor
{
    public class ActorActionQueue
    {
        Actor mActor;

        List<ActorAction> mActionQueue;

        public ActorActionQueue(Actor actor)
        {
            mActor = actor;
            mActionQueue = new List<ActorAction>();
        }

        public T DoAction<T>(object source) where T : ActorAction, new()
        {
            T action = new T();
            action.Init(source);
            mActionQueue.Add(action);
            return action;
        }

        public T DoAction<T>(object source, float duration) where T : ActorAction, new()
        {
            T action = new T();
            action.Init(source, duration);
            mActionQueue.Add(action);
            return action;
        }

        public void Update()
        {
            if (mActionQueue.Count > 0)
            {
                int index = 0;
                // index does not advance after RemoveAt, so the entry that shifts into that slot
                // is checked next.
                while (index < mActionQueue.Count)
                {
                    if (mActionQueue[index].isCanDestory)
                    {
                        mActionQueue[index].Dispose();
                        mActionQueue.RemoveAt(index);
                    }
                    else
                    {
                        // Example: with A then B queued, only B applies. Once B becomes removable,
                        // it is dropped on its next pass, and from then on A, now last, applies.
                        // In the frame B is dropped, A was already visited and gets only its timer
                        // update.
                        if (index != mActionQueue.Count - 1)
                        {
                            mActionQueue[index].UpdateTime(mActor);
                        }
                        else
                        {
                            mActionQueue[index].Update(mActor);
                            mActionQueue[index].UpdateTime(mActor);
                        }
                        ++index;
                    }
                }
            }
        }

        public void Clear()
        {
            mActionQueue.ForEach(ac => 
            {
                ac.Dispose();
            });
            mActionQueue.Clear();
        }
    }
}
