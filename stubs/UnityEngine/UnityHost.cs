// Stand-in for Unity (UnityEngine): the host's side of the engine — scene and prefab registries, the frame loop, lifecycle calls, Dump.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class UnityHost
    {
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>();
        static readonly Dictionary<string, GameObject> prefabAssets = new Dictionary<string, GameObject>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static List<GameObject> roots = new List<GameObject>();
        internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<(Object obj, float time)> destroyQueue = new List<(Object, float)>();
        internal static List<AsyncOperation> sceneOps = new List<AsyncOperation>();
        internal static int suspend;
        internal static int buildingAsset;
        internal static string buildingScene;
        internal static bool inFrame, inEndOfFrame;
        static string pendingScene;

        public static float frameTime = 1f / 60f;
        public static int defaultArrayLength = 3;
        internal static int fillDepth = 4;
        public static string currentScene { get; private set; }

        static string data, resources;
        public static string dataPath
        {
            get
            {
                if (data == null)
                    data = Environment.GetEnvironmentVariable("BOMBSPARTY_DATA")
                        ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".bombsparty");
                Directory.CreateDirectory(data);
                return data;
            }
            set { data = value; }
        }
        public static string resourcesPath
        {
            get { return resources ?? (resources = FindResources()); }
            set { resources = value; }
        }
        // searched upward from the working folder, the program's folder and (for builds output elsewhere) this source file's folder
        static string FindResources()
        {
            foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory, Path.GetDirectoryName(SourceFile()) })
                for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
                {
                    var p = Path.Combine(d.FullName, "src", "Resources");
                    if (Directory.Exists(p)) return p;
                }
            return Path.Combine(Directory.GetCurrentDirectory(), "src", "Resources");
        }

        static string SourceFile([CallerFilePath] string path = "") { return path; }

        public static void RegisterScene(string name, Action build) { scenes[name] = build; }
        public static void RegisterPrefab(string path, Func<GameObject> build) { prefabs[path] = build; prefabAssets.Remove(path); }

        public static T Create<T>(string name, Transform parent = null) where T : Component
        {
            return (T)Create(typeof(T), name, parent, 0);
        }

        static Component Create(Type type, string name, Transform parent, int depth)
        {
            Component c;
            GameObject go;
            suspend++;
            try
            {
                go = new GameObject(name);
                if (parent != null) go.transform.SetParent(parent, false);
                c = go.AddComponent(type);
                if (!Clone.IsStub(type) && depth < fillDepth) Fill(c, depth);
            }
            finally { suspend--; }
            Refresh(go);
            return c;
        }

        // the part of a scene/prefab file the host has to supply: serialized references get fresh child objects
        static void Fill(Component c, int depth)
        {
            foreach (var f in Clone.SerializedFields(c.GetType()))
            {
                if (Clone.IsStub(f.DeclaringType)) continue;
                var ft = f.FieldType;
                var v = f.GetValue(c);
                if (ft.IsArray && Fillable(ft.GetElementType()))
                {
                    var arr = (Array)v ?? Array.CreateInstance(ft.GetElementType(), defaultArrayLength);
                    for (int i = 0; i < arr.Length; i++)
                        if (arr.GetValue(i) == null || arr.GetValue(i) is Object o && !o) arr.SetValue(Make(ft.GetElementType(), f.Name + i, c.transform, depth), i);
                    f.SetValue(c, arr);
                }
                else if (Fillable(ft))
                {
                    if (v == null || v is Object o && !o) f.SetValue(c, Make(ft, f.Name, c.transform, depth));
                }
                else if (v == null)
                {
                    if (ft == typeof(string)) f.SetValue(c, "");
                    else if (ft.IsArray) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) || Clone.IsPlainSerializable(ft) && ft.GetConstructor(Type.EmptyTypes) != null)
                        f.SetValue(c, Activator.CreateInstance(ft));
                }
            }
        }
        static bool Fillable(Type t)
        {
            return t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t) && !t.IsAbstract;
        }
        static object Make(Type t, string name, Transform parent, int depth)
        {
            if (t == typeof(GameObject)) return Create(typeof(Transform), name, parent, depth + 1).gameObject;
            return Create(t, name, parent, depth + 1);
        }

        // ---- frames ----
        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++) Frame();
        }
        public static void Run(float seconds)
        {
            Step(Math.Max(1, (int)Math.Ceiling(seconds / frameTime - 1e-4)));
        }
        public static bool RunUntil(Func<bool> done, float maxSeconds = 30)
        {
            for (int n = (int)Math.Ceiling(maxSeconds / frameTime); !done(); n--)
            {
                if (n <= 0) return false;
                Frame();
            }
            return true;
        }

        static void Frame()
        {
            inFrame = true;
            try
            {
                Time.frameCount++;
                // deltaTime is always the fixed frameTime here, unlike Unity, where it comes from
                // the real time that passed between frames.
                Time.deltaTime = frameTime;
                Time.time += Time.deltaTime;

                // Each frame runs only Start, Update, coroutines, LateUpdate, end-of-frame
                // coroutines, queued destroys and scene loads; no FixedUpdate is called, unlike
                // Unity, which calls it on its own fixed timestep.
                foreach (var mb in behaviours.ToArray())
                    if (!mb.destroyed && mb.onEnabled && !mb.started)
                    {
                        mb.started = true;
                        if (Call(mb, "Start") is IEnumerator e) StartCoroutine(mb, e);
                    }
                foreach (var mb in behaviours.ToArray())
                    if (!mb.destroyed && mb.onEnabled && mb.started) Call(mb, "Update");
                foreach (var co in coroutines.ToArray())
                    if (co.Ready) co.Advance();
                foreach (var mb in behaviours.ToArray())
                    if (!mb.destroyed && mb.onEnabled && mb.started) Call(mb, "LateUpdate");
                inEndOfFrame = true;
                foreach (var co in coroutines.ToArray())
                    if (!co.done && co.endOfFrame && Time.frameCount >= co.resumeFrame) co.Advance();
                inEndOfFrame = false;

                foreach (var d in destroyQueue.ToArray())
                    if (d.time <= Time.time + 1e-5f) { destroyQueue.Remove(d); DestroyNow(d.obj); }
                foreach (var op in sceneOps.ToArray())
                    if (Time.frameCount >= op.readyFrame) { sceneOps.Remove(op); op.onFinish(op); op.finished = true; }
                if (pendingScene != null) { var s = pendingScene; pendingScene = null; LoadSceneNow(s, false); }
            }
            finally { inFrame = false; inEndOfFrame = false; }
        }

        // the device sends the app to the background (pause) and back: OnApplicationPause(bool) on the active behaviours
        public static void Pause(bool pause)
        {
            foreach (var mb in behaviours.ToArray())
                if (!mb.destroyed && mb.onEnabled) Call(mb, "OnApplicationPause", pause);
        }

        // ---- lifecycle ----
        internal static object Call(MonoBehaviour mb, string name, params object[] args)
        {
            var key = (mb.GetType(), name);
            if (!methods.TryGetValue(key, out var m))
            {
                for (var t = mb.GetType(); t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
                    m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, args.Select(a => a.GetType()).ToArray(), null);
                methods[key] = m;
            }
            if (m == null) return null;
            try { return m.Invoke(mb, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            return null;
        }

        // brings each behaviour of the tree in line with its object's state: Awake, OnEnable, OnDisable
        internal static void Refresh(GameObject go)
        {
            if (suspend > 0 || go == null || go.isAsset || go.destroyed) return;
            bool active = go.activeInHierarchy;
            foreach (var c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                if (active && !mb.awoken)
                {
                    mb.awoken = true;
                    Call(mb, "Awake");
                    if (mb.destroyed) continue;
                    active = go.activeInHierarchy;
                }
                bool want = active && mb.enabledSelf;
                if (want && !mb.onEnabled) { mb.onEnabled = true; Call(mb, "OnEnable"); }
                else if (!want && mb.onEnabled) { mb.onEnabled = false; Call(mb, "OnDisable"); }
                if (!active) foreach (var co in mb.coroutines.ToArray()) co.Stop();
            }
            foreach (var ch in go.transform.children.ToArray()) Refresh(ch.go);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner, root = routine };
            if (routine == null || owner.destroyed || !owner.go.activeInHierarchy)
            {
                Debug.LogWarning("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                co.done = true;
                return co;
            }
            co.stack.Push(routine);
            owner.coroutines.Add(co);
            coroutines.Add(co);
            co.Advance();
            return co;
        }

        internal static void QueueDestroy(Object obj, float t)
        {
            if (obj is GameObject g) g.pendingDestroy = true;
            destroyQueue.Add((obj, Time.time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is Transform tr) obj = tr.go;
            if (obj is GameObject go)
            {
                var all = new List<GameObject>();
                Collect(go, all);
                var mbs = all.SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();
                foreach (var mb in mbs) if (mb.onEnabled && !mb.destroyed) { mb.onEnabled = false; Call(mb, "OnDisable"); }
                foreach (var mb in mbs) if (mb.awoken && !mb.destroyed) Call(mb, "OnDestroy");
                if (go.transform.parentT != null) go.transform.parentT.children.Remove(go.transform);
                roots.Remove(go);
                foreach (var g in all)
                {
                    g.destroyed = true;
                    foreach (var c in g.components) Kill(c);
                }
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb && !mb.destroyed)
                {
                    if (mb.onEnabled) { mb.onEnabled = false; Call(mb, "OnDisable"); }
                    if (mb.awoken) Call(mb, "OnDestroy");
                }
                c.go.components.Remove(c);
                Kill(c);
            }
            else obj.destroyed = true;
        }
        static void Kill(Component c)
        {
            c.destroyed = true;
            if (c is MonoBehaviour mb)
            {
                foreach (var co in mb.coroutines.ToArray()) co.Stop();
                behaviours.Remove(mb);
            }
        }
        static void Collect(GameObject go, List<GameObject> all)
        {
            all.Add(go);
            foreach (var ch in go.transform.children) Collect(ch.go, all);
        }

        internal static IEnumerable<GameObject> AllSceneObjects()
        {
            var all = new List<GameObject>();
            foreach (var r in roots.ToArray()) if (!r.destroyed) Collect(r, all);
            return all;
        }
        internal static string PathOf(GameObject go)
        {
            var parts = new List<string>();
            for (var t = go.transform; t != null; t = t.parentT) parts.Insert(0, t.go.name);
            return "/" + string.Join("/", parts);
        }

        // ---- scenes and prefabs ----
        internal static void LoadScene(string name)
        {
            // Called outside a frame, the scene is built at once before this returns, unlike
            // Unity, where SceneManager.LoadScene finishes in the next frame. Called inside a
            // frame, the load waits for the end of the current frame.
            if (inFrame) pendingScene = name;
            else LoadSceneNow(name, false);
        }
        internal static AsyncOperation LoadSceneAsync(string name, bool additive)
        {
            var op = new AsyncOperation();
            op.onFinish = o => LoadSceneNow(name, additive);
            sceneOps.Add(op);
            return op;
        }
        internal static void LoadSceneNow(string name, bool additive)
        {
            if (!scenes.TryGetValue(name, out var build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been registered (UnityHost.RegisterScene)");
                return;
            }
            if (!additive)
            {
                foreach (var r in roots.ToArray()) if (!r.dontDestroy && !r.destroyed) DestroyNow(r);
                currentScene = name;
            }
            buildingScene = name;
            suspend++;
            try { build(); }
            finally { suspend--; buildingScene = null; }
            foreach (var r in roots.ToArray()) Refresh(r);
        }
        internal static bool UnloadScene(string name)
        {
            var list = roots.Where(r => r.sceneName == name && !r.dontDestroy).ToList();
            foreach (var r in list) DestroyNow(r);
            return list.Count > 0;
        }

        internal static GameObject Prefab(string path)
        {
            if (prefabAssets.TryGetValue(path, out var go) && go) return go;
            if (!prefabs.TryGetValue(path, out var build)) return null;
            buildingAsset++;
            suspend++;
            try { go = build(); }
            finally { suspend--; buildingAsset--; }
            if (go != null) go.name = path.Substring(path.LastIndexOf('/') + 1);
            prefabAssets[path] = go;
            return go;
        }

        public static void Reset()
        {
            foreach (var g in AllSceneObjects()) { g.destroyed = true; foreach (var c in g.components) c.destroyed = true; }
            foreach (var g in prefabAssets.Values.Where(g => g != null)) g.destroyed = true;
            foreach (var co in coroutines) co.done = true;
            roots.Clear(); behaviours.Clear(); coroutines.Clear(); destroyQueue.Clear(); sceneOps.Clear();
            prefabAssets.Clear();
            Resources.Clear();
            suspend = 0; buildingAsset = 0; buildingScene = null; pendingScene = null; currentScene = null;
            inFrame = inEndOfFrame = false;
            Time.time = Time.deltaTime = 0; Time.frameCount = 0;
        }

        // the active objects as an indented tree, with their game components and texts
        public static string Dump()
        {
            var sb = new StringBuilder();
            foreach (var r in roots.ToArray()) Dump(r, 0, sb);
            return sb.ToString();
        }
        static void Dump(GameObject go, int depth, StringBuilder sb)
        {
            if (!go.selfActive || go.destroyed) return;
            sb.Append(' ', depth * 2).Append(go.name);
            var own = go.components.Where(c => !Clone.IsStub(c.GetType())).Select(c => c.GetType().Name).ToList();
            if (own.Count > 0) sb.Append(" <").Append(string.Join(",", own)).Append('>');
            foreach (var c in go.components)
            {
                string text = c is Text t ? t.text : c is InputField f ? f.text : c is TextMesh m ? m.text : null;
                if (text != null) sb.Append(" \"").Append(text.Replace("\n", "\\n")).Append('"');
                if (c is Image i && i.sprite != null) sb.Append(" [").Append(i.sprite.name).Append(']');
            }
            if (go.transform.localScale != Vector3.one) sb.Append(" scale").Append(go.transform.localScale);
            sb.Append('\n');
            foreach (var ch in go.transform.children.ToArray()) Dump(ch.go, depth + 1, sb);
        }
    }
}
