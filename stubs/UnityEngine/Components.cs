// Stand-in for the engine's built-in components and their helpers: Camera, Collider, BoxCollider, LayerMask, Physics,
// AudioSource, ParticleSystem, GUIText, AnimationCurve and Keyframe.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// An orthographic view into the scene; converts between screen pixels and world points.
    /// </summary>
    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 1f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

        Rect PixelRect
        {
            get { Rect r = rect; return new Rect(r.x * Screen.width, r.y * Screen.height, r.width * Screen.width, r.height * Screen.height); }
        }

        /// <summary>Width over height of the camera's part of the screen.</summary>
        public float aspect { get { Rect p = PixelRect; return p.height > 0f ? p.width / p.height : 1f; } }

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

        Matrix4x4 CameraToWorld { get { Transform t = transform; return Matrix4x4.TRS(t.position, t.rotation, Vector3.one); } }

        /// <summary>The world point under a screen pixel, z units in front of the camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Rect p = PixelRect;
            float nx = (position.x - p.x) / p.width * 2f - 1f;
            float ny = (position.y - p.y) / p.height * 2f - 1f;
            return CameraToWorld.MultiplyPoint3x4(new Vector3(nx * orthographicSize * aspect, ny * orthographicSize, position.z));
        }

        /// <summary>The screen pixel of a world point; z is its distance in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 c = CameraToWorld.inverse.MultiplyPoint3x4(position);
            Rect p = PixelRect;
            float nx = c.x / (orthographicSize * aspect);
            float ny = c.y / orthographicSize;
            return new Vector3(p.x + (nx + 1f) * 0.5f * p.width, p.y + (ny + 1f) * 0.5f * p.height, c.z);
        }
    }

    /// <summary>
    /// A shape for hits; its bounds follow the transform.
    /// </summary>
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;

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

        public static int NameToLayer(string layerName)
        {
            for (int i = 0; i < s_names.Length; i++)
            {
                if (s_names[i] != null && s_names[i] == layerName) return i;
            }
            return -1;
        }
    }

    public static class Physics
    {
        public static Vector3 gravity { get { return new Vector3(0f, -9.81f, 0f); } }
    }

    /// <summary>
    /// Plays a clip; there is no sound device, so only the playing state is kept.
    /// </summary>
    public class AudioSource : Behaviour
    {
        float m_volume = 1f;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool isPlaying { get; private set; }

        /// <summary>Kept between 0 and 1, as the engine keeps it.</summary>
        public float volume
        {
            get { return m_volume; }
            set { m_volume = Mathf.Clamp01(value); }
        }

        /// <summary>Plays the clip (without a clip nothing plays).</summary>
        public void Play() { isPlaying = clip != null; }
        public void Stop() { isPlaying = false; }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
    }

    /// <summary>
    /// A particle emitter; no particles are simulated (nothing is drawn), so it holds only those set on it.
    /// </summary>
    public class ParticleSystem : Component
    {
        public struct Particle
        {
            public float lifetime { get; set; }
            public Color32 color { get; set; }
        }

        Particle[] m_particles = new Particle[0];

        public bool isPlaying { get; private set; }
        public bool isPaused { get; private set; }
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
        public void Stop() { isPlaying = false; isPaused = false; }
        public void Pause() { isPaused = isPlaying; isPlaying = false; }

        /// <summary>Runs the system t seconds; with no simulation nothing changes.</summary>
        public void Simulate(float t) { }
    }

    /// <summary>
    /// Screen text of the old GUI; nothing is drawn.
    /// </summary>
    public class GUIText : Behaviour
    {
        public string text { get; set; } = string.Empty;
    }

    public struct Keyframe
    {
        public float time { get; set; }
        public float value { get; set; }
        public float inTangent { get; set; }
        public float outTangent { get; set; }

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

        public float Evaluate(float time)
        {
            if (m_keys.Length == 0) return 0f;
            if (m_keys.Length == 1) return m_keys[0].value;
            float start = m_keys[0].time;
            float end = m_keys[m_keys.Length - 1].time;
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
    }
}
