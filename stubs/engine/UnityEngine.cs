// Stand-in for the Unity engine, which is not rebuilt: only the members that src/ calls, doing
// the plain work the scripts rely on (see ../../README.md), plus Host, the few members that a
// host program needs to build scenes, run frames, press keys and begin touches.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        /// <summary>Copies the object with its children and components; the copies get Awake at once.</summary>
        public static GameObject Instantiate(GameObject original)
        {
            GameObject copy = Copy(original, original.name + "(Clone)");
            Host.Awake(copy.Behaviours());
            return copy;
        }

        static GameObject Copy(GameObject original, string name)
        {
            GameObject copy = new GameObject(name);
            foreach (Component c in original.components.Skip(1))
            {
                Component clone = c.Clone();
                clone.gameObject = copy;
                copy.components.Add(clone);
            }
            foreach (Transform child in original.transform.children)
            {
                Copy(child.gameObject, child.gameObject.name).transform.SetParent(copy.transform);
            }
            return copy;
        }

        public static void DontDestroyOnLoad(GameObject target)
        {
            target.persistent = true;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string name => gameObject.name;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        internal virtual Component Clone() => (Component)MemberwiseClone();
    }

    public class Transform : Component
    {
        internal Transform parent;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localScale = new Vector3(1, 1, 1);

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        /// <summary>Walks child names, "a/b" being child b of child a; null when one is missing.</summary>
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t?.children.FirstOrDefault(c => c.gameObject.name == part);
            }
            return t;
        }

        public void SetParent(Transform newParent)
        {
            if (parent == null) GameObject.roots.Remove(gameObject);
            else parent.children.Remove(this);
            parent = newParent;
            newParent.children.Add(this);
        }

        internal IEnumerable<GameObject> Tree()
        {
            yield return gameObject;
            foreach (Transform child in children.ToList())
            {
                foreach (GameObject g in child.Tree()) yield return g;
            }
        }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool persistent;
        public string name;

        /// <summary>A new object starts as a root of the scene, with a Transform as its first component.</summary>
        public GameObject(string name)
        {
            this.name = name;
            components.Add(new Transform { gameObject = this });
            roots.Add(this);
        }

        public Transform transform => (Transform)components[0];

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        internal IEnumerable<MonoBehaviour> Behaviours() => transform.Tree().SelectMany(g => g.components.OfType<MonoBehaviour>());

        /// <summary>Calls the method on every component that has it; logs an error when none has.</summary>
        public void SendMessage(string methodName)
        {
            bool received = false;
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList())
            {
                received |= b.Call(methodName);
            }
            if (!received) Console.Error.WriteLine("SendMessage " + methodName + " has no receiver!");
        }

        /// <summary>"a/b/c" walks from a root named a; a plain name finds the first object of that name.</summary>
        public static GameObject Find(string name)
        {
            int slash = name.IndexOf('/');
            if (slash < 0) return All().FirstOrDefault(g => g.name == name);
            string root = name.Substring(0, slash);
            return roots.Where(g => g.name == root)
                .Select(g => g.transform.Find(name.Substring(slash + 1))?.gameObject)
                .FirstOrDefault(g => g != null);
        }

        internal static IEnumerable<GameObject> All() => roots.ToList().SelectMany(g => g.transform.Tree());
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;
        internal List<IEnumerator> coroutines = new List<IEnumerator>();

        /// <summary>Runs the routine to its first yield now; Host goes on with it once a frame.</summary>
        public void StartCoroutine(IEnumerator routine)
        {
            if (routine.MoveNext()) coroutines.Add(routine);
        }

        /// <summary>Calls a lifecycle or message method by name; an exception in it is logged, as the engine does.</summary>
        internal bool Call(string method)
        {
            MethodInfo m = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            if (m == null) return false;
            try
            {
                m.Invoke(this, null);
            }
            catch (TargetInvocationException e)
            {
                Console.Error.WriteLine(e.InnerException);
            }
            return true;
        }

        internal override Component Clone()
        {
            MonoBehaviour clone = (MonoBehaviour)base.Clone();
            clone.awoken = clone.started = false;
            clone.coroutines = new List<IEnumerator>();
            return clone;
        }
    }

    /// <summary>
    /// What the engine's player loop does, driven by the host: Scenes holds a builder per scene
    /// index, Start opens a scene in a new world, Frame runs one frame.
    /// </summary>
    public static class Host
    {
        public static readonly Dictionary<int, Action> Scenes = new Dictionary<int, Action>();

        public static void Start(int scene)
        {
            GameObject.roots.Clear();
            Time.time = 0;
            Application.hasQuit = false;
            SceneManager.LoadScene(scene);
            LoadPending();
        }

        /// <summary>
        /// One frame of the given length, with the key held and the touch begun in it: Start for
        /// what has not started, Update, coroutines begun before the frame, the layout pass, then
        /// the scene load asked for in the frame. True when a scene was loaded.
        /// </summary>
        public static bool Frame(float seconds, string key = null, Vector2? touch = null)
        {
            Time.time += seconds;
            Input.key = key;
            Input.touch = touch;
            var due = Live().SelectMany(b => b.coroutines.Select(c => (b, c))).ToList();
            List<MonoBehaviour> fresh;
            while ((fresh = Live().Where(b => !b.started).ToList()).Count > 0)
            {
                foreach (MonoBehaviour b in fresh)
                {
                    b.started = true;
                    b.Call("Start");
                }
            }
            foreach (MonoBehaviour b in Live().ToList())
            {
                b.Call("Update");
            }
            // Whatever a routine yields (null, a WWW) is done by the next frame.
            foreach (var (b, c) in due)
            {
                if (b.coroutines.Contains(c) && !c.MoveNext()) b.coroutines.Remove(c);
            }
            foreach (UI.LayoutGroup layout in Live().OfType<UI.LayoutGroup>().ToList())
            {
                layout.CalculateLayoutInputHorizontal();
            }
            Input.key = null;
            Input.touch = null;
            return LoadPending();
        }

        static IEnumerable<MonoBehaviour> Live() => GameObject.roots.ToList().SelectMany(g => g.Behaviours());

        /// <summary>Drops every root not kept by DontDestroyOnLoad, builds the scene and wakes what is new.</summary>
        static bool LoadPending()
        {
            if (SceneManager.pending == null) return false;
            int scene = SceneManager.pending.Value;
            SceneManager.pending = null;
            GameObject.roots.RemoveAll(g => !g.persistent);
            Scenes[scene]();
            Awake(Live().ToList());
            return true;
        }

        internal static void Awake(IEnumerable<MonoBehaviour> behaviours)
        {
            foreach (MonoBehaviour b in behaviours.Where(b => !b.awoken).ToList())
            {
                b.awoken = true;
                b.Call("Awake");
            }
        }
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    }

    public struct Color32
    {
        public byte r, g, b, a;
        public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
        public bool Contains(Vector2 p) => p.x >= x && p.x < x + width && p.y >= y && p.y < y + height;
    }

    public class RectTransform
    {
        public Rect rect;
    }

    public class RectOffset
    {
        public int left, right;
    }

    public static class Mathf
    {
        public static int CeilToInt(float f) => (int)Math.Ceiling(f);
    }

    public static class Time
    {
        /// <summary>Seconds since the start: the sum of the host's frame lengths.</summary>
        public static float time { get; internal set; }
    }

    public enum TouchPhase { Began }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    public static class Input
    {
        internal static string key;
        internal static Vector2? touch;

        public static bool GetKey(string name) => name == key;
        public static bool GetKeyDown(string name) => name == key;
        public static int touchCount => touch == null ? 0 : 1;
        public static Touch GetTouch(int index) => new Touch { phase = TouchPhase.Began, position = touch.Value };
    }

    /// <summary>Looks straight at the screen plane: a screen point's ray hits what lies under that point.</summary>
    public class Camera
    {
        public static Camera main = new Camera();
        public Ray ScreenPointToRay(Vector2 position) => new Ray { origin = position };
    }

    public struct Ray
    {
        public Vector2 origin;
    }

    public struct RaycastHit
    {
        public Transform transform;
    }

    /// <summary>A collider as a screen rectangle.</summary>
    public class Collider : Component
    {
        public Rect rect;
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hit)
        {
            Collider collider = GameObject.All().Select(g => g.GetComponent<Collider>())
                .FirstOrDefault(c => c != null && c.rect.Contains(ray.origin));
            hit = new RaycastHit { transform = collider?.transform };
            return collider != null;
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        /// <summary>Reads Resources/&lt;path&gt;.xml beside the program; null when there is none.</summary>
        public static Object Load(string path)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".xml");
            return File.Exists(file) ? new TextAsset { text = File.ReadAllText(file) } : null;
        }
    }

    public static class Application
    {
        static string folder;

        /// <summary>A folder that exists; ~/.local/share/Crucigrama unless the host sets another.</summary>
        public static string persistentDataPath
        {
            get => folder ??= Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Crucigrama")).FullName;
            set => folder = value;
        }

        public static bool hasQuit { get; internal set; }

        public static void Quit() => hasQuit = true;
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier =>
            File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName;
    }

    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));
    }

    /// <summary>Posts the form when made, and is done by the next frame; error is null on success.</summary>
    public class WWW
    {
        static readonly HttpClient client = new HttpClient();
        public string error { get; }

        public WWW(string url, WWWForm form)
        {
            try
            {
                HttpResponseMessage answer = client.Send(new HttpRequestMessage(HttpMethod.Post, url) { Content = new FormUrlEncodedContent(form.fields) });
                if (!answer.IsSuccessStatusCode) error = (int)answer.StatusCode + " " + answer.ReasonPhrase;
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public class ExecuteInEditMode : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName, int order) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        internal static int? pending;

        /// <summary>Takes effect at the end of the frame (Host.Frame).</summary>
        public static void LoadScene(int sceneBuildIndex) => pending = sceneBuildIndex;
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text;
    }

    public class Image : MonoBehaviour
    {
        public Color32 color = new Color32(255, 255, 255, 255);
    }

    public class ScrollRect : MonoBehaviour
    {
        public float verticalNormalizedPosition;
    }

    public class LayoutGroup : MonoBehaviour
    {
        public RectOffset padding = new RectOffset();
        public RectTransform rectTransform { get; } = new RectTransform();

        public virtual void CalculateLayoutInputHorizontal() { }
    }

    public class GridLayoutGroup : LayoutGroup
    {
        public Vector2 cellSize;
        public Vector2 spacing;
    }
}
