// Engine stand-in: Unity's rendering parts (Texture, Sprite, Font, Material, Shader, Mesh, renderers, TextMesh,
// ParticleSystem, Light) as plain holders of what the code sets and reads; nothing is drawn.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public enum FontStyle
    {
        Normal = 0,
        Bold = 1,
        Italic = 2,
        BoldAndItalic = 3,
    }

    public enum TextAnchor
    {
        UpperLeft = 0,
        UpperCenter = 1,
        UpperRight = 2,
        MiddleLeft = 3,
        MiddleCenter = 4,
        MiddleRight = 5,
        LowerLeft = 6,
        LowerCenter = 7,
        LowerRight = 8,
    }

    public enum ScaleMode
    {
        StretchToFill = 0,
        ScaleAndCrop = 1,
        ScaleToFit = 2,
    }

    public enum TextAlignment
    {
        Left = 0,
        Center = 1,
        Right = 2,
    }

    public enum TextureWrapMode
    {
        Repeat = 0,
        Clamp = 1,
        Mirror = 2,
        MirrorOnce = 3,
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public TextureWrapMode wrapMode { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        static Texture2D s_White;
        static Texture2D s_Black;

        public static Texture2D whiteTexture => s_White ?? (s_White = new Texture2D(4, 4) { name = "white" });
        public static Texture2D blackTexture => s_Black ?? (s_Black = new Texture2D(4, 4) { name = "black" });
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture == null ? "" : texture.name };
        }
    }

    public class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }

        public int fontSize { get; set; }
    }

    public class Shader : Object
    {
        // There are no shaders here: every name is found, as a shader of that name.
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        struct Property
        {
            public string name;
            public object value;
        }

        // A list, not a dictionary, so that a copy made by Instantiate gets its own.
        List<Property> m_Properties = new List<Property>();

        public Shader shader { get; set; }

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader == null ? "" : shader.name;
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            m_Properties = new List<Property>(source.m_Properties);
        }

        int IndexOf(string propertyName)
        {
            for (int i = 0; i < m_Properties.Count; i++)
            {
                if (m_Properties[i].name == propertyName) return i;
            }
            return -1;
        }

        void Set(string propertyName, object value)
        {
            int i = IndexOf(propertyName);
            var p = new Property { name = propertyName, value = value };
            if (i < 0) m_Properties.Add(p);
            else m_Properties[i] = p;
        }

        T Get<T>(string propertyName, T fallback)
        {
            int i = IndexOf(propertyName);
            return i >= 0 && m_Properties[i].value is T ? (T)m_Properties[i].value : fallback;
        }

        // A property the material holds: _Color and _MainTex always, others once set.
        public bool HasProperty(string propertyName) =>
            propertyName == "_Color" || propertyName == "_MainTex" || IndexOf(propertyName) >= 0;

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        public void SetColor(string propertyName, Color value) { Set(propertyName, value); }
        public Color GetColor(string propertyName) => Get(propertyName, propertyName == "_Color" ? Color.white : Color.black);
        public void SetFloat(string propertyName, float value) { Set(propertyName, value); }
        public float GetFloat(string propertyName) => Get(propertyName, 0f);
        public void SetTexture(string propertyName, Texture value) { Set(propertyName, value); }
        public Texture GetTexture(string propertyName) => Get<Texture>(propertyName, null);
    }

    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public int[] triangles { get; set; } = new int[0];
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }

        public Mesh mesh
        {
            get { return sharedMesh; }
            set { sharedMesh = value; }
        }
    }

    public class Renderer : Component
    {
        // renderer.material gives this renderer its own copy of the shared material on first use, as in Unity.
        static readonly ConditionalWeakTable<Renderer, Material> s_Instances = new ConditionalWeakTable<Renderer, Material>();

        Material[] m_SharedMaterials = new Material[0];

        public bool enabled { get; set; } = true;

        public Bounds bounds => new Bounds(transform.position, Vector3.zero);

        public Material sharedMaterial
        {
            get { return m_SharedMaterials.Length > 0 ? m_SharedMaterials[0] : null; }
            set
            {
                s_Instances.Remove(this);
                if (m_SharedMaterials.Length == 0) m_SharedMaterials = new Material[1];
                m_SharedMaterials[0] = value;
            }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])m_SharedMaterials.Clone(); }
            set
            {
                s_Instances.Remove(this);
                m_SharedMaterials = value == null ? new Material[0] : (Material[])value.Clone();
            }
        }

        public Material material
        {
            get
            {
                Material shared = sharedMaterial;
                if (shared == null) return null;
                Material own;
                if (s_Instances.TryGetValue(this, out own) && own == shared) return own;
                own = new Material(shared) { name = shared.name + " (Instance)" };
                m_SharedMaterials[0] = own;
                s_Instances.AddOrUpdate(this, own);
                return own;
            }
            set { sharedMaterial = value; }
        }

        public Material[] materials
        {
            get
            {
                Material first = material;
                var copies = new Material[m_SharedMaterials.Length];
                for (int i = 0; i < copies.Length; i++) copies[i] = i == 0 ? first : m_SharedMaterials[i];
                return copies;
            }
            set { sharedMaterials = value; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
        public Font font { get; set; }
        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
        public float characterSize { get; set; } = 1f;
        public TextAnchor anchor { get; set; }
        public TextAlignment alignment { get; set; }
    }

    public class ParticleSystem : Component
    {
        public struct EmissionModule
        {
            internal ParticleSystem m_Owner;

            public bool enabled
            {
                get { return m_Owner.m_Emitting; }
                set { m_Owner.m_Emitting = value; }
            }
        }

        bool m_Playing;
        bool m_Emitting = true;

        public bool isPlaying => m_Playing;
        public bool isStopped => !m_Playing;

        // Emitted and not yet cleared; nothing ages or dies here.
        public int particleCount { get; private set; }

        public EmissionModule emission => new EmissionModule { m_Owner = this };

        public void Play() { m_Playing = true; }

        public void Stop() { m_Playing = false; }

        public void Clear() { particleCount = 0; }

        public void Emit(int count)
        {
            if (count > 0) particleCount += count;
        }
    }

    public enum LightType
    {
        Spot = 0,
        Directional = 1,
        Point = 2,
    }

    public class Light : Behaviour
    {
        public LightType type { get; set; } = LightType.Point;
        public Color color { get; set; } = Color.white;
        public float intensity { get; set; } = 1f;
        public float range { get; set; } = 10f;
    }
}
