// Stand-in for NGUI's UICamera: turns the input the engine reports (mouse, first touch) into NGUI's
// messages (OnHover, OnSelect, OnPress, OnDrag, OnDrop, OnClick, OnDoubleClick) sent to the object
// under the pointer. With no renderer, that object is found from the colliders' world bounds.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Put on a camera to let its objects receive input. The first enabled UICamera handles the input
/// for all of them: cameras are asked in order of depth (highest first), and an object answers
/// when it is active, has an enabled BoxCollider on a layer the camera sees, and the pointer lies
/// within the collider's bounds (and within the clip area of its panel, where that clips); the one
/// nearest the camera wins.
/// </summary>
[RequireComponent(typeof(Camera))]
public class UICamera : MonoBehaviour
{
	/// <summary>
	/// Pixels a press must move before it counts as a drag (then no click is sent).
	/// </summary>
	public float mouseDragThreshold = 4f;

	/// <summary>
	/// Pixels a touch must move before it counts as a drag.
	/// </summary>
	public float touchDragThreshold = 40f;

	/// <summary>
	/// Seconds within which a second click is a double click.
	/// </summary>
	public float doubleClickTime = 0.25f;

	static List<UICamera> mList = new List<UICamera>();

	/// <summary>
	/// Last pointer position in screen pixels.
	/// </summary>
	static public Vector2 lastTouchPosition = Vector2.zero;

	/// <summary>
	/// Object the pointer is over (mouse only).
	/// </summary>
	static public GameObject hoveredObject;

	static GameObject mSelected;
	static GameObject mPressed;
	static Vector2 mPressPos;
	static bool mDragStarted;
	static bool mWasDown;
	static GameObject mLastClicked;
	static float mLastClickTime = -1000f;

	[System.NonSerialized] Camera mCam;

	/// <summary>
	/// Camera of the first UICamera: the one the UI is seen through.
	/// </summary>
	static public Camera mainCamera
	{
		get
		{
			for (int i = 0; i < mList.Count; ++i)
			{
				if (mList[i] != null && mList[i].enabled) return mList[i].cachedCamera;
			}
			return null;
		}
	}

	/// <summary>
	/// The selected object: the last one pressed.
	/// </summary>
	static public GameObject selectedObject
	{
		get { return mSelected; }
		set
		{
			if (mSelected == value) return;
			if (mSelected != null) mSelected.SendMessage("OnSelect", false, SendMessageOptions.DontRequireReceiver);
			mSelected = value;
			if (mSelected != null) mSelected.SendMessage("OnSelect", true, SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// Whether the pointer is over that object.
	/// </summary>
	static public bool IsHighlighted(GameObject go)
	{
		return go != null && hoveredObject == go;
	}

	public Camera cachedCamera
	{
		get
		{
			if (mCam == null) mCam = GetComponent<Camera>();
			return mCam;
		}
	}

	void Awake()
	{
		if (!mList.Contains(this)) mList.Add(this);
		mList.Sort((a, b) => b.cachedCamera.depth.CompareTo(a.cachedCamera.depth));
	}

	void OnDestroy()
	{
		mList.Remove(this);
	}

	/// <summary>
	/// The object under a screen point, asking every camera from the highest depth, or null.
	/// </summary>
	static public GameObject Raycast(Vector3 screenPos)
	{
		BoxCollider[] colliders = (BoxCollider[])Object.FindObjectsOfType(typeof(BoxCollider));
		for (int c = 0; c < mList.Count; ++c)
		{
			UICamera uic = mList[c];
			if (uic == null || !uic.enabled || !uic.gameObject.activeInHierarchy) continue;
			Camera cam = uic.cachedCamera;
			if (cam == null || !cam.enabled) continue;

			Vector3 world = cam.ScreenToWorldPoint(screenPos);
			Transform camTrans = cam.transform;
			GameObject best = null;
			float bestDist = float.MaxValue;

			for (int i = 0; i < colliders.Length; ++i)
			{
				BoxCollider col = colliders[i];
				if (col == null || !col.enabled || !col.gameObject.activeInHierarchy) continue;
				if ((cam.cullingMask & (1 << col.gameObject.layer)) == 0) continue;
				Bounds b = col.bounds;
				if (world.x < b.min.x || world.x > b.max.x || world.y < b.min.y || world.y > b.max.y) continue;
				// A clipped panel hides (and so blocks input to) what lies outside its clip area.
				UIPanel panel = UIPanel.Find(col.transform);
				if (panel != null && panel.clipping != UIPanel.Clipping.None && !panel.IsVisible(new Vector3(world.x, world.y, b.center.z))) continue;
				float dist = Vector3.Dot(b.center - camTrans.position, camTrans.forward);
				if (dist < bestDist)
				{
					bestDist = dist;
					best = col.gameObject;
				}
			}
			if (best != null) return best;
		}
		return null;
	}

	void Update()
	{
		// Only the first enabled UICamera handles the input, once per frame.
		if (mList.Count == 0 || FirstEnabled() != this) return;

		bool touch = Input.touchCount > 0;
		Vector2 pos;
		bool down, held, up;
		if (touch)
		{
			Touch t = Input.GetTouch(0);
			pos = t.position;
			down = t.phase == TouchPhase.Began;
			up = t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled;
			held = !up;
		}
		else
		{
			Vector3 mp = Input.mousePosition;
			pos = new Vector2(mp.x, mp.y);
			down = Input.GetMouseButtonDown(0);
			held = Input.GetMouseButton(0);
			up = Input.GetMouseButtonUp(0) || (mWasDown && !held && !down);
		}

		Vector2 delta = pos - lastTouchPosition;
		lastTouchPosition = pos;
		GameObject hit = Raycast(new Vector3(pos.x, pos.y, 0f));

		// Hover follows the mouse while nothing is pressed.
		if (!touch && mPressed == null && !down && hit != hoveredObject)
		{
			if (hoveredObject != null) hoveredObject.SendMessage("OnHover", false, SendMessageOptions.DontRequireReceiver);
			hoveredObject = hit;
			if (hoveredObject != null) hoveredObject.SendMessage("OnHover", true, SendMessageOptions.DontRequireReceiver);
		}

		if (down)
		{
			mPressed = hit;
			mPressPos = pos;
			mDragStarted = false;
			if (mPressed != null)
			{
				mPressed.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
			}
			selectedObject = mPressed;
			mWasDown = true;
		}
		else if (held && mWasDown)
		{
			if (mPressed != null && delta.sqrMagnitude > 0f)
			{
				float threshold = touch ? touchDragThreshold : mouseDragThreshold;
				if (!mDragStarted && (pos - mPressPos).magnitude > threshold) mDragStarted = true;
				if (mDragStarted) mPressed.SendMessage("OnDrag", delta, SendMessageOptions.DontRequireReceiver);
			}
		}

		if (up && mWasDown)
		{
			mWasDown = false;
			GameObject pressed = mPressed;
			mPressed = null;
			if (pressed != null)
			{
				pressed.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
				if (hit == pressed && !mDragStarted)
				{
					pressed.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
					float now = Time.realtimeSinceStartup;
					if (mLastClicked == pressed && now - mLastClickTime < doubleClickTime)
					{
						pressed.SendMessage("OnDoubleClick", SendMessageOptions.DontRequireReceiver);
						mLastClicked = null;
					}
					else
					{
						mLastClicked = pressed;
						mLastClickTime = now;
					}
				}
				else if (hit != null && hit != pressed)
				{
					hit.SendMessage("OnDrop", pressed, SendMessageOptions.DontRequireReceiver);
				}
			}
			if (touch) hoveredObject = null;
		}
	}

	static UICamera FirstEnabled()
	{
		for (int i = 0; i < mList.Count; ++i)
		{
			if (mList[i] != null && mList[i].enabled && mList[i].gameObject.activeInHierarchy) return mList[i];
		}
		return null;
	}
}
