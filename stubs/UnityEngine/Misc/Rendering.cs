// Stand-in for the Unity engine: renderers, materials, shaders, meshes and sprites (plain stand-ins that keep the values set; nothing is drawn).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] sharedMaterialsValue = new Material[0];
        List<Material> ownInstances = new List<Material>();

        public bool enabled { get; set; } = true;

        // Nothing is culled by a camera, so a renderer counts as visible while it is switched on.
        public bool isVisible
        {
            get { return enabled && gameObject.activeInHierarchy; }
        }

        public Material sharedMaterial
        {
            get { return sharedMaterialsValue.Length > 0 ? sharedMaterialsValue[0] : null; }
            set
            {
                if (sharedMaterialsValue.Length == 0)
                {
                    sharedMaterialsValue = new Material[1];
                }
                sharedMaterialsValue[0] = value;
            }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])sharedMaterialsValue.Clone(); }
            set { sharedMaterialsValue = value == null ? new Material[0] : (Material[])value.Clone(); }
        }

        // Like Unity, the first read gives this renderer its own copy of the shared material.
        public Material material
        {
            get
            {
                if (sharedMaterialsValue.Length == 0 || sharedMaterialsValue[0] == null)
                {
                    return null;
                }
                return OwnInstance(0);
            }
            set
            {
                sharedMaterial = value;
                if (value != null && !ownInstances.Contains(value))
                {
                    ownInstances.Add(value);
                }
            }
        }

        public Material[] materials
        {
            get
            {
                var result = new Material[sharedMaterialsValue.Length];
                for (int i = 0; i < result.Length; i++)
                {
                    result[i] = sharedMaterialsValue[i] == null ? null : OwnInstance(i);
                }
                return result;
            }
            set
            {
                sharedMaterials = value;
                foreach (Material m in sharedMaterialsValue)
                {
                    if (m != null && !ownInstances.Contains(m))
                    {
                        ownInstances.Add(m);
                    }
                }
            }
        }

        // The world-space box around what this renderer shows.
        public Bounds bounds
        {
            get { return BoundsUtility.ToWorld(LocalBounds(), transform); }
        }

        internal virtual Bounds LocalBounds()
        {
            return new Bounds(Vector3.zero, Vector3.zero);
        }

        Material OwnInstance(int index)
        {
            Material current = sharedMaterialsValue[index];
            if (!ownInstances.Contains(current))
            {
                Material copy = new Material(current);
                copy.name = current.name + " (Instance)";
                sharedMaterialsValue[index] = copy;
                ownInstances.Add(copy);
                current = copy;
            }
            return current;
        }
    }

    public class MeshRenderer : Renderer
    {
        internal override Bounds LocalBounds()
        {
            MeshFilter filter = GetComponent<MeshFilter>();
            Mesh mesh = filter != null ? filter.sharedMesh : null;
            return mesh != null ? mesh.bounds : base.LocalBounds();
        }
    }

    public class SkinnedMeshRenderer : Renderer
    {
        Transform[] bonesValue = new Transform[0];

        public Mesh sharedMesh { get; set; }

        public bool updateWhenOffscreen { get; set; }

        public Transform[] bones
        {
            get { return (Transform[])bonesValue.Clone(); }
            set { bonesValue = value == null ? new Transform[0] : (Transform[])value.Clone(); }
        }

        /// <summary>
        /// The box comes from the mesh's rest pose alone, and the bones and updateWhenOffscreen
        /// play no part. In Unity, these settings shape the box, which follows the skinned pose.
        /// </summary>
        internal override Bounds LocalBounds()
        {
            return sharedMesh != null ? sharedMesh.bounds : base.LocalBounds();
        }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }

        public Color color { get; set; } = Color.white;

        internal override Bounds LocalBounds()
        {
            return sprite != null ? sprite.bounds : base.LocalBounds();
        }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

        Shader()
        {
        }

        // The game's shaders live in the Unity project, so every name is found; the same name gives the same shader.
        public static Shader Find(string name)
        {
            if (name == null)
            {
                return null;
            }
            if (!shaders.TryGetValue(name, out Shader shader))
            {
                shader = new Shader { name = name };
                shaders[name] = shader;
            }
            return shader;
        }
    }

    public class Material : Object
    {
        const string MainTex = "_MainTex";

        Dictionary<string, Color> colors = new Dictionary<string, Color>();
        Dictionary<string, float> floats = new Dictionary<string, float>();
        Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        Dictionary<string, Vector2> textureScales = new Dictionary<string, Vector2>();

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        // the blank placeholder an asset bundle hands out
        Material()
        {
        }

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            renderQueue = source.renderQueue;
            CopyProperties(source);
        }

        public Shader shader { get; set; }

        public int renderQueue { get; set; } = 2000;

        public Texture mainTexture
        {
            get { return GetTexture(MainTex); }
            set { SetTexture(MainTex, value); }
        }

        public Vector2 mainTextureScale
        {
            get { return textureScales.TryGetValue(MainTex, out Vector2 scale) ? scale : Vector2.one; }
            set { textureScales[MainTex] = value; }
        }

        public void SetColor(string name, Color value)
        {
            colors[name] = value;
        }

        // A colour never set reads as white, the usual default of a shader's colour.
        public Color GetColor(string name)
        {
            return colors.TryGetValue(name, out Color value) ? value : Color.white;
        }

        public void SetFloat(string name, float value)
        {
            floats[name] = value;
        }

        public float GetFloat(string name)
        {
            return floats.TryGetValue(name, out float value) ? value : 0f;
        }

        public void SetTexture(string name, Texture value)
        {
            textures[name] = value;
        }

        Texture GetTexture(string name)
        {
            return textures.TryGetValue(name, out Texture value) ? value : null;
        }

        void CopyProperties(Material source)
        {
            colors = new Dictionary<string, Color>(source.colors);
            floats = new Dictionary<string, float>(source.floats);
            textures = new Dictionary<string, Texture>(source.textures);
            textureScales = new Dictionary<string, Vector2>(source.textureScales);
        }

        internal override Object CloneObject()
        {
            var copy = (Material)base.CloneObject();
            copy.CopyProperties(this);
            return copy;
        }
    }

    public sealed class Sprite : Object
    {
        Sprite()
        {
        }

        public Texture2D texture { get; private set; }

        public Rect rect { get; private set; }

        // The sprite's box in its own space: its size in units, placed around the pivot.
        public Bounds bounds { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            var size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f);
            var center = new Vector3((0.5f - pivot.x) * size.x, (0.5f - pivot.y) * size.y, 0f);
            return new Sprite { texture = texture, rect = rect, bounds = new Bounds(center, size) };
        }
    }

    public sealed class Mesh : Object
    {
        Vector3[] verticesValue = new Vector3[0];
        Vector3[] normalsValue = new Vector3[0];
        Vector2[] uvValue = new Vector2[0];
        List<int[]> subMeshes = new List<int[]> { new int[0] };

        public Vector3[] vertices
        {
            get { return (Vector3[])verticesValue.Clone(); }
            set { verticesValue = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
        }

        public Vector2[] uv
        {
            get { return (Vector2[])uvValue.Clone(); }
            set { uvValue = value == null ? new Vector2[0] : (Vector2[])value.Clone(); }
        }

        // All the triangles of every sub-mesh; setting them leaves one sub-mesh and refits the bounds, as Unity does.
        public int[] triangles
        {
            get
            {
                var all = new List<int>();
                foreach (int[] subMesh in subMeshes)
                {
                    all.AddRange(subMesh);
                }
                return all.ToArray();
            }
            set
            {
                subMeshes = new List<int[]> { value == null ? new int[0] : (int[])value.Clone() };
                RecalculateBounds();
            }
        }

        public int subMeshCount
        {
            get { return subMeshes.Count; }
        }

        public int blendShapeCount
        {
            // Always 0 in this stub. Unity reports the number of blend shapes the mesh holds.
            get { return 0; }
        }

        public Bounds bounds { get; set; }

        public void RecalculateBounds()
        {
            if (verticesValue.Length == 0)
            {
                bounds = new Bounds(Vector3.zero, Vector3.zero);
                return;
            }
            var result = new Bounds(verticesValue[0], Vector3.zero);
            foreach (Vector3 vertex in verticesValue)
            {
                result.Encapsulate(vertex);
            }
            bounds = result;
        }

        // Each vertex gets the normalized sum of the normals of the triangles around it.
        public void RecalculateNormals()
        {
            var sums = new Vector3[verticesValue.Length];
            foreach (int[] subMesh in subMeshes)
            {
                for (int i = 0; i + 2 < subMesh.Length; i += 3)
                {
                    int a = subMesh[i], b = subMesh[i + 1], c = subMesh[i + 2];
                    if (a >= sums.Length || b >= sums.Length || c >= sums.Length)
                    {
                        continue;
                    }
                    Vector3 normal = Vector3.Cross(verticesValue[b] - verticesValue[a], verticesValue[c] - verticesValue[a]);
                    sums[a] += normal;
                    sums[b] += normal;
                    sums[c] += normal;
                }
            }
            for (int i = 0; i < sums.Length; i++)
            {
                sums[i] = sums[i].normalized;
            }
            normalsValue = sums;
        }

        // Joins the given sub-meshes into this mesh, one after the other (transforms are not applied).
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
        {
            var newVertices = new List<Vector3>();
            var newUv = new List<Vector2>();
            var newSubMeshes = new List<int[]>();
            var merged = new List<int>();
            foreach (CombineInstance instance in combine)
            {
                if (instance.mesh == null)
                {
                    continue;
                }
                Mesh source = instance.mesh;
                int offset = newVertices.Count;
                newVertices.AddRange(source.verticesValue);
                newUv.AddRange(source.uvValue.Length == source.verticesValue.Length ? source.uvValue : new Vector2[source.verticesValue.Length]);
                int[] subMesh = instance.subMeshIndex >= 0 && instance.subMeshIndex < source.subMeshes.Count ? source.subMeshes[instance.subMeshIndex] : new int[0];
                var shifted = new int[subMesh.Length];
                for (int i = 0; i < subMesh.Length; i++)
                {
                    shifted[i] = subMesh[i] + offset;
                }
                if (mergeSubMeshes)
                {
                    merged.AddRange(shifted);
                }
                else
                {
                    newSubMeshes.Add(shifted);
                }
            }
            verticesValue = newVertices.ToArray();
            uvValue = newUv.ToArray();
            // The combined mesh gets no normals here. Unity carries each source mesh's normals
            // into the result.
            normalsValue = new Vector3[0];
            subMeshes = mergeSubMeshes || newSubMeshes.Count == 0 ? new List<int[]> { merged.ToArray() } : newSubMeshes;
            RecalculateBounds();
        }

        internal override Object CloneObject()
        {
            var copy = (Mesh)base.CloneObject();
            copy.subMeshes = new List<int[]>(subMeshes);
            return copy;
        }
    }

    public struct CombineInstance
    {
        public Mesh mesh { get; set; }

        public int subMeshIndex { get; set; }
    }

    public sealed class MeshFilter : Component
    {
        Mesh ownInstance;

        public Mesh sharedMesh { get; set; }

        // Like Unity, the first read gives this filter its own copy of the shared mesh.
        public Mesh mesh
        {
            get
            {
                if (sharedMesh == null)
                {
                    return null;
                }
                if (!ReferenceEquals(sharedMesh, ownInstance))
                {
                    Mesh copy = (Mesh)sharedMesh.CloneObject();
                    copy.name = sharedMesh.name + " Instance";
                    sharedMesh = copy;
                    ownInstance = copy;
                }
                return sharedMesh;
            }
            set
            {
                sharedMesh = value;
                ownInstance = value;
            }
        }
    }

    // World-space boxes of local boxes, by their eight corners.
    static class BoundsUtility
    {
        internal static Bounds ToWorld(Bounds local, Transform transform)
        {
            Vector3 min = local.min;
            Vector3 max = local.max;
            Bounds result = new Bounds(transform.TransformPoint(min), Vector3.zero);
            for (int i = 1; i < 8; i++)
            {
                var corner = new Vector3((i & 1) == 0 ? min.x : max.x, (i & 2) == 0 ? min.y : max.y, (i & 4) == 0 ? min.z : max.z);
                result.Encapsulate(transform.TransformPoint(corner));
            }
            return result;
        }
    }
}
