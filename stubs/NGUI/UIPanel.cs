// Stand-in for NGUI's UIPanel: the owner of a set of widgets, with an alpha carried into them and a
// clipping rectangle; draws nothing.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Collects the widgets below it. Its alpha multiplies the alpha of each of its widgets.
/// </summary>
public class UIPanel : MonoBehaviour
{
	/// <summary>
	/// How the panel clips its widgets.
	/// </summary>
	public enum Clipping
	{
		None,
		HardClip,
		AlphaClip,
		SoftClip,
	}

	[SerializeField] float mAlpha = 1f;
	[SerializeField] Clipping mClipping = Clipping.None;
	[SerializeField] Vector4 mClipRange = Vector4.zero;

	/// <summary>
	/// Sorting layer of the panel (lower first).
	/// </summary>
	public int sortLayerIndex = 0;

	/// <summary>
	/// Order of the panel within its sorting layer (lower first).
	/// </summary>
	public int depth = 0;

	/// <summary>
	/// The component that supplies a replaced atlas for this panel's widgets.
	/// </summary>
	public Component replacement;

	[System.NonSerialized] List<UIWidget> mWidgets = new List<UIWidget>();
	[System.NonSerialized] Transform mTrans;
	[System.NonSerialized] bool mChanged;
	[System.NonSerialized] BetterList<Vector3> mVerts = new BetterList<Vector3>();
	[System.NonSerialized] BetterList<Vector2> mUvs = new BetterList<Vector2>();
	[System.NonSerialized] BetterList<Color32> mCols = new BetterList<Color32>();

	/// <summary>
	/// Alpha of the whole panel, clamped to 0..1; each widget's shown alpha is its own times this.
	/// </summary>
	public float alpha
	{
		get { return mAlpha; }
		set
		{
			float a = Mathf.Clamp01(value);
			if (mAlpha != a)
			{
				mAlpha = a;
				mChanged = true;
				for (int i = 0; i < mWidgets.Count; ++i)
				{
					if (mWidgets[i] != null) mWidgets[i].MarkAsChanged();
				}
			}
		}
	}

	public Clipping clipping
	{
		get { return mClipping; }
		set { mClipping = value; }
	}

	/// <summary>
	/// Clipping rectangle: x, y = centre, z, w = width and height (local units).
	/// </summary>
	public Vector4 clipRange
	{
		get { return mClipRange; }
		set { mClipRange = value; }
	}

	public Transform cachedTransform
	{
		get
		{
			if (mTrans == null) mTrans = transform;
			return mTrans;
		}
	}

	/// <summary>
	/// Adds a widget to this panel (once); it leaves any other panel it was in.
	/// </summary>
	public void AddWidget(UIWidget w)
	{
		if (w == null) return;
		UIPanel old = w.ownerPanel;
		if (old != null && old != this) old.RemoveWidget(w);
		w.ownerPanel = this;
		if (!mWidgets.Contains(w)) mWidgets.Add(w);
		mChanged = true;
	}

	/// <summary>
	/// Moves a widget under this panel's transform and into this panel.
	/// </summary>
	public void AddWidgetToPanel(UIWidget w)
	{
		if (w == null) return;
		w.cachedTransform.parent = cachedTransform;
		AddWidget(w);
	}

	/// <summary>
	/// Removes a widget from this panel.
	/// </summary>
	public void RemoveWidget(UIWidget w)
	{
		if (w == null) return;
		if (mWidgets.Remove(w)) mChanged = true;
	}

	/// <summary>
	/// Marks every widget as changed, as a rebuild would.
	/// </summary>
	public void Refresh()
	{
		for (int i = 0; i < mWidgets.Count; ++i)
		{
			if (mWidgets[i] != null) mWidgets[i].MarkAsChanged();
		}
		mChanged = false;
	}

	/// <summary>
	/// Whether a world position lies inside the clipping rectangle (always true without clipping).
	/// </summary>
	public bool IsVisible(Vector3 worldPos)
	{
		if (mClipping == Clipping.None) return true;
		Vector3 p = cachedTransform.InverseTransformPoint(worldPos);
		float hx = mClipRange.z * 0.5f;
		float hy = mClipRange.w * 0.5f;
		return p.x >= mClipRange.x - hx && p.x <= mClipRange.x + hx && p.y >= mClipRange.y - hy && p.y <= mClipRange.y + hy;
	}

	/// <summary>
	/// The panel that owns a transform: the nearest UIPanel at or above it, or null.
	/// </summary>
	static public UIPanel Find(Transform trans)
	{
		while (trans != null)
		{
			UIPanel p = trans.GetComponent<UIPanel>();
			if (p != null) return p;
			trans = trans.parent;
		}
		return null;
	}

	/// <summary>
	/// Rebuilds the geometry of each of its active widgets that changed, as the panel does before
	/// drawing (the geometry itself is thrown away: there is no renderer).
	/// </summary>
	void LateUpdate()
	{
		UIWidget[] list = mWidgets.ToArray();
		for (int i = 0; i < list.Length; ++i)
		{
			UIWidget w = list[i];
			if (w == null || !w.enabled || !w.gameObject.activeInHierarchy) continue;
			mVerts.Clear();
			mUvs.Clear();
			mCols.Clear();
			w.UpdateGeometry(mVerts, mUvs, mCols);
		}
		mChanged = false;
	}

	void OnDestroy()
	{
		for (int i = 0; i < mWidgets.Count; ++i)
		{
			if (mWidgets[i] != null && mWidgets[i].ownerPanel == this) mWidgets[i].ownerPanel = null;
		}
		mWidgets.Clear();
	}
}
