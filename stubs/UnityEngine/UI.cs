// Stand-in for Unity's UI, UnityEvent, Animator (parameters plus timed animation events), renderers, materials, shaders, sprites and fonts. No drawing.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable] public class PersistentCall { public GameObject target; public string method; }

    [Serializable]
    public abstract class UnityEventBase
    {
        public List<PersistentCall> calls = new List<PersistentCall>();
        List<Delegate> listeners = new List<Delegate>();
        protected void Add(Delegate d) => listeners.Add(d);
        protected void Remove(Delegate d) => listeners.Remove(d);
        public void RemoveAllListeners() => listeners.Clear();
        protected void Raise(params object[] args)
        {
            foreach (var c in calls)
            {
                if (c.target != null) c.target.SendMessage(c.method);
            }
            foreach (var d in listeners.ToList()) d.DynamicInvoke(args);
        }
    }
    [Serializable] public class UnityEvent : UnityEventBase { public void AddListener(UnityAction a) => Add(a); public void RemoveListener(UnityAction a) => Remove(a); public void Invoke() => Raise(); }
    [Serializable] public class UnityEvent<T0> : UnityEventBase { public void AddListener(UnityAction<T0> a) => Add(a); public void RemoveListener(UnityAction<T0> a) => Remove(a); public void Invoke(T0 a) => Raise(a); }
    [Serializable] public class UnityEvent<T0, T1> : UnityEventBase { public void AddListener(UnityAction<T0, T1> a) => Add(a); public void RemoveListener(UnityAction<T0, T1> a) => Remove(a); public void Invoke(T0 a, T1 b) => Raise(a, b); }
}

namespace UnityEngine.EventSystems { public class UIBehaviour : MonoBehaviour { } }

namespace UnityEngine.UI
{
    public class Graphic : EventSystems.UIBehaviour { public Color color = Color.white; }
    public class MaskableGraphic : Graphic { }
    public partial class Image : MaskableGraphic { public Sprite sprite; }
    public partial class Text : MaskableGraphic { public string text = ""; public Font font; public int fontSize = 14; }
    public class Selectable : EventSystems.UIBehaviour
    {
        public Image image => GetComponent<Image>();
    }
    public partial class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }
    public partial class Dropdown : Selectable
    {
        public class OptionData { public string text; }
        [Serializable] public class DropdownEvent : UnityEvent<int> { }
        public List<OptionData> options = new List<OptionData>();
        public DropdownEvent onValueChanged = new DropdownEvent();
        [SerializeField] int m_Value;
        public string captionText { get; private set; }
        public int value
        {
            get => m_Value;
            // With no options the clamp range is 0 to -1, so any value becomes -1 and
            // onValueChanged fires with -1. Unity's Dropdown ignores the set while options is
            // empty.
            set { value = Mathf.Clamp(value, 0, options.Count - 1); if (m_Value == value) return; m_Value = value; RefreshShownValue(); onValueChanged.Invoke(value); }
        }
        public void RefreshShownValue() => captionText = m_Value >= 0 && m_Value < options.Count ? options[m_Value].text : "";
    }
    public class Canvas : Behaviour { }
    public class CanvasGroup : Component { public float alpha = 1f; }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.UI.MaskableGraphic { public string text = ""; }
    public class TextMeshProUGUI : TMP_Text { }
}

namespace UnityEngine
{
    [Serializable] public class AnimatorEvent { public string parameter = "", value = "", method; public float delay; }

    public partial class Animator : Behaviour
    {
        public List<AnimatorEvent> events = new List<AnimatorEvent>();
        readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();
        public static int StringToHash(string name) { unchecked { int h = 23; foreach (var ch in name) h = h * 31 + ch; return h; } }
        public void SetBool(int id, bool value) { bools[id] = value; Fire(id, value ? "true" : "false"); }
        public void SetTrigger(int id) => Fire(id, "");
        void OnEnable() { foreach (var e in events.Where(e => e.parameter == "")) Schedule(e); }
        void Fire(int id, string value)
        {
            foreach (var e in events.Where(e => e.parameter != "" && StringToHash(e.parameter) == id && e.value == value)) Schedule(e);
        }
        void Schedule(AnimatorEvent e) =>
            Engine.invokes.Add(new Engine.Invocation { owner = this, at = Time.time + e.delay, repeat = -1, action = () => gameObject.SendMessage(e.method) });
    }

    public partial class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        Material instance;
        public Material sharedMaterial;
        public Material material
        {
            get => instance ?? (instance = sharedMaterial != null ? (Material)Serializer.CloneObject(sharedMaterial) : new Material(Shader.Find("Standard")) { name = "Default-Material (Instance)" });
            set => instance = value;
        }
        internal Material shownMaterial => instance ?? sharedMaterial;
    }
    public partial class SpriteRenderer : Renderer { public Sprite sprite; public Color color = Color.white; public bool flipX; }
    public partial class MeshRenderer : Renderer { }

    public partial class Material : Object
    {
        public Shader shader;
        internal readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        public Material(Shader shader) { this.shader = shader; }
        Material() { }
        public void SetFloat(int nameID, float value) => floats[nameID] = value;
    }

    public partial class Shader : Object
    {
        static readonly string[] builtIn = { "Standard", "Sprites/Default", "UI/Default", "Unlit/Color", "Unlit/Texture", "Unlit/Transparent", "Hidden/Internal-Colored" };
        internal static readonly Dictionary<int, string> propertyNames = new Dictionary<int, string>();
        /// <summary>
        /// Only the seven names above resolve, and any other name gives null in this stub. Unity
        /// finds any shader included in the build.
        /// </summary>
        public static Shader Find(string name) => builtIn.Contains(name) ? new Shader { name = name } : null;
        public static int PropertyToID(string name) { var id = Animator.StringToHash(name); propertyNames[id] = name; return id; }
    }

    public class Texture : Object { public int width = 1, height = 1; }
    public class Texture2D : Texture { public Texture2D(int width, int height) { this.width = width; this.height = height; } }
    public partial class Sprite : Object { }
    public partial class Font : Object { }

    public static partial class Engine
    {
        internal partial class Invocation { public Action action; }
    }
}
