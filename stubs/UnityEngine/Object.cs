// Stand-in of the Unity engine: objects, game objects, components, the transform hierarchy and messages.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int lastID;
        internal readonly int ID = ++lastID;
        internal bool destroyed;
        string objectName;

        public virtual string name { get => objectName; set => objectName = value; }

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);
        public override int GetHashCode() => ID;

        public static T Instantiate<T>(T original) where T : Object => Player.Clone(original, null, null, default);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Player.Clone(original, parent, null, default);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Player.Clone(original, null, position, rotation);
        public static void Destroy(Object obj, float t = 0) => Player.Destroy(obj, t);
        public static void DontDestroyOnLoad(Object target) => Player.Root(target).keep = true;
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, keep, asset;
        public int layer;
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            components.Add(new Transform { go = this });
            Player.Objects.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parentT == null || transform.parentT.go.activeInHierarchy);

        public void SetActive(bool value)
        {
            active = value;
            Player.Wake(this);
        }

        public T GetComponent<T>()
        {
            foreach (var c in components)
                if (c is T t) return t;
            return default;
        }

        public T GetComponentInParent<T>() => transform.GetComponentInParent<T>();

        public T AddComponent<T>() where T : Component
        {
            T c = (T)Activator.CreateInstance(typeof(T), true);
            c.go = this;
            if (c is Transform t) transform.ReplaceBy(t);
            else components.Add(c);
            Player.Wake(this);
            return c;
        }

        public bool CompareTag(string tag) => this.tag == tag;

        public void SendMessage(string methodName, SendMessageOptions options) => Player.Send(this, methodName, new object[0], options);
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) =>
            Player.Send(this, methodName, value == null ? new object[0] : new[] { value }, options);
    }

    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public override string name { get => go.name; set => go.name = value; }

        public T GetComponent<T>() => go.GetComponent<T>();

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parentT)
            {
                T c = t.go.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }

        /// <summary>
        /// The search is depth first and ignores whether objects are active, unlike Unity, which by
        /// default returns a component only from an active GameObject.
        /// </summary>
        public T GetComponentInChildren<T>()
        {
            T c = go.GetComponent<T>();
            for (int i = 0; c == null && i < transform.children.Count; i++)
                c = transform.children[i].GetComponentInChildren<T>();
            return c;
        }

        public bool CompareTag(string tag) => go.CompareTag(tag);
        public void SendMessage(string methodName, SendMessageOptions options) => go.SendMessage(methodName, options);
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => go.SendMessage(methodName, value, options);
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class Coroutine { }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine) => Player.StartCoroutine(this, routine);
        public void StopCoroutine(IEnumerator routine) => Player.StopCoroutine(this, routine);
        public static void print(object message) => Debug.Log(message);
    }

    public class Transform : Component
    {
        internal Transform parentT;
        internal List<Transform> children = new List<Transform>();
        internal Vector3 localEuler;
        Vector3 localPos, scale = Vector3.one;

        public Transform parent => parentT;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        internal Transform root => parentT == null ? this : parentT.root;

        public Vector3 localPosition { get => localPos; set => localPos = value; }
        /// <summary>
        /// The world position is the parent's world position plus the local position, without the
        /// parent's scale or rotation being applied as Unity does.
        /// </summary>
        public Vector3 position
        {
            get => parentT == null ? localPos : parentT.position + localPos;
            set => localPos = parentT == null ? value : value - parentT.position;
        }
        // Rotation and scale of parents are not composed: world rotation is the local one.
        public Vector3 eulerAngles { get => localEuler; set => localEuler = value; }
        public Quaternion localRotation { get => new Quaternion { euler = localEuler }; set => localEuler = value.euler; }
        public Vector3 localScale { get => scale; set => scale = value; }

        public void Rotate(Vector3 eulers) => localEuler += eulers;
        /// <summary>
        /// Only the position is subtracted; Unity also undoes this transform's rotation and scale.
        /// </summary>
        public Vector3 InverseTransformPoint(Vector3 position) => position - this.position;

        public void SetParent(Transform parent, bool worldPositionStays = true)
        {
            Vector3 world = position;
            parentT?.children.Remove(this);
            parentT = parent;
            parent?.children.Add(this);
            if (worldPositionStays) position = world;
        }

        public void SetAsLastSibling()
        {
            parentT.children.Remove(this);
            parentT.children.Add(this);
        }

        // AddComponent<RectTransform>() takes the place of the object's Transform.
        internal void ReplaceBy(Transform t)
        {
            t.parentT = parentT;
            t.children = children;
            t.localPos = localPos;
            t.localEuler = localEuler;
            t.scale = scale;
            foreach (var child in children) child.parentT = t;
            if (parentT != null) parentT.children[parentT.children.IndexOf(this)] = t;
            go.components[0] = t;
            destroyed = true;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 offsetMin, offsetMax, anchoredPosition;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }
    /// <summary>
    /// The required type is ignored here, so AddComponent never adds it, unlike Unity, which adds
    /// the required component along with the one that asks for it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute { public RequireComponent(Type requiredComponent) { } }
}
