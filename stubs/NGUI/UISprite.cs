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

	[SerializeField] UIAtlas mAtlas;
	[SerializeField] string mSpriteName;
	[SerializeField] Type mType = Type.Simple;
	[SerializeField] float mFillAmount = 1f;

	[SerializeField] List<string> mFrames = new List<string>();
	[SerializeField] float mLength = 1f;
	[SerializeField] WrapMode mWrap = WrapMode.Default;
	[SerializeField] float mSpeed = 1f;

	[SerializeField] Vector3 mPixelScale = Vector3.one;

	[System.NonSerialized] UIAtlas.Sprite mSprite;
	[System.NonSerialized] bool mIsPlaying;
	[System.NonSerialized] float mTime;
	[System.NonSerialized] int mCurrentFrame;
	[System.NonSerialized] int mPass;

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
			ApplyPixelSize(false);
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
		ApplyPixelSize(true);
	}

	/// <summary>
	/// Scales a simple or filled sprite to its size in pixels times <see cref="pixelScale"/>;
	/// with <paramref name="roundOthers"/>, rounds the scale of any other.
	/// </summary>
	void ApplyPixelSize(bool roundOthers)
	{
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
		else if (roundOthers)
		{
			scale.x = Mathf.RoundToInt(scale.x);
			scale.y = Mathf.RoundToInt(scale.y);
		}
		else
		{
			return;
		}
		scale.z = 1f;
		cachedTransform.localScale = scale;
	}

	// ---- frame animation ----

	/// <summary>
	/// Called with the pass number each time a looping animation starts over.
	/// </summary>
	public event System.Action<int> OnTickEvent;

	/// <summary>
	/// Called when an animation that does not loop has played through.
	/// </summary>
	public System.Action OnCompleteEvent;

	/// <summary>
	/// Whether the object is set inactive when an animation that does not loop has played through.
	/// </summary>
	public bool autoHide = false;

	/// <summary>
	/// Whether the sprite is drawn mirrored left to right (drawing state only).
	/// </summary>
	public bool isInvert = false;

	/// <summary>
	/// Offset the sprite is drawn at from its position (drawing state only).
	/// </summary>
	public Vector3 offset = Vector3.zero;

	/// <summary>
	/// World-space box of the sprite.
	/// </summary>
	public Bounds bounds
	{
		get { return GetGlobalBounds(); }
	}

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
	/// Number of animation frames.
	/// </summary>
	public int totalFrames
	{
		get { return (mFrames != null) ? mFrames.Count : 0; }
	}

	/// <summary>
	/// Index of the frame shown.
	/// </summary>
	public int currentFrame
	{
		get { return mCurrentFrame; }
	}

	/// <summary>
	/// Seconds played; it runs on past the length (and below 0 at a negative speed).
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
	/// Rate time runs at while playing; negative plays backwards.
	/// </summary>
	public float speed
	{
		get { return mSpeed; }
		set { mSpeed = value; }
	}

	/// <summary>
	/// What happens past the length: Loop starts over (a tick each pass), PingPong runs back and
	/// forth, Default and Once stop playing (complete), Clamp and ClampForever hold the last frame
	/// while time runs on.
	/// </summary>
	public WrapMode wrap
	{
		get { return mWrap; }
		set { mWrap = value; }
	}

	/// <summary>
	/// The frames of an animation: atlas sprites named <paramref name="name"/> followed by a frame
	/// number (optionally after '_', '-' or ' '), in number order.
	/// </summary>
	public string[] FindAnimationList(string name)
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
				if (rest[0] == '_' || rest[0] == '-' || rest[0] == ' ') rest = rest.Substring(1);
				int index;
				if (rest.Length > 0 && char.IsDigit(rest[0]) && int.TryParse(rest, out index))
				{
					found.Add(new KeyValuePair<int, string>(index, n));
				}
			}
		}
		found.Sort((a, b) => a.Key.CompareTo(b.Key));
		string[] frames = new string[found.Count];
		for (int i = 0; i < found.Count; ++i) frames[i] = found[i].Value;
		return frames;
	}

	/// <summary>
	/// Takes the frames of the named animation; returns whether any were found.
	/// </summary>
	public bool TryFindAnimation(string name)
	{
		string[] frames = FindAnimationList(name);
		SetAnimationDirect(frames);
		return frames.Length > 0;
	}

	/// <summary>
	/// Takes these frames as the animation.
	/// </summary>
	public void SetAnimationDirect(string[] frames)
	{
		mFrames = (frames != null) ? new List<string>(frames) : new List<string>();
		mCurrentFrame = 0;
		ApplyFrame();
	}

	/// <summary>
	/// Drops the animation frames; the sprite keeps the name it shows.
	/// </summary>
	public void ClearAnimation()
	{
		mFrames = new List<string>();
		mIsPlaying = false;
		mCurrentFrame = 0;
	}

	/// <summary>
	/// Jumps to a frame and plays on from there.
	/// </summary>
	public void GotoAndPlay(int frame)
	{
		mTime = FrameTime(frame);
		mPass = 0;
		mIsPlaying = true;
		ApplyFrame();
	}

	/// <summary>
	/// Jumps to a frame and stays there.
	/// </summary>
	public void GotoAndStop(int frame)
	{
		mTime = FrameTime(frame);
		mPass = 0;
		mIsPlaying = false;
		ApplyFrame();
	}

	/// <summary>
	/// Plays on from the current time.
	/// </summary>
	public void Play()
	{
		mIsPlaying = true;
	}

	/// <summary>
	/// Stops the animation on the current frame.
	/// </summary>
	public void Stop()
	{
		mIsPlaying = false;
	}

	/// <summary>
	/// Stops on the frame at that fraction (0..1) of the animation.
	/// </summary>
	public void StopOnTime(float progress)
	{
		mIsPlaying = false;
		mTime = Mathf.Clamp01(progress) * mLength;
		ApplyFrame();
	}

	/// <summary>
	/// Turns the object on.
	/// </summary>
	public void ActiveGo()
	{
		cachedGameObject.SetActive(true);
	}

	/// <summary>
	/// Turns the object off.
	/// </summary>
	public void InActiveGo()
	{
		cachedGameObject.SetActive(false);
	}

	protected virtual void Update()
	{
		if (!mIsPlaying || !isAnima) return;
		mTime += Time.deltaTime * mSpeed;

		if (mWrap == WrapMode.Loop && mLength > 0f)
		{
			int pass = Mathf.FloorToInt(mTime / mLength);
			if (pass != mPass)
			{
				mPass = pass;
				if (OnTickEvent != null) OnTickEvent(pass);
			}
		}
		ApplyFrame();

		if ((mWrap == WrapMode.Once || mWrap == WrapMode.Default) && (mTime > mLength || mTime < 0f))
		{
			mIsPlaying = false;
			if (OnCompleteEvent != null) OnCompleteEvent();
			if (autoHide && !mIsPlaying) cachedGameObject.SetActive(false);
		}
	}

	float FrameTime(int frame)
	{
		int count = totalFrames;
		return (count > 0) ? mLength * frame / count : 0f;
	}

	/// <summary>
	/// Shows the frame that the current time falls on.
	/// </summary>
	void ApplyFrame()
	{
		if (!isAnima) return;
		int count = mFrames.Count;
		float t = (mLength > 0f) ? mTime / mLength : 1f;
		int step = Mathf.FloorToInt(t * count);
		int index;
		if (mWrap == WrapMode.Loop)
		{
			index = ((step % count) + count) % count;
		}
		else if (mWrap == WrapMode.PingPong)
		{
			int cycle = Mathf.Max(1, count * 2 - 2);
			step = ((step % cycle) + cycle) % cycle;
			index = (step < count) ? step : cycle - step;
		}
		else
		{
			index = Mathf.Clamp(step, 0, count - 1);
		}
		mCurrentFrame = index;
		spriteName = mFrames[index];
	}
}
