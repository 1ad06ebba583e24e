// A stand-in for the Unity engine: objects, game objects, components, transforms and assets.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => base.GetHashCode();

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            T copy = Host.Clone(original, null, out GameObject root);
            root.transform.position = position;
            root.transform.rotation = rotation;
            Host.Wake(root);
            return copy;
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            T copy = Host.Clone(original, parent, out GameObject root);
            Host.Wake(root);
            return copy;
        }

        public static void Destroy(Object obj)
        {
            if (obj != null)
                Host.destroyQueue.Add(obj);
        }

        public static void DontDestroyOnLoad(Object target) => ((target as Component)?.gameObject ?? (GameObject)target).dontDestroy = true;

        public static T FindFirstObjectByType<T>() where T : Object => Find<T>().FirstOrDefault();

        public static T[] FindObjectsByType<T>(FindObjectsSortMode sortMode) where T : Object => Find<T>().ToArray();

        static IEnumerable<T> Find<T>() =>
            Host.objects.Where(go => go.live && go.activeInHierarchy).SelectMany(go => go.components.OfType<T>());
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, live, dontDestroy;

        public Transform transform { get; }
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = (Transform)AddComponent(typeof(Transform));
            Host.objects.Add(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        internal Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            // This only creates and attaches the component; Unity's AddComponent on an active
            // object also runs Awake and OnEnable at once.
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public void SetActive(bool value)
        {
            if (value == active)
                return;
            bool was = activeInHierarchy;
            active = value;
            if (!live || was == activeInHierarchy)
                return;
            if (value)
                Host.Activate(this);
            else
                Host.Deactivate(this);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T component = t.gameObject.GetComponent<T>();
                if (component != null)
                    return component;
            }
            return default;
        }
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (value == m_Enabled)
                    return;
                m_Enabled = value;
                if (this is MonoBehaviour script && script.awoken && gameObject.activeInHierarchy)
                    Host.Send(script, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogWarning($"Coroutine couldn't be started because the game object '{gameObject.name}' is inactive!");
                return null;
            }
            var coroutine = new Coroutine { owner = this, routine = routine };
            Host.coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopCoroutine(Coroutine routine) => routine.done = true;
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done, endOfFrame;
        internal float until;
        internal int frame;

        internal void Step()
        {
            frame = Host.frame;
            done = done || !routine.MoveNext();
            endOfFrame = !done && routine.Current is WaitForEndOfFrame;
            until = !done && routine.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0;
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class Transform : Component, IEnumerable
    {
        Transform parentTransform;
        readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get => parentTransform;
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                // Only the local values are kept, so the world position moves with the new parent,
                // unlike Unity's parent property, which keeps the world position.
                value?.children.Add(this);
            }
        }

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.Point(localPosition);
            set => localPosition = parent == null ? value : parent.InversePoint(value);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : parent.rotation.Inverse() * value;
        }

        internal Vector3 lossyScale => parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale);

        Vector3 Point(Vector3 local) => position + rotation * Vector3.Scale(lossyScale, local);

        Vector3 InversePoint(Vector3 world)
        {
            Vector3 p = rotation.Inverse() * (world - position), scale = lossyScale;
            return new Vector3(p.x / scale.x, p.y / scale.y, p.z / scale.z);
        }

        public void Rotate(float xAngle, float yAngle, float zAngle) => localRotation *= Quaternion.Euler(xAngle, yAngle, zAngle);

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => Activator.CreateInstance<T>();
    }

    public static class Resources
    {
        /// <summary>
        /// The path is ignored and every loaded resource of type T is returned, where Unity loads
        /// only those under that path in a Resources folder.
        /// </summary>
        public static T[] LoadAll<T>(string path) where T : Object => Host.resources.OfType<T>().ToArray();
    }

    public static class Debug
    {
        /// <summary>
        /// Warnings go to standard error rather than to Unity's log.
        /// </summary>
        public static void LogWarning(object message) => Console.Error.WriteLine(message);
    }

    public static class Application
    {
        public static string dataPath { get; internal set; }
        public static void Quit() => Host.Quit();
    }

    public static class Screen
    {
        /// <summary>
        /// The size is a fixed 800 by 600 whatever the window, where Unity reports the real screen
        /// or window size.
        /// </summary>
        public static int width => 800;
        public static int height => 600;
        /// <summary>
        /// The mode is only stored and changes nothing else, unlike Unity, which switches the
        /// window mode.
        /// </summary>
        public static FullScreenMode fullScreenMode { get; set; }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        /// <summary>
        /// This is fixed and read-only here, while Unity's default of 0.02 can be set.
        /// </summary>
        public static float fixedDeltaTime => 0.02f;
        public static float timeScale { get; set; } = 1;
    }

    public static class Input
    {
        internal static HashSet<KeyCode> pressed = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
        public static Vector3 mousePosition { get; internal set; }
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetMouseButtonDown(int button) => down.Contains(KeyCode.Mouse0 + button);
    }

    public enum KeyCode { Escape = 27, Mouse0 = 323 }
    public enum FullScreenMode { ExclusiveFullScreen, FullScreenWindow, Windowed }
    public enum FindObjectsSortMode { None }

    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    public abstract class PropertyAttribute : Attribute { }

    public sealed class RangeAttribute : PropertyAttribute
    {
        public RangeAttribute(float min, float max) { }
    }

    public sealed class ContextMenu : Attribute
    {
        public ContextMenu(string itemName) { }
    }

    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string menuName { get; set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Host.pendingScene = sceneName;
    }
}
