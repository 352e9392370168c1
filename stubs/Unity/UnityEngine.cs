// Stand-in for the Unity engine (namespace UnityEngine): a plain replacement with only the members
// that the game's scripts call. Host.cs runs it: frames, scene loads, triggers and keys.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal readonly int id = ++Host.created;
        internal bool destroyed;

        /// <summary>Takes effect at the end of the frame: a GameObject with its children, or one component.</summary>
        public static void Destroy(Object obj) => Host.destroyQueue.Add(obj);

        public static void DontDestroyOnLoad(Object target) =>
            (target as GameObject ?? ((Component)target).gameObject).Root.kept = true;

        /// <summary>Copies the object with its children and components; see Host.Clone.</summary>
        public static GameObject Instantiate(GameObject original, Transform parent = null) => Host.Clone(original, parent);

        /// <summary>The earliest-created live component of the type.</summary>
        public static T FindFirstObjectByType<T>() where T : Object => Host.Live<T>().FirstOrDefault();

        public static T[] FindObjectsByType<T>(FindObjectsSortMode sortMode) where T : Object => Host.Live<T>().ToArray();
    }

    public enum FindObjectsSortMode { None, InstanceID }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();
        internal bool asset, kept, activeSelf = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Host.objects.Add(this);
        }

        internal GameObject Root => transform.parent == null ? this : transform.parent.gameObject.Root;

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>In a loaded scene, not destroyed and active; prefabs (assets) never are.</summary>
        internal bool Live => !destroyed && !Root.asset && activeInHierarchy;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        internal Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public void SetActive(bool value) => activeSelf = value;

        public static GameObject FindGameObjectWithTag(string tag) =>
            Host.objects.FirstOrDefault(o => o.Live && o.tag == tag);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        public Transform parent { get; private set; }
        internal readonly List<Transform> children = new List<Transform>();

        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        /// <summary>Runs the routine at once up to its first yield; the host resumes it each frame once what it yielded is done.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = this, routine = routine };
            if (coroutine.Step())
            {
                Host.coroutines.Add(coroutine);
            }
            return coroutine;
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;

        internal bool Waiting => routine.Current is AsyncOperation operation && !operation.isDone;

        /// <summary>Runs to the next yield; false once the routine has ended.</summary>
        internal bool Step() => routine.MoveNext();
    }

    public class AsyncOperation
    {
        internal Task task;
        public bool isDone => task.IsCompleted;
    }

    public class ScriptableObject : Object { }

    public class Sprite : Object { }

    public class Collider2D : Component { }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class TextAreaAttribute : Attribute
    {
        public TextAreaAttribute(int minLines, int maxLines) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute
    {
        public string menuName { get; set; }
    }

    public enum KeyCode { E, G }

    public static class Input
    {
        /// <summary>True while the host holds the key, for one frame.</summary>
        public static bool GetKey(KeyCode key) => Host.keysDown.Contains(key);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        /// <summary>An int from minInclusive up to, not including, maxExclusive.</summary>
        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
    }

    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));

        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
    }
}
