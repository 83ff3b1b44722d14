/*
 * Collects the statuses applied to one target and updates them together. Update advances every
 * available status and drops those that have become unavailable. A status disposed during its own
 * update stays in the list until the following Update removes it. Dispose disposes every held
 * status and empties the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObjectStatusGroup
{
	#region Declaration

	//_____________________________________________________________ Variables

	protected object m_target; // 状態異常を持たせた対象者

	protected List<ObjectStatus> m_statuses; // 対象者に与えられた状態異常のリスト
  
	#endregion

	//===================================================================
	#region Initialize

	//_____________________________________________________________ Public Methods
  
	public ObjectStatusGroup( object target )
	{
		m_target = target;
		m_statuses = new List<ObjectStatus>();
    }

	#endregion

	//===================================================================
	#region Public System

	//_____________________________________________________________ Native Methods
 
	public bool isAvailable { get { return m_statuses.Count > 0; } }

	public object target { get { return m_target; } }

	public int statusCount { get { return m_statuses.Count; } }

	public void AddStatus( ObjectStatus status )
	{
		// Duplicates and availability are not checked here; a status that is already unavailable
		// is removed by the next Update.
		m_statuses.Add( status );
    }

	public ObjectStatus GetStatus( int index )
	{
		return m_statuses[index];
	}
	#endregion

	//===================================================================
	#region Update

	//_____________________________________________________________ Public Methods

	public virtual void Update()
	{
		for ( int i = 0; i < m_statuses.Count; ) {
			ObjectStatus status = m_statuses[i];
			if ( status.isAvailable ) {
				status.Update();
			}
			else {
				// The index is not advanced after a removal, because RemoveAt shifts the next
				// status into slot i.
				m_statuses.RemoveAt( i );
				continue;
			}
			i++;
			} 
	}

	#endregion

	//===================================================================
	#region Dispose

	//_____________________________________________________________ Public Methods

	public void Dispose()
	{
		m_target = null;
		for ( int i = 0; i < m_statuses.Count; i++ ) {
			ObjectStatus status = m_statuses[i];
			status.Dispose();
		}
		m_statuses.Clear();
	}
	#endregion
}
