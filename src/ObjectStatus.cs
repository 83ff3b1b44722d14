/*
 * Holds one status applied to a target object, with the object that applied it and, optionally, a
 * time limit. Initialize arms the status and returns the same instance, so calls can be chained.
 * Update counts the remaining duration down by Timer.deltaTime and calls Dispose when it runs out.
 * After Dispose, isAvailable is false and both target and source are cleared.
 */
using UnityEngine;

public class ObjectStatus
{

	#region Declaration

	//_____________________________________________________________ Variables

	protected bool m_isAvailable;

	protected object m_addSource;

	protected object m_target;

	protected float m_duration;

	#endregion

	//===================================================================
	#region Initialize

	//_____________________________________________________________ Public Methods

	public ObjectStatus()
	{

    }

	public virtual ObjectStatus Initialize( object target, object addSource )
	{
		// A duration of -1 makes the status untimed, because isTimeLimit only holds for durations
		// of zero or more.
		return Initialize( target, addSource, -1 );
	}

	public virtual ObjectStatus Initialize( object target, object addSource, float duration )
	{
		m_addSource = addSource;
		m_target = target;
		m_isAvailable = true;
		m_duration = duration;

		return this;
	}

	#endregion

	//===================================================================
	#region Public System

	//_____________________________________________________________ Native Methods

	public bool isAvailable { get { return m_isAvailable; } }

	public object target { get { return m_target; } }

	public object addSource { get { return m_addSource; } }

	/// <summary>
	/// Zero counts as timed, so a status initialized with duration 0 is disposed on its first
	/// Update.
	/// </summary>
	public bool isTimeLimit { get { return m_duration >= 0; } }

	public float duration { get { return m_duration; } }

	#endregion

	//===================================================================
	#region Update

	//_____________________________________________________________ Public Methods

	public virtual void Update()
	{
		UpdateTime();
	}

	#endregion

	//===================================================================
	#region Update Method

	//_____________________________________________________________ Protected Methods

	protected virtual void UpdateTime()
	{
		if ( isTimeLimit ) {
			m_duration -= Timer.deltaTime;
			// Example: with 1.0 remaining and a delta of 0.4 per update, the value goes 0.6, 0.2,
			// then -0.2, so disposal happens on the third update.
			if ( m_duration <= 0 ) {
				Dispose();
			}
		}
	}

	#endregion

	//===================================================================
	#region Dispose

	//_____________________________________________________________ Public Methods

	public virtual void Dispose()
	{
		// The duration is left as it was, so after disposal isTimeLimit and duration still report
		// the last counted value.
		m_isAvailable = false;
		m_addSource = null;
		m_target = null;
    }

    #endregion
}
