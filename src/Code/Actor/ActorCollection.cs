/*
 * Keeps a list of actors that can be walked with a callback, and holds back any Add and Remove
 * calls made during the walk until it ends. DoAll and DoAllHitable set mBocked and run the
 * callback on each non-null item until it returns true. They then clear the flag and call
 * HandleRemain, which applies the queued adds and then the queued removes.
 */
using System;
using System.Collections.Generic;

using Object = UnityEngine.Object;

namespace Code.Actor
{
    public class ActorCollection<T> where T : class
    {
        public delegate bool BreakActionDelegate(T t);
        /// <summary>
        /// While true, Add and Remove queue into mAddList and mRemoveList instead of changing
        /// mList, so the walk's indices stay valid.
        /// </summary>
        protected bool mBocked;
        protected List<T> mList;
        protected List<T> mAddList;
        protected List<T> mRemoveList;


        public ActorCollection()
        {
            mList = new List<T>();
            mAddList = new List<T>();
            mRemoveList = new List<T>();
            mBocked = false;
        }

        public void Add(T t)
        {
            if (!mBocked)
            {
                // Duplicates are ignored; HandleRemain adds the ones waiting in mAddList here.
                if (!mList.Contains(t))
                {
                    mList.Add(t);
                }
            }
            else
            {
                // An item already in mList or already queued is not queued twice.
                if (!mList.Contains(t) && !mAddList.Contains(t))
                {
                    mAddList.Add(t);
                }
            }
        }

        public void Remove(T t)
        {
            if (!mBocked)
            {
                mList.Remove(t);
            }
            else
            {
                // Items not in mList are queued too; List.Remove on them later returns false and
                // changes nothing.
                if (!mRemoveList.Contains(t))
                    mRemoveList.Add(t);
            }
        }

        public virtual void Update()
        {

        }

        public virtual void DoAll(BreakActionDelegate action)
        {
            mBocked = true;
            for (int i = 0; i < mList.Count; i++)
            {
                T t = mList[i];
                if (t != null)
                {
                    // A true result ends the walk early, but the queued changes are still applied
                    // below.
                    if (action.Invoke(t))
                        break;
                }            
            }
            mBocked = false;
            HandleRemain();
        }

        public virtual void DoAllHitable(BreakActionDelegate action)
        {
        }
      
        public virtual void Clear()
        {
        }

        protected void HandleRemain()
        {
            for (int i = 0; i < mAddList.Count; i++)
            {
                Add(mAddList[i]);
            }
            mAddList.Clear();
            // Removes run after adds, so if X is added and removed during one walk, X ends up
            // absent.
            for (int i = 0; i < mRemoveList.Count; i++)
            {
                Remove(mRemoveList[i]);
            }
            mRemoveList.Clear();
        }

        public int count
        {
            get { return this.mList.Count; }
        }
    }

    public class BalloonCollection : ActorCollection<Balloon>
    {
        public BalloonCollection() : base() { }

        public override void DoAllHitable(BreakActionDelegate action)
        {
            mBocked = true;
            for (int i = 0; i < mList.Count; i++)
            {
                Balloon t = mList[i];
                // Null balloons and balloons whose isLiving is false are skipped.
                if (t != null && t.isLiving)
                {
                    if (action.Invoke(t))
                        break;
                }
            }

            mBocked = false;
            HandleRemain();
        }

        public override void Clear()
        {
            // The index moves on only past a null entry; after a non-null entry is disposed, the
            // same index is read again.
            int i = 0;
            while (i < mList.Count)
            {
                Balloon t = mList[i];
                if (t != null)
                {
                    t.Dispose();
                }
                else
                {
                    i++;
                }
            }
        }
    }
}
