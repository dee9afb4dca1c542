// Stand-in for Unity's object model: Object, GameObject, Component, Behaviour, MonoBehaviour, Transform, ScriptableObject.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [Flags] public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }

    public partial class Object
    {
        internal bool destroyed;
        string m_Name = "";
        public virtual string name { get => m_Name; set => m_Name = value; }
        public HideFlags hideFlags { get; set; }

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object o) => o is Object u ? this == u : o == null && destroyed;
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name;
        public int GetInstanceID() => base.GetHashCode();

        public static void Destroy(Object obj, float t = 0f) => Engine.Destroy(obj, t);
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target is Component c ? c.gameObject : target as GameObject;
            // Unity honours this only for root objects and warns otherwise. This stub instead
            // marks the root of the target's whole hierarchy persistent.
            if (go != null) go.transform.root.gameObject.persistent = true;
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Engine.Instantiate(original, null, false, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Engine.Instantiate(original, parent, false, null);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Engine.Instantiate(original, parent, worldPositionStays, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Engine.Instantiate(original, null, true, (position, rotation));
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Engine.Instantiate(original, parent, true, (position, rotation));

        public static Object FindObjectOfType(Type type) => Engine.components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed && c.gameObject.activeInHierarchy);
        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
    }

    public partial class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type) => (ScriptableObject)Serializer.Create(type);
    }

    public sealed partial class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeField = true, isTemplate, persistent;
        public Transform transform { get; private set; }
        public GameObject gameObject => this;
        /// <summary>
        /// Any string is accepted here, while Unity throws when a tag not defined in the project is
        /// assigned.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }

        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            isTemplate = Engine.buildingTemplate;
            transform = new Transform();
            Attach(transform);
            if (!isTemplate) Engine.objects.Add(this);
            foreach (var t in types) AddComponent(t);
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            if (!isTemplate) Engine.components.Add(c);
        }

        public bool activeSelf => activeField;
        public bool activeInHierarchy => !destroyed && !isTemplate && activeField && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public bool CompareTag(string t) => tag == t;

        public void SetActive(bool value)
        {
            if (destroyed || activeField == value) return;
            if (value) { activeField = true; Engine.Awaken(this); }
            else { Engine.Deactivate(this); activeField = false; }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var t in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
                    if (t != null && GetComponent(t) == null) AddComponent(t == typeof(Collider2D) ? typeof(BoxCollider2D) : t);
            var c = (Component)Serializer.Create(type);
            Attach(c);
            Serializer.InitNullFields(c);
            if (!isTemplate) Engine.Awaken(this);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
        public T[] GetComponents<T>() => components.Where(c => !c.destroyed).OfType<T>().ToArray();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
            Engine.Tree(this).Where(g => includeInactive || g.activeInHierarchy || g.isTemplate).SelectMany(g => g.GetComponents<T>()).ToArray();

        public void SendMessage(string method)
        {
            foreach (var c in components.ToArray()) Engine.Call(c, method);
        }

        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
    }

    public partial class Component : Object
    {
        internal bool awoken, enabledCalled, started;
        public GameObject gameObject { get; internal set; }
        public override string name { get => gameObject?.name; set { if (gameObject != null) gameObject.name = value; } }
        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => gameObject.GetComponent(type);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public bool CompareTag(string t) => gameObject.CompareTag(t);
        internal virtual bool isEnabled => true;
    }

    public partial class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;
        internal override bool isEnabled => m_Enabled;
        public bool isActiveAndEnabled => m_Enabled && gameObject.activeInHierarchy;
        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (gameObject == null || !gameObject.activeInHierarchy || !awoken) return;
                if (value) Engine.Awaken(gameObject);
                else if (enabledCalled) { enabledCalled = false; Engine.Call(this, "OnDisable"); }
            }
        }
    }

    public partial class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        public void StopCoroutine(Coroutine routine) => Engine.StopCoroutines(this, c => c == routine);
        public void StopCoroutine(IEnumerator routine) => Engine.StopCoroutines(this, c => c.routine == routine);
        public void StopAllCoroutines() => Engine.StopCoroutines(this, c => true);
        public void Invoke(string methodName, float time) => Engine.invokes.Add(new Engine.Invocation { owner = this, method = methodName, at = Time.time + time, repeat = -1 });
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.invokes.Add(new Engine.Invocation { owner = this, method = methodName, at = Time.time + time, repeat = repeatRate });
        public void CancelInvoke() => Engine.invokes.RemoveAll(i => i.owner == (object)this);
        public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(i => i.owner == (object)this && i.method == methodName);
    }

    public partial class Transform : Component, IEnumerable
    {
        internal Vector3 localPos;
        internal Vector3 scale = Vector3.one;
        internal Quaternion localRot = Quaternion.identity;
        Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get => localPos; set => localPos = value; }
        public Vector3 localScale { get => scale; set => scale = value; }
        public Vector3 lossyScale => parentT == null ? scale : Vector3.Scale(parentT.lossyScale, scale);
        public Vector3 position
        {
            // World position here adds only the parent's position and the scaled local offset,
            // ignoring the parent's rotation. In Unity a rotated parent also turns the child's
            // offset. Example: local (1, 0, 0) under a parent at the origin turned 90 degrees
            // about z gives (1, 0, 0) here but (0, 1, 0) in Unity.
            get => parentT == null ? localPos : parentT.position + Vector3.Scale(parentT.lossyScale, localPos);
            set => localPos = parentT == null ? value : Div(value - parentT.position, parentT.lossyScale);
        }
        public Quaternion rotation
        {
            get => parentT == null ? localRot : parentT.rotation * localRot;
            set => localRot = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value;
        }
        static Vector3 Div(Vector3 a, Vector3 b) => new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);

        public Transform parent { get => parentT; set => SetParent(value); }
        public Transform root => parentT == null ? this : parentT.root;
        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            var pos = position; var rot = rotation;
            parentT?.children.Remove(this);
            parentT = p;
            p?.children.Add(this);
            // Only world position and rotation are restored. Unity also adjusts localScale so the
            // world scale stays the same, while here localScale is kept and the world scale
            // changes with the new parent.
            if (worldPositionStays) { position = pos; rotation = rot; }
        }
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
        public void SetAsFirstSibling() { if (parentT != null) { parentT.children.Remove(this); parentT.children.Insert(0, this); } }
        public Transform Find(string path)
        {
            var t = this;
            foreach (var part in path.Split('/'))
                if ((t = t?.children.FirstOrDefault(c => c.gameObject.name == part)) == null) return null;
            return t;
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public abstract class PropertyAttribute : Attribute { }
    public sealed class HeaderAttribute : PropertyAttribute { public readonly string header; public HeaderAttribute(string header) { this.header = header; } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type a) { m_Type0 = a; }
        public RequireComponent(Type a, Type b) { m_Type0 = a; m_Type1 = b; }
        public RequireComponent(Type a, Type b, Type c) { m_Type0 = a; m_Type1 = b; m_Type2 = c; }
    }
}

namespace UnityEngine
{
    public partial class Object
    {
        /// <summary>Active live objects of a type, in creation order.</summary>
        public static T[] FindObjectsOfType<T>() where T : Object =>
            Engine.components.Where(c => !c.destroyed && c.gameObject.activeInHierarchy).OfType<T>().ToArray();
    }

    public partial class Renderer
    {
        /// <summary>The material floats set on this renderer, by property name, for the console's show.</summary>
        public System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, float>> Floats() =>
            shownMaterial == null ? Enumerable.Empty<System.Collections.Generic.KeyValuePair<string, float>>()
            : shownMaterial.floats.Select(p => new System.Collections.Generic.KeyValuePair<string, float>(Shader.propertyNames.TryGetValue(p.Key, out var n) ? n : p.Key.ToString(), p.Value));
    }
}
