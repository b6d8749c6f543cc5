// Stands in for the Unity engine: objects, the scene they live in, Instantiate and Destroy.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;
        internal virtual bool alive => !destroyed;
        internal Object shallow_copy() => (Object)MemberwiseClone();

        /// <summary>As in Unity, a destroyed object equals null.</summary>
        public static bool operator ==(Object a, Object b)
        {
            bool a_null = (object)a == null || !a.alive, b_null = (object)b == null || !b.alive;
            return a_null || b_null ? a_null && b_null : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// Copies the whole hierarchy of original with its components, named name(Clone), into the scene.
        /// References that lead inside the copied hierarchy point at the copies.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var copies = new Dictionary<Object, Object>();
            GameObject copy = source.copy(copies);
            copy.name = source.name + "(Clone)";
            copy.transform.parent_t = null;
            foreach (Component c in copies.Values.OfType<Component>())
                for (System.Type type = c.GetType(); type != typeof(Object); type = type.BaseType)
                    foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (f.GetValue(c) is Object o && copies.TryGetValue(o, out Object o_copy))
                            f.SetValue(c, o_copy);
            Engine.roots.Add(copy);
            Engine.awake(copy);
            return (T)copies[original];
        }

        /// <summary>The object and its children are gone before the next frame starts.</summary>
        public static void Destroy(Object obj) => Engine.doomed.Add((GameObject)obj);

        public static T FindObjectOfType<T>() where T : Object => Engine.active<T>().FirstOrDefault();
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        internal bool active_self = true;
        internal List<Component> components = new List<Component>();
        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public bool activeSelf => active_self;
        public bool activeInHierarchy => active_self && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>A new object in the scene, at its root.</summary>
        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            Engine.roots.Add(this);
        }

        /// <summary>
        /// Only sets the flag; unlike Unity, no OnEnable or OnDisable message is sent.
        /// </summary>
        public void SetActive(bool value) => active_self = value;

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            if (activeInHierarchy && Engine.in_scene(this)) Engine.send(c, "Awake");
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T GetComponentInChildren<T>() where T : class =>
            !activeInHierarchy ? null : GetComponent<T>() ?? transform.children.Select(t => t.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);

        public T GetComponentInParent<T>() where T : class =>
            GetComponent<T>() ?? transform.parent?.gameObject.GetComponentInParent<T>();

        /// <summary>The active object of that name in the scene.</summary>
        public static GameObject Find(string name) => Engine.scene().FirstOrDefault(o => o.name == name);

        /// <summary>
        /// A tag that is not defined gives an empty array in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.scene().Where(o => o.tag == tag).ToArray();

        internal GameObject copy(Dictionary<Object, Object> copies)
        {
            var go = (GameObject)shallow_copy();
            go.components = components.Select<Component, Component>(c =>
            {
                var cc = (Component)c.shallow_copy();
                cc.gameObject = go;
                if (cc is Behaviour b) b.started = false;
                copies[c] = cc;
                return cc;
            }).ToList();
            copies[this] = go;
            go.transform.children = transform.children.Select(t => t.gameObject.copy(copies).transform).ToList();
            go.transform.children.ForEach(t => t.parent_t = go.transform);
            return go;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        internal override bool alive => gameObject.alive;
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() where T : class => gameObject.GetComponentInChildren<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
        internal bool started;
    }

    public class MonoBehaviour : Behaviour { }

    public class Transform : Component
    {
        internal Transform parent_t;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Transform parent => parent_t;
        public Vector3 position
        {
            // No parent's localScale is applied here, while in Unity a scaled parent also scales
            // the child's offset.
            get => parent == null ? localPosition : parent.TransformPoint(localPosition);
            set => localPosition = parent == null ? value : parent.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;

        /// <summary>A point from this transform's space to the world (scale is not applied).</summary>
        public Vector3 TransformPoint(Vector3 p) => position + rotation * p;
        /// <summary>
        /// Ignores localScale too, whereas Unity's InverseTransformPoint also divides by the scale.
        /// </summary>
        public Vector3 InverseTransformPoint(Vector3 p) => Quaternion.Inverse(rotation) * (p - position);

        public void SetPositionAndRotation(Vector3 position, Quaternion rotation)
        {
            this.position = position;
            this.rotation = rotation;
        }

        /// <summary>Keeps the world position and rotation.</summary>
        public void SetParent(Transform p)
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            if (parent == null) Engine.roots.Remove(gameObject); else parent.children.Remove(this);
            parent_t = p;
            if (p == null) Engine.roots.Add(gameObject); else p.children.Add(this);
            SetPositionAndRotation(pos, rot);
        }

        public void LookAt(Vector3 target) => rotation = Quaternion.LookRotation(target - position);
        public void LookAt(Transform target) => LookAt(target.position);

        /// <summary>The direct child of that name, active or not.</summary>
        public Transform Find(string name) => children.FirstOrDefault(t => t.gameObject.name == name);
    }
}
