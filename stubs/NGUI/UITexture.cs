// Stand-in for NGUI's UITexture: a widget showing a whole texture; draws nothing.
using UnityEngine;

/// <summary>
/// Shows <see cref="mainTexture"/> (or its material's texture).
/// </summary>
public class UITexture : UIWidget
{
	/// <summary>
	/// Takes the texture's size in pixels as the scale.
	/// </summary>
	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		Texture tex = mainTexture;
		if (tex != null)
		{
			Vector3 scale = cachedTransform.localScale;
			scale.x = tex.width;
			scale.y = tex.height;
			scale.z = 1f;
			cachedTransform.localScale = scale;
		}
	}
}
