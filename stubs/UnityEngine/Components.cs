// Stands in for the Unity engine: the components and assets the scripts use. No renderer and no physics
// engine: a Rigidbody turns forces into velocities and velocities into position and a turn about the up axis.
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public float mass = 1;
        public float drag;
        public float angularDrag = 0.05f;
        public Vector3 velocity;
        public Vector3 angularVelocity;
        Vector3 force, torque;

        public void AddForce(Vector3 f) => force += f;
        /// <summary>The mass stands for the inertia about every axis.</summary>
        public void AddTorque(Vector3 t) => torque += t;

        internal void step(float dt)
        {
            velocity = (velocity + force / mass * dt) * Mathf.Clamp01(1 - drag * dt);
            angularVelocity = (angularVelocity + torque / mass * dt) * Mathf.Clamp01(1 - angularDrag * dt);
            force = torque = Vector3.zero;
            transform.position += velocity * dt;
            transform.rotation = Quaternion.AngleAxis(angularVelocity.y * dt * Mathf.Rad2Deg, Vector3.up) * transform.rotation;
        }
    }

    public class Collider : Component
    {
        public bool isTrigger;
        internal virtual bool overlaps(Collider other) => false;
    }

    /// <summary>A box about the object's position, along the world's axes.</summary>
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1, 1, 1);

        internal override bool overlaps(Collider other)
        {
            if (!(other is BoxCollider b)) return false;
            Vector3 d = transform.position + center - b.transform.position - b.center, reach = (size + b.size) / 2;
            return Mathf.Abs(d.x) < reach.x && Mathf.Abs(d.y) < reach.y && Mathf.Abs(d.z) < reach.z;
        }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    /// <summary>Plays silently: a clip plays for its length. With playOnAwake a clip plays when the source wakes.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool playOnAwake = true;
        internal float time = float.MaxValue;

        public bool isPlaying => clip != null && time < clip.length;
        public void Play() => time = 0;

        void Awake()
        {
            if (playOnAwake && clip != null) Play();
        }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
    }

    public class Renderer : Component
    {
        public Material sharedMaterial;
    }

    public class Canvas : Behaviour { }

    public class Material : Object
    {
        readonly System.Collections.Generic.Dictionary<string, object> properties = new System.Collections.Generic.Dictionary<string, object>();
        public void SetColor(string name, Color value) => properties[name] = value;
        public Color GetColor(string name) => (Color)properties[name];
        public void SetTexture(string name, Texture value) => properties[name] = value;
        public Texture GetTexture(string name) => (Texture)properties[name];
    }

    public class Texture : Object { }

    public class Cubemap : Texture { }

    public class Sprite : Object { }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = new Color(1, 1, 1, 1);
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }
}
