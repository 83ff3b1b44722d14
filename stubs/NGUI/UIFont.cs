// Stand-in for NGUI's UIFont: a font's line size and (for a dynamic font) the engine Font
// it takes its glyphs from.
using UnityEngine;

/// <summary>
/// A font for labels. Its <see cref="size"/> is the height of one line in pixels.
/// </summary>
public class UIFont : MonoBehaviour
{
	[SerializeField] int mSize = 16;
	[SerializeField] Font mDynamicFont;
	[SerializeField] int mDynamicFontSize = 16;
	[SerializeField] FontStyle mDynamicFontStyle = FontStyle.Normal;

	/// <summary>
	/// Height of one line in pixels (the dynamic font size for a dynamic font).
	/// </summary>
	public int size
	{
		get { return isDynamic ? mDynamicFontSize : mSize; }
		set
		{
			if (isDynamic) mDynamicFontSize = value;
			else mSize = value;
		}
	}

	/// <summary>
	/// Whether the font can draw: it has an engine font.
	/// </summary>
	public bool isValid
	{
		get { return mDynamicFont != null; }
	}

	/// <summary>
	/// Whether glyphs come from an engine Font rendered on demand.
	/// </summary>
	public bool isDynamic
	{
		get { return mDynamicFont != null; }
	}

	public Font dynamicFont
	{
		get { return mDynamicFont; }
		set { mDynamicFont = value; }
	}

	public int dynamicFontSize
	{
		get { return mDynamicFontSize; }
		set { mDynamicFontSize = value; }
	}

	public FontStyle dynamicFontStyle
	{
		get { return mDynamicFontStyle; }
		set { mDynamicFontStyle = value; }
	}
}
