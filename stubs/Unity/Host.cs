// Host driver of the Unity engine stand-in: does the engine's part of running the game's scripts.
// A frame calls Start on new live behaviours in creation order, OnTriggerStay2D on the trigger the
// player stands in (with the keys held for that frame), resumes coroutines whose yield is done,
// then destroys what was destroyed and loads the scene that was asked for.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using UnityEngine.Networking;

namespace UnityEngine
{
    public static class Host
    {
        internal static int created;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static string sceneToLoad;
        static readonly HashSet<KeyCode> keysNext = new HashSet<KeyCode>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static GameObject trigger;
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        public static string SceneName { get; private set; }

        /// <summary>The live objects of the loaded scenes, in creation order.</summary>
        public static IEnumerable<GameObject> Objects => objects.Where(o => o.Live);

        /// <summary>Empties the world: every object, scene, coroutine and held key.</summary>
        public static void Reset()
        {
            objects.Clear();
            destroyQueue.Clear();
            coroutines.Clear();
            keysNext.Clear();
            scenes.Clear();
            trigger = null;
            sceneToLoad = SceneName = null;
        }

        /// <summary>A prefab: kept outside every scene, never started or found, only instantiated.</summary>
        public static GameObject Prefab(string name) => new GameObject(name) { asset = true };

        public static GameObject Child(GameObject parent, string name)
        {
            var child = new GameObject(name);
            child.transform.SetParent(parent.transform);
            return child;
        }

        /// <summary>Sets a serialized field by name, as a scene file would.</summary>
        public static void Set(object target, string field, object value)
        {
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo info = type.GetField(field, Members | BindingFlags.DeclaredOnly);
                if (info != null)
                {
                    info.SetValue(target, value);
                    return;
                }
            }
            throw new MissingFieldException(target.GetType().Name, field);
        }

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        public static GameObject Find(string name) => Objects.FirstOrDefault(o => o.name == name);

        /// <summary>The player leaves the trigger they stand in and enters the given one.</summary>
        public static void Enter(GameObject triggerObject)
        {
            Leave();
            trigger = triggerObject;
            Send(trigger, "OnTriggerEnter2D");
        }

        public static void Leave()
        {
            if (trigger != null && trigger.Live)
            {
                Send(trigger, "OnTriggerExit2D");
            }
            trigger = null;
        }

        /// <summary>Holds the key down for the next frame.</summary>
        public static void Hold(KeyCode key) => keysNext.Add(key);

        public static bool Pending =>
            keysNext.Count > 0 || sceneToLoad != null || destroyQueue.Count > 0 || coroutines.Count > 0
            || UnityWebRequest.inFlight > 0 || NextToStart() != null;

        /// <summary>Runs frames until nothing is pending (at least one, at most maxFrames).</summary>
        public static void RunUntilIdle(int maxFrames = 2000)
        {
            do
            {
                RunFrame();
                if (coroutines.All(c => c.Waiting) && (coroutines.Count > 0 || UnityWebRequest.inFlight > 0))
                {
                    Thread.Sleep(1);
                }
            }
            while (Pending && --maxFrames > 0);
        }

        public static void RunFrame()
        {
            keysDown.Clear();
            keysDown.UnionWith(keysNext);
            keysNext.Clear();

            for (var next = NextToStart(); next != null; next = NextToStart())
            {
                next.started = true;
                Call(next, "Start");
            }

            if (trigger != null && trigger.Live)
            {
                Send(trigger, "OnTriggerStay2D");
            }

            foreach (var coroutine in coroutines.ToList())
            {
                if (coroutine.owner.destroyed || (!coroutine.Waiting && !coroutine.Step()))
                {
                    coroutines.Remove(coroutine);
                }
            }
            keysDown.Clear();

            foreach (var obj in destroyQueue.ToList())
            {
                DestroyNow(obj);
            }
            destroyQueue.Clear();

            if (sceneToLoad != null)
            {
                string name = sceneToLoad;
                sceneToLoad = null;
                foreach (var root in objects.Where(o => o.transform.parent == null && !o.asset && !o.kept).ToList())
                {
                    DestroyNow(root);
                }
                trigger = null;
                if (!scenes.TryGetValue(name, out Action build))
                {
                    // A scene that is not registered throws here, unlike Unity, which logs an
                    // error and keeps the current scene.
                    throw new InvalidOperationException("Scene '" + name + "' is not registered with the host");
                }
                SceneName = name;
                build();
            }
        }

        /// <summary>The earliest-created live, enabled behaviour that has not had its Start yet.</summary>
        static MonoBehaviour NextToStart() => Live<MonoBehaviour>().FirstOrDefault(b => !b.started && b.enabled);

        internal static IEnumerable<T> Live<T>() =>
            objects.Where(o => o.Live).SelectMany(o => o.components).OfType<T>().OrderBy(c => (c as Object).id);

        static void DestroyNow(Object obj)
        {
            if (obj is Component component)
            {
                component.destroyed = true;
                component.gameObject.components.Remove(component);
                return;
            }
            var gameObject = (GameObject)obj;
            foreach (var child in gameObject.transform.children.ToList())
            {
                DestroyNow(child.gameObject);
            }
            gameObject.destroyed = true;
            gameObject.components.ForEach(c => c.destroyed = true);
            objects.Remove(gameObject);
        }

        static void Send(GameObject target, string message)
        {
            foreach (var behaviour in target.components.OfType<MonoBehaviour>().ToList())
            {
                // The collider argument is always null in this stub, unlike Unity, which passes
                // the other Collider2D.
                Call(behaviour, message, new object[] { null });
            }
        }

        static void Call(MonoBehaviour behaviour, string method, object[] args = null)
        {
            MethodInfo info = behaviour.GetType().GetMethod(method, Members);
            try
            {
                info?.Invoke(behaviour, args);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        /// <summary>
        /// Instantiate: copies the object with its children and components. Public and
        /// [SerializeField] fields are copied; a reference to an object inside the copied one
        /// points at its copy, also inside arrays and lists.
        /// </summary>
        internal static GameObject Clone(GameObject original, Transform parent)
        {
            var copies = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(original, copies);
            foreach (var pair in copies.Where(p => p.Key is Component && !(p.Key is Transform)))
            {
                for (Type type = pair.Key.GetType(); type != typeof(Component); type = type.BaseType)
                {
                    foreach (FieldInfo field in type.GetFields(Members | BindingFlags.DeclaredOnly))
                    {
                        // Public fields marked [NonSerialized] are still copied here, unlike
                        // Unity's Instantiate, which skips them.
                        if (field.IsPublic || field.IsDefined(typeof(SerializeField)))
                        {
                            field.SetValue(pair.Value, Map(field.GetValue(pair.Key), copies));
                        }
                    }
                }
            }
            copy.transform.SetParent(parent);
            return copy;
        }

        static GameObject CopyTree(GameObject original, Dictionary<Object, Object> copies)
        {
            // The copy keeps the original's name in this stub, unlike Unity's Instantiate, which
            // appends "(Clone)".
            var copy = new GameObject(original.name) { tag = original.tag, activeSelf = original.activeSelf };
            copies[original] = copy;
            copies[original.transform] = copy.transform;
            foreach (var component in original.components.Where(c => !(c is Transform)))
            {
                copies[component] = copy.AddComponent(component.GetType());
            }
            foreach (var child in original.transform.children)
            {
                CopyTree(child.gameObject, copies).transform.SetParent(copy.transform);
            }
            return copy;
        }

        static object Map(object value, Dictionary<Object, Object> copies)
        {
            if (value is Object obj)
            {
                return copies.TryGetValue(obj, out Object copy) ? copy : obj;
            }
            if (value is Array array)
            {
                var mapped = (Array)array.Clone();
                for (int i = 0; i < array.Length; i++)
                {
                    mapped.SetValue(Map(array.GetValue(i), copies), i);
                }
                return mapped;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var mapped = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list)
                {
                    mapped.Add(Map(item, copies));
                }
                return mapped;
            }
            // Plain class instances, such as DialogueState entries in an array, end up shared
            // between original and copy here. Unity instead gives the copy its own serialized
            // instances.
            return value;
        }
    }
}
