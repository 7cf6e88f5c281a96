// Stand-in of the game engine (UnityEngine): a plain frame loop with only the members that the
// scripts in src/ call, so that they run here. No rendering. See ../shared/engine.md.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }

        public static void Destroy(Object obj, float t) { Engine.destroys.Add((obj, Time.time + t)); }

        // The copy is active, as an instance of a prefab is, whatever the original's state.
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = Copy(original, null);
            copy.transform.position = position;
            // Unity's Instantiate gives a clone with the original's active state. This stub always
            // activates the copy.
            copy.SetActive(true);
            return copy;
        }

        static GameObject Copy(GameObject original, Transform parent)
        {
            GameObject copy = new GameObject(original.name) { tag = original.tag, layer = original.layer };
            copy.active = false;
            copy.transform.SetParent(parent);
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localEulerAngles = original.transform.localEulerAngles;
            foreach (Component c in original.components.Where(c => !(c is Transform)))
            {
                // A shallow copy, so reference fields still point at the original's objects. Unity
                // remaps references inside the instantiated hierarchy to the clone.
                Component k = (Component)c.MemberwiseClone();
                if (k is MonoBehaviour m) m.awoken = m.started = false;
                copy.Attach(k);
            }
            foreach (Transform child in original.transform.children.ToList())
                Copy(child.gameObject, copy.transform).active = child.gameObject.active;
            return copy;
        }

        public static T[] FindObjectsOfType<T>() where T : Component
        {
            return Engine.Live<T>().ToArray();
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        public Transform transform;
        internal bool active = true;
        internal List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = Attach(new Transform());
        }

        public bool activeSelf { get { return active; } }

        internal bool activeInHierarchy
        {
            get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            active = value;
            Engine.Awaken();
        }

        internal T Attach<T>(T c) where T : Component
        {
            c.gameObject = this;
            components.Add(c);
            Engine.components.Add(c);
            return c;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = Attach(new T());
            Engine.Awaken();
            return c;
        }

        public T GetComponent<T>() where T : Component
        {
            return components.OfType<T>().FirstOrDefault();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public void Invoke(string methodName, float time)
        {
            Engine.invokes.Add((this, methodName, Time.time + time));
        }

        public void StartCoroutine(IEnumerator routine)
        {
            // Only WaitForSeconds delays a step. Any other yielded value, including a nested
            // routine, resumes on the next frame, whereas Unity waits for a yielded coroutine.
            // Nothing is returned, unlike Unity's Coroutine.
            Engine.Step(routine);
        }
    }

    public class Transform : Component
    {
        internal List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }
        public Vector3 localPosition, localEulerAngles;

        public Vector3 position
        {
            // Adds local offsets only and ignores the parents' rotation and scale, which Unity
            // applies.
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }

        /// <summary>
        /// Adds the angles straight onto localEulerAngles, which can grow without bound. Unity
        /// composes rotations and reports Euler angles within 0 to 360.
        /// </summary>
        public void Rotate(float x, float y, float z) { localEulerAngles += new Vector3(x, y, z); }

        public void LookAt(Transform target) { } // nothing is drawn, so facing changes nothing

        public Transform GetChild(int index) { return children[index]; }

        /// <summary>
        /// Matches only a direct child's exact name. Unity's Find also accepts slash-separated
        /// paths to deeper children.
        /// </summary>
        public Transform Find(string n) { return children.FirstOrDefault(c => c.name == n); }

        // Keeps the world position, as the engine does.
        public void SetParent(Transform p)
        {
            Vector3 world = position;
            parent?.children.Remove(this);
            parent = p;
            p?.children.Add(this);
            position = world;
        }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).magnitude < 1e-5f; }
        public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
        public override bool Equals(object o) { return o is Vector3 v && this == v; }
        public override int GetHashCode() { return 0; }
        public override string ToString() { return "(" + x + ", " + y + ", " + z + ")"; }

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            float distance = (target - current).magnitude;
            return distance <= maxDistanceDelta ? target : current + (target - current) * (maxDistanceDelta / distance);
        }
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static bool operator ==(Vector2 a, Vector2 b) { return new Vector3(a.x, a.y, 0) == new Vector3(b.x, b.y, 0); }
        public static bool operator !=(Vector2 a, Vector2 b) { return !(a == b); }
        public override bool Equals(object o) { return o is Vector2 v && this == v; }
        public override int GetHashCode() { return 0; }
    }

    public struct Quaternion
    {
        public static Quaternion identity { get { return new Quaternion(); } }
    }

    public record struct Color(float r, float g, float b, float a)
    {
        public static Color red { get { return new Color(1, 0, 0, 1); } }
        public static Color green { get { return new Color(0, 1, 0, 1); } }
        public static Color blue { get { return new Color(0, 0, 1, 1); } }
        public static Color yellow { get { return new Color(1, 0.92f, 0.016f, 1); } }
    }

    public static class Mathf
    {
        public static float PingPong(float t, float length)
        {
            // For negative t, C# % keeps the sign. With t -1 and length 2 this returns -1, where
            // Unity wraps t first and returns 1.
            float r = t % (length * 2);
            return length - Math.Abs(r - length);
        }
    }

    public static class Random
    {
        static System.Random rng = new System.Random();
        public static void InitState(int seed) { rng = new System.Random(seed); }
        public static int Range(int min, int max) { return rng.Next(min, max); }
        /// <summary>
        /// The max is never reached here because NextDouble is below 1. Unity's float Range can
        /// return max.
        /// </summary>
        public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }
    }

    public static class Time
    {
        public static float timeScale = 1f;
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    public enum KeyCode { R }

    public static class Input
    {
        internal static HashSet<KeyCode> held = new HashSet<KeyCode>(), released = new HashSet<KeyCode>();
        internal static bool clicked;
        public static Vector3 mousePosition { get; internal set; }
        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return released.Contains(key); }
        public static bool GetMouseButtonDown(int button) { return clicked && button == 0; }
    }

    public class Collider : Behaviour { }

    public class BoxCollider : Collider
    {
        public Vector3 size = new Vector3(1, 1, 1);
    }

    public class Collider2D : Behaviour { }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
    }

    public struct Ray
    {
        public Vector3 origin;
        public Ray(Vector3 origin) { this.origin = origin; }
    }

    public struct RaycastHit
    {
        public Collider collider;
    }

    public static class Physics
    {
        // The ray runs along +z; the nearest box it meets wins, skipping layer 2 ("Ignore Raycast").
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            foreach (BoxCollider c in Engine.Live<BoxCollider>().Where(c => c.gameObject.layer != 2))
            {
                Vector3 p = c.transform.position, h = c.size * 0.5f;
                if (Math.Abs(ray.origin.x - p.x) <= h.x && Math.Abs(ray.origin.y - p.y) <= h.y && p.z + h.z >= ray.origin.z
                    && (hitInfo.collider == null || p.z < hitInfo.collider.transform.position.z))
                    hitInfo.collider = c;
            }
            return hitInfo.collider != null;
        }
    }

    public class Camera : Behaviour
    {
        public static Camera main
        {
            get { return Engine.Live<Camera>().FirstOrDefault(c => c.tag == "MainCamera"); }
        }

        // Looks straight down the z axis: one screen unit is one world unit.
        public Ray ScreenPointToRay(Vector3 pos)
        {
            return new Ray(new Vector3(pos.x, pos.y, transform.position.z));
        }
    }

    public class Material
    {
        public Color color;
    }

    public class Renderer : Behaviour
    {
        public Material material = new Material();
    }

    public class SpriteRenderer : Renderer { }

    public class Sprite { }

    public class Canvas : Behaviour
    {
        public int sortingOrder;
    }

    public class AudioSource : Behaviour
    {
        public bool isPlaying;
        /// <summary>
        /// Only a flag. No sound plays, and isPlaying stays true until Stop, whereas Unity clears
        /// it when the clip ends.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class SerializeField : Attribute { }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
    }

    public static class Application
    {
        public static void Quit() { Engine.quit = true; }
    }

    /// <summary>
    /// Not an engine member: what the host calls to run frames, click, press keys and load scenes.
    /// </summary>
    public static class Engine
    {
        public static Action<object> sceneLoader;
        public static bool quit;
        internal static List<Component> components = new List<Component>();
        internal static List<(MonoBehaviour owner, string method, float at)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static List<(IEnumerator routine, float at)> routines = new List<(IEnumerator, float)>();
        internal static List<(Object obj, float at)> destroys = new List<(Object, float)>();
        static HashSet<(Behaviour, Behaviour)> touching = new HashSet<(Behaviour, Behaviour)>();
        static object sceneToLoad;

        internal static IEnumerable<T> Live<T>() where T : Component
        {
            return components.OfType<T>().Where(c => c.gameObject.activeInHierarchy && !(c is Behaviour b && !b.enabled)).ToList();
        }

        internal static void Awaken()
        {
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().Where(b => !b.awoken && b.gameObject.activeInHierarchy).ToList())
            {
                b.awoken = true;
                Send(b, "Awake");
            }
        }

        static void Send(MonoBehaviour b, string message, params object[] args)
        {
            MethodInfo m = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try
            {
                m?.Invoke(b, m.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        static void SendAll(GameObject go, string message, params object[] args)
        {
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList())
                Send(b, message, args);
        }

        internal static void Step(IEnumerator routine)
        {
            if (routine.MoveNext())
                routines.Add((routine, Time.time + (routine.Current is WaitForSeconds w ? w.seconds : 0f)));
        }

        static List<T> Due<T>(List<T> list, Func<T, float> at)
        {
            List<T> due = list.Where(e => at(e) <= Time.time).ToList();
            list.RemoveAll(due.Contains);
            return due;
        }

        public static void Frame()
        {
            // Every frame counts as a sixtieth of a second times the time scale. Unity measures
            // real elapsed time.
            Time.deltaTime = Time.timeScale / 60f;
            Time.time += Time.deltaTime;
            if (Input.clicked && Camera.main != null && Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out RaycastHit hit))
                SendAll(hit.collider.gameObject, "OnMouseDown");
            foreach (MonoBehaviour b in Live<MonoBehaviour>())
            {
                if (!b.enabled || !b.gameObject.activeInHierarchy)
                    continue;
                if (!b.started)
                {
                    b.started = true;
                    Send(b, "Start");
                }
                Send(b, "Update");
            }
            foreach (var i in Due(invokes, e => e.at).Where(e => !e.owner.destroyed))
                Send(i.owner, i.method);
            foreach (var r in Due(routines, e => e.at))
                Step(r.routine);
            // Trigger messages go to any two overlapping live colliders of one kind, with no
            // Rigidbody or trigger flag, which Unity requires. They are sent after Update, whereas
            // Unity sends them in its physics step before Update.
            Triggers<BoxCollider>("", c => c.size);
            Triggers<BoxCollider2D>("2D", c => new Vector3(c.size.x, c.size.y, 1e9f));
            foreach (var d in Due(destroys, e => e.at))
                Remove(d.obj);
            Input.clicked = false;
            Input.released.Clear();
            if (sceneToLoad != null)
            {
                object scene = sceneToLoad;
                Clear();
                sceneLoader?.Invoke(scene);
            }
        }

        static void Triggers<T>(string suffix, Func<T, Vector3> size) where T : Behaviour
        {
            List<T> live = Live<T>().ToList();
            HashSet<(Behaviour, Behaviour)> now = new HashSet<(Behaviour, Behaviour)>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                {
                    Vector3 d = live[i].transform.position - live[j].transform.position;
                    Vector3 s = (size(live[i]) + size(live[j])) * 0.5f;
                    if (Math.Abs(d.x) < s.x && Math.Abs(d.y) < s.y && Math.Abs(d.z) < s.z)
                        now.Add((live[i], live[j]));
                }
            foreach (var pair in now.Concat(touching.Where(p => p.Item1 is T && !now.Contains(p))).ToList())
            {
                string message = !touching.Contains(pair) ? "OnTriggerEnter" : now.Contains(pair) ? "OnTriggerStay" : "OnTriggerExit";
                SendAll(pair.Item1.gameObject, message + suffix, pair.Item2);
                SendAll(pair.Item2.gameObject, message + suffix, pair.Item1);
            }
            touching.RemoveWhere(p => p.Item1 is T);
            touching.UnionWith(now);
        }

        static void Remove(Object obj)
        {
            obj.destroyed = true;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToList())
                    Remove(child.gameObject);
                go.components.ForEach(c => c.destroyed = true);
                components.RemoveAll(go.components.Contains);
            }
            else if (obj is Component c)
            {
                c.gameObject.components.Remove(c);
                components.Remove(c);
            }
        }

        internal static void Load(object scene) { sceneToLoad = scene; }

        /// <summary>Destroys every object, as a scene change does.</summary>
        public static void Clear()
        {
            sceneToLoad = null;
            components.Clear();
            invokes.Clear();
            routines.Clear();
            destroys.Clear();
            touching.Clear();
        }

        /// <summary>Runs frames for the given span of game time at a time scale of 1.</summary>
        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Ceiling(seconds * 60); i++)
                Frame();
        }

        /// <summary>Holds the left button down for one frame at a world point.</summary>
        public static void Click(Vector3 point)
        {
            Input.mousePosition = point;
            Input.clicked = true;
            Frame();
        }

        public static void Hold(KeyCode key) { Input.held.Add(key); }

        public static void Release(KeyCode key)
        {
            Input.held.Remove(key);
            Input.released.Add(key);
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
    }

    public class Image : Behaviour { }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) { Engine.Load(sceneBuildIndex); }
        public static void LoadScene(string sceneName) { Engine.Load(sceneName); }
    }
}
