// Stand-in for NGUI's UISprite (with the frame animation this project's version adds): a widget
// showing one named sprite of an atlas; draws nothing.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows the sprite <see cref="spriteName"/> of <see cref="atlas"/>. Where the sprite has animation
/// frames (sprites named like it with a frame number), it steps through them over
/// <see cref="length"/> seconds while playing.
/// </summary>
public class UISprite : UIWidget
{
	/// <summary>
	/// How the sprite fills its rectangle.
	/// </summary>
	public enum Type
	{
		Simple,
		Sliced,
		Tiled,
		Filled,
	}

	/// <summary>
	/// Direction a filled sprite fills in.
	/// </summary>
	public enum FillDirection
	{
		Horizontal,
		Vertical,
		Radial90,
		Radial180,
		Radial360,
	}

	[SerializeField] UIAtlas mAtlas;
	[SerializeField] string mSpriteName;
	[SerializeField] Type mType = Type.Simple;
	[SerializeField] FillDirection mFillDirection = FillDirection.Radial360;
	[SerializeField] float mFillAmount = 1f;
	[SerializeField] bool mInvert = false;

	[SerializeField] List<string> mFrames = new List<string>();
	[SerializeField] float mLength = 1f;
	[SerializeField] WrapMode mWrap = WrapMode.Loop;

	[SerializeField] Vector3 mPixelScale = Vector3.one;

	[System.NonSerialized] UIAtlas.Sprite mSprite;
	[System.NonSerialized] bool mIsPlaying;
	[System.NonSerialized] float mTime;

	public UIAtlas atlas
	{
		get { return mAtlas; }
		set
		{
			if (mAtlas != value)
			{
				mAtlas = value;
				mSprite = null;
				mChanged = true;
			}
		}
	}

	public string spriteName
	{
		get { return mSpriteName; }
		set
		{
			if (mSpriteName != value)
			{
				mSpriteName = value;
				mSprite = null;
				mChanged = true;
			}
		}
	}

	public virtual Type type
	{
		get { return mType; }
		set
		{
			if (mType != value)
			{
				mType = value;
				mChanged = true;
			}
		}
	}

	public FillDirection fillDirection
	{
		get { return mFillDirection; }
		set { mFillDirection = value; mChanged = true; }
	}

	/// <summary>
	/// Filled part of a filled sprite, 0..1.
	/// </summary>
	public float fillAmount
	{
		get { return mFillAmount; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (mFillAmount != v)
			{
				mFillAmount = v;
				mChanged = true;
			}
		}
	}

	public bool invert
	{
		get { return mInvert; }
		set { mInvert = value; mChanged = true; }
	}

	public override Material material
	{
		get
		{
			if (mMat != null) return mMat;
			return (mAtlas != null) ? mAtlas.spriteMaterial : null;
		}
		set { base.material = value; }
	}

	/// <summary>
	/// The atlas entry of the current sprite name, or null.
	/// </summary>
	public UIAtlas.Sprite GetAtlasSprite()
	{
		if (mAtlas == null) return null;
		if (mSprite == null || mSprite.name != mSpriteName) mSprite = mAtlas.GetSprite(mSpriteName);
		return mSprite;
	}

	/// <summary>
	/// Scale relative to the sprite's size in pixels; setting it resizes a simple or filled sprite to
	/// its pixel size times this.
	/// </summary>
	public Vector3 pixelScale
	{
		get { return mPixelScale; }
		set
		{
			mPixelScale = value;
			MakePixelPerfect();
		}
	}

	/// <summary>
	/// The sprite's padding relative to its size.
	/// </summary>
	public override Vector4 relativePadding
	{
		get
		{
			UIAtlas.Sprite sp = GetAtlasSprite();
			if (sp == null || sp.outer.width == 0f || sp.outer.height == 0f) return Vector4.zero;
			if (mAtlas.coordinates == UIAtlas.Coordinates.TexCoords)
			{
				return new Vector4(sp.paddingLeft, sp.paddingBottom, sp.paddingRight, sp.paddingTop);
			}
			return new Vector4(sp.paddingLeft / sp.outer.width, sp.paddingBottom / sp.outer.height,
				sp.paddingRight / sp.outer.width, sp.paddingTop / sp.outer.height);
		}
	}

	/// <summary>
	/// A simple or filled sprite takes its size in pixels as its scale; a sliced or tiled one keeps
	/// its scale, rounded.
	/// </summary>
	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		Vector3 scale = cachedTransform.localScale;
		UIAtlas.Sprite sp = GetAtlasSprite();
		Type t = type;
		if (sp != null && (t == Type.Simple || t == Type.Filled))
		{
			Rect outer = sp.outer;
			if (mAtlas.coordinates == UIAtlas.Coordinates.TexCoords)
			{
				Texture tex = mAtlas.texture;
				if (tex != null)
				{
					outer = new Rect(outer.x * tex.width, outer.y * tex.height, outer.width * tex.width, outer.height * tex.height);
				}
			}
			float pixel = mAtlas.pixelSize;
			scale.x = Mathf.RoundToInt(outer.width * pixel) * mPixelScale.x;
			scale.y = Mathf.RoundToInt(outer.height * pixel) * mPixelScale.y;
		}
		else
		{
			scale.x = Mathf.RoundToInt(scale.x);
			scale.y = Mathf.RoundToInt(scale.y);
		}
		scale.z = 1f;
		cachedTransform.localScale = scale;
	}

	// ---- frame animation ----

	/// <summary>
	/// Whether the sprite has animation frames.
	/// </summary>
	public bool isAnima
	{
		get { return mFrames != null && mFrames.Count > 0; }
	}

	/// <summary>
	/// Whether the animation is running.
	/// </summary>
	public bool isPlaying
	{
		get { return mIsPlaying; }
	}

	/// <summary>
	/// Seconds played since the last GotoAndPlay/GotoAndStop; it keeps growing past the length.
	/// </summary>
	public float time
	{
		get { return mTime; }
		set
		{
			mTime = value;
			ApplyFrame();
		}
	}

	/// <summary>
	/// Seconds one pass through all frames takes.
	/// </summary>
	public float length
	{
		get { return mLength; }
		set { mLength = value; }
	}

	/// <summary>
	/// What happens past the length: Loop and Default start over, PingPong runs back, Once stops
	/// playing on the last frame, Clamp and ClampForever hold the last frame.
	/// </summary>
	public WrapMode wrap
	{
		get { return mWrap; }
		set { mWrap = value; }
	}

	/// <summary>
	/// Looks up the frames of an animation: atlas sprites named <paramref name="name"/> followed by
	/// a frame number (optionally after '_' or '-'), in number order. Returns whether any were found.
	/// </summary>
	public bool TryFindAnimation(string name)
	{
		List<KeyValuePair<int, string>> found = new List<KeyValuePair<int, string>>();
		if (mAtlas != null && !string.IsNullOrEmpty(name))
		{
			List<UIAtlas.Sprite> list = mAtlas.spriteList;
			for (int i = 0; i < list.Count; ++i)
			{
				string n = list[i].name;
				if (n == null || n.Length <= name.Length || !n.StartsWith(name)) continue;
				string rest = n.Substring(name.Length);
				if (rest[0] == '_' || rest[0] == '-') rest = rest.Substring(1);
				int index;
				if (rest.Length > 0 && char.IsDigit(rest[0]) && int.TryParse(rest, out index))
				{
					found.Add(new KeyValuePair<int, string>(index, n));
				}
			}
		}
		found.Sort((a, b) => a.Key.CompareTo(b.Key));
		mFrames = new List<string>();
		for (int i = 0; i < found.Count; ++i) mFrames.Add(found[i].Value);
		return mFrames.Count > 0;
	}

	/// <summary>
	/// Jumps to a time and plays on from there.
	/// </summary>
	public void GotoAndPlay(float time)
	{
		mTime = time;
		mIsPlaying = true;
		ApplyFrame();
	}

	/// <summary>
	/// Jumps to a time and stays there.
	/// </summary>
	public void GotoAndStop(float time)
	{
		mTime = time;
		mIsPlaying = false;
		ApplyFrame();
	}

	/// <summary>
	/// Stops the animation on the current frame.
	/// </summary>
	public void Stop()
	{
		mIsPlaying = false;
	}

	protected virtual void Update()
	{
		if (!mIsPlaying) return;
		mTime += Time.deltaTime;
		if (mWrap == WrapMode.Once && mTime >= mLength) mIsPlaying = false;
		ApplyFrame();
	}

	/// <summary>
	/// Shows the frame that the current time falls on.
	/// </summary>
	void ApplyFrame()
	{
		if (!isAnima) return;
		int count = mFrames.Count;
		float t = (mLength > 0f) ? mTime / mLength : 1f;
		int index;
		if (mWrap == WrapMode.Loop || mWrap == WrapMode.Default)
		{
			index = Mathf.FloorToInt(t * count) % count;
			if (index < 0) index += count;
		}
		else if (mWrap == WrapMode.PingPong)
		{
			int step = Mathf.FloorToInt(t * count);
			int cycle = Mathf.Max(1, count * 2 - 2);
			step = ((step % cycle) + cycle) % cycle;
			index = (step < count) ? step : cycle - step;
		}
		else
		{
			index = Mathf.Clamp(Mathf.FloorToInt(t * count), 0, count - 1);
		}
		spriteName = mFrames[index];
	}
}
