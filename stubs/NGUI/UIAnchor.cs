// Stand-in for NGUI's UIAnchor: keeps an object at a side or corner of the screen (or of a widget).
using UnityEngine;

/// <summary>
/// Each frame (or once, with <see cref="runOnlyOnce"/>) places this object at <see cref="side"/> of
/// the camera's view (or of <see cref="widgetContainer"/>), moved by <see cref="relativeOffset"/>
/// (fractions of that area) and <see cref="padding"/> (screen pixels). Its depth is kept.
/// </summary>
public class UIAnchor : MonoBehaviour
{
	public enum Side
	{
		BottomLeft,
		Left,
		TopLeft,
		Top,
		TopRight,
		Right,
		BottomRight,
		Bottom,
		Center,
	}

	public Camera uiCamera = null;
	public UIWidget widgetContainer = null;
	public Side side = Side.Center;
	public bool runOnlyOnce = false;
	public Vector2 relativeOffset = Vector2.zero;
	public Vector2 padding = Vector2.zero;

	[System.NonSerialized] Transform mTrans;

	void Start()
	{
		Update();
	}

	/// <summary>
	/// Places the object now.
	/// </summary>
	public void Refresh()
	{
		Place();
	}

	void Update()
	{
		Place();
		if (runOnlyOnce && Application.isPlaying) enabled = false;
	}

	void Place()
	{
		if (mTrans == null) mTrans = transform;
		Camera cam = (uiCamera != null) ? uiCamera : NGUITools.FindCameraForLayer(gameObject.layer);
		if (cam == null) return;

		Rect rect;
		if (widgetContainer != null)
		{
			Bounds b = widgetContainer.GetGlobalBounds();
			Vector3 min = cam.WorldToScreenPoint(b.min);
			Vector3 max = cam.WorldToScreenPoint(b.max);
			rect = new Rect(Mathf.Min(min.x, max.x), Mathf.Min(min.y, max.y), Mathf.Abs(max.x - min.x), Mathf.Abs(max.y - min.y));
		}
		else
		{
			rect = new Rect(0f, 0f, Screen.width, Screen.height);
		}

		float fx = 0.5f;
		float fy = 0.5f;
		if (side == Side.BottomLeft || side == Side.Left || side == Side.TopLeft) fx = 0f;
		else if (side == Side.BottomRight || side == Side.Right || side == Side.TopRight) fx = 1f;
		if (side == Side.BottomLeft || side == Side.Bottom || side == Side.BottomRight) fy = 0f;
		else if (side == Side.TopLeft || side == Side.Top || side == Side.TopRight) fy = 1f;

		Vector3 screen = new Vector3(
			rect.x + (fx + relativeOffset.x) * rect.width + padding.x,
			rect.y + (fy + relativeOffset.y) * rect.height + padding.y,
			cam.WorldToScreenPoint(mTrans.position).z);
		Vector3 world = cam.ScreenToWorldPoint(screen);
		Vector3 pos = mTrans.position;
		if (pos.x != world.x || pos.y != world.y)
		{
			mTrans.position = new Vector3(world.x, world.y, pos.z);
		}
	}
}
