// Stand-in for NGUI's UIWidget: the base of every drawn element. Keeps colour, alpha, depth, pivot,
// material and the panel it belongs to; draws nothing.
using UnityEngine;

/// <summary>
/// Base class of sprites, labels and textures. The widget belongs to the nearest UIPanel above it;
/// the alpha it shows is its own alpha times that panel's alpha.
/// </summary>
public abstract class UIWidget : MonoBehaviour
{
	/// <summary>
	/// Point of the widget that its transform's position stands for.
	/// </summary>
	public enum Pivot
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight,
	}

	[SerializeField] protected Material mMat;
	[SerializeField] protected Texture mTex;
	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected Pivot mPivot = Pivot.Center;
	[SerializeField] protected int mDepth = 0;

	[System.NonSerialized] protected Transform mTrans;
	[System.NonSerialized] protected GameObject mGo;
	[System.NonSerialized] protected UIPanel mPanel;
	[System.NonSerialized] protected bool mChanged = true;

	/// <summary>
	/// Colour tint, alpha included.
	/// </summary>
	public Color color
	{
		get { return mColor; }
		set
		{
			if (mColor != value)
			{
				mColor = value;
				mChanged = true;
			}
		}
	}

	/// <summary>
	/// The widget's own alpha (the colour's alpha).
	/// </summary>
	public float alpha
	{
		get { return mColor.a; }
		set
		{
			Color c = mColor;
			c.a = value;
			color = c;
		}
	}

	/// <summary>
	/// Draw order within the panel: higher depth is drawn on top.
	/// </summary>
	public int depth
	{
		get { return mDepth; }
		set
		{
			if (mDepth != value)
			{
				mDepth = value;
				mChanged = true;
			}
		}
	}

	public Pivot pivot
	{
		get { return mPivot; }
		set
		{
			if (mPivot != value)
			{
				mPivot = value;
				mChanged = true;
			}
		}
	}

	public virtual Material material
	{
		get { return mMat; }
		set
		{
			if (mMat != value)
			{
				mMat = value;
				mChanged = true;
			}
		}
	}

	public virtual Texture mainTexture
	{
		get
		{
			if (mTex != null) return mTex;
			Material mat = material;
			return (mat != null) ? mat.mainTexture : null;
		}
		set
		{
			mTex = value;
			mChanged = true;
		}
	}

	public Transform cachedTransform
	{
		get
		{
			if (mTrans == null) mTrans = transform;
			return mTrans;
		}
	}

	public GameObject cachedGameObject
	{
		get
		{
			if (mGo == null) mGo = gameObject;
			return mGo;
		}
	}

	/// <summary>
	/// The panel this widget belongs to: the nearest UIPanel at or above it. Where there is none, a
	/// panel is added to the topmost object of the hierarchy.
	/// </summary>
	public UIPanel panel
	{
		get
		{
			if (mPanel == null) CreatePanel();
			return mPanel;
		}
		set
		{
			if (mPanel != null && mPanel != value) mPanel.RemoveWidget(this);
			mPanel = value;
		}
	}

	/// <summary>
	/// Same as <see cref="cachedGameObject"/>.
	/// </summary>
	public GameObject cacheGameObject
	{
		get { return cachedGameObject; }
	}

	/// <summary>
	/// The panel as set, without looking one up.
	/// </summary>
	internal UIPanel ownerPanel
	{
		get { return mPanel; }
		set { mPanel = value; }
	}

	/// <summary>
	/// Size in local units before the transform's scale; 1 x 1 unless a subclass knows better.
	/// </summary>
	public virtual Vector2 relativeSize
	{
		get { return Vector2.one; }
	}

	/// <summary>
	/// Padding around the widget in relative size: x left, y bottom, z right, w top.
	/// </summary>
	public virtual Vector4 relativePadding
	{
		get { return Vector4.zero; }
	}

	/// <summary>
	/// World-space box of the widget: its relative size placed by its pivot, padded, through its
	/// transform.
	/// </summary>
	public Bounds GetGlobalBounds()
	{
		Vector2 size = relativeSize;
		Vector2 offset = pivotOffset;
		Vector4 pad = relativePadding;
		float x0 = offset.x * size.x - pad.x;
		float x1 = offset.x * size.x + size.x + pad.z;
		float y0 = offset.y * size.y - size.y - pad.y;
		float y1 = offset.y * size.y + pad.w;
		Transform t = cachedTransform;
		Bounds b = new Bounds(t.TransformPoint(new Vector3(x0, y0, 0f)), Vector3.zero);
		b.Encapsulate(t.TransformPoint(new Vector3(x1, y0, 0f)));
		b.Encapsulate(t.TransformPoint(new Vector3(x0, y1, 0f)));
		b.Encapsulate(t.TransformPoint(new Vector3(x1, y1, 0f)));
		return b;
	}

	/// <summary>
	/// Offset of the pivot within the widget, in relative size: (0, 0) top-left to (1, -1)
	/// bottom-right.
	/// </summary>
	public Vector2 pivotOffset
	{
		get
		{
			Vector2 v = Vector2.zero;
			if (mPivot == Pivot.Top || mPivot == Pivot.Center || mPivot == Pivot.Bottom) v.x = -0.5f;
			else if (mPivot == Pivot.TopRight || mPivot == Pivot.Right || mPivot == Pivot.BottomRight) v.x = -1f;
			if (mPivot == Pivot.Left || mPivot == Pivot.Center || mPivot == Pivot.Right) v.y = 0.5f;
			else if (mPivot == Pivot.BottomLeft || mPivot == Pivot.Bottom || mPivot == Pivot.BottomRight) v.y = 1f;
			return v;
		}
	}

	/// <summary>
	/// Flags the widget as needing its geometry rebuilt (there is no geometry here, only the flag).
	/// </summary>
	public virtual void MarkAsChanged()
	{
		mChanged = true;
	}

	/// <summary>
	/// Forgets the panel, so the next access finds the one above the new parent.
	/// </summary>
	public void ParentHasChanged()
	{
		UIPanel p = FindPanelAbove();
		if (mPanel != null && mPanel != p)
		{
			mPanel.RemoveWidget(this);
			mPanel = null;
		}
		if (mPanel == null && p != null && enabled && gameObject.activeInHierarchy)
		{
			mPanel = p;
			mPanel.AddWidget(this);
		}
		mChanged = true;
	}

	/// <summary>
	/// Finds (or creates) the panel this widget belongs to and registers with it.
	/// </summary>
	public void CreatePanel()
	{
		if (mPanel != null) return;
		mPanel = FindPanelAbove();
		if (mPanel == null)
		{
			Transform root = cachedTransform;
			while (root.parent != null) root = root.parent;
			mPanel = root.gameObject.AddComponent<UIPanel>();
		}
		if (enabled && gameObject.activeInHierarchy) mPanel.AddWidget(this);
	}

	/// <summary>
	/// Sets the transform's scale to the widget's size in pixels; the base widget has no size.
	/// </summary>
	public virtual void MakePixelPerfect()
	{
		Vector3 pos = cachedTransform.localPosition;
		pos.x = Mathf.RoundToInt(pos.x);
		pos.y = Mathf.RoundToInt(pos.y);
		pos.z = Mathf.RoundToInt(pos.z);
		cachedTransform.localPosition = pos;
	}

	/// <summary>
	/// Called when the geometry would be rebuilt; returns whether it changed.
	/// </summary>
	public virtual bool OnUpdate()
	{
		return false;
	}

	/// <summary>
	/// Rebuilds the widget's geometry into the buffers when it changed or <see cref="OnUpdate"/>
	/// asks for it (a widget without material has none); returns whether it was rebuilt. The panel
	/// calls this each frame; the buffers are not drawn.
	/// </summary>
	internal bool UpdateGeometry(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
	{
		if (material == null) return false;
		if (OnUpdate() || mChanged)
		{
			mChanged = false;
			OnFill(verts, uvs, cols);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Fills the geometry buffers; nothing is drawn here, so the base adds nothing.
	/// </summary>
	public virtual void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
	{
	}

	protected virtual void OnEnable()
	{
		mChanged = true;
		if (mPanel != null) mPanel.AddWidget(this);
	}

	protected virtual void Start()
	{
		CreatePanel();
	}

	protected virtual void OnDisable()
	{
		if (mPanel != null) mPanel.RemoveWidget(this);
	}

	protected virtual void OnDestroy()
	{
		if (mPanel != null)
		{
			mPanel.RemoveWidget(this);
			mPanel = null;
		}
	}

	UIPanel FindPanelAbove()
	{
		Transform t = cachedTransform;
		while (t != null)
		{
			UIPanel p = t.GetComponent<UIPanel>();
			if (p != null) return p;
			t = t.parent;
		}
		return null;
	}
}
