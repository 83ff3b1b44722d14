// Stand-in for NGUI's UIAtlas: a named list of sprite rectangles on one material (texture).
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the sprites of one texture. Sprite rectangles are kept in pixels or in texture
/// coordinates; changing <see cref="coordinates"/> converts them.
/// </summary>
public class UIAtlas : MonoBehaviour
{
	/// <summary>
	/// One sprite of the atlas: its outer rectangle, its inner (slice) rectangle and its padding.
	/// </summary>
	[System.Serializable]
	public class Sprite
	{
		public string name;
		public Rect outer = new Rect(0f, 0f, 1f, 1f);
		public Rect inner = new Rect(0f, 0f, 1f, 1f);

		public float paddingLeft = 0f;
		public float paddingRight = 0f;
		public float paddingTop = 0f;
		public float paddingBottom = 0f;
	}

	/// <summary>
	/// Unit of the sprite rectangles.
	/// </summary>
	public enum Coordinates
	{
		Pixels,
		TexCoords,
	}

	[SerializeField] Material mMaterial;
	[SerializeField] List<Sprite> sprites = new List<Sprite>();
	[SerializeField] Coordinates mCoordinates = Coordinates.Pixels;
	[SerializeField] float mPixelSize = 1f;

	/// <summary>
	/// Material the sprites are drawn with.
	/// </summary>
	public Material spriteMaterial
	{
		get { return mMaterial; }
	}

	/// <summary>
	/// The texture of the sprite material, or null.
	/// </summary>
	public Texture texture
	{
		get
		{
			Material mat = spriteMaterial;
			return (mat != null) ? mat.mainTexture : null;
		}
	}

	/// <summary>
	/// Every sprite of the atlas.
	/// </summary>
	public List<Sprite> spriteList
	{
		get { return sprites; }
	}

	/// <summary>
	/// Unit of the sprite rectangles; setting it converts every rectangle (needs the texture).
	/// </summary>
	public Coordinates coordinates
	{
		get { return mCoordinates; }
		set
		{
			if (mCoordinates == value) return;
			Texture tex = texture;
			if (tex != null)
			{
				float w = tex.width;
				float h = tex.height;
				for (int i = 0; i < sprites.Count; ++i)
				{
					Sprite s = sprites[i];
					if (value == Coordinates.TexCoords)
					{
						s.outer = new Rect(s.outer.x / w, s.outer.y / h, s.outer.width / w, s.outer.height / h);
						s.inner = new Rect(s.inner.x / w, s.inner.y / h, s.inner.width / w, s.inner.height / h);
					}
					else
					{
						s.outer = new Rect(Mathf.Round(s.outer.x * w), Mathf.Round(s.outer.y * h), Mathf.Round(s.outer.width * w), Mathf.Round(s.outer.height * h));
						s.inner = new Rect(Mathf.Round(s.inner.x * w), Mathf.Round(s.inner.y * h), Mathf.Round(s.inner.width * w), Mathf.Round(s.inner.height * h));
					}
				}
			}
			mCoordinates = value;
		}
	}

	/// <summary>
	/// Size of one atlas pixel in local units.
	/// </summary>
	public float pixelSize
	{
		get { return mPixelSize; }
	}

	/// <summary>
	/// Replaces the sprite list and the material at once.
	/// </summary>
	public void ReplaceDirect(List<Sprite> list, Material mat)
	{
		sprites = (list != null) ? list : new List<Sprite>();
		mMaterial = mat;
	}

	/// <summary>
	/// The sprite with that name, or null.
	/// </summary>
	public Sprite GetSprite(string name)
	{
		if (string.IsNullOrEmpty(name)) return null;
		for (int i = 0; i < sprites.Count; ++i)
		{
			Sprite s = sprites[i];
			if (s != null && s.name == name) return s;
		}
		return null;
	}
}
