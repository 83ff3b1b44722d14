using UnityEngine;

/// <summary>
/// Use this script if you want to use a camera to display a 2D texture with specific pixel dimensions.
/// For example if you have a health bar background that is 600x30 pixels in size, and you want the same to
/// be true on screen, attach the camera that's looking at this to it along with this script, then drag the
/// top-left and bottom-right transforms to anchor the sides of the background.
/// </summary>

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
public class UIViewport : MonoBehaviour
{
	/// <summary>
	/// Camera whose viewport will be used to determine the pixel size.
	/// If not specified, the main camera is used instead.
	/// </summary>

	public Camera sourceCamera;

	/// <summary>
	/// Top-left and bottom-right transforms will determine the viewport area.
	/// </summary>

	public Transform topLeft, bottomRight;

	/// <summary>
	/// The size is defined by the screen's height. This value determines what the size
	/// of this object will be when the screen's height is the maximum value.
	/// </summary>

	public float fullSize = 1f;

	/// <summary>
	/// Set in Start from the required Camera component. This is the camera whose rect and size are
	/// driven, while sourceCamera only projects the anchors.
	/// </summary>
	Camera mCam;

	void Start ()
	{
		mCam = camera;
		// When no source camera is assigned, the main camera projects the anchors.
		if (sourceCamera == null) sourceCamera = Camera.main;
	}

	/// <summary>
	/// Runs late in the frame so anchors moved during Update are already placed. Nothing changes
	/// unless both anchors are set.
	/// </summary>
	void LateUpdate ()
	{
		if (topLeft != null && bottomRight != null)
		{
			Vector3 tl = sourceCamera.WorldToScreenPoint(topLeft.position);
			Vector3 br = sourceCamera.WorldToScreenPoint(bottomRight.position);

			// Screen coordinates start at the bottom-left, so the rect's y comes from the
			// bottom-right anchor and its height is tl.y minus br.y. Every value is a fraction of
			// the screen.
			Rect rect = new Rect(tl.x / Screen.width,
				br.y / Screen.height,
				(br.x - tl.x) / Screen.width,
				(tl.y - br.y) / Screen.height);

			// A region covering the full screen height gives a size equal to fullSize. Half the
			// height gives half of fullSize.
			float size = fullSize * rect.height;

			// Assigns only on change, so unchanged values are not rewritten every frame.
			if (rect != mCam.rect) mCam.rect = rect;
			if (mCam.orthographicSize != size) mCam.orthographicSize = size;
		}
	}
}
