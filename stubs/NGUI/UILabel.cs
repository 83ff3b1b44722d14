// Stand-in for NGUI's UILabel: a widget showing text in a UIFont. Its lines and size follow from
// the text and the line width by a plain rule; draws nothing.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Shows <see cref="text"/>. Layout rule (in units of the font's line height): a full-width
/// character (CJK and other wide scripts) is 1 wide, any other character 0.5; a line is 1 high.
/// Lines break at '\n' and, where <see cref="lineWidth"/> (pixels) is set, before the word (or, for
/// a word that does not fit alone, the character) that would pass it. <see cref="wordSpacing"/>
/// pixels are added after each space and <see cref="lineSpacing"/> pixels between lines.
/// </summary>
public class UILabel : UIWidget
{
	[SerializeField] UIFont mFont;
	[SerializeField] string mText = "";
	[SerializeField] int mLineWidth = 0;
	[SerializeField] int mWordSpacing = 0;
	[SerializeField] int mLineSpacing = 0;

	[System.NonSerialized] string mProcessedText;
	[System.NonSerialized] Vector2 mSize = Vector2.zero;
	[System.NonSerialized] int mLineCount;
	[System.NonSerialized] bool mDirty = true;
	[System.NonSerialized] float mLastScaleX;

	public UIFont font
	{
		get { return mFont; }
		set
		{
			if (mFont != value)
			{
				mFont = value;
				MarkAsChanged();
			}
		}
	}

	public string text
	{
		get { return mText; }
		set
		{
			string v = value ?? "";
			if (mText != v)
			{
				mText = v;
				MarkAsChanged();
			}
		}
	}

	/// <summary>
	/// Widest a line may be, in pixels; 0 means no limit.
	/// </summary>
	public int lineWidth
	{
		get { return mLineWidth; }
		set
		{
			if (mLineWidth != value)
			{
				mLineWidth = value;
				MarkAsChanged();
			}
		}
	}

	/// <summary>
	/// Extra pixels after each space.
	/// </summary>
	public int wordSpacing
	{
		get { return mWordSpacing; }
		set
		{
			if (mWordSpacing != value)
			{
				mWordSpacing = value;
				MarkAsChanged();
			}
		}
	}

	/// <summary>
	/// Extra pixels between lines.
	/// </summary>
	public int lineSpacing
	{
		get { return mLineSpacing; }
		set
		{
			if (mLineSpacing != value)
			{
				mLineSpacing = value;
				MarkAsChanged();
			}
		}
	}

	/// <summary>
	/// Width of the laid-out text in line heights.
	/// </summary>
	public float GetLocalSizeX()
	{
		return relativeSize.x;
	}

	/// <summary>
	/// Number of lines the text takes.
	/// </summary>
	public int lineCount
	{
		get
		{
			Layout();
			return mLineCount;
		}
	}

	/// <summary>
	/// Size of the laid-out text in line heights (the transform's scale is the line height in
	/// pixels).
	/// </summary>
	public override Vector2 relativeSize
	{
		get
		{
			Layout();
			return mSize;
		}
	}

	/// <summary>
	/// Size that other text would take in this label, by the same rule.
	/// </summary>
	public Vector2 CalculateRelativeSize(string other)
	{
		string processed;
		int lines;
		return Measure(other, out processed, out lines);
	}

	public override void MarkAsChanged()
	{
		base.MarkAsChanged();
		mDirty = true;
	}

	/// <summary>
	/// Scales the label to the font's line height in pixels.
	/// </summary>
	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		if (mFont != null)
		{
			float s = mFont.size;
			cachedTransform.localScale = new Vector3(s, s, 1f);
		}
		MarkAsChanged();
	}

	void Layout()
	{
		float scaleX = cachedTransform.localScale.x;
		if (!mDirty && scaleX == mLastScaleX && mProcessedText != null) return;
		mLastScaleX = scaleX;
		mSize = Measure(mText, out mProcessedText, out mLineCount);
		mDirty = false;
	}

	/// <summary>
	/// Width of one character in line heights.
	/// </summary>
	static float CharWidth(char c)
	{
		return (c >= '\u1100' && (c <= '\u115F' || (c >= '\u2E80' && c <= '\uA4CF') || (c >= '\uAC00' && c <= '\uD7A3') || (c >= '\uF900' && c <= '\uFAFF') || (c >= '\uFE30' && c <= '\uFE4F') || (c >= '\uFF00' && c <= '\uFF60') || (c >= '\uFFE0' && c <= '\uFFE6'))) ? 1f : 0.5f;
	}

	float Width(string s, int start, int end)
	{
		float w = 0f;
		for (int i = start; i < end; ++i) w += Advance(s[i]);
		return w;
	}

	/// <summary>
	/// Advance of one character in line heights, word spacing included.
	/// </summary>
	float Advance(char c)
	{
		float w = CharWidth(c);
		float scaleX = cachedTransform.localScale.x;
		if (c == ' ' && mWordSpacing != 0 && scaleX > 0f) w += mWordSpacing / scaleX;
		return w;
	}

	/// <summary>
	/// Lays out text by the rule above; returns its size in line heights.
	/// </summary>
	Vector2 Measure(string value, out string processed, out int lines)
	{
		List<string> result = new List<string>();
		string s = (value ?? "").Replace("\r\n", "\n");
		float scaleX = cachedTransform.localScale.x;
		float limit = (mLineWidth > 0 && scaleX > 0f) ? mLineWidth / scaleX : 0f;

		if (s.Length > 0)
		{
			string[] paragraphs = s.Split('\n');
			for (int p = 0; p < paragraphs.Length; ++p)
			{
				string para = paragraphs[p];
				if (limit <= 0f)
				{
					result.Add(para);
					continue;
				}
				int lineStart = 0;
				int lastSpace = -1;
				float w = 0f;
				for (int i = 0; i < para.Length; ++i)
				{
					char c = para[i];
					float cw = Advance(c);
					if (w + cw > limit && i > lineStart && c != ' ')
					{
						int cut = (lastSpace > lineStart) ? lastSpace : i;
						result.Add(para.Substring(lineStart, cut - lineStart).TrimEnd(' '));
						lineStart = (cut == lastSpace) ? cut + 1 : cut;
						lastSpace = -1;
						w = Width(para, lineStart, i);
					}
					if (c == ' ') lastSpace = i;
					w += cw;
				}
				result.Add(para.Substring(lineStart).TrimEnd(' '));
			}
		}

		float widest = 0f;
		StringBuilder sb = new StringBuilder();
		for (int i = 0; i < result.Count; ++i)
		{
			if (i > 0) sb.Append('\n');
			sb.Append(result[i]);
			widest = Mathf.Max(widest, Width(result[i], 0, result[i].Length));
		}
		processed = sb.ToString();
		lines = result.Count;
		float scaleY = cachedTransform.localScale.y;
		float height = lines;
		if (lines > 1 && mLineSpacing != 0 && scaleY > 0f) height += (lines - 1) * mLineSpacing / scaleY;
		return new Vector2(widest, height);
	}
}
