/*
 * Timed status objects and the group that ticks them. Each ObjectStatus holds a target, a source
 * and a remaining duration. ObjectStatusGroup.Update counts durations down using
 * Timer.deltaTimeStable and calls the parameterless Dispose on expired statuses, which passes true
 * to the virtual hook. Statuses whose target is gone get Dispose(false) instead.
 */
using System;
using UnityEngine;

public class ObjectStatus : System.IDisposable
{
    public object target { get; private set; }
    public object addSource { get; private set; }
    public float duration;

    public void Initialize(object target, object addSource, float duration)
    {
        this.target = target;
        this.addSource = addSource;
        this.duration = duration;
    }

    /// <summary>
    /// Hook for subclasses. It receives true from the parameterless Dispose when a status expires,
    /// and false when its target is gone or from the finalizer.
    /// </summary>
    virtual public void Dispose(bool isSucceed)
    {
    }


    #region IDisposable
    bool m_isDisposed;
    ~ObjectStatus()
    {
        Dispose(false);
    }
    public void Dispose()
    {
        if (!m_isDisposed)
        {
            m_isDisposed = true;
            Dispose(true);
            // Once disposed explicitly, the finalizer no longer runs.
            GC.SuppressFinalize(this);
        }
    }
    #endregion
}

public partial class ObjectStatusGroup : System.IDisposable
{
    public void Update()
    {
        float deltaTime = Timer.deltaTimeStable;
        for( int i = 0; i < m_status.Count; ++i )
        {
            var s = m_status[i];
            s.duration -= deltaTime;
            if (s.duration <= 0f)
            {
                s.Dispose();
                m_status.RemoveAt(i);
                // Stepping back after RemoveAt keeps the next status from being skipped.
                --i;
            }
            else if( m_target == null || (UnityEngine.Object)m_target == null )
            {
                s.Dispose(false);
                m_status.RemoveAt(i);
                --i;
            }
        }
    }

    public void AddStatus( ObjectStatus status )
    {
        // A status added for a dead target is disposed at once and never stored, though NewStatus
        // still returns it.
        if( m_target == null || (UnityEngine.Object)m_target == null ) {
            status.Dispose(false);
        }
        else {
            m_status.Add(status);
        }
    }

    public bool isAvailable
    {
        get {
            return m_target != null && (UnityEngine.Object)m_target != null;
        }
    }

    public object target { get { return m_target; } }
}
