// Stand-in for Unity (UnityEngine, SceneManagement, UI), TextMeshPro and Unity's Input System: not the
// engine, only the members that src/ calls, plus Engine, which lets a host play Unity's part
// (scenes, frames, contacts). No geometry, gravity or rendering: velocities are what scripts set.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class SerializeField : Attribute { }
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }

    public class Object
    {
        public string name;
        protected virtual bool alive => true;

        // As in Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b) =>
            a is null || !a.alive ? b is null || !b.alive : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object other && this == other;
        public override int GetHashCode() => base.GetHashCode();

        public static T[] FindObjectsOfType<T>() =>
            Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToArray();
        public static T FindObjectOfType<T>() => FindObjectsOfType<T>().FirstOrDefault();
        /// <summary>
        /// Unity's Destroy also takes a single component and removes only it; this stub casts to
        /// GameObject, so a component throws InvalidCastException.
        /// </summary>
        public static void Destroy(Object o) => Engine.destroys.Add((GameObject)o);
        public static void DontDestroyOnLoad(Object o) => ((GameObject)o).kept = true;

        /// <summary>
        /// Unity also copies the original's children and accepts a component as original; this stub
        /// needs a GameObject and clones only its own components member by member, so no child is
        /// copied.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var prefab = original as GameObject;
            var copy = new GameObject(prefab.name) { tag = prefab.tag, layer = prefab.layer };
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            foreach (var c in prefab.components)
            {
                var clone = (Component)c.MemberwiseClone();
                clone.gameObject = copy;
                copy.components.Add(clone);
            }
            copy.components.ForEach(c => Engine.Call(c, "Awake"));
            return copy as T;
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        public bool activeSelf = true, kept, destroyed;
        public readonly Transform transform;
        public readonly List<Component> components = new();

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            Engine.objects.Add(this);
        }

        protected override bool alive => !destroyed;
        public GameObject parent => transform.parent?.gameObject;
        public GameObject root => parent?.root ?? this;
        public bool activeInHierarchy => activeSelf && (parent?.activeInHierarchy ?? true);
        public bool CompareTag(string t) => tag == t;
        public void SetActive(bool value) => activeSelf = value;
        /// <summary>
        /// The Transform is kept apart from components here, so GetComponent&lt;Transform&gt;()
        /// gives null, unlike Unity, which returns the object's Transform.
        /// </summary>
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            Engine.Call(c, "Awake");
            return c;
        }

        public static GameObject FindWithTag(string t) =>
            Engine.objects.FirstOrDefault(o => o.activeInHierarchy && o.tag == t);
    }

    public class Component : Object
    {
        public GameObject gameObject;
        protected override bool alive => gameObject is { destroyed: false };
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
        internal bool started;
        public void StartCoroutine(IEnumerator routine) => Engine.Resume(this, routine);
    }

    public class Transform : Component
    {
        public Vector3 position, localScale = new(1, 1, 1);
        public Quaternion rotation;
        public Transform parent;
    }

    public struct Quaternion { }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero => new(0, 0);
        public static Vector2 operator +(Vector2 a, Vector2 b) => new(a.x + b.x, a.y + b.y);
        public static implicit operator Vector3(Vector2 v) => new(v.x, v.y, 0);
        public override string ToString() => $"({x}, {y})";
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1;
    }

    public class Collider2D : Component
    {
        public bool isTrigger;

        IEnumerable<Collider2D> touching =>
            Engine.contacts.Where(p => ReferenceEquals(p.a, this)).Select(p => p.b)
                .Concat(Engine.contacts.Where(p => ReferenceEquals(p.b, this)).Select(p => p.a))
                .Where(c => c != null && c.gameObject.activeInHierarchy);

        public bool IsTouching(Collider2D other) => touching.Contains(other);
        public bool IsTouchingLayers(int mask) => touching.Any(c => (mask & 1 << c.gameObject.layer) != 0);
    }

    public class BoxCollider2D : Collider2D { }
    public class CapsuleCollider2D : Collider2D { }
    public class PolygonCollider2D : Collider2D { }

    public class Collision2D
    {
        public GameObject gameObject;
    }

    public class Animator : Component
    {
        public Dictionary<string, bool> bools;
        public HashSet<string> triggers;
        public void SetBool(string id, bool value) => (bools ??= new())[id] = value;
        /// <summary>
        /// Unity clears a trigger once a transition uses it; here a trigger stays in the set.
        /// </summary>
        public void SetTrigger(string id) => (triggers ??= new()).Add(id);
    }

    public class Camera : Component
    {
        /// <summary>
        /// Unity returns the first enabled camera tagged MainCamera; this stub ignores the tag and
        /// returns the first camera found.
        /// </summary>
        public static Camera main => Object.FindObjectOfType<Camera>();
    }

    public class AudioClip : Object { }

    public class AudioSource : Component
    {
        public float volume = 1;
        /// <summary>
        /// Plays nothing and ignores the position: it only records the clip's name and volume for
        /// the report.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1) =>
            Engine.sounds.Add($"{clip.name} {volume}");
    }

    public static class Mathf
    {
        public const float Epsilon = float.Epsilon;
        public static float Abs(float f) => Math.Abs(f);
        public static float Sign(float f) => f >= 0 ? 1 : -1;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
    }

    public static class LayerMask
    {
        static readonly List<string> layers = new() { "Default" };

        public static int NameToLayer(string layer)
        {
            // Unity returns -1 for a layer name the project does not define; this stub adds the
            // name as a new layer.
            if (!layers.Contains(layer)) layers.Add(layer);
            return layers.IndexOf(layer);
        }

        public static int GetMask(params string[] names) => names.Sum(n => 1 << NameToLayer(n));
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values live only in memory for this process, while Unity stores them on disk between
        /// runs.
        /// </summary>
        public static readonly Dictionary<string, int> values = new();
        public static void SetInt(string key, int value) => values[key] = value;
        public static int GetInt(string key) => values.GetValueOrDefault(key);
    }

    public static class Application
    {
        public static bool quit;
        /// <summary>
        /// Unity closes the player; this stub only sets the flag.
        /// </summary>
        public static void Quit() => quit = true;
    }

    public class WaitForSecondsRealtime
    {
        public readonly float waitTime;
        public WaitForSecondsRealtime(float time) => waitTime = time;
    }

    /// <summary>The engine's loop: frames, deferred destroys, scene loads, coroutines, contacts.</summary>
    public static class Engine
    {
        public static readonly List<GameObject> objects = new();
        internal static readonly List<GameObject> destroys = new();
        internal static readonly List<(Collider2D a, Collider2D b)> contacts = new();
        static readonly List<(MonoBehaviour owner, IEnumerator routine, double until)> coroutines = new();
        public static readonly List<string> sounds = new(), gone = new();
        static double time;

        /// <summary>Empties the world, as a fresh run of the game would find it.</summary>
        public static void Reset()
        {
            objects.ForEach(o => o.destroyed = true);
            objects.Clear();
            destroys.Clear();
            contacts.Clear();
            coroutines.Clear();
            sounds.Clear();
            gone.Clear();
            PlayerPrefs.values.Clear();
            Application.quit = InputSystem.Keyboard.current.zKey.isPressed = false;
            SceneManagement.SceneManager.pending = null;
            time = 0;
        }

        /// <summary>One frame: Start, Update, coroutines, then destroys and a pending scene load.</summary>
        public static void Frame(double seconds)
        {
            time += seconds;
            foreach (var c in Behaviours().Where(b => !b.started))
            {
                c.started = true;
                Call(c, "Start");
            }
            foreach (var c in Behaviours().Where(b => b.started)) Call(c, "Update");
            foreach (var co in coroutines.ToList().Where(co => co.owner == null || time >= co.until - 1e-6))
            {
                coroutines.Remove(co);
                if (co.owner != null) Resume(co.owner, co.routine);
            }
            Destroys();
            if (SceneManagement.SceneManager.pending is int scene)
            {
                // The new scene's first frame follows at once, before anything is shown.
                SceneManagement.SceneManager.Load(scene);
                Destroys();
                Frame(0);
            }
        }

        internal static void Resume(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine.MoveNext())
                coroutines.Add((owner, routine, time + ((routine.Current as WaitForSecondsRealtime)?.waitTime ?? 0)));
        }

        static IEnumerable<MonoBehaviour> Behaviours() =>
            objects.ToList().SelectMany(o => o.components.OfType<MonoBehaviour>().ToList())
                .Where(c => c.gameObject.activeInHierarchy);

        static void Destroys()
        {
            foreach (var go in destroys.ToList()) Remove(o => IsUnder(o, go), go.name);
            destroys.Clear();
        }

        static bool IsUnder(GameObject o, GameObject top) => ReferenceEquals(o, top) || o.parent is { } p && IsUnder(p, top);

        internal static void Remove(Predicate<GameObject> which, string name = null)
        {
            if (name != null && objects.Exists(which)) gone.Add(name);
            objects.FindAll(which).ForEach(o => o.destroyed = true);
            objects.RemoveAll(which);
        }

        /// <summary>Two colliders start or stop touching: trigger or collision messages to both objects.</summary>
        public static void Contact(Collider2D a, Collider2D b, bool touching)
        {
            if (touching) contacts.Add((a, b));
            else contacts.RemoveAll(p => ReferenceEquals(p.a, a) && ReferenceEquals(p.b, b) || ReferenceEquals(p.a, b) && ReferenceEquals(p.b, a));
            bool trigger = a.isTrigger || b.isTrigger;
            string message = (trigger ? "OnTrigger" : "OnCollision") + (touching ? "Enter2D" : "Exit2D");
            Send(a.gameObject, message, trigger ? b : new Collision2D { gameObject = b.gameObject });
            Send(b.gameObject, message, trigger ? a : new Collision2D { gameObject = a.gameObject });
        }

        /// <summary>Calls the method of that name on each script of an active object, as SendMessage does.</summary>
        public static void Send(GameObject target, string method, object argument)
        {
            if (target.activeInHierarchy)
                target.components.ToList().ForEach(c => Call(c, method, argument));
        }

        /// <summary>Calls a script's method by name; an exception is logged and the frame goes on, as in Unity.</summary>
        public static void Call(Component c, string method, params object[] arguments)
        {
            var m = c.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try { m?.Invoke(c, m.GetParameters().Length == 0 ? null : arguments); }
            catch (TargetInvocationException e) { Debug.Log(e.InnerException); }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
        public string name;
    }

    public static class SceneManager
    {
        /// <summary>The build list; the host fills a scene by name when it loads.</summary>
        public static string[] buildList;
        public static Action<string> fill;
        static int active;
        internal static int? pending;

        public static int sceneCountInBuildSettings => buildList.Length;
        public static Scene GetActiveScene() => new() { buildIndex = active, name = buildList[active] };
        public static void LoadScene(string name) => LoadScene(Array.IndexOf(buildList, name));
        public static void LoadScene(int index) => pending = index;

        internal static void Load(int index)
        {
            pending = null;
            Engine.Remove(o => !o.root.kept);
            active = index;
            fill(buildList[index]);
        }
    }
}

namespace UnityEngine.UI
{
    public class Slider : Component
    {
        float current;
        public Action onValueChanged;
        /// <summary>
        /// Unity clamps the value to the slider's range and calls onValueChanged, with the new
        /// value, only when it changes; this stub stores any value and calls it on every set.
        /// </summary>
        public float value { get => current; set { current = value; onValueChanged?.Invoke(); } }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Component
    {
        public string text = "";
    }
}

namespace UnityEngine.InputSystem
{
    public class InputValue
    {
        readonly object value;
        public InputValue(object value) => this.value = value;
        public T Get<T>() => (T)value;
        public bool isPressed => Get<float>() >= 0.5f;
    }

    public class KeyControl
    {
        public bool isPressed;
    }

    public class Keyboard
    {
        public static readonly Keyboard current = new();
        public readonly KeyControl zKey = new();
    }
}
