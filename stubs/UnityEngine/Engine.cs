// A plain stand-in for the Unity engine: the frame loop, the life cycle and scene loading. Engine is
// the host's side of it: Step runs one frame, MakeAssets makes assets and prefabs, Reset ends a play.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator it;
            public float until;
        }

        const BindingFlags Members = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(Object obj, float at)> destroys = new List<(Object, float)>();
        internal static readonly Queue<(string name, LoadSceneMode mode)> loads = new Queue<(string, LoadSceneMode)>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static List<Component> pending;
        internal static bool makingAssets;

        /// <summary>Objects made in make are assets: never awakened, updated or found.</summary>
        public static void MakeAssets(Action make)
        {
            makingAssets = true;
            make();
            makingAssets = false;
        }

        /// <summary>Destroys every object, those kept across loads too, as leaving play mode does.</summary>
        public static void Reset()
        {
            foreach (var g in objects.ToArray())
                DestroyNow(g);
        }

        public static void Step()
        {
            Time.time += Time.deltaTime;
            var live = Object.FindObjectsOfType<Behaviour>();
            var due = routines.Where(r => Time.time >= r.until).ToArray();
            foreach (var c in live.Where(c => Runs(c) && !c.started))
            {
                c.started = true;
                Call(c, "Start");
            }
            foreach (var c in live.Where(Runs))
                Call(c, "Update");
            // Physics runs once per stepped frame and no FixedUpdate is ever called, unlike Unity,
            // which calls FixedUpdate and simulates physics on a fixed timestep apart from the
            // frame rate.
            Physics.Simulate();
            foreach (var r in due)
                if (r.owner == null)
                    routines.Remove(r);
                else
                    Advance(r);
            foreach (var c in live.Where(Runs))
                Call(c, "LateUpdate");

            foreach (var d in destroys.Where(d => d.at <= Time.time).ToArray())
            {
                destroys.Remove(d);
                DestroyNow(d.obj);
            }
            while (loads.Count > 0)
                Load(loads.Dequeue());
            Input.Clear();
        }

        static bool Runs(Behaviour c) => c != null && c.awake && c.enabled && c.gameObject.activeInHierarchy;

        internal static void Advance(Routine r)
        {
            routines.Remove(r);
            if (!r.it.MoveNext())
                return;
            r.until = Time.time + (r.it.Current is WaitForSeconds w ? w.seconds : 0);
            routines.Add(r);
        }

        static void Load((string name, LoadSceneMode mode) scene)
        {
            if (!SceneManager.Builders.TryGetValue(scene.name, out var build))
            {
                Debug.LogError($"Scene '{scene.name}' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            if (scene.mode == LoadSceneMode.Single)
                foreach (var g in objects.Where(g => g.transform.parent == null && !g.kept).ToArray())
                    DestroyNow(g);
            Build(build);
        }

        /// <summary>Runs build, then wakes the components it made, in creation order.</summary>
        internal static void Build(Action build)
        {
            var outer = pending;
            pending = new List<Component>();
            build();
            var made = pending;
            pending = outer;
            foreach (var c in made)
                Wake(c);
        }

        internal static void Alive(Component c)
        {
            if (pending != null)
                pending.Add(c);
            else
                Wake(c);
        }

        internal static void Wake(Component c)
        {
            if (c.gameObject.asset || !c.gameObject.activeInHierarchy)
                return;
            if (!c.awake)
            {
                c.awake = true;
                Call(c, "Awake");
            }
            if (!(c is Behaviour b) || b.enabled)
                Call(c, "OnEnable");
        }

        internal static void Disable(Component c)
        {
            if (c.awake && c.gameObject.activeInHierarchy && (!(c is Behaviour b) || b.enabled))
                Call(c, "OnDisable");
        }

        static void DestroyNow(Object obj)
        {
            if (obj == null)
                return;
            if (obj is GameObject g)
            {
                foreach (var child in g.transform.children.ToArray())
                    DestroyNow(child.gameObject);
                foreach (var c in g.components.ToArray())
                    DestroyNow(c);
                g.transform.SetParent(null);
                objects.Remove(g);
            }
            else if (obj is Component c)
            {
                Disable(c);
                if (c.awake)
                    Call(c, "OnDestroy");
                c.gameObject.components.Remove(c);
            }
            obj.destroyed = true;
        }

        /// <summary>Calls a script's method by name, private ones too. An exception is logged, as in Unity.</summary>
        internal static void Call(Component c, string name, object arg = null)
        {
            if (!methods.TryGetValue((c.GetType(), name), out var m))
            {
                for (var t = c.GetType(); m == null && t != null; t = t.BaseType)
                    m = t.GetMethod(name, Members);
                methods[(c.GetType(), name)] = m;
            }
            try
            {
                m?.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }

        /// <summary>Copies public and [SerializeField] fields, pointing references found in map at their copies.</summary>
        internal static void CopyFields(Component from, Object to, Dictionary<Object, Object> map)
        {
            for (var t = from.GetType(); t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(Members).Where(f => f.IsPublic || f.IsDefined(typeof(SerializeField))))
                {
                    var value = f.GetValue(from);
                    // Arrays, lists and other non-Object references are copied as references, so a
                    // copy shares them with its original, unlike Unity's Instantiate, which gives
                    // each copy its own serialized arrays and lists.
                    f.SetValue(to, value is Object o && map.TryGetValue(o, out var copy) ? copy : value);
                }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        /// <summary>The host's side: what builds each scene, as the editor's scene files would.</summary>
        public static readonly Dictionary<string, Action> Builders = new Dictionary<string, Action>();

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => Engine.loads.Enqueue((sceneName, mode));
    }
}
