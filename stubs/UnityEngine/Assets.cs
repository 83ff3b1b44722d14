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

    /// <summary>
    /// An image; only its size (and a decoded PNG's pixels) is kept: nothing is drawn.
    /// </summary>
    public class Texture : Object
    {
        internal int m_width;
        internal int m_height;

        public int width { get { return m_width; } }
        public int height { get { return m_height; } }
    }

    public class Texture2D : Texture
    {
        Color32[] m_pixels;

        internal Texture2D(int width, int height)
        {
            m_width = width;
            m_height = height;
            EngineHost.RegisterAsset(this);
        }

        /// <summary>
        /// The colour at (x, y), y counted from the bottom row; outside the image it repeats.
        /// </summary>
        public Color GetPixel(int x, int y)
        {
            if (m_pixels == null || m_width <= 0 || m_height <= 0) return new Color(0f, 0f, 0f, 0f);
            x = ((x % m_width) + m_width) % m_width;
            y = ((y % m_height) + m_height) % m_height;
            return m_pixels[y * m_width + x];
        }

        /// <summary>
        /// A texture from an image file: PNG files are decoded (8-bit, not interlaced); other formats give a 1x1 texture.
        /// </summary>
        internal static Texture2D FromFile(string file)
        {
            byte[] data = File.ReadAllBytes(file);
            Color32[] pixels = PngReader.Read(data, out int w, out int h);
            Texture2D tex = new Texture2D(pixels != null ? w : 1, pixels != null ? h : 1);
            tex.m_pixels = pixels;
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
            EngineHost.RegisterAsset(this);
        }

        public Shader shader { get; set; }
        public Texture mainTexture { get; set; }
        public int renderQueue { get; set; } = 3000;
    }

    /// <summary>
    /// Placement of one glyph in a font's texture.
    /// </summary>
    public struct CharacterInfo
    {
        public Rect uv;
        public Rect vert;
        public float width;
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

        public Material material { get; set; }

        public FontTextureRebuildCallback textureRebuildCallback { get; set; }

        static string Key(char ch, int size, FontStyle style) { return ch + "|" + size + "|" + (int)style; }

        public void RequestCharactersInTexture(string characters, int size, FontStyle style)
        {
            if (characters == null) return;
            foreach (char ch in characters) m_requested.Add(Key(ch, size, style));
        }

        public void RequestCharactersInTexture(string characters, int size) { RequestCharactersInTexture(characters, size, FontStyle.Normal); }

        /// <summary>The glyph's metrics; false when it was not requested into the texture first.</summary>
        public bool GetCharacterInfo(char ch, out CharacterInfo info, int size, FontStyle style)
        {
            info = new CharacterInfo();
            if (!m_requested.Contains(Key(ch, size, style))) return false;
            int em = size > 0 ? size : 16;
            float w = IsWide(ch) ? em : (ch == ' ' ? Mathf.Round(em * 0.3f) : Mathf.Round(em * 0.55f));
            info.width = w;
            info.vert = new Rect(0f, Mathf.Round(em * 0.8f), w, -em);
            info.uv = new Rect(0f, 0f, 0f, 0f);
            info.flipped = false;
            return true;
        }

        public bool GetCharacterInfo(char ch, out CharacterInfo info, int size) { return GetCharacterInfo(ch, out info, size, FontStyle.Normal); }

        static bool IsWide(char c)
        {
            return (c >= 0x1100 && c <= 0x115F) || (c >= 0x2E80 && c <= 0xA4CF) || (c >= 0xAC00 && c <= 0xD7A3)
                || (c >= 0xF900 && c <= 0xFAFF) || (c >= 0xFE30 && c <= 0xFE4F) || (c >= 0xFF00 && c <= 0xFF60) || (c >= 0xFFE0 && c <= 0xFFE6);
        }
    }

    /// <summary>
    /// A sound; there is no sound device, only its name.
    /// </summary>
    public class AudioClip : Object
    {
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

        internal static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.rawName = string.Empty;
            Serializer.FillDefaults(so);
            ScriptMessages.CallPlain(so, "Awake");
            ScriptMessages.CallPlain(so, "OnEnable");
            return so;
        }

        internal static T CreateInstance<T>() where T : ScriptableObject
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
