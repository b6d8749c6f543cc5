// Stands in for the Unity engine: the frame loop that sends the scripts their messages, the plain physics and
// triggers, Time, Input and SceneManager. Engine holds the few calls a host makes to act as the engine.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static List<GameObject> roots = new List<GameObject>();
        internal static HashSet<GameObject> doomed = new HashSet<GameObject>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        static HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        internal static HashSet<KeyCode> keys_down = new HashSet<KeyCode>();
        static Dictionary<(System.Type, string), MethodInfo> methods = new Dictionary<(System.Type, string), MethodInfo>();

        /// <summary>The scene SceneManager.LoadScene last asked for; -1 while none was.</summary>
        public static int LoadedScene = -1;

        /// <summary>An empty scene, running at full speed.</summary>
        public static void Clear()
        {
            roots.Clear();
            doomed.Clear();
            touching.Clear();
            pressed.Clear();
            LoadedScene = -1;
            Time.timeScale = 1;
        }

        /// <summary>Takes go out of the scene: a prefab, which gets no messages and which Find does not see.</summary>
        public static GameObject Asset(GameObject go)
        {
            roots.Remove(go);
            return go;
        }

        /// <summary>The key reads as pressed down during the next frame.</summary>
        public static void Press(KeyCode key) => pressed.Add(key);

        /// <summary>One frame: pending Starts, a physics step unless paused, Update and LateUpdate, sounds.</summary>
        public static void Frame()
        {
            sweep();
            for (List<Behaviour> fresh; (fresh = active<Behaviour>().Where(b => b.enabled && !b.started).ToList()).Count > 0;)
                foreach (Behaviour b in fresh)
                {
                    b.started = true;
                    send(b, "Start");
                }
            if (Time.timeScale > 0)
            {
                Time.deltaTime = 0.02f;
                send_all("FixedUpdate");
                foreach (Rigidbody body in active<Rigidbody>()) body.step(Time.deltaTime);
                triggers();
            }
            Time.deltaTime = 0.02f * Time.timeScale;
            keys_down = pressed;
            pressed = new HashSet<KeyCode>();
            send_all("Update");
            send_all("LateUpdate");
            foreach (AudioSource source in active<AudioSource>()) source.time += 0.02f;
            keys_down.Clear();
            sweep();
        }

        internal static bool in_scene(GameObject go)
        {
            while (go.transform.parent != null) go = go.transform.parent.gameObject;
            return roots.Contains(go);
        }

        /// <summary>The active objects of the scene.</summary>
        internal static IEnumerable<GameObject> scene() => roots.ToList().SelectMany(active_tree);

        static IEnumerable<GameObject> active_tree(GameObject go) =>
            go.active_self && go.alive ? go.transform.children.ToList().SelectMany(t => active_tree(t.gameObject)).Prepend(go) : Enumerable.Empty<GameObject>();

        internal static IEnumerable<T> active<T>() => scene().SelectMany(o => o.components.OfType<T>()).ToList();

        /// <summary>Awake for every component of the active part of a hierarchy that has just come into the scene.</summary>
        internal static void awake(GameObject go)
        {
            foreach (Component c in active_tree(go).SelectMany(o => o.components).ToList()) send(c, "Awake");
        }

        internal static void send(Component c, string message, params object[] args)
        {
            if (!methods.TryGetValue((c.GetType(), message), out MethodInfo m))
                methods[(c.GetType(), message)] = m = c.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            m?.Invoke(c, BindingFlags.DoNotWrapExceptions, null, args, null);
        }

        static void send_all(string message)
        {
            foreach (Behaviour b in active<Behaviour>())
                if (b.enabled && b.started && b.gameObject.activeInHierarchy) send(b, message);
        }

        /// <summary>OnTriggerEnter to both objects when a trigger starts to overlap another collider.</summary>
        static void triggers()
        {
            List<Collider> colliders = active<Collider>().ToList();
            var now = new HashSet<(Collider, Collider)>(
                from t in colliders where t.isTrigger
                from c in colliders where !c.isTrigger && t.overlaps(c)
                select (t, c));
            foreach ((Collider t, Collider c) in now.Except(touching).ToList())
            {
                foreach (Component script in t.gameObject.components.ToList()) send(script, "OnTriggerEnter", c);
                foreach (Component script in c.gameObject.components.ToList()) send(script, "OnTriggerEnter", t);
            }
            touching = now;
        }

        static void sweep()
        {
            foreach (GameObject go in doomed.ToList())
            {
                if (go.transform.parent == null) roots.Remove(go); else go.transform.parent.children.Remove(go.transform);
                mark(go);
            }
            doomed.Clear();
        }

        static void mark(GameObject go)
        {
            go.destroyed = true;
            go.transform.children.ForEach(t => mark(t.gameObject));
        }
    }

    public static class Time
    {
        /// <summary>0.02 in FixedUpdate; 0.02 × timeScale in Update and LateUpdate.</summary>
        public static float deltaTime;
        /// <summary>0 stops the physics steps and so FixedUpdate.</summary>
        public static float timeScale = 1;
    }

    public enum KeyCode { Escape = 27 }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => Engine.keys_down.Contains(key);
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The scene's objects are destroyed; the host reads the scene asked for in Engine.LoadedScene.</summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            Engine.LoadedScene = sceneBuildIndex;
            Engine.roots.ForEach(go => Engine.doomed.Add(go));
        }
    }
}
