// Stand-in for the Unity engine: Object, GameObject, Component, Behaviour and MonoBehaviour, with Unity's null
// test for destroyed objects, tags, layers, component queries, AddComponent with [RequireComponent], and Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity, objects here carry no instance ID or native side: being destroyed is only the
    /// m_destroyed flag that the null test reads. Cloning, destruction and Awake are passed on to
    /// Runtime.
    /// </summary>
    public class Object
    {
        string m_name = string.Empty;
        internal bool m_destroyed;

        public virtual string name { get { return m_name; } set { m_name = value; } }

        public override string ToString() { return name + " (UnityEngine." + GetType().Name + ")"; }

        static bool IsNull(Object o) { return o is null || o.m_destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            if (b is null) return IsNull(a);
            if (a is null) return IsNull(b);
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return o is Object ? this == (Object)o : o == null && IsNull(this); }
        public override int GetHashCode() { return base.GetHashCode(); }

        /// <summary>
        /// Only a GameObject can be cloned here, and passing a component fails the cast with
        /// InvalidCastException. Unity instead copies the component's whole GameObject and returns
        /// the matching component of the copy.
        /// </summary>
        public static Object Instantiate(Object original) { return Runtime.Clone((GameObject)original, null, null); }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Runtime.Clone((GameObject)original, position, rotation);
        }

        public static void Destroy(Object obj) { Runtime.QueueDestroy(obj); }
        public static void DestroyObject(Object obj) { Runtime.QueueDestroy(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? ((Component)target).gameObject;
            go.transform.root.gameObject.m_keep = true;
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        /// <summary>
        /// Unity also has constructors taking two or three types. This one takes a single type, so
        /// several requirements need several attributes, which AllowMultiple permits.
        /// </summary>
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_asset;
        internal bool m_keep;
        readonly Transform m_transform;

        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            m_asset = Runtime.AssetMode;
            m_transform = new Transform();
            Attach(m_transform);
            Runtime.Register(this);
        }

        public Transform transform { get { return m_transform; } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }

        internal void Attach(Component c)
        {
            c.m_gameObject = this;
            m_components.Add(c);
        }

        public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_components)
                if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T[] GetComponents<T>() where T : Component
        {
            List<T> list = new List<T>();
            foreach (Component c in m_components)
                if (c is T) list.Add((T)c);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>() where T : Component
        {
            T[] all = GetComponentsInChildren<T>();
            return all.Length > 0 ? all[0] : null;
        }

        public T[] GetComponentsInChildren<T>() where T : Component
        {
            List<T> list = new List<T>();
            Collect(transform, list);
            return list.ToArray();
        }

        static void Collect<T>(Transform t, List<T> list) where T : Component
        {
            list.AddRange(t.gameObject.GetComponents<T>());
            foreach (Transform child in t) Collect(child, list);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
            Component c = (Component)Activator.CreateInstance(type, true);
            // As Unity's serializer does, a script's public fields of [Serializable] classes are never null.
            foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
                if (f.GetValue(c) == null && f.FieldType.IsClass && Attribute.IsDefined(f.FieldType, typeof(SerializableAttribute)) && !f.FieldType.IsArray && f.FieldType != typeof(string))
                    f.SetValue(c, System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(f.FieldType));
            Attach(c);
            if (c is MonoBehaviour) Runtime.Awake((MonoBehaviour)c);
            return c;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            GameObject[] all = FindGameObjectsWithTag(tag);
            return all.Length > 0 ? all[0] : null;
        }

        // Newest first, as Unity hands them.
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // A tag that was never defined just matches nothing here, giving an empty array or
            // null, unlike Unity, which throws for a tag missing from the tag manager.
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject go in Runtime.SceneObjects())
                if (go.tag == tag) list.Add(go);
            list.Reverse();
            return list.ToArray();
        }
    }

    public class Component : Object
    {
        internal GameObject m_gameObject;

        // An engine component's copy for Instantiate.
        internal virtual Component CloneComponent() { return (Component)MemberwiseClone(); }

        public GameObject gameObject { get { return m_gameObject; } }
        public Transform transform { get { return m_gameObject.transform; } }
        public override string name { get { return m_gameObject.name; } set { m_gameObject.name = value; } }
        public string tag { get { return m_gameObject.tag; } set { m_gameObject.tag = value; } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }
        public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }

        public T GetComponent<T>() where T : Component { return m_gameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return m_gameObject.GetComponent(type); }
        public T[] GetComponents<T>() where T : Component { return m_gameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() where T : Component { return m_gameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() where T : Component { return m_gameObject.GetComponentsInChildren<T>(); }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_started;

        public Coroutine StartCoroutine(IEnumerator routine) { return Runtime.StartCoroutine(this, routine); }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_owner;
        internal IEnumerator m_routine;
        internal int m_resumeFrame;
        internal float m_resumeTime;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_seconds;
        public WaitForSeconds(float seconds) { m_seconds = seconds; }
    }
}
