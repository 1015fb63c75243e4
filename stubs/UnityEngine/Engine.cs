// Stand-in for the Unity engine's player loop, not Unity itself: the host (the example) registers
// scenes and prefabs, holds keys and runs frames. Messages reach scripts by name through
// reflection, as in Unity. Nothing else runs frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        public static readonly Dictionary<string, Object> prefabs = new Dictionary<string, Object>();
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), downs = new HashSet<KeyCode>(), ups = new HashSet<KeyCode>();
        public static float mouseX, mouseY;
        public static bool quit { get; internal set; }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> all = new List<Component>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<(Object obj, float at)> destroys = new List<(Object, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static bool building, prefabMode;
        static bool syncing;
        internal static int frame, pending = -1;
        internal static AsyncOperation loading;
        static bool loaded;

        /// <summary>Objects made by build stay out of the scene: a prefab for Instantiate.</summary>
        public static GameObject Prefab(Func<GameObject> build)
        {
            prefabMode = true;
            try { return build(); } finally { prefabMode = false; }
        }

        /// <summary>A key goes down; the next frame sees it, even if it was let go since.</summary>
        public static void Press(KeyCode key)
        {
            if (keys.Add(key)) downs.Add(key);
        }

        public static void ReleaseAll()
        {
            ups.UnionWith(keys);
            keys.Clear();
        }

        /// <summary>One frame of 0.02 s.</summary>
        public static void Frame()
        {
            frame++;
            // Every frame advances a fixed 0.02 s whatever the wall clock does, unlike Unity,
            // which measures the real time between frames; with timeScale 0.5, deltaTime is 0.01.
            Time.unscaledDeltaTime = 0.02f;
            Time.deltaTime = 0.02f * Time.timeScale;
            Time.time += Time.deltaTime;
            AudioSettings.dspTime += 0.02;
            Input.Next();
            if (pending >= 0) Load();
            Sync();
            Flush();
            foreach (MonoBehaviour m in Live(false))
                if (!m.started) { m.started = true; Call(m, "Start"); }
            // Exactly one FixedUpdate and physics step per frame, none while timeScale is 0; Unity
            // runs as many fixed steps as the scaled time since the last one calls for, which may
            // be none or several.
            if (Time.timeScale > 0) { Each("FixedUpdate"); Physics.Step(); }
            Each("Update");
            foreach (Coroutine r in routines.ToArray()) Run(r);
            Each("LateUpdate");
            Flush();
        }

        /// <summary>Destroys what is due; also after a load, so a copy that removed itself in Awake never starts.</summary>
        static void Flush()
        {
            foreach (var d in destroys.ToArray())
                if (d.at <= Time.time) { destroys.Remove(d); Kill(d.obj); }
        }

        static MonoBehaviour[] Live(bool started) => all.OfType<MonoBehaviour>().Where(m => m.live && (m.started || !started)).ToArray();

        static void Each(string message)
        {
            foreach (MonoBehaviour m in Live(true)) Call(m, message);
        }

        static void Load()
        {
            int index = pending;
            pending = -1;
            foreach (GameObject g in objects.ToArray())
                if (g.transform.parent is null && !g.kept) Kill(g);
            building = true;
            scenes[index]();
            building = false;
            Sync();
            if (loaded)
                foreach (MonoBehaviour m in Live(false)) Call(m, "OnLevelWasLoaded", index);
            loaded = true;
            if (loading != null) loading.progress = 1;
        }

        /// <summary>Awake when first active, OnEnable and OnDisable as live state changes. A change
        /// made inside one of those waits for this pass, so one Awake never runs inside another.</summary>
        internal static void Sync()
        {
            if (building || syncing) return;
            syncing = true;
            for (int i = 0; i < all.Count; i++)
            {
                if (!(all[i] is MonoBehaviour m) || m.destroyed) continue;
                if (!m.awoken && m.gameObject.activeInHierarchy) { m.awoken = true; Call(m, "Awake"); }
                if (m.awoken && m.live != m.enabledSent)
                {
                    m.enabledSent = !m.enabledSent;
                    Call(m, m.enabledSent ? "OnEnable" : "OnDisable");
                }
            }
            syncing = false;
        }

        /// <summary>Calls a script's method by name, private ones included; a script's exception is logged, as Unity does.</summary>
        internal static bool Call(MonoBehaviour m, string name, object arg = null)
        {
            var key = (m.GetType(), name);
            if (!methods.TryGetValue(key, out MethodInfo method))
                methods[key] = method = m.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method == null) return false;
            ParameterInfo[] ps = method.GetParameters();
            try
            {
                object[] args = ps.Length == 0 ? null : new[] { arg == null || ps[0].ParameterType.IsInstanceOfType(arg) ? arg : Convert.ChangeType(arg, ps[0].ParameterType) };
                method.Invoke(m, args);
            }
            catch (TargetInvocationException e) { Log(e.InnerException, m.GetType().Name + "." + name); }
            return true;
        }

        static void Log(Exception e, string where) => Debug.Log(e.GetType().Name + ": " + e.Message + " (" + where + ")");

        internal static Coroutine Start(MonoBehaviour owner, string method, IEnumerator routine, float due, float rate)
        {
            var r = new Coroutine { owner = owner, method = method, routine = routine, due = due, rate = rate, frame = -1 };
            routines.Add(r);
            if (routine != null) Resume(r);
            return r;
        }

        static void Run(Coroutine r)
        {
            if (!routines.Contains(r)) return;
            if (r.owner.destroyed) { routines.Remove(r); return; }
            if (Time.time < r.due || r.frame == frame) return;
            if (r.routine != null) { Resume(r); return; }
            if (r.rate < 0) routines.Remove(r); else r.due += r.rate;
            Call(r.owner, r.method);
        }

        /// <summary>Runs a coroutine to its next yield: null waits a frame, WaitForSeconds scaled time.</summary>
        static void Resume(Coroutine r)
        {
            bool more;
            try { more = r.routine.MoveNext(); }
            catch (Exception e) { Log(e, r.owner.GetType().Name); more = false; }
            if (!more) { routines.Remove(r); return; }
            r.frame = frame;
            // Any other yielded value, a nested coroutine included, gets due 0 and resumes on the
            // next frame; Unity would wait for a yielded coroutine to finish.
            r.due = r.routine.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
        }

        internal static void Destroy(Object obj, float delay) => destroys.Add((obj, Time.time + delay));

        static void Kill(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            if (obj is GameObject g)
            {
                foreach (Transform child in g.transform.children.ToArray()) Kill(child.gameObject);
                foreach (Component c in g.components.ToArray()) Kill(c);
                g.transform.parent?.children.Remove(g.transform);
                objects.Remove(g);
            }
            else if (obj is Component c)
            {
                // Only OnDisable is sent to a destroyed script here; Unity also sends OnDestroy,
                // which this stub never calls.
                if (c is MonoBehaviour m && m.enabledSent) { m.enabledSent = false; Call(m, "OnDisable"); }
                all.Remove(c);
                c.gameObject.components.Remove(c);
            }
            obj.destroyed = true;
        }

        /// <summary>Copies a hierarchy; references inside it point at the copies, as in Unity.</summary>
        internal static GameObject Copy(GameObject original, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            bool wasBuilding = building;
            building = true;
            GameObject copy = Clone(original, null, map);
            foreach (var pair in map)
                if (pair.Key is Component from && !(from is Transform))
                    for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                        foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        {
                            object value = f.GetValue(from);
                            f.SetValue(pair.Value, value != null && map.TryGetValue(value, out object mapped) ? mapped : value);
                        }
            building = wasBuilding;
            copy.name = original.name + "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            Sync();
            return copy;
        }

        static GameObject Clone(GameObject g, Transform parent, Dictionary<object, object> map)
        {
            var c = new GameObject(g.name) { tag = g.tag, layer = g.layer, activeSelf = g.activeSelf };
            c.transform.parent = parent;
            c.transform.localPosition = g.transform.localPosition;
            c.transform.localRotation = g.transform.localRotation;
            map[g] = c;
            map[g.transform] = c.transform;
            foreach (Component k in g.components)
                if (!(k is Transform)) map[k] = c.AddComponent(k.GetType());
            foreach (Transform child in g.transform.children) Clone(child.gameObject, c.transform, map);
            return c;
        }
    }
}
