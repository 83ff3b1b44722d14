/*
 * Creates a throwaway GameObject that draws a colored gizmo sphere for a set time and then
 * destroys itself; DrawSphere is the only place its fields get set.
 */
using UnityEngine;

public class GizmosHelper : MonoBehaviour
{
	enum GizmosType
	{
		DrawSphere = 0
	}
	
	private GizmosType type;
	
	private float mDuration;
	private Color color;
	
	//DrawSphere
	private Vector3 center;
	private float radius;
	
	public static void DrawSphere(Vector3 center, float radius, float duration, Color color)
	{
		GameObject gizmos = new GameObject();
		GizmosHelper giz = gizmos.AddComponent<GizmosHelper>();
		
		giz.type = GizmosType.DrawSphere;
		giz.mDuration = duration;
		giz.color = color;
		
		giz.center = center;
		giz.radius = radius;
	}
	
	void Update ()
	{
		// Counts down by frame time in seconds; with a zero or negative duration the object is
		// destroyed on its first Update.
		if(mDuration > 0)
		{
			mDuration -= Time.deltaTime;
		}
		else
		{
			Destroy(gameObject);
		}
	}
	
	void OnDrawGizmos()
	{
		Gizmos.color = color;

		switch(type)
		{
		case GizmosType.DrawSphere:
			Gizmos.DrawSphere(center, radius);
			break;
		}
	}
}
