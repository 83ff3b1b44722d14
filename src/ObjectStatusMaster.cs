/*
 * Singleton that owns one ObjectStatusGroup per target, plus a root group, created in the
 * constructor, for statuses with a null target. NewStatus finds or creates the target's group,
 * builds and initializes the status, then adds it. Update ticks the root group first, then every
 * other group, disposing and dropping any group whose target is gone.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectStatusMaster : SingletonBehavirour
{
    private List<ObjectStatusGroup> m_status;
    private ObjectStatusGroup m_rootGroup;

    public ObjectStatusMaster()
    {
        m_status = new List<ObjectStatusGroup>();
        m_rootGroup = new ObjectStatusGroup(this);
    }

    static private ObjectStatusMaster GetMaster()
    {
        return GetInstance<ObjectStatusMaster>();
    }

    /// <summary>
    /// Linear search using reference equality; a null target maps to the root group.
    /// </summary>
    private ObjectStatusGroup GetOrCreateGroup(object target)
    {
        if (target == null) return m_rootGroup;
        for (int i = 0, imax = m_status.Count; i < imax; ++i)
        {
            var g = m_status[i];
            if (g.target == target)
            {
                return g;
            }
        }

        var ng = new ObjectStatusGroup(target);
        m_status.Add(ng);
        return ng;
    }

    static public T NewStatus<T>( object addSource, object target, float duration ) where T : ObjectStatus, new()
    {
        var master = GetMaster();
        var group = master.GetOrCreateGroup(target);

        T newStatus = new T();
        // Initialize runs before AddStatus so the group sees the target and duration.
        newStatus.Initialize( target, addSource, duration );

        group.AddStatus(newStatus);

        return newStatus;
    }

    private void Update()
    {
        m_rootGroup.Update();
        for (int i = 0; i < m_status.Count; ++i)
        {
            var g = m_status[i];
            g.Update();
            // Stepping back after removing a dead group keeps the next group from being skipped.
            if (!g.isAvailable || (g.target is UnityEngine.Object && (UnityEngine.Object)g.target == null))
            {
                g.Dispose();
                m_status.RemoveAt(i);
                --i;
            }
        }
    }
}
