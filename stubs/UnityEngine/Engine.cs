// Stand-in for the Unity player loop: lifecycle calls, frames on game time, coroutines, Invoke, Destroy, Instantiate and scene loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static partial class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Component> components = new List<Component>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<Invocation> invokes = new List<Invocation>();
        internal static List<(Object obj, float at)> destroyQueue = new List<(Object, float)>();
        internal static List<GameObject> deferred;
        internal static bool buildingTemplate;
        static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        internal static int activeScene = -1, pendingScene = -1;

        internal partial class Invocation { public Behaviour owner; public string method; public float at, repeat; }

        public static void RegisterScene(string name, Action build) => scenes.Add((name, build));
        /// <summary>Loads a registered scene at once, as the player does with the first scene.</summary>
        public static void LoadScene(string name) => LoadSceneNow(SceneIndex(name) >= 0 ? SceneIndex(name) : throw new ArgumentException("No scene " + name));
        internal static int SceneCount => scenes.Count;
        internal static string SceneName(int i) => i >= 0 && i < scenes.Count ? scenes[i].name : "";
        internal static int SceneIndex(string name) => scenes.FindIndex(s => s.name == name);

        /// <summary>A fresh engine: everything destroyed, time back to 0, input, prefs and assets read anew.</summary>
        public static void Reset()
        {
            foreach (var go in objects.Where(g => g.transform.parent == null).ToList()) DestroyNow(go);
            objects.Clear(); components.Clear(); coroutines.Clear(); invokes.Clear(); destroyQueue.Clear();
            activeScene = pendingScene = -1;
            Time.Reset(); Input.Reset(); PlayerPrefs.Reload(); Resources.cache.Clear(); Physics2D.Reset();
            SceneManager.ResetEvents();
        }

        public static void Run(float seconds)
        {
            for (int i = Mathf.RoundToInt(seconds * 60f); i > 0; i--) Step();
        }

        public static void Step()
        {
            Time.BeginFrame();
            while (Time.fixedTime + Time.fixedDeltaTime <= Time.frameTime + 1e-4f && Time.timeScale > 0)
            {
                Time.BeginFixed();
                RunStarts();
                CallAll("FixedUpdate");
                Physics2D.Simulate(Time.fixedDeltaTime);
                Rigidbody.Simulate(Time.fixedDeltaTime);
                Time.EndFixed();
            }
            RunStarts();
            CallAll("Update");
            RunInvokes();
            RunCoroutines(false);
            RunStarts();
            CallAll("LateUpdate");
            RunCoroutines(true);
            Input.EndFrame();
            EndOfFrame();
        }

        static void EndOfFrame()
        {
            ProcessDestroys();
            if (pendingScene >= 0) { var s = pendingScene; pendingScene = -1; LoadSceneNow(s); ProcessDestroys(); }
        }

        static void ProcessDestroys()
        {
            var due = destroyQueue.Where(d => d.at <= Time.time).ToList();
            destroyQueue.RemoveAll(d => d.at <= Time.time);
            foreach (var d in due) DestroyNow(d.obj);
        }

        internal static void LoadSceneNow(int index)
        {
            foreach (var go in objects.Where(g => g.transform.parent == null && !g.persistent).ToList()) DestroyNow(go);
            activeScene = index;
            deferred = new List<GameObject>();
            try { scenes[index].build(); }
            finally
            {
                var list = deferred; deferred = null;
                foreach (var go in list) Awaken(go);
            }
            SceneManager.RaiseLoaded(SceneManager.GetActiveScene());
        }

        // ---- lifecycle ----
        static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();
        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methodCache.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && !x.IsGenericMethod).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            return methodCache[(type, name)] = m;
        }

        internal static object Call(Component c, string name, params object[] args)
        {
            var m = FindMethod(c.GetType(), name);
            if (m == null || m.GetParameters().Length != args.Length) return null;
            try { return m.Invoke(c, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            catch (Exception e) { Debug.LogException(e); }
            return null;
        }

        /// <summary>Awake and OnEnable for every component of the hierarchy that is active and not yet awake or enabled.</summary>
        internal static void Awaken(GameObject root)
        {
            if (root.isTemplate) return;
            if (deferred != null) { if (!deferred.Contains(root)) deferred.Add(root); return; }
            foreach (var go in Tree(root).ToList())
            {
                if (!go.activeInHierarchy) continue;
                foreach (var c in go.components.ToList())
                {
                    if (c.destroyed || !go.activeInHierarchy) continue;
                    if (!c.awoken) { c.awoken = true; Call(c, "Awake"); }
                    if (!c.enabledCalled && c.isEnabled && !c.destroyed && go.activeInHierarchy) { c.enabledCalled = true; Call(c, "OnEnable"); }
                }
            }
        }

        internal static void Deactivate(GameObject root)
        {
            foreach (var go in Tree(root).Where(g => g.activeInHierarchy).ToList())
            {
                foreach (var c in go.components.ToList())
                    if (c.enabledCalled) { c.enabledCalled = false; Call(c, "OnDisable"); }
                coroutines.RemoveAll(co => co.owner.gameObject == go);
            }
        }

        internal static IEnumerable<GameObject> Tree(GameObject root)
        {
            yield return root;
            foreach (var t in root.transform.children.ToList())
                foreach (var g in Tree(t.gameObject)) yield return g;
        }

        static void RunStarts()
        {
            foreach (var c in components.ToList())
            {
                if (c.started || !c.enabledCalled || c.destroyed || !c.gameObject.activeInHierarchy) continue;
                c.started = true;
                var r = Call(c, "Start");
                if (r is IEnumerator e && c is MonoBehaviour mb) StartCoroutine(mb, e);
            }
        }

        static void CallAll(string name)
        {
            foreach (var c in components.ToList())
                if (c.started && c.enabledCalled && !c.destroyed && c.gameObject.activeInHierarchy && FindMethod(c.GetType(), name) != null)
                    Call(c, name);
        }

        /// <summary>Sends a message such as OnApplicationPause to every active component.</summary>
        public static void Broadcast(string name, params object[] args)
        {
            foreach (var c in components.ToList())
                if (c.awoken && !c.destroyed && c.gameObject.activeInHierarchy) Call(c, name, args);
        }

        static void RunInvokes()
        {
            foreach (var i in invokes.ToList())
            {
                if (i.owner.destroyed) { invokes.Remove(i); continue; }
                if (i.at > Time.time || !i.owner.isActiveAndEnabled) continue;
                if (i.repeat < 0) invokes.Remove(i); else i.at += Mathf.Max(i.repeat, 1e-4f);
                if (i.action != null) i.action(); else Call(i.owner, i.method);
            }
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{owner.gameObject.name}' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, routine = routine, frame = Time.frameCount };
            coroutines.Add(co);
            Resume(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var co in coroutines.Where(c => c.owner == (object)owner && which(c)).ToList()) { co.done = true; coroutines.Remove(co); }
        }

        static void Resume(Coroutine co)
        {
            bool more;
            try { more = co.routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (!more || co.done) { co.done = true; coroutines.Remove(co); return; }
            var y = co.routine.Current;
            co.wait = y;
            if (y is WaitForSeconds w) co.until = Time.time + w.seconds;
            else if (y is WaitForSecondsRealtime r) co.until = Time.unscaledTime + r.waitTime;
            else if (y is IEnumerator inner && !(y is CustomYieldInstruction)) co.wait = StartCoroutine(co.owner, inner);
        }

        static bool Ready(Coroutine co, bool endOfFrame)
        {
            switch (co.wait)
            {
                case WaitForEndOfFrame _: return endOfFrame;
                case WaitForSeconds _: return !endOfFrame && Time.time >= co.until;
                case WaitForSecondsRealtime _: return !endOfFrame && Time.unscaledTime >= co.until;
                case Coroutine c: return c.done;
                case AsyncOperation op: return op.isDone;
                case CustomYieldInstruction cy: return !cy.keepWaiting;
                default: return !endOfFrame;
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var co in coroutines.ToList())
            {
                if (co.done || co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { if (co.owner.destroyed) coroutines.Remove(co); continue; }
                if (co.frame == Time.frameCount && !endOfFrame && !(co.wait is WaitForEndOfFrame)) continue;
                if (!Ready(co, endOfFrame)) continue;
                co.frame = Time.frameCount;
                Resume(co);
            }
        }

        // ---- destroy ----
        internal static void Destroy(Object obj, float t)
        {
            if (obj == null) return;
            destroyQueue.Add((obj, Time.time + t));
        }

        public static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) Deactivate(go);
                var tree = Tree(go).Reverse().ToList();
                foreach (var c in tree.SelectMany(g => g.components).ToList()) if (c.awoken) Call(c, "OnDestroy");
                foreach (var g in tree)
                {
                    foreach (var c in g.components) { c.destroyed = true; components.Remove(c); }
                    g.destroyed = true;
                    objects.Remove(g);
                }
                go.transform.SetParent(null, false);
                coroutines.RemoveAll(co => co.owner.destroyed);
                invokes.RemoveAll(i => i.owner.destroyed);
            }
            else if (obj is Component c)
            {
                if (c.enabledCalled) { c.enabledCalled = false; Call(c, "OnDisable"); }
                if (c.awoken) Call(c, "OnDestroy");
                c.destroyed = true;
                components.Remove(c);
                c.gameObject.components.Remove(c);
                coroutines.RemoveAll(co => co.owner == (object)c);
            }
            else obj.destroyed = true;
        }

        // ---- instantiate ----
        internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays, (Vector3 pos, Quaternion rot)? at)
        {
            if (original is ScriptableObject so) return Serializer.CloneObject(so);
            var srcGo = original is Component oc ? oc.gameObject : (GameObject)original;
            var map = new Dictionary<Object, Object>();
            var clone = CloneTree(srcGo, map);
            clone.name = srcGo.name + "(Clone)";
            foreach (var pair in map.ToList())
                if (pair.Key is Component sc) Serializer.CopyFields(sc, pair.Value, map);
            if (at.HasValue) { clone.transform.position = at.Value.pos; clone.transform.rotation = at.Value.rot; }
            if (parent != null)
            {
                var pos = clone.transform.position;
                clone.transform.SetParent(parent, false);
                if (at.HasValue || worldPositionStays) clone.transform.position = at?.pos ?? pos;
            }
            Awaken(clone);
            return original is Component ? map[original] : clone;
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name) { tag = src.tag, layer = src.layer };
            go.activeField = src.activeField;
            map[src] = go;
            map[src.transform] = go.transform;
            go.transform.localPos = src.transform.localPos;
            go.transform.localRot = src.transform.localRot;
            go.transform.scale = src.transform.scale;
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var nc = (Component)Serializer.Create(c.GetType());
                go.Attach(nc);
                map[c] = nc;
            }
            foreach (var t in src.transform.children)
                CloneTree(t.gameObject, map).transform.SetParent(go.transform, false);
            return go;
        }
    }

    public class YieldInstruction { }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal float until;
        internal int frame = -1;
        internal bool done;
    }
    public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        public float waitTime;
        readonly float until;
        public WaitForSecondsRealtime(float time) { waitTime = time; until = Time.unscaledTime + time; }
        public override bool keepWaiting => Time.unscaledTime < until;
    }
    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// Every operation reports done at once, while Unity's completes only when the load it
        /// tracks finishes.
        /// </summary>
        public bool isDone { get; internal set; } = true;
    }
}
