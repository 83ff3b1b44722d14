// Stand-in for the engine's asset types: TextAsset, Texture, Texture2D, Material, Shader, Font, AudioClip, ScriptableObject.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// A text or binary file loaded from Resources.
    /// </summary>
    public class TextAsset : Object
    {
        byte[] m_bytes;

        public TextAsset() : this(new byte[0])
        {
        }

        internal TextAsset(byte[] bytes)
        {
            m_bytes = bytes;
        }

        public string text
        {
            get
            {
                int skip = m_bytes.Length >= 3 && m_bytes[0] == 0xEF && m_bytes[1] == 0xBB && m_bytes[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(m_bytes, skip, m_bytes.Length - skip);
            }
        }

        public byte[] bytes { get { return (byte[])m_bytes.Clone(); } }

        public override string ToString() { return text; }
    }

    public enum FilterMode
    {
        Point = 0,
        Bilinear = 1,
        Trilinear = 2
    }

    public enum TextureWrapMode
    {
        Repeat = 0,
        Clamp = 1
    }

    public enum TextureFormat
    {
        Alpha8 = 1,
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5
    }

    /// <summary>
    /// An image; only its size is kept (nothing is drawn).
    /// </summary>
    public class Texture : Object
    {
        internal int m_width;
        internal int m_height;

        public virtual int width { get { return m_width; } set { m_width = value; } }
        public virtual int height { get { return m_height; } set { m_height = value; } }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; }
        public int anisoLevel { get; set; } = 1;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            m_width = width;
            m_height = height;
            EngineHost.RegisterAsset(this);
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height)
        {
            this.format = format;
        }

        public TextureFormat format { get; private set; } = TextureFormat.RGBA32;

        Color32[] m_pixels;

        public void Apply() { }
        public void Apply(bool updateMipmaps) { }

        /// <summary>
        /// The colour at (x, y), y counted from the bottom row; outside the image it repeats or clamps by wrapMode.
        /// </summary>
        public Color GetPixel(int x, int y)
        {
            if (m_pixels == null || m_width <= 0 || m_height <= 0) return new Color(0f, 0f, 0f, 0f);
            if (wrapMode == TextureWrapMode.Clamp)
            {
                x = Mathf.Clamp(x, 0, m_width - 1);
                y = Mathf.Clamp(y, 0, m_height - 1);
            }
            else
            {
                x = ((x % m_width) + m_width) % m_width;
                y = ((y % m_height) + m_height) % m_height;
            }
            return m_pixels[y * m_width + x];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= m_width || y >= m_height) return;
            if (m_pixels == null) m_pixels = new Color32[m_width * m_height];
            m_pixels[y * m_width + x] = color;
        }

        /// <summary>
        /// A texture from an image file: PNG files are decoded (8-bit, not interlaced); other formats give a 1x1 texture.
        /// </summary>
        internal static Texture2D FromFile(string file)
        {
            byte[] data = File.ReadAllBytes(file);
            Texture2D tex;
            Color32[] pixels = PngReader.Read(data, out int w, out int h);
            if (pixels != null)
            {
                tex = new Texture2D(w, h);
                tex.m_pixels = pixels;
            }
            else
            {
                tex = new Texture2D(w > 0 ? w : 1, h > 0 ? h : 1);
            }
            return tex;
        }
    }

    /// <summary>
    /// A shader, found by name; there is no renderer, so any name is found.
    /// </summary>
    public class Shader : Object
    {
        public static Shader Find(string name)
        {
            Shader s = new Shader();
            s.rawName = name;
            return s;
        }
    }

    /// <summary>
    /// A shader with its settings.
    /// </summary>
    public class Material : Object
    {
        public Material(Shader shader)
        {
            this.shader = shader;
            rawName = string.Empty;
            EngineHost.RegisterAsset(this);
        }

        public Material(Material source)
        {
            shader = source.shader;
            mainTexture = source.mainTexture;
            color = source.color;
            renderQueue = source.renderQueue;
            rawName = source.rawName;
            EngineHost.RegisterAsset(this);
        }

        public Shader shader { get; set; }
        public Texture mainTexture { get; set; }
        public Color color { get; set; } = Color.white;
        public int renderQueue { get; set; } = 3000;
        public Vector2 mainTextureOffset { get; set; }
        public Vector2 mainTextureScale { get; set; } = Vector2.one;
    }

    /// <summary>
    /// Placement of one glyph in a font's texture.
    /// </summary>
    public struct CharacterInfo
    {
        public int index;
        public Rect uv;
        public Rect vert;
        public float width;
        public int size;
        public FontStyle style;
        public bool flipped;
    }

    /// <summary>
    /// A dynamic font. Glyphs are not rasterised (no renderer): a requested glyph gets a box one em wide for
    /// East Asian wide characters and about half an em for others.
    /// </summary>
    public class Font : Object
    {
        public delegate void FontTextureRebuildCallback();

        readonly System.Collections.Generic.HashSet<string> m_requested = new System.Collections.Generic.HashSet<string>();

        public Font() { }

        public Font(string name) { rawName = name; }

        public Material material { get; set; }

        public FontTextureRebuildCallback textureRebuildCallback { get; set; }

        static string Key(char ch, int size, FontStyle style) { return ch + "|" + size + "|" + (int)style; }

        public void RequestCharactersInTexture(string characters, int size, FontStyle style)
        {
            if (characters == null) return;
            foreach (char ch in characters) m_requested.Add(Key(ch, size, style));
        }

        public void RequestCharactersInTexture(string characters, int size) { RequestCharactersInTexture(characters, size, FontStyle.Normal); }
        public void RequestCharactersInTexture(string characters) { RequestCharactersInTexture(characters, 0, FontStyle.Normal); }

        /// <summary>The glyph's metrics; false when it was not requested into the texture first.</summary>
        public bool GetCharacterInfo(char ch, out CharacterInfo info, int size, FontStyle style)
        {
            info = new CharacterInfo();
            if (!m_requested.Contains(Key(ch, size, style))) return false;
            int em = size > 0 ? size : 16;
            float w = IsWide(ch) ? em : (ch == ' ' ? Mathf.Round(em * 0.3f) : Mathf.Round(em * 0.55f));
            info.index = ch;
            info.size = size;
            info.style = style;
            info.width = w;
            info.vert = new Rect(0f, Mathf.Round(em * 0.8f), w, -em);
            info.uv = new Rect(0f, 0f, 0f, 0f);
            info.flipped = false;
            return true;
        }

        public bool GetCharacterInfo(char ch, out CharacterInfo info, int size) { return GetCharacterInfo(ch, out info, size, FontStyle.Normal); }
        public bool GetCharacterInfo(char ch, out CharacterInfo info) { return GetCharacterInfo(ch, out info, 0, FontStyle.Normal); }

        public bool HasCharacter(char c) { return c >= ' '; }

        static bool IsWide(char c)
        {
            return (c >= 0x1100 && c <= 0x115F) || (c >= 0x2E80 && c <= 0xA4CF) || (c >= 0xAC00 && c <= 0xD7A3)
                || (c >= 0xF900 && c <= 0xFAFF) || (c >= 0xFE30 && c <= 0xFE4F) || (c >= 0xFF00 && c <= 0xFF60) || (c >= 0xFFE0 && c <= 0xFFE6);
        }
    }

    /// <summary>
    /// A sound; there is no sound device, only its name and length.
    /// </summary>
    public class AudioClip : Object
    {
        public float length { get; internal set; }
    }

    /// <summary>
    /// A data object that is not part of the scene.
    /// </summary>
    public class ScriptableObject : Object
    {
        public ScriptableObject()
        {
            EngineHost.RegisterAsset(this);
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.rawName = string.Empty;
            ScriptMessages.CallPlain(so, "Awake");
            ScriptMessages.CallPlain(so, "OnEnable");
            return so;
        }

        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }
    }

    internal static class ScriptMessages
    {
        internal static void CallPlain(object target, string name)
        {
            for (Type t = target.GetType(); t != null && t != typeof(ScriptableObject); t = t.BaseType)
            {
                System.Reflection.MethodInfo m = t.GetMethod(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m != null)
                {
                    Messages.Invoke(target, m, null);
                    return;
                }
            }
        }
    }
}
