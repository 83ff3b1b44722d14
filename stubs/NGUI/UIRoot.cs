// Stand-in for NGUI's UIRoot: scales the UI so that its height in pixels maps to the screen.
using UnityEngine;

/// <summary>
/// The top of a UI. Its scale is 2 / <see cref="activeHeight"/>, so a UI
/// <see cref="activeHeight"/> pixels high fills an orthographic camera of size 1.
/// </summary>
public class UIRoot : MonoBehaviour
{
	/// <summary>
	/// Whether the UI height follows the screen height (within minimum..maximum) instead of
	/// <see cref="manualHeight"/>.
	/// </summary>
	public bool automatic = true;
	public int manualHeight = 720;
	public int minimumHeight = 320;
	public int maximumHeight = 1536;

	[System.NonSerialized] Transform mTrans;


	/// <summary>
	/// Height of the UI in its own pixels.
	/// </summary>
	public int activeHeight
	{
		get
		{
			int height = Mathf.Max(2, Screen.height);
			if (automatic) return Mathf.Clamp(height, minimumHeight, maximumHeight);
			return manualHeight;
		}
	}

	/// <summary>
	/// Width of the UI in its own pixels: the active height times the screen's aspect.
	/// </summary>
	public int activeWidth
	{
		get
		{
			int h = Mathf.Max(2, Screen.height);
			return Mathf.RoundToInt(activeHeight * (float)Screen.width / h);
		}
	}

	/// <summary>
	/// UI pixels per screen pixel for a screen of that height.
	/// </summary>
	public float GetPixelSizeAdjustment(int height)
	{
		height = Mathf.Max(2, height);
		if (automatic)
		{
			if (height < minimumHeight) return (float)minimumHeight / height;
			if (height > maximumHeight) return (float)maximumHeight / height;
			return 1f;
		}
		return (float)manualHeight / height;
	}

	void Awake()
	{
		mTrans = transform;
	}

	void Start()
	{
		Update();
	}

	void Update()
	{
		if (mTrans == null) mTrans = transform;
		float size = 2f / activeHeight;
		Vector3 ls = mTrans.localScale;
		if (ls.x != size || ls.y != size || ls.z != size) mTrans.localScale = new Vector3(size, size, size);
	}
}
