// Stand-in for the Unity engine, not Unity: the objects of the scene, their lifecycle and the
// host's calls that run the frames. Only what src/ and the example call.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.InputSystem;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        // As in Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => base.Equals(other);
        public override int GetHashCode() => base.GetHashCode();
        private static bool IsNull(Object o) => o is null || o.destroyed;

        /// <summary>
        /// An inactive GameObject serves as the prefab: the copy is active, its components copied
        /// field by field, and references to the original or its components point at the copy's.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var copy = new GameObject(original.name + "(Clone)");
            copy.SetActive(false);
            var copies = new Dictionary<object, object> { [original] = copy, [original.transform] = copy.transform };
            foreach (var component in original.components.Where(c => !(c is Transform)))
            {
                copies[component] = copy.Add((Component)System.Activator.CreateInstance(component.GetType()));
            }
            foreach (var component in original.components.Where(c => !(c is Transform)))
            {
                foreach (var field in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                {
                    object value = field.GetValue(component);
                    // Field values are copied as references, so a list field ends up shared by the
                    // original and the copy, and only public fields of the object's own components
                    // are copied. Unity's Instantiate instead clones serialized data, including
                    // private SerializeField fields and child objects.
                    field.SetValue(copies[component], value != null && copies.TryGetValue(value, out object own) ? own : value);
                }
            }
            copy.transform.position = position;
            // The copy is always activated here; in Unity an inactive original gives an inactive
            // clone.
            copy.SetActive(true);
            return copy;
        }

        public static void Destroy(GameObject obj)
        {
            obj.SetActive(false);
            // The object counts as destroyed at once in this stub. Unity delays destruction until
            // after the current Update loop, and it also destroys the object's children.
            obj.destroyed = true;
            obj.components.ForEach(c => c.destroyed = true);
            GameObject.scene.Remove(obj);
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object =>
            GameObject.scene.Where(g => g.activeSelf).SelectMany(g => g.components).OfType<T>().ToArray();
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        public readonly Transform transform;
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = Add(new Transform());
            scene.Add(this);
        }

        public T AddComponent<T>() where T : Component, new() => Add(new T());

        internal T Add<T>(T component) where T : Component
        {
            component.gameObject = this;
            components.Add(component);
            // Like Unity's serializer, null public lists start empty.
            foreach (var field in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (field.FieldType.IsGenericType && field.FieldType.GetGenericTypeDefinition() == typeof(List<>) && field.GetValue(component) == null)
                {
                    field.SetValue(component, System.Activator.CreateInstance(field.FieldType));
                }
            }
            if (activeSelf && component is MonoBehaviour behaviour)
            {
                behaviour.Enable();
            }
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// Only this object's own behaviours are enabled or disabled here; in Unity, deactivating a
        /// parent also disables the behaviours of its children.
        /// </summary>
        public void SetActive(bool value)
        {
            bool activating = value && !activeSelf;
            bool deactivating = !value && activeSelf;
            activeSelf = value;
            if (activating)
            {
                components.OfType<MonoBehaviour>().ToList().ForEach(b => b.Enable());
            }
            if (deactivating)
            {
                components.OfType<MonoBehaviour>().ToList().ForEach(b => b.Disable());
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    /// <summary>
    /// A position relative to the parent, so that children move with it.
    /// </summary>
    public class Transform : Component
    {
        private Transform parent;
        private Vector3 local;

        public Vector3 position
        {
            get => parent == null ? local : parent.position + local;
            set => local = parent == null ? value : value - parent.position;
        }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Vector3 world = position;
            parent = newParent;
            if (worldPositionStays)
            {
                position = world;
            }
        }
    }

    /// <summary>
    /// Awake, OnEnable, OnDisable, Start and Update are found by name, private ones too, as Unity does.
    /// </summary>
    public class MonoBehaviour : Component
    {
        private bool awoken;
        private bool started;

        internal void Enable()
        {
            if (!awoken)
            {
                awoken = true;
                Call("Awake");
            }
            Call("OnEnable");
        }

        internal void Disable() => Call("OnDisable");

        internal void Tick()
        {
            if (!started)
            {
                started = true;
                Call("Start");
            }
            Call("Update");
        }

        private void Call(string method) =>
            GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, System.Type.EmptyTypes, null)
                ?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
    }

    /// <summary>
    /// The host's calls (the example and the tests): run a frame, press and release keys, empty the scene.
    /// </summary>
    public static class Host
    {
        public static void Frame(float seconds)
        {
            Time.deltaTime = seconds;
            foreach (var gameObject in GameObject.scene.ToList())
            {
                foreach (var behaviour in gameObject.components.OfType<MonoBehaviour>().ToList())
                {
                    if (gameObject.activeSelf && !behaviour.destroyed)
                    {
                        behaviour.Tick();
                    }
                }
            }
        }

        public static void Press(string key) => InputActionMap.Key(key, true);

        public static void Release(string key) => InputActionMap.Key(key, false);

        public static void Reset()
        {
            GameObject.scene.Clear();
            InputActionMap.enabled.Clear();
            InputActionMap.held.Clear();
        }
    }
}
