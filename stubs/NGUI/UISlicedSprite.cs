// Stand-in for NGUI's UISlicedSprite: a sprite that reports the sliced type.
using UnityEngine;

/// <summary>
/// A sprite drawn as nine slices; only its reported type differs from UISprite.
/// </summary>
public class UISlicedSprite : UISprite
{
	public override Type type { get { return Type.Sliced; } }
}
