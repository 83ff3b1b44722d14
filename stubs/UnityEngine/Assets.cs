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

        public void Apply() { }
        public void Apply(bool updateMipmaps) { }

        /// <summary>
        /// A texture of the image file's size (read from a PNG header; 1x1 for other formats).
        /// </summary>
        internal static Texture2D FromFile(string file)
        {
            int w = 1;
            int h = 1;
            byte[] head = new byte[24];
            using (FileStream fs = File.OpenRead(file))
            {
                int n = fs.Read(head, 0, 24);
                if (n == 24 && head[0] == 0x89 && head[1] == (byte)'P' && head[2] == (byte)'N' && head[3] == (byte)'G')
                {
                    w = (head[16] << 24) | (head[17] << 16) | (head[18] << 8) | head[19];
                    h = (head[20] << 24) | (head[21] << 16) | (head[22] << 8) | head[23];
                }
            }
            return new Texture2D(w, h);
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
    /// A font asset; glyphs are not rasterised (no renderer).
    /// </summary>
    public class Font : Object
    {
        public Material material { get; set; }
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
