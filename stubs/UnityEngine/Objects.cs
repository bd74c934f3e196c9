// Stand-in for Unity (UnityEngine): Object, GameObject, Component, Behaviour, MonoBehaviour, Transform, RectTransform, attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type[] types;
        public RequireComponent(Type t) { types = new[] { t }; }
    }
    // fields of the stand-in's own base classes that Instantiate must not copy
    [AttributeUsage(AttributeTargets.Field)] internal class NoCopyAttribute : Attribute { }

    public class Object
    {
        static int nextId;
        [NoCopy] internal int instanceId = ++nextId;
        [NoCopy] internal bool destroyed;
        [NoCopy] internal string objName;

        public virtual string name { get { return objName; } set { objName = value; } }
        public override string ToString() { return (name ?? "") + " (" + GetType().Name + ")"; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return o is Object ob ? this == ob : (o == null && IsNull(this)); }
        public override int GetHashCode() { return instanceId; }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { if (!IsNull(obj)) UnityHost.QueueDestroy(obj, t); }
        public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) UnityHost.DestroyNow(obj); }
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.dontDestroy = true;
        }

        public static Object Instantiate(Object original) { return Clone.Instantiate(original, null, false, null, null); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Clone.Instantiate(original, null, false, null, null); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Clone.Instantiate(original, null, false, position, rotation); }

        public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var list = new List<T>();
            foreach (var go in UnityHost.AllSceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (go is T g) list.Add(g);
                foreach (var c in go.components)
                    if (c is T t && (!(c is Behaviour b) || b.enabled)) list.Add(t);
            }
            return list.ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        [NoCopy] internal readonly List<Component> components = new List<Component>();
        [NoCopy] internal bool isAsset;
        [NoCopy] internal bool dontDestroy;
        [NoCopy] internal string sceneName;
        [NoCopy] internal bool selfActive = true;
        [NoCopy] internal bool pendingDestroy;
        public string tag = "Untagged";
        public int layer;

        public GameObject(string name, params Type[] types)
        {
            objName = name;
            isAsset = UnityHost.buildingAsset > 0;
            sceneName = UnityHost.buildingScene ?? UnityHost.currentScene;
            UnityHost.suspend++;
            try
            {
                // Every object gets a RectTransform as its transform, even outside a canvas, where
                // Unity gives a plain Transform, so casting transform to RectTransform succeeds
                // here on any object.
                components.Add(new RectTransform { go = this });
                if (!isAsset) UnityHost.roots.Add(this);
                foreach (var t in types) AddComponent(t);
            }
            finally { UnityHost.suspend--; }
            UnityHost.Refresh(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return selfActive; } }
        public bool activeInHierarchy
        {
            get
            {
                for (var t = transform; t != null; t = t.parentT) if (!t.go.selfActive) return false;
                return true;
            }
        }
        public void SetActive(bool value)
        {
            if (selfActive == value) return;
            selfActive = value;
            UnityHost.Refresh(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            Component c;
            UnityHost.suspend++;
            try
            {
                foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                    foreach (var rt in rc.types)
                        if (GetComponent(rt) == null && !rt.IsAbstract) AddComponent(rt);
                if (typeof(Transform).IsAssignableFrom(type)) return transform;
                c = (Component)Activator.CreateInstance(type, true);
                c.go = this;
                components.Add(c);
                if (c is MonoBehaviour mb && !isAsset) UnityHost.behaviours.Add(mb);
            }
            finally { UnityHost.suspend--; }
            UnityHost.Refresh(this);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (var c in components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }
        static void Collect<T>(GameObject go, bool inactive, List<T> list)
        {
            if (!inactive && !go.activeInHierarchy) return;
            list.AddRange(go.components.OfType<T>());
            foreach (var ch in go.transform.children.ToArray()) Collect(ch.go, inactive, list);
        }
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parentT)
            {
                if (!t.go.activeInHierarchy) continue;
                var c = t.go.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        public static GameObject Find(string name)
        {
            foreach (var go in UnityHost.AllSceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                // A name with a slash matches any active object whose hierarchy path ends with it
                // after the leading slash is dropped, so a leading slash does not limit the match
                // to root objects as it does in Unity, and since this is a plain string suffix
                // test, "b/c" also matches a path ending in "ab/c".
                if (name.Contains('/') ? UnityHost.PathOf(go).EndsWith(name.TrimStart('/')) : go.name == name) return go;
            }
            return null;
        }
        public static GameObject FindGameObjectWithTag(string tag)
        {
            // A tag that is not defined gives null in this stub, unlike Unity, which throws; any
            // string is simply compared with each object's tag.
            return UnityHost.AllSceneObjects().FirstOrDefault(g => g.activeInHierarchy && g.tag == tag);
        }
    }

    public class Component : Object
    {
        [NoCopy] internal GameObject go;
        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.transform; } }
        public override string name { get { return go.name; } set { go.name = value; } }
        public string tag { get { return go.tag; } set { go.tag = value; } }
        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public T[] GetComponents<T>() { return go.GetComponents<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return go.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }
    }

    public class Behaviour : Component
    {
        [NoCopy] internal bool enabledSelf = true;
        public bool enabled
        {
            get { return enabledSelf; }
            set { if (enabledSelf == value) return; enabledSelf = value; UnityHost.Refresh(go); }
        }
        /// <summary>
        /// Internal in this stub, while Unity's Behaviour.isActiveAndEnabled is public.
        /// </summary>
        internal bool isActiveAndEnabled { get { return enabledSelf && go.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        [NoCopy] internal bool awoken, onEnabled, started;
        [NoCopy] internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine) { return UnityHost.StartCoroutine(this, routine); }
    }

    public class Transform : Component, IEnumerable
    {
        [NoCopy] internal Transform parentT;
        [NoCopy] internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 localPos = Vector3.zero;
        internal Quaternion localRot = Quaternion.identity;
        internal Vector3 localScl = Vector3.one;

        public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
        public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
        public Vector3 localScale { get { return localScl; } set { localScl = value; } }
        /// <summary>
        /// Read-only in this stub, while Unity also has a setter that rotates the transform.
        /// </summary>
        public Vector3 localEulerAngles { get { return localRot.eulerAngles; } }

        public Vector3 position
        {
            get { return parentT == null ? localPos : parentT.TransformPoint(localPos); }
            set { localPos = parentT == null ? value : parentT.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return parentT == null ? localRot : parentT.rotation * localRot; }
            set { localRot = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
        }
        /// <summary>
        /// lossyScale, TransformPoint and InverseTransformPoint are internal in this stub, while
        /// Unity makes all three public.
        /// </summary>
        internal Vector3 lossyScale
        {
            get { return parentT == null ? localScl : Vector3.Scale(parentT.lossyScale, localScl); }
        }

        internal Vector3 TransformPoint(Vector3 p)
        {
            var local = localRot * Vector3.Scale(localScl, p) + localPos;
            return parentT == null ? local : parentT.TransformPoint(local);
        }
        internal Vector3 InverseTransformPoint(Vector3 p)
        {
            if (parentT != null) p = parentT.InverseTransformPoint(p);
            var v = Quaternion.Inverse(localRot) * (p - localPos);
            return new Vector3(Div(v.x, localScl.x), Div(v.y, localScl.y), Div(v.z, localScl.z));
        }
        static float Div(float a, float b) { return b == 0 ? 0 : a / b; }

        public void Rotate(Vector3 eulers) { localRot = localRot * Quaternion.Euler(eulers); }

        public Transform parent { get { return parentT; } set { SetParent(value, true); } }
        internal Transform root { get { var t = this; while (t.parentT != null) t = t.parentT; return t; } }
        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentT) return;
            Vector3 wp = position, ws = lossyScale; Quaternion wr = rotation;
            if (parentT != null) parentT.children.Remove(this); else UnityHost.roots.Remove(go);
            parentT = p;
            if (p != null) p.children.Add(this);
            else if (!go.isAsset) UnityHost.roots.Add(go);
            if (worldPositionStays)
            {
                position = wp; rotation = wr;
                var ps = p == null ? Vector3.one : p.lossyScale;
                localScl = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
            }
            UnityHost.Refresh(go);
        }

        public void SetSiblingIndex(int index)
        {
            if (parentT == null)
            {
                if (!UnityHost.roots.Remove(go)) return;
                UnityHost.roots.Insert(Math.Max(0, Math.Min(index, UnityHost.roots.Count)), go);
                return;
            }
            var s = parentT.children;
            s.Remove(this);
            s.Insert(Math.Max(0, Math.Min(index, s.Count)), this);
        }
        public void SetAsFirstSibling() { SetSiblingIndex(0); }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (var part in path.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.go.name == part);
                if (t == null) return null;
            }
            return t;
        }
        public Transform FindChild(string path) { return Find(path); }
    }

    public class RectTransform : Transform
    {
        /// <summary>
        /// The anchors are internal in this stub, while Unity makes anchorMin and anchorMax public,
        /// so code outside this assembly cannot set them.
        /// </summary>
        internal Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        internal Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta = new Vector2(100f, 100f);

        Vector2 AnchorRef
        {
            get
            {
                if (!(parentT is RectTransform p)) return Vector2.zero;
                var pr = p.rect;
                return new Vector2(pr.x + pr.width * (anchorMin.x + (anchorMax.x - anchorMin.x) * pivot.x),
                                   pr.y + pr.height * (anchorMin.y + (anchorMax.y - anchorMin.y) * pivot.y));
            }
        }
        public Vector2 anchoredPosition
        {
            get { return (Vector2)localPos - AnchorRef; }
            set { var a = AnchorRef; localPos = new Vector3(value.x + a.x, value.y + a.y, localPos.z); }
        }
        public Vector3 anchoredPosition3D
        {
            get { var a = anchoredPosition; return new Vector3(a.x, a.y, localPos.z); }
            set { anchoredPosition = value; localPos.z = value.z; }
        }
        public Rect rect
        {
            get
            {
                var ps = parentT is RectTransform p ? p.rect.size : Vector2.zero;
                float w = ps.x * (anchorMax.x - anchorMin.x) + sizeDelta.x;
                float h = ps.y * (anchorMax.y - anchorMin.y) + sizeDelta.y;
                return new Rect(-pivot.x * w, -pivot.y * h, w, h);
            }
        }
    }
}
