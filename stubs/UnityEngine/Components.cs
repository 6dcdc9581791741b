// Stand-in for the Unity engine: physics, renderer, particle, text and sound components. They keep
// what would be drawn or played; nothing is drawn and no sound is made.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity;
    }

    /// <summary>
    /// A box of the given size, scaled by its transform.
    /// </summary>
    public class Collider : Component
    {
        public Vector3 size = Vector3.one;
        public bool isTrigger;
    }

    public class Collision
    {
        public Collision(Collider collider)
        {
            this.collider = collider;
        }

        /// <summary>
        /// The other object's collider.
        /// </summary>
        public Collider collider { get; }
    }

    public class Texture : Object
    {
        public Texture(string name)
        {
            this.name = name;
        }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        private readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

        public Material(string name)
        {
            this.name = name;
        }

        public Material(Material source)
        {
            name = source.name + " (Instance)";
            color = source.color;
            textures = new Dictionary<string, Texture>(source.textures);
        }

        public void SetTexture(string name, Texture texture) => textures[name] = texture;

        public Texture GetTexture(string name) => textures.GetValueOrDefault(name);
    }

    public class MeshRenderer : Component
    {
        private Material shared;
        private bool ownCopy;

        /// <summary>
        /// Reading gives this renderer its own copy of the material set last, as the engine does.
        /// </summary>
        public Material material
        {
            get
            {
                if(!ownCopy && shared != null)
                {
                    shared = new Material(shared);
                    ownCopy = true;
                }
                return shared;
            }
            set
            {
                shared = value;
                ownCopy = false;
            }
        }
    }

    public struct GradientColorKey
    {
        public Color color;
        public float time;

        public GradientColorKey(Color color, float time)
        {
            this.color = color;
            this.time = time;
        }
    }

    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;

        public GradientAlphaKey(float alpha, float time)
        {
            this.alpha = alpha;
            this.time = time;
        }
    }

    public class Gradient
    {
        public GradientColorKey[] colorKeys;
        public GradientAlphaKey[] alphaKeys = { new GradientAlphaKey(1, 0), new GradientAlphaKey(1, 1) };

        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
        {
            this.colorKeys = colorKeys;
            this.alphaKeys = alphaKeys;
        }
    }

    public class TrailRenderer : Component
    {
        public Gradient colorGradient = new Gradient();

        /// <summary>
        /// Clears the trail's points; this stand-in keeps none.
        /// </summary>
        public void Clear()
        {
        }
    }

    public class ParticleSystem : Component
    {
        public Color startColor = Color.white;

        /// <summary>
        /// Starts the particles; this stand-in draws none.
        /// </summary>
        public void Play()
        {
        }
    }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
    }

    /// <summary>
    /// Plays nothing: there is no sound device. It counts the plays.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public int playCount;

        public void Play() => playCount++;
    }
}
