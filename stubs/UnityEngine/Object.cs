// A plain stand-in for the Unity engine: objects, components and the calls that scripts make on them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object a, Object b) => a is null || a.destroyed ? b is null || b.destroyed : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;

        public static void Destroy(Object obj, float t = 0) => Engine.destroys.Add((obj, Time.time + t));
        public static void DontDestroyOnLoad(Object target) => ((target as Component)?.gameObject ?? (GameObject)target).kept = true;

        public static T[] FindObjectsOfType<T>() where T : Object =>
            Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.Prepend<Object>(g)).OfType<T>().ToArray();
        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        public static GameObject Instantiate(GameObject original) => Instantiate(original, original.transform.position, Quaternion.identity);

        /// <summary>
        /// Copies the object with its children and components, then wakes the copy. Fields that point
        /// into the original point at the copy's counterparts.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent = null)
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = null;
            Engine.Build(() =>
            {
                copy = original.Clone(position - original.transform.position, map);
                copy.transform.SetParent(parent);
                foreach (var (from, to) in map)
                    if (from is Component c && !(c is Transform))
                        Engine.CopyFields(c, to, map);
            });
            return copy;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool asset, kept;
        bool active = true;

        public int layer;
        public Transform transform { get; }
        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            asset = Engine.makingAssets;
            if (!asset)
                Engine.objects.Add(this);
            transform = new Transform { gameObject = this };
            components.Add(transform);
        }

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            Engine.Alive(c);
            return c;
        }
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public bool TryGetComponent<T>(out T component) => (component = GetComponent<T>()) != null;

        /// <summary>Self first, then the children depth-first; inactive objects are left out.</summary>
        public T[] GetComponentsInChildren<T>() =>
            !activeInHierarchy ? new T[0] : components.OfType<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray();

        public void SetActive(bool value)
        {
            if (active == value)
                return;
            if (!value)
                foreach (var c in GetComponentsInChildren<Component>())
                    Engine.Disable(c);
            active = value;
            if (value)
                foreach (var c in GetComponentsInChildren<Component>())
                    Engine.Wake(c);
        }

        /// <summary>Calls the method of that name on every component that has one.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (var c in components.ToArray())
                Engine.Call(c, methodName, value);
        }

        internal GameObject Clone(Vector3 shift, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(name) { layer = layer, active = active };
            map[this] = copy;
            map[transform] = copy.transform;
            copy.transform.position = transform.position + shift;
            copy.transform.forward = transform.forward;
            foreach (var c in components.Skip(1))
                map[c] = copy.AddComponent(c.GetType());
            foreach (var child in transform.children)
                child.gameObject.Clone(shift, map).transform.SetParent(copy.transform);
            return copy;
        }
    }

    public class Component : Object
    {
        internal bool awake, started;

        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public bool TryGetComponent<T>(out T component) => gameObject.TryGetComponent(out component);
    }

    public class Behaviour : Component
    {
        [SerializeField]
        bool _enabled = true;

        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value)
                    return;
                if (!value)
                    Engine.Disable(this);
                _enabled = value;
                if (value)
                    Engine.Wake(this);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>Runs the routine to its first yield at once, then after Update each frame it is due.</summary>
        public void StartCoroutine(IEnumerator routine) => Engine.Advance(new Engine.Routine { owner = this, it = routine });
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();

        // World values: a parent's move does not carry its children.
        public Vector3 position;
        public Vector3 forward = Vector3.forward;
        public Transform parent { get; private set; }

        /// <summary>
        /// worldPositionStays is ignored; since positions here are world values, the object always
        /// stays put, unlike Unity, where false keeps the local position and so moves the object
        /// with its new parent.
        /// </summary>
        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            parent?.children.Remove(this);
            parent = p;
            p?.children.Add(this);
        }

        public void LookAt(Vector3 worldPosition) => forward = (worldPosition - position).normalized;
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// No Awake or OnEnable is called on the new instance, unlike Unity's CreateInstance, which
        /// calls both.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }
}
