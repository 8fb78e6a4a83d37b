// Stand-in for the Unity engine's cameras, renderers, materials, text meshes, legacy particles,
// animations, gizmos and console (UnityEngine). Nothing is drawn: materials keep colours, a text's
// renderer bounds grow with its text, and Debug prints to the console.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A component whose renderer is sized by the text it shows.</summary>
    internal interface ITextSize
    {
        Vector2 TextSize { get; }
    }

    internal static class TextMetrics
    {
        /// <summary>Characters of the longest line times the glyph width, lines times the line height.</summary>
        internal static Vector2 Measure(string text, float glyphWidth, float lineHeight)
        {
            string[] lines = (text ?? string.Empty).TrimEnd('\n').Split('\n');
            int longest = 0;
            foreach (string line in lines) longest = Math.Max(longest, line.Length);
            return new Vector2(longest * glyphWidth, longest == 0 ? 0f : lines.Length * lineHeight);
        }
    }

    public class Camera : Behaviour
    {
        public bool orthographic;
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;

        /// <summary>The enabled camera tagged MainCamera.</summary>
        public static Camera mainCamera
        {
            get
            {
                foreach (Camera c in allCameras)
                    if (c.tag == "MainCamera") return c;
                return null;
            }
        }

        public static Camera[] allCameras
        {
            get { return Array.FindAll((Camera[])FindObjectsOfType(typeof(Camera)), c => c.enabled); }
        }

        private float aspect { get { return (float)Screen.width / Screen.height; } }
        private float tanHalfFov { get { return (float)Math.Tan(fieldOfView * Math.PI / 360.0); } }

        public Ray ScreenPointToRay(Vector3 position)
        {
            float nx = position.x / Screen.width * 2f - 1f, ny = position.y / Screen.height * 2f - 1f;
            Transform t = transform;
            if (orthographic)
            {
                Vector3 origin = t.position + t.right * (nx * orthographicSize * aspect) + t.up * (ny * orthographicSize) + t.forward * nearClipPlane;
                return new Ray(origin, t.forward);
            }
            Vector3 dir = t.rotation * new Vector3(nx * tanHalfFov * aspect, ny * tanHalfFov, 1f);
            return new Ray(t.position + dir * nearClipPlane, dir);
        }

        /// <summary>Screen pixels from the bottom left; z is the depth in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float w = orthographic ? orthographicSize * aspect : local.z * tanHalfFov * aspect;
            float h = orthographic ? orthographicSize : local.z * tanHalfFov;
            return new Vector3((local.x / w + 1f) * 0.5f * Screen.width, (local.y / h + 1f) * 0.5f * Screen.height, local.z);
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public Material(string name) { this.name = name; }

        public Material(Material source)
        {
            name = source.name;
            foreach (KeyValuePair<string, Color> c in source.colors) colors[c.Key] = c.Value;
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Color GetColor(string propertyName)
        {
            Color c;
            return colors.TryGetValue(propertyName, out c) ? c : new Color(0f, 0f, 0f, 0f);
        }

        public void SetColor(string propertyName, Color color) { colors[propertyName] = color; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        [SerializeField] private Material m_Material;
        private bool instanced;

        public Material sharedMaterial
        {
            get { return m_Material; }
            set { m_Material = value; instanced = false; }
        }

        /// <summary>This renderer's own copy of its material, made on first use as in Unity.</summary>
        public Material material
        {
            get
            {
                if (!instanced && m_Material != null) m_Material = new Material(m_Material);
                instanced = true;
                return m_Material;
            }
            set { m_Material = value; instanced = true; }
        }

        public Matrix4x4 localToWorldMatrix { get { return transform.localToWorldMatrix; } }

        /// <summary>A unit quad scaled by the transform, or the size of the text shown.</summary>
        public Bounds bounds
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                ITextSize text = gameObject.GetComponent<ITextSize>();
                // Rotation is ignored and the depth is always zero, while Unity's bounds enclose
                // the rotated mesh from the MeshFilter.
                Vector2 size = text != null ? text.TextSize : new Vector2(1f, 1f);
                return new Bounds(transform.position, new Vector3(Math.Abs(size.x * scale.x), Math.Abs(size.y * scale.y), 0f));
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class Mesh : Object { }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
    }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class TextMesh : Component, ITextSize
    {
        public string text = string.Empty;
        public TextAnchor anchor;
        public float characterSize = 1f;

        /// <summary>
        /// Each glyph is a characterSize square rather than sized from a font as in Unity; "ab\ncd"
        /// at size 0.5 measures 1 by 1.
        /// </summary>
        Vector2 ITextSize.TextSize { get { return TextMetrics.Measure(text, characterSize, characterSize); } }
    }

    public static class RenderSettings
    {
        public static Material skybox;
    }

    public static class QualitySettings
    {
        public static int antiAliasing;
    }

    /// <summary>Draws nothing.</summary>
    public static class Gizmos
    {
        public static Color color;
        public static Matrix4x4 matrix;

        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }

        /// <summary>Draws nothing.</summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }

        /// <summary>Draws nothing.</summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    /// <summary>Legacy particles: while emitting there are particles; they die maxEnergy seconds after it stops.</summary>
    public class ParticleEmitter : Component
    {
        public bool enabled = true;
        public float maxEnergy = 1f;
        [SerializeField] private bool m_Emit = true;
        private float aliveUntil;

        public bool emit
        {
            get { return m_Emit; }
            set
            {
                if (m_Emit && !value) aliveUntil = Time.time + maxEnergy;
                m_Emit = value;
            }
        }

        /// <summary>
        /// Reports only 0 or 1, where Unity counts the particles alive.
        /// </summary>
        public int particleCount { get { return (enabled && m_Emit) || Time.time < aliveUntil ? 1 : 0; } }

        public void Emit() { aliveUntil = Math.Max(aliveUntil, Time.time + maxEnergy); }

        public void ClearParticles() { aliveUntil = 0f; }
    }

    public class ParticleAnimator : Component
    {
        public bool autodestruct;
    }

    /// <summary>Plays named clips; there is nothing to animate.</summary>
    public class Animation : Behaviour
    {
        public string clip;
        public bool isPlaying { get; private set; }

        public bool Play() { return Play(clip); }

        public bool Play(string name)
        {
            // Any name that is not null plays and returns true, whereas Unity returns false when
            // there is no such clip.
            isPlaying = name != null;
            return isPlaying;
        }

        public void Stop() { isPlaying = false; }
    }
}
