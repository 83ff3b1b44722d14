// Stand-in for NGUI's UIStretch: scales an object to a share of the screen (or of a widget).
using UnityEngine;

/// <summary>
/// Each frame (or once, with <see cref="runOnlyOnce"/>) sets this object's scale to
/// <see cref="relativeSize"/> of the screen (or of <see cref="widgetContainer"/>), in UI pixels, by
/// <see cref="style"/>. The keeping-ratio styles keep the shape of <see cref="initialSize"/>.
/// </summary>
public class UIStretch : MonoBehaviour
{
	public enum Style
	{
		None,
		Horizontal,
		Vertical,
		Both,
		BasedOnHeight,
		FillKeepingRatio,
		FitInternalKeepingRatio,
	}

	public UIWidget widgetContainer = null;
	public Style style = Style.None;
	public bool runOnlyOnce = false;
	public Vector2 relativeSize = Vector2.one;
	public Vector2 initialSize = Vector2.one;

	[System.NonSerialized] Transform mTrans;

	void Start()
	{
		Update();
	}

	/// <summary>
	/// Scales the object now.
	/// </summary>
	public void Refresh()
	{
		Stretch();
	}

	void Update()
	{
		Stretch();
		if (runOnlyOnce && Application.isPlaying) enabled = false;
	}

	void Stretch()
	{
		if (style == Style.None) return;
		if (mTrans == null) mTrans = transform;

		float width;
		float height;
		float adjust = 1f;
		if (widgetContainer != null)
		{
			Transform wt = widgetContainer.cachedTransform;
			Vector2 size = widgetContainer.relativeSize;
			width = size.x * wt.localScale.x;
			height = size.y * wt.localScale.y;
		}
		else
		{
			width = Screen.width;
			height = Screen.height;
			UIRoot root = NGUITools.FindInParents<UIRoot>(gameObject);
			if (root != null) adjust = root.GetPixelSizeAdjustment(Mathf.Max(2, Screen.height));
		}
		width *= adjust;
		height *= adjust;

		Vector3 ls = mTrans.localScale;
		if (style == Style.BasedOnHeight)
		{
			ls.x = relativeSize.x * height;
			ls.y = relativeSize.y * height;
		}
		else if (style == Style.FillKeepingRatio || style == Style.FitInternalKeepingRatio)
		{
			float ratio = (initialSize.y != 0f) ? initialSize.x / initialSize.y : 1f;
			float screenRatio = (height != 0f) ? width / height : 1f;
			bool byWidth = (style == Style.FillKeepingRatio) ? ratio < screenRatio : ratio > screenRatio;
			if (byWidth)
			{
				ls.x = width;
				ls.y = width / ratio;
			}
			else
			{
				ls.x = height * ratio;
				ls.y = height;
			}
			ls.x *= relativeSize.x;
			ls.y *= relativeSize.y;
		}
		else
		{
			if (style == Style.Horizontal || style == Style.Both) ls.x = relativeSize.x * width;
			if (style == Style.Vertical || style == Style.Both) ls.y = relativeSize.y * height;
		}
		if (mTrans.localScale != ls) mTrans.localScale = ls;
	}
}
