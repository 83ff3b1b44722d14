// Stand-in for the engine's built-in components and their helpers: Camera, Collider, BoxCollider, LayerMask, Physics,
// AudioSource, ParticleSystem, GUIText, Renderer, AnimationCurve and Keyframe.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum CameraClearFlags
    {
        Skybox = 1,
        SolidColor = 2,
        Depth = 3,
        Nothing = 4
    }

    /// <summary>
    /// A view into the scene; converts between screen pixels and world points.
    /// </summary>
    public class Camera : Behaviour
    {
        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 1f;
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = -10f;
        public float farClipPlane { get; set; } = 10f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Depth;
        public Color backgroundColor { get; set; } = Color.black;
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

        public Rect pixelRect
        {
            get { Rect r = rect; return new Rect(r.x * Screen.width, r.y * Screen.height, r.width * Screen.width, r.height * Screen.height); }
            set { rect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height); }
        }

        public float pixelWidth { get { return pixelRect.width; } }
        public float pixelHeight { get { return pixelRect.height; } }
        public float aspect { get { Rect p = pixelRect; return p.height > 0f ? p.width / p.height : 1f; } }

        /// <summary>The first enabled camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (Object o in EngineHost.FindAll(typeof(Camera), false))
                {
                    Camera c = (Camera)o;
                    if (c.enabled && c.gameObject.CompareTag("MainCamera")) return c;
                }
                return null;
            }
        }

        public static Camera[] allCameras
        {
            get
            {
                List<Camera> list = new List<Camera>();
                foreach (Object o in EngineHost.FindAll(typeof(Camera), false))
                {
                    if (((Camera)o).enabled) list.Add((Camera)o);
                }
                return list.ToArray();
            }
        }

        /// <summary>Camera-space point (x right, y up, z distance ahead) of a screen point.</summary>
        Vector3 ScreenToCamera(Vector3 position)
        {
            Rect p = pixelRect;
            float nx = (position.x - p.x) / p.width * 2f - 1f;
            float ny = (position.y - p.y) / p.height * 2f - 1f;
            if (orthographic) return new Vector3(nx * orthographicSize * aspect, ny * orthographicSize, position.z);
            float halfH = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * position.z;
            return new Vector3(nx * halfH * aspect, ny * halfH, position.z);
        }

        Vector3 CameraToScreen(Vector3 c)
        {
            Rect p = pixelRect;
            float nx;
            float ny;
            if (orthographic)
            {
                nx = c.x / (orthographicSize * aspect);
                ny = c.y / orthographicSize;
            }
            else
            {
                float halfH = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * c.z;
                nx = halfH != 0f ? c.x / (halfH * aspect) : 0f;
                ny = halfH != 0f ? c.y / halfH : 0f;
            }
            return new Vector3(p.x + (nx + 1f) * 0.5f * p.width, p.y + (ny + 1f) * 0.5f * p.height, c.z);
        }

        Matrix4x4 CameraToWorld { get { Transform t = transform; return Matrix4x4.TRS(t.position, t.rotation, Vector3.one); } }

        public Vector3 ScreenToWorldPoint(Vector3 position) { return CameraToWorld.MultiplyPoint3x4(ScreenToCamera(position)); }
        public Vector3 WorldToScreenPoint(Vector3 position) { return CameraToScreen(CameraToWorld.inverse.MultiplyPoint3x4(position)); }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            Rect p = pixelRect;
            return new Vector3((position.x - p.x) / p.width, (position.y - p.y) / p.height, position.z);
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            Rect p = pixelRect;
            return new Vector3(p.x + position.x * p.width, p.y + position.y * p.height, position.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 position) { return ScreenToViewportPoint(WorldToScreenPoint(position)); }
        public Vector3 ViewportToWorldPoint(Vector3 position) { return ScreenToWorldPoint(ViewportToScreenPoint(position)); }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            Vector3 far = ScreenToWorldPoint(new Vector3(position.x, position.y, farClipPlane));
            return new Ray(origin, far - origin);
        }

        public void Render() { }
    }

    public struct Ray
    {
        Vector3 m_origin;
        Vector3 m_direction;

        public Ray(Vector3 origin, Vector3 direction) { m_origin = origin; m_direction = direction.normalized; }

        public Vector3 origin { get { return m_origin; } set { m_origin = value; } }
        public Vector3 direction { get { return m_direction; } set { m_direction = value.normalized; } }
        public Vector3 GetPoint(float distance) { return m_origin + m_direction * distance; }
    }

    /// <summary>
    /// A shape for hits; its bounds follow the transform.
    /// </summary>
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public Vector3 size { get; set; } = Vector3.one;

        /// <summary>Half the size (the older name of the box's half extents).</summary>
        public Vector3 extents { get { return size * 0.5f; } set { size = value * 2f; } }

        /// <summary>World box that holds the collider's box as the transform places, turns and scales it.</summary>
        public override Bounds bounds
        {
            get
            {
                Matrix4x4 m = transform.localToWorldMatrix;
                Vector3 half = size * 0.5f;
                Bounds b = new Bounds(m.MultiplyPoint3x4(center), Vector3.zero);
                for (int i = 0; i < 8; i++)
                {
                    Vector3 corner = center + new Vector3((i & 1) == 0 ? -half.x : half.x, (i & 2) == 0 ? -half.y : half.y, (i & 4) == 0 ? -half.z : half.z);
                    b.Encapsulate(m.MultiplyPoint3x4(corner));
                }
                return b;
            }
        }
    }

    /// <summary>
    /// Layers by name. The project's layer list (kept with the project's settings, outside the scripts) names "GUI" at 8.
    /// </summary>
    public struct LayerMask
    {
        static readonly string[] s_names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null, "GUI" };

        int m_Mask;

        public int value { get { return m_Mask; } set { m_Mask = value; } }

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
        public static implicit operator LayerMask(int intVal) { LayerMask m; m.m_Mask = intVal; return m; }

        public static int NameToLayer(string layerName)
        {
            for (int i = 0; i < s_names.Length; i++)
            {
                if (s_names[i] != null && s_names[i] == layerName) return i;
            }
            return -1;
        }

        public static string LayerToName(int layer)
        {
            return layer >= 0 && layer < s_names.Length && s_names[layer] != null ? s_names[layer] : string.Empty;
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames)
            {
                int l = NameToLayer(n);
                if (l >= 0) mask |= 1 << l;
            }
            return mask;
        }
    }

    public static class Physics
    {
        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
    }

    /// <summary>
    /// Plays a clip; there is no sound device, so only the playing state is kept.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float time { get; set; }
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = clip != null; }
        public void Play(ulong delay) { Play(); }
        public void Stop() { isPlaying = false; }
        public void Pause() { isPlaying = false; }
        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
    }

    /// <summary>
    /// A particle emitter; no particles are simulated (nothing is drawn), so it holds none.
    /// </summary>
    public class ParticleSystem : Component
    {
        public struct Particle
        {
            public Vector3 position { get; set; }
            public Vector3 velocity { get; set; }
            public float lifetime { get; set; }
            public float startLifetime { get; set; }
            public float size { get; set; }
            public float rotation { get; set; }
            public Color32 color { get; set; }
        }

        Particle[] m_particles = new Particle[0];

        public bool isPlaying { get; private set; }
        public bool isStopped { get { return !isPlaying; } }
        public bool isPaused { get; private set; }
        public bool loop { get; set; } = true;
        public bool playOnAwake { get; set; } = true;
        public float emissionRate { get; set; } = 10f;
        public bool enableEmission { get; set; } = true;
        public float startSpeed { get; set; } = 5f;
        public float startSize { get; set; } = 1f;
        public float startLifetime { get; set; } = 5f;
        public Color startColor { get; set; } = Color.white;
        public float duration { get; set; } = 5f;
        public float playbackSpeed { get; set; } = 1f;
        public float time { get; set; }
        public int maxParticles { get; set; } = 1000;
        public int particleCount { get { return m_particles.Length; } }

        public int GetParticles(Particle[] particles)
        {
            int n = Math.Min(particles.Length, m_particles.Length);
            Array.Copy(m_particles, particles, n);
            return n;
        }

        public void SetParticles(Particle[] particles, int size)
        {
            m_particles = new Particle[Math.Max(0, Math.Min(size, particles.Length))];
            Array.Copy(particles, m_particles, m_particles.Length);
        }

        public void Play() { isPlaying = true; isPaused = false; }
        public void Play(bool withChildren) { Play(); }
        public void Stop() { isPlaying = false; }
        public void Stop(bool withChildren) { Stop(); }
        public void Pause() { isPaused = true; isPlaying = false; }
        public void Pause(bool withChildren) { Pause(); }
        public void Clear() { m_particles = new Particle[0]; }
        public void Clear(bool withChildren) { Clear(); }
        public void Simulate(float t) { time += t; }
        public void Emit(int count) { }
    }

    /// <summary>
    /// Draws nothing; keeps its material and visibility.
    /// </summary>
    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public Material material { get; set; }
        public Material sharedMaterial { get { return material; } set { material = value; } }
        public Material[] sharedMaterials { get; set; } = new Material[0];
        public Material[] materials { get { return sharedMaterials; } set { sharedMaterials = value; } }
        public bool isVisible { get { return false; } }
        public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    /// <summary>
    /// Screen text of the old GUI; nothing is drawn.
    /// </summary>
    public class GUIText : Behaviour
    {
        public string text { get; set; } = string.Empty;
        public Color color { get; set; } = Color.white;
        public Font font { get; set; }
        public int fontSize { get; set; }
        public TextAnchor anchor { get; set; }
        public TextAlignment alignment { get; set; }
        public Vector2 pixelOffset { get; set; }
        public Material material { get; set; }
    }

    public enum TextAlignment
    {
        Left = 0,
        Center = 1,
        Right = 2
    }

    public struct Keyframe
    {
        public float time { get; set; }
        public float value { get; set; }
        public float inTangent { get; set; }
        public float outTangent { get; set; }

        public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }
    }

    /// <summary>
    /// A curve through keys, evaluated by cubic Hermite interpolation with the keys' tangents.
    /// </summary>
    [Serializable]
    public class AnimationCurve
    {
        Keyframe[] m_keys;

        public AnimationCurve(params Keyframe[] keys)
        {
            m_keys = keys != null ? (Keyframe[])keys.Clone() : new Keyframe[0];
            Array.Sort(m_keys, (a, b) => a.time.CompareTo(b.time));
        }

        public AnimationCurve() : this(new Keyframe[0]) { }

        public Keyframe[] keys
        {
            get { return (Keyframe[])m_keys.Clone(); }
            set { m_keys = (Keyframe[])value.Clone(); Array.Sort(m_keys, (a, b) => a.time.CompareTo(b.time)); }
        }

        public int length { get { return m_keys.Length; } }

        public Keyframe this[int index] { get { return m_keys[index]; } }

        public WrapMode preWrapMode { get; set; } = WrapMode.ClampForever;
        public WrapMode postWrapMode { get; set; } = WrapMode.ClampForever;

        public int AddKey(float time, float value) { return AddKey(new Keyframe(time, value)); }

        public int AddKey(Keyframe key)
        {
            List<Keyframe> list = new List<Keyframe>(m_keys);
            list.Add(key);
            m_keys = list.ToArray();
            Array.Sort(m_keys, (a, b) => a.time.CompareTo(b.time));
            return Array.IndexOf(m_keys, key);
        }

        public float Evaluate(float time)
        {
            if (m_keys.Length == 0) return 0f;
            if (m_keys.Length == 1) return m_keys[0].value;
            float start = m_keys[0].time;
            float end = m_keys[m_keys.Length - 1].time;
            float span = end - start;
            if (time > end && span > 0f)
            {
                if (postWrapMode == WrapMode.Loop) time = start + Mathf.Repeat(time - start, span);
                else if (postWrapMode == WrapMode.PingPong) time = start + Mathf.PingPong(time - start, span);
            }
            else if (time < start && span > 0f)
            {
                if (preWrapMode == WrapMode.Loop) time = start + Mathf.Repeat(time - start, span);
                else if (preWrapMode == WrapMode.PingPong) time = start + Mathf.PingPong(time - start, span);
            }
            if (time <= start) return m_keys[0].value;
            if (time >= end) return m_keys[m_keys.Length - 1].value;
            int i = 0;
            while (i < m_keys.Length - 2 && time > m_keys[i + 1].time) i++;
            Keyframe k0 = m_keys[i];
            Keyframe k1 = m_keys[i + 1];
            float dt = k1.time - k0.time;
            if (dt <= 0f) return k1.value;
            float t = (time - k0.time) / dt;
            float t2 = t * t;
            float t3 = t2 * t;
            float h00 = 2f * t3 - 3f * t2 + 1f;
            float h10 = t3 - 2f * t2 + t;
            float h01 = -2f * t3 + 3f * t2;
            float h11 = t3 - t2;
            return h00 * k0.value + h10 * dt * k0.outTangent + h01 * k1.value + h11 * dt * k1.inTangent;
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            float tangent = (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, tangent), new Keyframe(timeEnd, valueEnd, tangent, 0f));
        }

        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));
        }
    }
}
