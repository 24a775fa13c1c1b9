// Stand-in for the rendering part of Unity's UnityEngine.CoreModule: Mesh, MeshFilter, Renderer,
// MeshRenderer, LineRenderer, Material, Shader, MaterialPropertyBlock, Camera, Gizmos,
// AnimationCurve/Keyframe, Sprite, Texture. Nothing is drawn: these keep what they are
// given (with read-backs) so the game's scripts and the tests can see the results.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Mesh data kept as given. SetTriangles refuses indices outside the vertex count, as Unity does.
    /// </summary>
    public sealed class Mesh : Object
    {
        private readonly List<Vector3> m_Vertices = new List<Vector3>();
        private readonly List<Vector3> m_Normals = new List<Vector3>();
        private readonly List<Vector2>[] m_UVs = new List<Vector2>[8];
        private readonly List<int> m_Triangles = new List<int>();
        private Bounds m_Bounds;

        public Mesh()
        {
            for (int i = 0; i < m_UVs.Length; i++)
            {
                m_UVs[i] = new List<Vector2>();
            }
        }

        public int vertexCount { get { return m_Vertices.Count; } }
        public Vector3[] vertices { get { return m_Vertices.ToArray(); } }
        public int[] triangles { get { return m_Triangles.ToArray(); } }

        public void Clear()
        {
            m_Vertices.Clear();
            m_Normals.Clear();
            for (int i = 0; i < m_UVs.Length; i++)
            {
                m_UVs[i].Clear();
            }
            m_Triangles.Clear();
            m_Bounds = new Bounds(Vector3.zero, Vector3.zero);
        }

        public void SetVertices(List<Vector3> inVertices)
        {
            m_Vertices.Clear();
            m_Vertices.AddRange(inVertices);
        }

        public void SetNormals(List<Vector3> inNormals)
        {
            m_Normals.Clear();
            m_Normals.AddRange(inNormals);
        }

        public void SetUVs(int channel, List<Vector2> uvs)
        {
            m_UVs[channel].Clear();
            m_UVs[channel].AddRange(uvs);
        }

        public void SetTriangles(List<int> triangles, int submesh)
        {
            for (int i = 0; i < triangles.Count; i++)
            {
                if (triangles[i] < 0 || triangles[i] >= m_Vertices.Count)
                {
                    throw new ArgumentException("Failed setting triangles. Some indices are referencing out of bounds vertices. IndexCount: "
                        + triangles.Count + ", VertexCount: " + m_Vertices.Count);
                }
            }
            m_Triangles.Clear();
            m_Triangles.AddRange(triangles);
            RecalculateBounds();
        }

        public void RecalculateBounds()
        {
            if (m_Vertices.Count == 0)
            {
                m_Bounds = new Bounds(Vector3.zero, Vector3.zero);
                return;
            }
            Vector3 min = m_Vertices[0];
            Vector3 max = m_Vertices[0];
            for (int i = 1; i < m_Vertices.Count; i++)
            {
                Vector3 v = m_Vertices[i];
                min = new Vector3(Math.Min(min.x, v.x), Math.Min(min.y, v.y), Math.Min(min.z, v.z));
                max = new Vector3(Math.Max(max.x, v.x), Math.Max(max.y, v.y), Math.Max(max.z, v.z));
            }
            m_Bounds = new Bounds((min + max) * 0.5f, max - min);
        }
    }

    public sealed class MeshFilter : Component
    {
        [SerializeField]
        private Mesh m_Mesh;

        public Mesh sharedMesh
        {
            get { return m_Mesh; }
            set { m_Mesh = value; }
        }
    }

    /// <summary>Property ids: the same name always gives the same id.</summary>
    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int>();

        private Shader()
        {
        }

        public static int PropertyToID(string name)
        {
            if (name == null)
            {
                throw new ArgumentNullException(nameof(name));
            }
            lock (s_Ids)
            {
                int id;
                if (!s_Ids.TryGetValue(name, out id))
                {
                    id = s_Ids.Count + 1;
                    s_Ids.Add(name, id);
                }
                return id;
            }
        }
    }

    public class Material : Object
    {
        [SerializeField]
        private int m_RenderQueue = -1;

        private Shader m_Shader;
        private readonly MaterialPropertyBlock m_Values = new MaterialPropertyBlock();

        public Material(Shader shader)
        {
            m_Shader = shader;
        }

        /// <summary>A copy of the source's settings and values.</summary>
        public Material(Material source)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }
            name = source.name;
            m_Shader = source.m_Shader;
            m_RenderQueue = source.m_RenderQueue;
            m_Values.CopyFrom(source.m_Values);
        }

        public int renderQueue
        {
            // A material whose queue was never set reads back -1 here, where Unity's renderQueue
            // getter returns the shader's own queue in that case.
            get { return m_RenderQueue; }
            set { m_RenderQueue = value; }
        }

        public void SetVector(string name, Vector4 value)
        {
            SetVector(Shader.PropertyToID(name), value);
        }

        public void SetVector(int nameID, Vector4 value)
        {
            m_Values.SetVector(nameID, value);
        }

        public Vector4 GetVector(string name)
        {
            return m_Values.GetVector(name);
        }
    }

    public sealed class MaterialPropertyBlock
    {
        private readonly Dictionary<int, Vector4> m_Vectors = new Dictionary<int, Vector4>();

        public void SetVector(int nameID, Vector4 value)
        {
            m_Vectors[nameID] = value;
        }

        public Vector4 GetVector(string name)
        {
            return GetVector(Shader.PropertyToID(name));
        }

        public Vector4 GetVector(int nameID)
        {
            Vector4 v;
            return m_Vectors.TryGetValue(nameID, out v) ? v : Vector4.zero;
        }

        internal void CopyFrom(MaterialPropertyBlock other)
        {
            m_Vectors.Clear();
            if (other == null)
            {
                return;
            }
            foreach (KeyValuePair<int, Vector4> kv in other.m_Vectors)
            {
                m_Vectors[kv.Key] = kv.Value;
            }
        }
    }

    public class Renderer : Component
    {
        [SerializeField]
        private Material m_Material;

        /// <summary>The copy made by the first read of <see cref="material"/>; a clone makes its own.</summary>
        [NonSerialized]
        private Material m_Instance;

        /// <summary>Runtime only: not serialized, so a clone starts with its own empty block.</summary>
        [NonSerialized]
        private readonly MaterialPropertyBlock m_Block = new MaterialPropertyBlock();

        public Material sharedMaterial
        {
            get { return m_Material; }
            set { m_Material = value; }
        }

        /// <summary>
        /// The first read copies the shared material into one owned by this renderer (which becomes
        /// its shared material) and later reads return that copy.
        /// </summary>
        public Material material
        {
            get
            {
                if (m_Material == null)
                {
                    return null;
                }
                if (m_Instance == null || !ReferenceEquals(m_Instance, m_Material))
                {
                    m_Instance = new Material(m_Material);
                    m_Instance.name = m_Material.name + " (Instance)";
                    m_Material = m_Instance;
                }
                return m_Instance;
            }
        }

        /// <summary>The block's values are copied; later changes to the block need another call.</summary>
        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            m_Block.CopyFrom(properties);
        }

        public void GetPropertyBlock(MaterialPropertyBlock dest)
        {
            if (dest == null)
            {
                throw new ArgumentNullException(nameof(dest));
            }
            dest.CopyFrom(m_Block);
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public sealed class LineRenderer : Renderer
    {
        /// <summary>A new line renderer has two points, as in Unity.</summary>
        [SerializeField]
        private Vector3[] m_Positions = new Vector3[] { Vector3.zero, new Vector3(0f, 0f, 1f) };

        public int positionCount
        {
            get { return m_Positions.Length; }
            set
            {
                int n = Math.Max(0, value);
                Vector3[] next = new Vector3[n];
                Array.Copy(m_Positions, next, Math.Min(n, m_Positions.Length));
                m_Positions = next;
            }
        }

        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= m_Positions.Length)
            {
                Debug.LogError("LineRenderer.SetPosition index out of bounds!");
                return;
            }
            m_Positions[index] = position;
        }

        public Vector3 GetPosition(int index)
        {
            if (index < 0 || index >= m_Positions.Length)
            {
                Debug.LogError("LineRenderer.GetPosition index out of bounds!");
                return Vector3.zero;
            }
            return m_Positions[index];
        }

        /// <summary>Sets the first positionCount points (fewer if the array is shorter).</summary>
        public void SetPositions(Vector3[] positions)
        {
            if (positions == null)
            {
                throw new ArgumentNullException(nameof(positions));
            }
            int n = Math.Min(positions.Length, m_Positions.Length);
            Array.Copy(positions, m_Positions, n);
        }
    }

    public sealed class Camera : Behaviour
    {
        [SerializeField]
        private float m_FieldOfView = 60f;

        /// <summary>
        /// This stub fixes the near plane at 0.3, Unity's default, while Unity's Camera lets
        /// nearClipPlane be set per camera; ScreenPointToRay places every ray origin at this
        /// distance.
        /// </summary>
        private const float NearClipPlane = 0.3f;

        /// <summary>The first enabled camera on an active object tagged "MainCamera", or null.</summary>
        public static Camera main
        {
            get
            {
                List<Camera> cams = new List<Camera>();
                foreach (GameObject go in StandIn.Engine.Objects)
                {
                    if (go == null || !go.activeInHierarchy || go.tag != "MainCamera")
                    {
                        continue;
                    }
                    cams.Clear();
                    go.GetComponents<Camera>(cams);
                    for (int i = 0; i < cams.Count; i++)
                    {
                        if (cams[i] != null && cams[i].enabled)
                        {
                            return cams[i];
                        }
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Perspective ray through a screen point (pixels, origin bottom-left) starting on the near
        /// plane, from the vertical field of view, Screen.width/height and the camera's transform (looking along
        /// its forward, +Z).
        /// </summary>
        public Ray ScreenPointToRay(Vector3 pos)
        {
            float width = Math.Max(1, Screen.width);
            float height = Math.Max(1, Screen.height);
            float aspect = width / height;
            float tanHalf = (float)Math.Tan(m_FieldOfView * 0.5 * Math.PI / 180.0);
            float nx = 2f * pos.x / width - 1f;
            float ny = 2f * pos.y / height - 1f;
            Vector3 local = new Vector3(nx * tanHalf * aspect, ny * tanHalf, 1f);
            Transform t = transform;
            Vector3 dir = t.rotation * local;
            Vector3 origin = t.position + dir * NearClipPlane;
            return new Ray(origin, dir);
        }
    }

    /// <summary>Editor drawing aids: they draw nothing here.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }

        public static void DrawSphere(Vector3 center, float radius)
        {
        }
    }

    [Serializable]
    public struct Keyframe
    {
        [SerializeField]
        private float m_Time;
        [SerializeField]
        private float m_Value;

        public Keyframe(float time, float value)
        {
            m_Time = time;
            m_Value = value;
        }

        public float time { get { return m_Time; } }
        public float value { get { return m_Value; } }
    }

    /// <summary>
    /// Keys sorted by time; Evaluate interpolates linearly between neighbouring keys and holds the
    /// first/last value outside them (0 with no keys).
    /// </summary>
    [Serializable]
    public class AnimationCurve
    {
        [SerializeField]
        private Keyframe[] m_Keys;

        public AnimationCurve()
        {
            m_Keys = new Keyframe[0];
        }

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        /// <summary>A copy of the keys; setting sorts them by time.</summary>
        public Keyframe[] keys
        {
            get { return (Keyframe[])(m_Keys ?? new Keyframe[0]).Clone(); }
            set
            {
                Keyframe[] k = value != null ? (Keyframe[])value.Clone() : new Keyframe[0];
                Array.Sort(k, (a, b) => a.time.CompareTo(b.time));
                m_Keys = k;
            }
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
        }

        public float Evaluate(float time)
        {
            if (m_Keys == null || m_Keys.Length == 0)
            {
                return 0f;
            }
            if (time <= m_Keys[0].time)
            {
                return m_Keys[0].value;
            }
            int last = m_Keys.Length - 1;
            if (time >= m_Keys[last].time)
            {
                return m_Keys[last].value;
            }
            for (int i = 1; i <= last; i++)
            {
                if (time <= m_Keys[i].time)
                {
                    Keyframe a = m_Keys[i - 1];
                    Keyframe b = m_Keys[i];
                    float span = b.time - a.time;
                    if (span <= 0f)
                    {
                        return b.value;
                    }
                    float t = (time - a.time) / span;
                    return a.value + (b.value - a.value) * t;
                }
            }
            return m_Keys[last].value;
        }
    }

    public class Texture : Object
    {
        protected Texture()
        {
        }
    }

    public sealed class Sprite : Object
    {
        internal Sprite()
        {
        }
    }
}
