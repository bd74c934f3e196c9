// Stand-in for Unity (UnityEngine): Time, coroutines and yield instructions, AsyncOperation, WWW, Instantiate's copy of an object tree.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using UnityEngine.Events;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        /// <summary>
        /// fixedTime is simply time in this stub, whereas in Unity it is the time at which the
        /// latest FixedUpdate started.
        /// </summary>
        public static float fixedTime { get { return time; } }
        /// <summary>
        /// frameCount is internal here, so game code cannot read it, whereas Unity's
        /// Time.frameCount is public.
        /// </summary>
        internal static int frameCount { get; set; }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return !predicate(); } }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return predicate(); } }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal object waitObj;
        internal int resumeFrame;
        internal float resumeTime;
        internal bool endOfFrame;

        internal void Stop()
        {
            done = true;
            stack.Clear();
            if (owner != null) owner.coroutines.Remove(this);
            UnityHost.coroutines.Remove(this);
        }

        internal bool Ready
        {
            get
            {
                if (done || endOfFrame || Time.frameCount < resumeFrame || Time.time < resumeTime - 1e-5f) return false;
                if (waitObj is Coroutine c) return c.done;
                if (waitObj is AsyncOperation op) return op.isDone;
                return true;
            }
        }

        // runs the routine until its next yield
        internal void Advance()
        {
            waitObj = null; resumeTime = 0; endOfFrame = false;
            while (!done)
            {
                if (owner != null && (owner.destroyed || !owner.go.activeInHierarchy)) { Stop(); return; }
                var top = stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Stop(); return; }
                if (!moved)
                {
                    stack.Pop();
                    if (stack.Count == 0) { Stop(); return; }
                    continue;
                }
                var y = top.Current;
                resumeFrame = Time.frameCount + 1;
                switch (y)
                {
                    case WaitForSeconds ws: resumeTime = Time.time + ws.seconds; return;
                    case WaitForEndOfFrame _:
                        endOfFrame = true;
                        resumeFrame = UnityHost.inEndOfFrame ? Time.frameCount + 1 : Time.frameCount;
                        return;
                    case Coroutine c: if (c.done) continue; waitObj = c; return;
                    case AsyncOperation op: waitObj = op; return;
                    case IEnumerator e: stack.Push(e); continue;
                    default: return;
                }
            }
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal int readyFrame;
        internal bool finished;
        internal Action<AsyncOperation> onFinish;
        public virtual bool isDone { get { return finished || (onFinish == null && Time.frameCount >= readyFrame); } }
        internal AsyncOperation() { readyFrame = Time.frameCount + 1; }
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object loaded;
        public Object asset { get { return loaded; } }
    }

    // the request runs on a background task; from the frame after it was made, checking it waits for the answer
    // (up to 15 s real time), so the response always arrives on the next frame whatever the game clock does
    public class WWW : CustomYieldInstruction
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };
        readonly Task task;
        readonly int frame = Time.frameCount;
        byte[] data = new byte[0];
        string err;

        readonly string url;
        public WWW(string url)
        {
            this.url = url;
            task = Task.Run(async () =>
            {
                try
                {
                    var res = await client.GetAsync(url);
                    data = await res.Content.ReadAsByteArrayAsync();
                    if (!res.IsSuccessStatusCode) err = (int)res.StatusCode + " " + res.ReasonPhrase;
                }
                catch (Exception e) { err = e.Message; }
            });
        }
        bool Done
        {
            get
            {
                if (Time.frameCount > frame) task.Wait(TimeSpan.FromSeconds(16));
                return task.IsCompleted;
            }
        }
        public override bool keepWaiting { get { return !Done; } }
        public string error { get { return Done ? err : null; } }
        public string text { get { return Done ? System.Text.Encoding.UTF8.GetString(data) : ""; } }
        /// <summary>
        /// This is always a fresh 2x2 texture named after the URL and ignores the downloaded bytes,
        /// whereas Unity decodes the downloaded image into the texture.
        /// </summary>
        public Texture2D textureNonReadable { get { return new Texture2D(2, 2) { name = url }; } }
    }

    // Object.Instantiate: copies the object tree, components' serialized fields, references inside the tree remapped
    static class Clone
    {
        internal static Object Instantiate(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, new Dictionary<object, object>(ReferenceEqualityComparer.Instance), 0);
                copy.name = original.name;
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root;
            UnityHost.suspend++;
            try
            {
                root = CopyTree(srcGo, map);
                foreach (var kv in map.ToList())
                    if (kv.Key is Component sc) CopyFields(sc, kv.Value, map, 0);
                root.name = srcGo.name + "(Clone)";
                if (parent != null) root.transform.SetParent(parent, worldStays);
                if (pos.HasValue) root.transform.position = pos.Value;
                if (rot.HasValue) root.transform.rotation = rot.Value;
            }
            finally { UnityHost.suspend--; }
            UnityHost.Refresh(root);
            return (Object)map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name);
            go.tag = src.tag; go.layer = src.layer; go.selfActive = src.selfActive;
            map[src] = go;
            map[src.transform] = go.transform;
            foreach (var c in src.components.Skip(1))
            {
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.go = go;
                go.components.Add(nc);
                if (nc is MonoBehaviour mb && !go.isAsset) UnityHost.behaviours.Add(mb);
                map[c] = nc;
            }
            foreach (var ch in src.transform.children)
            {
                var cgo = CopyTree(ch.go, map);
                UnityHost.roots.Remove(cgo);
                cgo.transform.parentT = go.transform;
                go.transform.children.Add(cgo.transform);
            }
            return go;
        }

        internal static bool IsStub(Type t)
        {
            var ns = t.Namespace ?? "";
            return ns.StartsWith("UnityEngine") || ns.StartsWith("TouchScript");
        }

        // the fields Unity serializes (public or [SerializeField]); every field of the stand-in's own components
        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NoCopyAttribute)) || f.IsDefined(typeof(CompilerGeneratedAttribute))) continue;
                    if (IsStub(t)) { yield return f; continue; }
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute))) continue;
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && IsSerializable(f.FieldType)) yield return f;
                }
        }

        internal static bool IsSerializable(Type t)
        {
            // Every struct counts as serializable here, and so does a list or array whose element
            // is itself a list. Unity serializes only its own structs and those marked
            // [Serializable], and it skips nested collections.
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType) return true;
            if (typeof(Object).IsAssignableFrom(t) || typeof(UnityEventBase).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0]);
            return IsPlainSerializable(t);
        }

        internal static bool IsPlainSerializable(Type t)
        {
            return t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !t.IsGenericType && !typeof(Delegate).IsAssignableFrom(t)
                && !(t.Namespace ?? "").StartsWith("System");
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
        {
            foreach (var f in SerializedFields(src.GetType()))
                f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
        }

        internal static object CopyValue(object v, Dictionary<object, object> map, int depth)
        {
            switch (v)
            {
                case null: return null;
                case string _: return v;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case UnityEventBase e: return e.CopyWith(d => RemapDelegate(d, map));
                case Delegate d: return RemapDelegate(d, map);
                case Array a:
                    var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map, depth), i);
                    return na;
            }
            var t = v.GetType();
            if (t.IsValueType) return v;
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (var e in (IList)v) nl.Add(CopyValue(e, map, depth));
                return nl;
            }
            if (IsPlainSerializable(t) && depth < 8)
            {
                var n = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
                CopyFields(v, n, map, depth + 1);
                return n;
            }
            return v;
        }

        // a listener on an object of the tree, or a lambda capturing one, is bound to the copy (as Unity's persistent listeners are)
        internal static Delegate RemapDelegate(Delegate d, Dictionary<object, object> map)
        {
            if (d == null) return null;
            Delegate result = null;
            foreach (var p in d.GetInvocationList())
            {
                var target = RemapTarget(p.Target, map);
                result = Delegate.Combine(result, target == p.Target ? p : Delegate.CreateDelegate(p.GetType(), target, p.Method));
            }
            return result;
        }
        static object RemapTarget(object target, Dictionary<object, object> map)
        {
            if (target == null) return null;
            if (map.TryGetValue(target, out var mapped)) return mapped;
            var t = target.GetType();
            if (!t.IsDefined(typeof(CompilerGeneratedAttribute))) return target;
            // not a lambda that captures value-type variables (counters, flags): a copy would split them
            var fields = t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (fields.Any(f => f.FieldType.IsValueType)) return target;
            var olds = fields.Select(f => f.GetValue(target)).ToArray();
            var news = olds.Select(v => v is Delegate dv ? RemapDelegate(dv, map) : RemapTarget(v, map)).ToArray();
            if (olds.Zip(news, (o, n) => ReferenceEquals(o, n)).All(same => same)) return target;
            var copy = RuntimeHelpers.GetUninitializedObject(t);
            for (int i = 0; i < fields.Length; i++) fields[i].SetValue(copy, news[i]);
            return copy;
        }
    }
}
