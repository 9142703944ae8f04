// Engine stand-in: Unity's rendering parts (Texture, Sprite, Material, Mesh, renderers, TextMesh, ParticleSystem)
// as plain holders of what the code sets and reads; nothing is drawn.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public enum TextureWrapMode
    {
        Repeat = 0,
        Clamp = 1,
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
    }

    public class Sprite : Object
    {
    }

    public class Shader : Object
    {
    }

    public class Material : Object
    {
        struct Property
        {
            public string name;
            public Color value;
        }

        // A list, not a dictionary, so that a copy made by Instantiate gets a list of its own.
        List<Property> m_Properties = new List<Property>();

        public Material(Shader shader)
        {
            name = shader == null ? "" : shader.name;
        }

        public Material(Material source)
        {
            name = source.name;
            m_Properties = new List<Property>(source.m_Properties);
        }

        int IndexOf(string propertyName) => m_Properties.FindIndex(p => p.name == propertyName);

        // With no shader to ask, a material has the properties that were set on it.
        public bool HasProperty(string propertyName) => IndexOf(propertyName) >= 0;

        public void SetColor(string propertyName, Color value)
        {
            int i = IndexOf(propertyName);
            var p = new Property { name = propertyName, value = value };
            if (i < 0) m_Properties.Add(p);
            else m_Properties[i] = p;
        }

        public Color GetColor(string propertyName)
        {
            int i = IndexOf(propertyName);
            return i < 0 ? Color.black : m_Properties[i].value;
        }
    }

    public class Mesh : Object
    {
    }

    public class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
    }

    public class Renderer : Component
    {
        // renderer.material gives this renderer its own copy of the shared material on first use, as in Unity.
        static readonly ConditionalWeakTable<Renderer, Material> s_Instances = new ConditionalWeakTable<Renderer, Material>();

        Material m_Shared;

        public bool enabled { get; set; } = true;

        public Material sharedMaterial
        {
            get { return m_Shared; }
            set
            {
                s_Instances.Remove(this);
                m_Shared = value;
            }
        }

        public Material material
        {
            get
            {
                if (m_Shared == null) return null;
                Material own;
                if (s_Instances.TryGetValue(this, out own) && own == m_Shared) return own;
                own = new Material(m_Shared) { name = m_Shared.name + " (Instance)" };
                m_Shared = own;
                s_Instances.AddOrUpdate(this, own);
                return own;
            }
            set { sharedMaterial = value; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
    }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";
    }

    public class ParticleSystem : Component
    {
        public void Emit(int count)
        {
        }
    }
}
