// Stand-in for the Unity engine's player loop. Not a Unity API: the host program drives it. It keeps
// every live object, wakes objects as Unity does (Awake on first activation, OnEnable/OnDisable),
// runs one frame at a time (Start, FixedUpdate with physics every 0.02 s of game time, Update,
// coroutines, LateUpdate), destroys objects and loads scenes at the end of the frame, and runs
// work posted from other threads (the network) on the frame loop's thread.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>The data folder: PlayerPrefs and Application.persistentDataPath live here.</summary>
        public static string DataPath = ".";
        public static bool QuitRequested;
        public static int FrameCount;

        internal static List<GameObject> Objects = new List<GameObject>();
        static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static List<Object> toDestroy = new List<Object>();
        static ConcurrentQueue<Action> posted = new ConcurrentQueue<Action>();
        static string pendingScene;
        static int suspend;

        /// <summary>The host registers the code that builds each scene, by the scene's name.</summary>
        public static void RegisterScene(string name, Action build) { scenes[name] = build; }

        public static IEnumerable<GameObject> AllObjects { get { return Objects; } }

        /// <summary>Runs an action on the frame loop's thread at the start of the next frame.</summary>
        internal static void Post(Action action) { posted.Enqueue(action); }

        internal static void Register(GameObject g) { Objects.Add(g); }

        internal static void LoadScene(string name) { pendingScene = name; }

        internal static void Log(object message) { Console.Out.WriteLine(message); }

        internal static void LogException(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            Log(e.GetType().Name + ": " + e.Message + Environment.NewLine + e.StackTrace);
        }

        public static void Step(float deltaTime)
        {
            FrameCount++;
            Time.Advance(deltaTime);
            Input.BeginFrame();
            Action action;
            while (posted.TryDequeue(out action)) Run(action);
            foreach (var mb in Behaviours(true).Where(b => !b.started).ToList())
            {
                mb.started = true;
                Call(mb, "Start");
            }
            while (Time.fixedTime + Time.fixedDeltaTime <= Time.time)
            {
                Time.fixedTime += Time.fixedDeltaTime;
                Send("FixedUpdate");
                foreach (var body in Live<Rigidbody>()) body.Simulate(Time.fixedDeltaTime);
            }
            Send("Update");
            Coroutine.RunReady();
            Send("LateUpdate");
            EndOfFrame();
        }

        internal static void Run(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                LogException(e);
            }
        }

        static void Send(string message)
        {
            foreach (var mb in Behaviours(true).Where(b => b.started).ToList())
                if (mb.enabled && mb.gameObject.activeInHierarchy) Call(mb, message);
        }

        internal static IEnumerable<MonoBehaviour> Behaviours(bool enabledOnly)
        {
            return Live<MonoBehaviour>().Where(b => !enabledOnly || b.enabled);
        }

        static IEnumerable<T> Live<T>() where T : Component
        {
            return Objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).Where(c => !c.destroyed);
        }

        /// <summary>Sends a message (such as OnMouseDown) to every script on the object.</summary>
        public static void SendMessage(GameObject target, string message)
        {
            foreach (var mb in target.components.OfType<MonoBehaviour>().ToList()) Call(mb, message);
        }

        internal static void Call(MonoBehaviour mb, string message)
        {
            var method = FindMethod(mb.GetType(), message, 0);
            if (method != null) Run(() => method.Invoke(mb, null));
        }

        /// <summary>The most derived method of that name on the class chain, private ones included.</summary>
        internal static MethodInfo FindMethod(Type type, string name, int arguments)
        {
            var key = (type, name, arguments);
            MethodInfo found;
            if (methods.TryGetValue(key, out found)) return found;
            for (var t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == arguments);
            return methods[key] = found;
        }

        /// <summary>Calls Awake, OnEnable and OnDisable on the object's subtree as its active state now asks.</summary>
        internal static void Refresh(GameObject g)
        {
            if (suspend > 0 || g.destroyed) return;
            bool on = g.activeInHierarchy;
            foreach (var mb in g.components.OfType<MonoBehaviour>().ToList())
            {
                if (mb.destroyed) continue;
                if (on && !mb.awoken)
                {
                    mb.awoken = true;
                    Call(mb, "Awake");
                }
                bool enable = on && mb.enabled && g.activeInHierarchy;
                if (enable && !mb.onEnabled)
                {
                    mb.onEnabled = true;
                    Call(mb, "OnEnable");
                }
                else if (!enable && mb.onEnabled)
                {
                    mb.onEnabled = false;
                    Call(mb, "OnDisable");
                }
                if (!on) mb.StopAllCoroutines();
            }
            foreach (Transform child in g.transform) Refresh(child.gameObject);
        }

        internal static void Keep(Object obj)
        {
            var g = obj as GameObject ?? ((Component)obj).gameObject;
            // The root of the tree is marked as kept even when a child, or a component on a child,
            // is passed in. Unity keeps only root objects and warns otherwise.
            g.transform.root.gameObject.kept = true;
        }

        internal static void Destroy(Object obj)
        {
            if (obj != null && !toDestroy.Contains(obj)) toDestroy.Add(obj);
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            var g = obj as GameObject;
            if (g == null)
            {
                var c = obj as Component;
                if (c != null) DestroyComponent(c);
                obj.destroyed = true;
                return;
            }
            foreach (Transform child in g.transform) DestroyNow(child.gameObject);
            foreach (var c in g.components.ToList()) DestroyComponent(c);
            g.destroyed = true;
            Objects.Remove(g);
            if (g.transform.parentT != null) g.transform.parentT.children.Remove(g.transform);
        }

        static void DestroyComponent(Component c)
        {
            var mb = c as MonoBehaviour;
            if (mb != null)
            {
                mb.StopAllCoroutines();
                if (mb.onEnabled)
                {
                    mb.onEnabled = false;
                    Call(mb, "OnDisable");
                }
                if (mb.awoken) Call(mb, "OnDestroy");
            }
            c.destroyed = true;
            if (!(c is Transform)) c.gameObject.components.Remove(c);
        }

        /// <summary>Destroys every object, the scene's first, as quitting does.</summary>
        public static void DestroyAll()
        {
            foreach (var root in Objects.Where(o => o.transform.parentT == null).OrderBy(o => o.kept).ToList()) DestroyNow(root);
        }

        static void EndOfFrame()
        {
            while (toDestroy.Count > 0)
            {
                var batch = toDestroy.ToList();
                toDestroy.Clear();
                foreach (var obj in batch) DestroyNow(obj);
            }
            Input.EndFrame();
            if (pendingScene == null) return;
            string name = pendingScene;
            pendingScene = null;
            foreach (var root in Objects.Where(o => o.transform.parentT == null && !o.kept).ToList()) DestroyNow(root);
            Time.timeSinceLevelLoad = 0;
            int first = Objects.Count;
            suspend++;
            try
            {
                // A name that was never registered throws KeyNotFoundException here, after the
                // previous scene's objects have already been destroyed. Unity instead logs an
                // error and leaves the current scene in place.
                scenes[name]();
            }
            finally
            {
                suspend--;
            }
            foreach (var root in Objects.Skip(first).Where(o => o.transform.parentT == null).ToList()) Refresh(root);
            SceneManager.RaiseLoaded(name);
        }

        /// <summary>
        /// Copies the object tree with its components' public and [SerializeField] fields; references
        /// into the copied tree point at the copies. The copy is woken if active.
        /// </summary>
        internal static Object Clone(Object original)
        {
            var source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy;
            suspend++;
            try
            {
                copy = CopyTree(source, map);
                copy.name = source.name + "(Clone)";
                copy.transform.localPosition = source.transform.position;
                copy.transform.localRotation = source.transform.rotation;
                foreach (var pair in map.ToList())
                    if (pair.Key is Component && !(pair.Key is Transform)) CopyFields((Component)pair.Key, (Component)pair.Value, map);
            }
            finally
            {
                suspend--;
            }
            Refresh(copy);
            return map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            var st = source.transform;
            var g = new GameObject(source.name, st is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            g.SetActive(source.activeSelf);
            map[source] = g;
            map[st] = g.transform;
            g.transform.localPosition = st.localPosition;
            g.transform.localRotation = st.localRotation;
            g.transform.localScale = st.localScale;
            if (st is RectTransform)
            {
                ((RectTransform)g.transform).anchoredPosition = ((RectTransform)st).anchoredPosition;
                ((RectTransform)g.transform).sizeDelta = ((RectTransform)st).sizeDelta;
            }
            foreach (var c in source.components.Where(c => !(c is Transform)))
            {
                var n = (Component)Activator.CreateInstance(c.GetType());
                n.gameObject = g;
                g.components.Add(n);
                map[c] = n;
            }
            foreach (Transform child in st)
            {
                var t = CopyTree(child.gameObject, map).transform;
                t.parentT = g.transform;
                g.transform.children.Add(t);
            }
            return g;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (var t = from.GetType(); t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                        f.SetValue(to, CopyValue(f.GetValue(from), map));
        }

        internal static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            Object mapped;
            if (value is Object) return map.TryGetValue((Object)value, out mapped) ? mapped : value;
            if (value is UnityEventBase) return ((UnityEventBase)value).CloneWith(map);
            if (value is Array)
            {
                var a = (Array)value;
                var copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map), i);
                return copy;
            }
            if (value is IList && value.GetType().IsGenericType)
            {
                var list = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in (IList)value) list.Add(CopyValue(item, map));
                return list;
            }
            // Any other reference, such as a dictionary or an instance of a plain serializable
            // class, ends up shared by the original and the copy. Unity's Instantiate gives
            // serializable classes their own copy and does not carry dictionaries over.
            return value;
        }
    }
}
