// Stand-in for UnityEngine: plain assets (Mesh, Material, Shader, Sprite, textures, AudioClip) that keep what code sets; nothing is drawn or played. Not the real library.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Mesh, material, texture, sprite and audio assets that keep what code assigns. A Mesh holds
    /// its triangles per submesh and recomputes its bounds from its vertices, and nothing is drawn
    /// or played.
    /// </summary>
    public struct CombineInstance
    {
        public Mesh mesh { get; set; }
        public int subMeshIndex { get; set; }
        public Matrix4x4 transform { get; set; }
    }

    /// <summary>
    /// Vertices, uvs and triangles per submesh. CombineMeshes really concatenates the meshes.
    /// Normals are not computed; RecalculateBounds computes the bounds of the vertices.
    /// </summary>
    public class Mesh : Object
    {
        private Vector3[] m_Vertices = new Vector3[0];
        private Vector2[] m_UV = new Vector2[0];
        private readonly List<int[]> m_SubMeshes = new List<int[]> { new int[0] };
        private Bounds m_Bounds;

        public Mesh()
        {
        }

        public Vector3[] vertices
        {
            get => (Vector3[])m_Vertices.Clone();
            set => m_Vertices = value != null ? (Vector3[])value.Clone() : new Vector3[0];
        }

        public Vector2[] uv
        {
            get => (Vector2[])m_UV.Clone();
            set => m_UV = value != null ? (Vector2[])value.Clone() : new Vector2[0];
        }

        /// <summary>All submeshes' triangles, one after the other.</summary>
        public int[] triangles
        {
            get
            {
                var all = new List<int>();
                foreach (var s in m_SubMeshes)
                    all.AddRange(s);
                return all.ToArray();
            }
            set
            {
                m_SubMeshes.Clear();
                m_SubMeshes.Add(value != null ? (int[])value.Clone() : new int[0]);
                RecalculateBounds();
            }
        }

        public int subMeshCount
        {
            get => m_SubMeshes.Count;
            set
            {
                if (value < 0)
                    value = 0;
                while (m_SubMeshes.Count > value)
                    m_SubMeshes.RemoveAt(m_SubMeshes.Count - 1);
                while (m_SubMeshes.Count < value)
                    m_SubMeshes.Add(new int[0]);
            }
        }

        public Bounds bounds
        {
            get => m_Bounds;
            set => m_Bounds = value;
        }

        public void SetVertices(List<Vector3> inVertices) => vertices = inVertices?.ToArray();

        /// <summary>
        /// Only channel 0 is kept in this stub, and other channels are dropped; Unity stores the
        /// other uv channels too.
        /// </summary>
        public void SetUVs(int channel, List<Vector2> uvs)
        {
            if (channel == 0)
                uv = uvs?.ToArray();
        }

        public void SetTriangles(List<int> inTriangles, int submesh) =>
            SetTriangles(inTriangles?.ToArray(), submesh);

        public void SetTriangles(int[] inTriangles, int submesh)
        {
            if (submesh < 0)
                throw new IndexOutOfRangeException("Failed setting triangles. Submesh index is out of bounds.");
            // An index past the last submesh grows subMeshCount here; Unity rejects it with an
            // out-of-bounds error.
            if (submesh >= m_SubMeshes.Count)
                subMeshCount = submesh + 1;
            m_SubMeshes[submesh] = inTriangles != null ? (int[])inTriangles.Clone() : new int[0];
            RecalculateBounds();
        }

        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0)
            {
                m_Bounds = new Bounds();
                return;
            }
            Vector3 lo = m_Vertices[0], hi = m_Vertices[0];
            foreach (var v in m_Vertices)
            {
                lo = Vector3.Min(lo, v);
                hi = Vector3.Max(hi, v);
            }
            var b = new Bounds();
            b.SetMinMax(lo, hi);
            m_Bounds = b;
        }

        /// <summary>
        /// Does nothing in this stub; Unity computes the normals from the triangles.
        /// </summary>
        public void RecalculateNormals()
        {
        }

        /// <summary>
        /// Appends every instance's vertices and uvs, offsetting its triangle indices. With
        /// mergeSubMeshes all triangles form one submesh, else each instance's submesh becomes its
        /// own submesh, in order. With useMatrices the vertices go through the instance's transform.
        /// </summary>
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes = true, bool useMatrices = true)
        {
            var verts = new List<Vector3>();
            var uvs = new List<Vector2>();
            var subs = new List<int[]>();
            var merged = new List<int>();
            bool anyUV = false;

            foreach (var ci in combine)
            {
                if (ci.mesh != null && ci.mesh.m_UV.Length > 0)
                    anyUV = true;
            }

            foreach (var ci in combine)
            {
                Mesh m = ci.mesh;
                if (m == null)
                    continue;
                int offset = verts.Count;
                foreach (var v in m.m_Vertices)
                    verts.Add(useMatrices ? ci.transform.MultiplyPoint3x4(v) : v);
                if (anyUV)
                {
                    for (int i = 0; i < m.m_Vertices.Length; i++)
                        uvs.Add(i < m.m_UV.Length ? m.m_UV[i] : Vector2.zero);
                }
                int index = ci.subMeshIndex;
                int[] source = index >= 0 && index < m.m_SubMeshes.Count ? m.m_SubMeshes[index] : new int[0];
                var shifted = new int[source.Length];
                for (int i = 0; i < source.Length; i++)
                    shifted[i] = source[i] + offset;
                if (mergeSubMeshes)
                    merged.AddRange(shifted);
                else
                    subs.Add(shifted);
            }

            m_Vertices = verts.ToArray();
            m_UV = uvs.ToArray();
            m_SubMeshes.Clear();
            if (mergeSubMeshes)
                m_SubMeshes.Add(merged.ToArray());
            else
                m_SubMeshes.AddRange(subs);
            if (m_SubMeshes.Count == 0)
                m_SubMeshes.Add(new int[0]);
            RecalculateBounds();
        }
    }

    public class Shader : Object
    {
        public Shader()
        {
        }

        /// <summary>Every shader is found: a Shader carrying the asked name.</summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    /// <summary>Keeps its shader, textures, offsets and the values set on it.</summary>
    public class Material : Object
    {
        private readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();

        public Material()
        {
        }

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            if (source == null)
                return;
            name = source.name;
            shader = source.shader;
            mainTexture = source.mainTexture;
            mainTextureOffset = source.mainTextureOffset;
            mainTextureScale = source.mainTextureScale;
            color = source.color;
            foreach (var kv in source.m_Floats)
                m_Floats[kv.Key] = kv.Value;
        }

        public Shader shader { get; set; }
        public Texture mainTexture { get; set; }
        public Vector2 mainTextureOffset { get; set; } = Vector2.zero;
        public Vector2 mainTextureScale { get; set; } = Vector2.one;
        public Color color { get; set; } = Color.white;

        public void SetFloat(string name, float value) => m_Floats[name] = value;
    }

    /// <summary>A blank texture is 100x100; nothing is stored in it.</summary>
    public class Texture : Object
    {
        public virtual int width { get; set; } = 100;
        public virtual int height { get; set; } = 100;
    }

    public class Texture2D : Texture
    {
        public Texture2D()
        {
        }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// The format and mip chain are ignored here; Unity uses them for the texture it creates.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
            : this(width, height)
        {
        }

        /// <summary>No pixels here; reading from the screen or RenderTexture.active does nothing.</summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
        {
        }

        /// <summary>
        /// Does nothing here; Unity uploads the changed pixels to the GPU.
        /// </summary>
        public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false)
        {
        }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture()
        {
        }

        /// <summary>
        /// depth is ignored in this stub; in Unity it sets the bits of the depth buffer.
        /// </summary>
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }

        public static RenderTexture active { get; set; }
    }

    /// <summary>A blank sprite is 100x100 pixels at 100 pixels per unit: one unit square, centred.</summary>
    public class Sprite : Object
    {
        public Rect rect { get; private set; } = new Rect(0f, 0f, 100f, 100f);
        /// <summary>In pixels from the rect's bottom-left corner.</summary>
        public Vector2 pivot { get; private set; } = new Vector2(50f, 50f);
        public float pixelsPerUnit { get; private set; } = 100f;

        public Bounds bounds
        {
            get
            {
                Vector2 size = rect.size / pixelsPerUnit;
                Vector2 center = (rect.size / 2f - pivot) / pixelsPerUnit;
                return new Bounds(new Vector3(center.x, center.y, 0f), new Vector3(size.x, size.y, 0f));
            }
        }
    }

    /// <summary>No sound data; a blank clip lasts 0 seconds unless code or a scene sets its length.</summary>
    public class AudioClip : Object
    {
        /// <summary>
        /// Settable here; in Unity length is read-only and comes from the clip's data.
        /// </summary>
        public float length { get; set; }
    }

    public class GUIContent
    {
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        /// <summary>
        /// Both draw nothing in this stub; Unity draws them in the Scene view.
        /// </summary>
        public static void DrawCube(Vector3 center, Vector3 size)
        {
        }

        public static void DrawIcon(Vector3 center, string name, bool allowScaling = true)
        {
        }
    }

    public static class Physics
    {
        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
    }
}
