// Stand-in for NGUI's NGUITools: the helper calls src makes (finding components and cameras).
using UnityEngine;

/// <summary>
/// Helpers for finding UI objects.
/// </summary>
static public class NGUITools
{
	/// <summary>
	/// Every active component of that type.
	/// </summary>
	static public T[] FindActive<T>() where T : Component
	{
		return Object.FindObjectsOfType(typeof(T)) as T[];
	}

	/// <summary>
	/// The component on the object or the nearest of its parents, or null.
	/// </summary>
	static public T FindInParents<T>(GameObject go) where T : Component
	{
		if (go == null) return null;
		Transform t = go.transform;
		while (t != null)
		{
			T comp = t.GetComponent<T>();
			if (comp != null) return comp;
			t = t.parent;
		}
		return null;
	}

	/// <summary>
	/// The enabled camera that sees the layer (the main camera first), or null.
	/// </summary>
	static public Camera FindCameraForLayer(int layer)
	{
		int mask = 1 << layer;
		Camera main = Camera.main;
		if (main != null && (main.cullingMask & mask) != 0) return main;
		Camera[] cameras = (Camera[])Object.FindObjectsOfType(typeof(Camera));
		for (int i = 0; i < cameras.Length; ++i)
		{
			if (cameras[i].enabled && (cameras[i].cullingMask & mask) != 0) return cameras[i];
		}
		return null;
	}
}
