/*
 * Renders a string with a dynamic TrueType Font as an NGUI widget mesh, adding four vertices, UVs
 * and colors per glyph to the lists passed to OnFill. Each setter stores its value and calls
 * MarkAsChanged so the widget refills, and OnUpdate subscribes to the font's texture-rebuild
 * callback so a rebuilt glyph atlas also causes a refill. The material getter shares one material
 * per Font through a static dictionary and copies the font texture onto it on each read. OnFill
 * picks a plain layout with an optional line limit, or a rich-text layout that parses color, size,
 * bold and italic tags. Both layouts scale positions by one over the font size, record the text
 * extent in mArea, and can duplicate the glyphs as a drop shadow.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("NGUI/UI/Label")]
[ExecuteInEditMode]
public class UITTFLabel : UIWidget
{
	/// <summary>
	/// Static, so every label using the same Font reuses one material; entries whose material
	/// compares equal to null are pruned on a cache hit.
	/// </summary>
	static private Dictionary<Font, Material> m_CacheFont = null;

	public bool isDebug;
	public int fontSourceSize
	{
		get { return mFontSourceSize; }
		set
		{
			mFontSourceSize = value;
			MarkAsChanged();
		}
	}

	public int fontSize
	{
		get { return mFontSize; }
		set
		{
			mFontSize = value;
			MarkAsChanged();
		}
	}

	public float lineSpacing
	{
		get { return mLineSpacing; }
		set
		{
			mLineSpacing = value;
			MarkAsChanged();
		}
	}

	public float wordSpace
	{
		get { return mWordSpace; }
		set
		{
			mWordSpace = value;
			MarkAsChanged();
		}
	}

	/// <summary>
	/// CRLF pairs are collapsed to a single '\n', so each break advances the line only once in
	/// either layout.
	/// </summary>
	public string text
	{
		get { return mText; }
		set
		{
			if (mText != value)
			{
				mText = value;
				mText = mText.Replace("\r\n", "\n");
				MarkAsChanged();
			}
		}
	}

	/// <summary>
	/// Zero disables wrapping; a nonzero value wraps both layouts and is reported as the area's x
	/// after a fill.
	/// </summary>
	public float width
	{
		get { return mWidth; }
		set
		{
			mWidth = value;
			MarkAsChanged();
		}
	}

	/// <summary>
	/// Only written by the fill methods, so it reflects the most recent OnFill.
	/// </summary>
	public Vector2 area
	{
		get { return mArea; }
	}

	public Vector2 shadowOffset
	{
		get { return mShadowOffset; }
		set
		{
			mShadowOffset = value;
			MarkAsChanged();
		}
	}

	public Color shadowColor
	{
		get { return mShadowColor; }
		set
		{
			mShadowColor = value;
			MarkAsChanged();
		}
	}

	public int lineLimit
	{
		get { return mLineLimit; }
		set
		{
			mLineLimit = value;
			MarkAsChanged();
		}
	}

	/// <summary>
	/// Clearing base.material on a font change makes the material getter look up or create the new
	/// font's material, and reading material into temp runs that getter right away.
	/// </summary>
	public Font font
	{
		get { return mFont; }
		set
		{
			if (mFont != value) base.material = null;
			mFont = value;
			Material temp = material;
			MarkAsChanged();
		}
	}

	public bool richText
	{
		get { return mRichText; }
		set
		{
			mRichText = value;
			MarkAsChanged();
		}
	}

	/// <summary>
	/// Runs every update, so the handler is removed before it is added to keep exactly one
	/// subscription on the font.
	/// </summary>
	public override bool OnUpdate()
	{
		if (mFont == null)
		{
			return false;
		}

		font.textureRebuildCallback -= FontTextureRebuildCallback;
		font.textureRebuildCallback += FontTextureRebuildCallback;

		return false;
	}

	void FontTextureRebuildCallback()
	{
		MarkAsChanged();
	}

	/// <summary>
	/// Resolves the material in this order: the material already assigned, then the cached one for
	/// this font, then a new one that is added to the cache.
	/// </summary>
	public override Material material
	{
		get
		{
			Material m = base.material;
			if (m == null)
			{
				if(mFont != null)
				{
					if(m_CacheFont != null)
					{
						if(m_CacheFont.ContainsKey(font))
						{
							m = m_CacheFont[font];
							base.material = m;

							List<Font> rKeys = new List<Font>();
							foreach(KeyValuePair<Font, Material> kv in m_CacheFont)
							{
								if(kv.Value == null)
								{
									rKeys.Add(kv.Key);
								}
							}

							if(rKeys.Count != 0)
							{
								for(int i=0;i<rKeys.Count;i++)
								{
									m_CacheFont.Remove(rKeys[i]);
								}
								rKeys.Clear();
							}
						}
					}
					else
					{
						m_CacheFont = new Dictionary<Font, Material>();
					}

					if(m == null)
					{
						// A new material uses the "Unlit/Transparent Colored TTF" shader; the
						// font's texture is assigned below.
						m = new Material(Shader.Find("Unlit/Transparent Colored TTF"));
						m_CacheFont.Add(font, m);
						base.material = m;
					}
				}
			}
			
			// The texture is copied on every read so the material follows whatever texture the
			// font material holds at that moment.
			if (mFont != null) 
			{
                m.mainTexture = mFont.material.mainTexture;
			}
			return base.material;
		}
		set { base.material = value; }
	}

	/// <summary>
	/// The vertices are divided by the font size, so the area is divided the same way; for example,
	/// area (300, 60) at size 30 gives (10, 2).
	/// </summary>
	public override Vector2 relativeSize
	{
		get
		{
			return mArea / (float)mFontSize;
		}
	}

	/// <summary>
	/// No font means no geometry is added.
	/// </summary>
	public override void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
	{
		if (mFont != null)
		{
			if(mRichText) 
			{
				FillRichMesh(verts, uvs, cols);
			} else {
				FillNormalMesh(verts, uvs, cols);
			}
		}
	}

	/// <summary>
	/// Two passes: the first parses tags and groups measured glyphs into lines, and the second
	/// turns them into quads. Color, style and size are stacks with the current value at index 0.
	/// </summary>
	private void FillRichMesh(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
	{
		int indexOffset = verts.size;


        // The clamped size is the base line height and the scale divisor for every glyph; for
        // example, a size of 80 is laid out as 60.
        int dummyFontSize = Mathf.Clamp(mFontSize, 2, 60); // 元のフォントサイズは隠しておく
		List<int> dummyFontColor;
		List<int> dummyFontStyle;
		List<int> dummyFontSizes;

		// The widget color packed as 0xRRGGBB forms the bottom of the color stack; alpha is not
		// kept.
		dummyFontColor = new List<int> { 
			(int)(color.r * 255f) << 16 | 
			(int)(color.g * 255f) << 8 | 
			(int)(color.b * 255f) 
		};
		dummyFontStyle = new List<int> { 0 };
		dummyFontSizes = new List<int> { dummyFontSize };
		
		mOrigin = GetOrigin(font);
		// The reference origin's y, negated and divided by the source size; it is scaled by the
		// base size for each glyph below.
		float maxUvOriginY = -((float)mOrigin.y) / ((float)mFontSourceSize);
		List<LineData>	lines = new List<LineData>();
		
		// Text的な塊を生成。
		bool enter = true;
		LineData data = null;
		float width = 0;
		string tag = string.Empty;
		int[] tagCounts = new int[] { 1, 1, 1 };
		mArea = new Vector2 ();
		for (int i = 0; i < mText.Length; ++i)
		{
			char textChar = mText [i];

			// A '<' starts collecting a tag, and every following character is added to it until
			// '>', so tag text never reaches the layout.
			if(textChar == '>') {
				tag += textChar;
				tag = tag.ToLower();

				if(tag.StartsWith("<color=#")) {
					// For "<color=#ff8800>" (length 15), the substring starts at 8 with length 6,
					// giving "ff8800"; other lengths or invalid hex push nothing.
					string hexColor = tag.Substring(tag.IndexOf("#") + 1, tag.Length - 9);
					if(hexColor.Length == 6) {
						try {
							int color = System.Convert.ToInt32(hexColor, 16);
							dummyFontColor.Insert(0, color);
						} catch (System.Exception) {}
					}
				}

				if(tag == "</color>") {
					// Closing tags pop the top entry but never the base entry, so unmatched
					// closings fall back to the widget color.
					if (dummyFontColor.Count > 1) dummyFontColor.RemoveAt(0);
				}

				if(tag.StartsWith("<size=")) {
					// For "<size=24>" (length 9), the substring starts at 6 with length 2, giving
					// "24".
					string sizeString = tag.Substring(tag.IndexOf("=") + 1, tag.Length - 7);
					int size;
					if(int.TryParse(sizeString, out size)) {
						dummyFontSizes.Insert(0, size);
					}
				}

				if(tag == "</size>") {
					if (dummyFontSizes.Count > 1) dummyFontSizes.RemoveAt(0);
				}

				if(tag == "<b>") {
					// Bold is bit 2 and italic is bit 4, ORed with the current top, so "<b><i>"
					// yields 6, which maps to BoldAndItalic below.
					int value = 2 | dummyFontStyle[0];
					dummyFontStyle.Insert(0, value);
				}

				if(tag == "</b>") {
					if (dummyFontStyle.Count > 1) dummyFontStyle.RemoveAt(0);
				}

				if(tag == "<i>") {
					int value = 4 | dummyFontStyle[0];
					dummyFontStyle.Insert(0, value);
				}

				if(tag == "</i>") {
					if (dummyFontStyle.Count > 1) dummyFontStyle.RemoveAt(0);
				}
				
				tag = string.Empty;
				// A tag that ends the text would skip the end-of-text code through the continue,
				// so the area is finalized here.
				if (i == mText.Length - 1)
				{
					if (mArea.x < width)
						mArea.x = width;
					if (data != null)
						mArea.y += data.maxSize;
				}
				continue;
			} 
			else if(textChar == '<') {
				tag += textChar;
				continue;
			} 
			else if(tag.Length > 0) {
				tag += textChar;
				continue;
			}


			int charSize = dummyFontSizes[0];
			
			bool isBold;
			bool isItalic;
			FontStyle fontStyle = FontStyle.Normal;
			isBold = false;
			isItalic = false;
			if((dummyFontStyle[0] & 2) == 2) {
				isBold = true;
			}
			if((dummyFontStyle[0] & 4) == 4) {
				isItalic = true;
			}
			if(isBold) {
				if(isItalic) {
					fontStyle = FontStyle.BoldAndItalic;
				} else {
					fontStyle = FontStyle.Bold;
				}
			} else {
				if(isItalic) {
					fontStyle = FontStyle.Italic;
				}
			}

			// Adds the glyph to the font atlas at this size and style, which is needed before
			// GetCharacterInfo can report it.
			font.RequestCharactersInTexture(textChar + string.Empty, charSize, fontStyle);

			CharacterInfo info;
			bool isFunt = font.GetCharacterInfo(textChar, out info, charSize, fontStyle);

			// Wraps before placing a glyph that would cross mWidth; enter starts out true, so the
			// first glyph also opens a line.
			if(mWidth != 0 && isFunt && width + info.width > mWidth) {
				enter = true;
			}
			
			// When a line closes, its width widens the area's x if larger, and its height plus
			// spacing is added to the area's y.
			if (enter)
			{
				if (mArea.x < width)
					mArea.x = width; // 幅同期
				
				if(data != null)
					mArea.y += data.maxSize + data.lineSpacing; // Area Y調整

				enter = false;
				data = new LineData ();
				data.lineSpacing = mLineSpacing;
				data.wordSpace = mWordSpace;
				data.chars = new List<CharData> ();
				// Starts at the clamped base size and grows to the largest glyph size on the line.
				data.maxSize = dummyFontSize;
				lines.Add (data);
				width = 0;
			}
			
			// A character the font cannot report adds no quad but can still end a line below.
			if (isFunt)
			{
				CharData charData = new CharData();
				charData.name = textChar + string.Empty;
				charData.ch = textChar;

				charData.size = charSize;

				Rect tempRect = info.vert;
				Rect tempUv = info.uv;
				
				float scale = (float)dummyFontSize * maxUvOriginY;
				// Re-bases the glyph's y using its distance from the reference origin and the base
				// size times the origin ratio, the same formula FillNormalMesh uses.
				tempRect.y = -(scale - Mathf.Abs(mOrigin.y - tempRect.y));
				int color = dummyFontColor[0];
				charData.r = ((color >> 16) & 255) / 255f;
				charData.g = ((color >> 8) & 255) / 255f;
				charData.b = ((color >> 0) & 255) / 255f;
				charData.flipped = info.flipped;
				charData.adv = info.width;
				charData.x = tempRect.x;
				charData.y = tempRect.y;
				charData.width = tempRect.width;
				charData.height = tempRect.height;
				charData.uvX = tempUv.x;
				charData.uvY = tempUv.y;
				charData.uvW = tempUv.width;
				charData.uvH = tempUv.height;
				charData.offsetY = charSize;

				if(charSize > data.maxSize) {
					data.maxSize = charSize;
				}
				width += info.width + mWordSpace;
				data.chars.Add (charData);
			}

			// Checked after the glyph, so the character after a '\n' opens the new line.
			if(textChar == '\n') {
				enter = true;
			}

			if (i == mText.Length - 1)
			{
				if (mArea.x < width)
					mArea.x = width;
				mArea.y += data.maxSize;
			}
		}
		// A fixed width replaces the measured width.
		if (mWidth != 0)
		{
			mArea.x = mWidth;
		}
		
		width = 0;
		float totalHeight = 0;
		for (int j = 0; j < lines.Count; j ++)
		{
			data = lines[j];
			
			for (int i = 0; i < data.chars.Count; ++i)
			{
				CharData charData = data.chars[i];
				// Lines with larger glyphs are pushed down by the excess over the base size; a
				// line whose largest size is 40 at base 30 is lowered by 10 units before scaling.
				Vector3 topLeftV = new Vector3(width + charData.x, totalHeight + charData.y - (data.maxSize - dummyFontSize), 0);
				Vector3 topRightV = new Vector3(topLeftV.x + charData.width, topLeftV.y, 0);
				Vector3 bottomRightV = new Vector3(topRightV.x, topLeftV.y + charData.height, 0);
				Vector3 bottomLeftV = new Vector3(topLeftV.x, bottomRightV.y, 0);

				// At base size 30 every coordinate is multiplied by 1/30.
				float scale = 1f / ((float)(dummyFontSize));
				
				topLeftV.x = (float)topLeftV.x * scale;
				topLeftV.y = (float)topLeftV.y * scale;
				
				topRightV.x = (float)topRightV.x * scale;
				topRightV.y = (float)topRightV.y * scale;
				
				bottomRightV.x = (float)bottomRightV.x * scale;
				bottomRightV.y = (float)bottomRightV.y * scale;
				
				bottomLeftV.x = (float)bottomLeftV.x * scale;
				bottomLeftV.y = (float)bottomLeftV.y * scale;
				
				Vector2 bottomRightU, bottomLeftU, topLeftU, topRightU;


				// Flipped glyphs are stored rotated in the atlas, so the UV corners are paired
				// with the vertices differently.
				if(charData.flipped) {
					bottomRightU = new Vector2(charData.uvX + charData.uvW, charData.uvY);
					bottomLeftU  = new Vector2(charData.uvX + charData.uvW, charData.uvY + charData.uvH);
					topLeftU     = new Vector2(charData.uvX, charData.uvY + charData.uvH);
					topRightU    = new Vector2(charData.uvX, charData.uvY);
				} else {
					bottomRightU = new Vector2(charData.uvX, charData.uvY + charData.uvH);
					bottomLeftU  = new Vector2(charData.uvX + charData.uvW, charData.uvY + charData.uvH);
					topLeftU     = new Vector2(charData.uvX + charData.uvW, charData.uvY);
					topRightU    = new Vector2(charData.uvX, charData.uvY);
				}

				// Vertex order is top-right, bottom-right, bottom-left, top-left, and the UVs
				// below fill the same four slots.
				verts.Add(topRightV);
				verts.Add(bottomRightV);
				verts.Add(bottomLeftV);
				verts.Add(topLeftV);
				
				// Per-character color with alpha fixed at 1.
				Color charCol = new Color(charData.r, charData.g, charData.b, 1);
				cols.Add(charCol);
				cols.Add(charCol);
				cols.Add(charCol);
				cols.Add(charCol);
				
				uvs.Add(bottomLeftU);
				uvs.Add(topLeftU);
				uvs.Add(topRightU);
				uvs.Add(bottomRightU);
				
				width += charData.adv + mWordSpace;
			}
			
			// Lines grow downward in negative y by each line's largest size plus its spacing.
			totalHeight -= data.maxSize + data.lineSpacing;
			
			width = 0;
		}
		
		
		int newSize = verts.size;
		
		// The shadow covers only the vertices this call added, from indexOffset to newSize.
		if (mShadowOffset != Vector2.zero)
		{
			DrawShadow(mShadowOffset, indexOffset, newSize, verts, uvs, cols);
		}
		
	}

	/// <summary>
	/// With lineLimit set, a pre-pass records where each line starts so that only the last
	/// lineLimit lines are drawn; the second pass builds quads with the widget color.
	/// </summary>
	private void FillNormalMesh(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
	{
		int indexOffset = verts.size;
		mArea = new Vector2 ();

		mOrigin = GetOrigin (font);
		float fontScale = -((float)mOrigin.y) / ((float)mFontSourceSize);
		// One request covers the whole text at mFontSize in the normal style.
		mFont.RequestCharactersInTexture (mText, mFontSize);
		float width = 0;
		Color col = color;

		float lineWidth = 0;
		int line = 1;
		int startChar = 0;

		if(lineLimit != 0) {
			List<int> lines = new List<int>();
			lines.Add(0);
			for (int i = 0; i < mText.Length; ++i) {
				char textChar = mText [i];
				if(i != 0) {
					if(textChar == '\n' || textChar == '\r') {
						// In this pre-pass only the line starts are used; width and line are reset
						// before drawing.
						width -= mFontSize + mLineSpacing;
						lineWidth = 0;
						line++;
						if(i + 1 < mText.Length) {
							lines.Add(i + 1);
						}
						continue;
					}
				}

				CharacterInfo info;

				if(mFont.GetCharacterInfo(textChar, out info, mFontSize)) {
					float charWidth = (float)(info.width);
					lineWidth += charWidth + mWordSpace;
					// Wrapping keeps a margin of one font size and matches the drawing pass, so
					// the recorded line starts agree with the drawn lines.
					if(this.width > 0 && lineWidth + mFontSize > this.width) {
						width -= mFontSize + mLineSpacing;
						lineWidth = 0;
						line ++;
						if(i + 1 < mText.Length) {
							lines.Add(i + 1);
						}
					}
				}
			}

			if(lines.Count > lineLimit) {
				// With line starts [0, 12, 25, 40] and lineLimit 2, drawing begins at index
				// lines[2], which is 25.
				startChar = lines[lines.Count - lineLimit];
			}
		}

		width = 0;
		col = color;
		lineWidth = 0;
		line = 1;
		for (int i = startChar; i < mText.Length; ++i)
		{
			char textChar = mText [i];
			if(textChar == '\n' || textChar == '\r')
			{
				// A break at startChar is the one that ended the dropped lines, so it opens no
				// extra line.
				if(i != startChar) {
					width -= mFontSize + mLineSpacing;
					lineWidth = 0;
					line ++;
				}
			}
			else
			{
				CharacterInfo info;

				if(mFont.GetCharacterInfo (textChar, out info, mFontSize))
				{
					float charWidth = (float)(info.width);
	
					Rect tempRect = info.vert;
					float scale = mFontSize * fontScale;
					tempRect.y = -(scale - Mathf.Abs(mOrigin.y - tempRect.y));
					
					Vector3 topLeftV = new Vector3(lineWidth + tempRect.x, width + tempRect.y, 0f);
					Vector3 topRightV = new Vector3(topLeftV.x + tempRect.width, topLeftV.y, 0f);
					Vector3 bottomRightV = new Vector3(topRightV.x, topLeftV.y + tempRect.height, 0f);
					Vector3 bottomLeftV = new Vector3(topLeftV.x, bottomRightV.y, 0f);


					// With no fixed width, the area's x tracks the rightmost glyph edge plus word
					// spacing, in unscaled units.
					if(this.width == 0 && mArea.x + mWordSpace < topRightV.x) {
						mArea.x = topRightV.x + mWordSpace;
					}

					float fontsize = 1f / mFontSize;

					topLeftV.x *= fontsize;
					topLeftV.y *= fontsize;

					topRightV.x *= fontsize;
					topRightV.y *= fontsize;

					bottomRightV.x *= fontsize;
					bottomRightV.y *= fontsize;

					bottomLeftV.x *= fontsize;
					bottomLeftV.y *= fontsize;

					Rect uv = info.uv;

					Vector2 bottomRightU, bottomLeftU, topLeftU, topRightU;
                    if (info.flipped)
                    {
                        bottomRightU = new Vector2(uv.x + uv.width, uv.y);
                        bottomLeftU = new Vector2(uv.x + uv.width, uv.y + uv.height);
                        topLeftU = new Vector2(uv.x, uv.y + uv.height);
                        topRightU = new Vector2(uv.x, uv.y);
                    }
                    else
                    {
                        bottomRightU = new Vector2(uv.x, uv.y + uv.height);
                        bottomLeftU = new Vector2(uv.x + uv.width, uv.y + uv.height);
                        topLeftU = new Vector2(uv.x + uv.width, uv.y);
                        topRightU = new Vector2(uv.x, uv.y);
                    }

					verts.Add(topRightV);
					verts.Add(bottomRightV);
					verts.Add(bottomLeftV);
					verts.Add(topLeftV);
					
					cols.Add(col);
					cols.Add(col);
					cols.Add(col);
					cols.Add(col);

					uvs.Add(bottomLeftU);
					uvs.Add(topLeftU);
					uvs.Add(topRightU);
					uvs.Add(bottomRightU);

					
					lineWidth += charWidth + mWordSpace;

					// The wrap happens after the glyph is placed, so the next glyph starts the new
					// line.
					if(this.width > 0 && lineWidth + mFontSize > this.width) {
						width -= mFontSize + mLineSpacing;
						lineWidth = 0;
						line ++;
						continue;
					}
				}
				// For 3 lines at size 30 with spacing 5, this gives 3*30 + 2*5 = 100.
				mArea.y = line* mFontSize + (line - 1) * mLineSpacing;
			}
		}
		if (this.width != 0) {
			mArea.x = this.width;
		}
		int newSize = verts.size;
		
		if (mShadowOffset != Vector2.zero)
		{
			DrawShadow(mShadowOffset, indexOffset, newSize, verts, uvs, cols);
		}
	}

	/// <summary>
	/// Measures "A" at size 1 and returns its vertex x and y as the reference origin, or zero if
	/// the font cannot report it.
	/// </summary>
	Vector2 GetOrigin(Font font)
	{
		string testString="A";
		font.RequestCharactersInTexture(testString,1);
		CharacterInfo characterInfo;

		if(font.GetCharacterInfo(testString[0],out characterInfo,1))
		{
			return new Vector2(characterInfo.vert.x,characterInfo.vert.y);
		}
		else
		{
			return Vector2.zero;
		}
	}


	/// <summary>
	/// Appends a copy of each vertex, UV and color in the range, then moves the originals by the
	/// offset and gives them the shadow color, so the shadow quads come before the unchanged copies
	/// in the buffer.
	/// </summary>
	void DrawShadow(Vector2 offset, int start, int end, BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
	{
		int num = verts.buffer.Length;
		for (int i = start; i < end; ++i)
		{
			verts.Add(verts[i]);
			uvs.Add(uvs[i]);
			cols.Add(cols[i]);
			verts[i] += new Vector3(offset.x, offset.y);
			cols[i] = mShadowColor;
		}
	}

	/// <summary>
	/// Per-glyph record from the rich layout's first pass: color, vertex rectangle, UV rectangle
	/// and advance.
	/// </summary>
	private struct CharData {
		public string name;
		public int flag;
		public char ch;
		public float size;
		public float r;
		public float g;
		public float b;
		public bool flipped;
		public float adv;
		public float offsetY;
		public float x;
		public float y;
		public float width;
		public float height;
		public float uvX;
		public float uvY;
		public float uvW;
		public float uvH;
	}

	/// <summary>
	/// One line of the rich layout; maxSize sets its height and its downward offset.
	/// </summary>
	private class LineData
	{
		public List<CharData> chars;
		public float maxSize;
		public float lineWidth;
		public float lineSpacing = 2;
		public float wordSpace = 2;
	}


	[SerializeField] private Font mFont;
	[SerializeField] private int mFontSize = 30;
	/// <summary>
	/// Divisor for the reference origin in both layouts.
	/// </summary>
	[SerializeField] private int mFontSourceSize;
	[SerializeField] private string mText = string.Empty;
	[SerializeField] private Vector2 mOrigin;
	[SerializeField] private Vector2 mArea;
	[SerializeField] private float mLineSpacing = 5;
	[SerializeField] private float mWordSpace = 5;
	[SerializeField] private float mWidth;
	[SerializeField] private Vector2 mShadowOffset;
	[SerializeField] private Color mShadowColor = Color.black;
	[SerializeField] private int mLineLimit;
	/// <summary>
	/// Not serialized, so it keeps its value only while the object is alive and is set only through
	/// richText.
	/// </summary>
	private bool mRichText;
}
