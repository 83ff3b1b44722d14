// Stand-in for NGUI's UITexture: a widget showing a whole texture; draws nothing.
using UnityEngine;

/// <summary>
/// Shows <see cref="mainTexture"/> (or its material's texture) over <see cref="uvRect"/>.
/// </summary>
public class UITexture : UIWidget
{
	[SerializeField] Rect mRect = new Rect(0f, 0f, 1f, 1f);

	/// <summary>
	/// Part of the texture shown, in texture coordinates.
	/// </summary>
	public Rect uvRect
	{
		get { return mRect; }
		set
		{
			if (mRect != value)
			{
				mRect = value;
				mChanged = true;
			}
		}
	}

	/// <summary>
	/// Takes the texture's size in pixels (times the shown part) as the scale.
	/// </summary>
	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		Texture tex = mainTexture;
		if (tex != null)
		{
			Vector3 scale = cachedTransform.localScale;
			scale.x = Mathf.RoundToInt(tex.width * mRect.width);
			scale.y = Mathf.RoundToInt(tex.height * mRect.height);
			scale.z = 1f;
			cachedTransform.localScale = scale;
		}
	}
}
