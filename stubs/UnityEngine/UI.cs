// Stand-in for Unity's UI (uGUI), UnityEvents and the EventSystem: the components the game's scripts use,
// with the behaviour the player sees (an InputField shows its text in its child Text, a Dropdown shows the
// chosen option, Toggle and Dropdown fire onValueChanged when their value changes).
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        private readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call) => calls.Add(call);

        public void RemoveAllListeners() => calls.Clear();

        public void Invoke()
        {
            foreach (UnityAction call in calls.ToList()) call();
        }
    }

    public class UnityEvent<T0>
    {
        private readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => calls.Add(call);

        public void RemoveAllListeners() => calls.Clear();

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in calls.ToList()) call(arg0);
        }
    }
}

namespace UnityEngine
{
    public class TextGenerator
    {
        public int characterCount { get; internal set; }
    }
}

namespace UnityEngine.UI
{
    public class UIBehaviour : MonoBehaviour, IAddedOnDemand { }

    public class Graphic : UIBehaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class Text : Graphic
    {
        private string content = string.Empty;

        public string text { get => content; set => content = value ?? string.Empty; }

        /// <summary>
        /// Counts every character of the text, where Unity counts the glyphs of its last layout.
        /// </summary>
        public TextGenerator cachedTextGenerator => new TextGenerator { characterCount = content.Length };
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }

        public float fillAmount { get; set; } = 1f;
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }

        private bool on;

        public ToggleEvent onValueChanged { get; } = new ToggleEvent();

        public bool isOn
        {
            get => on;
            set
            {
                if (on == value) return;
                on = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Slider : Selectable
    {
        /// <summary>
        /// A plain value with no range clamp and no onValueChanged, unlike Unity's Slider.
        /// </summary>
        public float value { get; set; }
    }

    public class InputField : Selectable
    {
        public class SubmitEvent : UnityEvent<string> { }

        private string content = string.Empty;

        public SubmitEvent onEndEdit { get; } = new SubmitEvent();

        /// <summary>The text, shown by the child Text; the child Placeholder shows only while it is empty.</summary>
        public string text
        {
            get => content;
            set
            {
                content = value ?? string.Empty;
                // Unity writes to the assigned textComponent, while here it is the child named
                // Text, which Find creates if it is missing.
                transform.Find("Text").GetComponent<Text>().text = content;
                Text placeholder = transform.Existing("Placeholder")?.GetComponent<Text>();
                if (placeholder != null) placeholder.enabled = content.Length == 0;
            }
        }
    }

    public class Dropdown : Selectable
    {
        public class OptionData
        {
            public string text { get; set; }
        }

        public class DropdownEvent : UnityEvent<int> { }

        private int selected;

        public List<OptionData> options { get; } = new List<OptionData>();

        public DropdownEvent onValueChanged { get; } = new DropdownEvent();

        /// <summary>The caption that shows the chosen option: the child Label.</summary>
        public Text captionText => transform.Find("Label").GetComponent<Text>();

        public int value
        {
            get => selected;
            set
            {
                value = Mathf.Clamp(value, 0, options.Count > 0 ? options.Count - 1 : 0);
                if (selected == value) return;
                selected = value;
                RefreshShownValue();
                onValueChanged.Invoke(value);
            }
        }

        public void ClearOptions()
        {
            options.Clear();
            selected = 0;
            RefreshShownValue();
        }

        public void AddOptions(List<string> newOptions)
        {
            options.AddRange(newOptions.Select(o => new OptionData { text = o }));
            RefreshShownValue();
        }

        public void RefreshShownValue() => captionText.text = options.Count > 0 ? options[selected].text : string.Empty;
    }

    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode
        {
            ConstantPixelSize,
            ScaleWithScreenSize,
            ConstantPhysicalSize
        }

        public ScaleMode uiScaleMode { get; set; }

        /// <summary>
        /// Stored only, and nothing is scaled.
        /// </summary>
        public float scaleFactor { get; set; } = 1f;

        public Vector2 referenceResolution { get; set; }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem
    {
        /// <summary>
        /// One plain instance that is never null, where Unity's is the scene's active EventSystem
        /// component.
        /// </summary>
        public static EventSystem current { get; } = new EventSystem();

        public GameObject currentSelectedGameObject { get; internal set; }
    }

    public class BaseEventData
    {
        /// <summary>
        /// The event system argument is ignored.
        /// </summary>
        public BaseEventData(EventSystem eventSystem) { }
    }

    public enum EventTriggerType
    {
        PointerEnter,
        PointerExit,
        PointerDown,
        PointerUp,
        PointerClick,
        Drag
    }

    public class EventTrigger : MonoBehaviour, IAddedOnDemand
    {
        public class TriggerEvent : UnityEvent<BaseEventData> { }

        public class Entry
        {
            public EventTriggerType eventID;
            public TriggerEvent callback = new TriggerEvent();
        }

        public List<Entry> triggers { get; set; } = new List<Entry>();

        /// <summary>
        /// Host.Click uses this, and entries get BaseEventData rather than the PointerEventData
        /// that Unity passes for pointer events.
        /// </summary>
        internal void Send(EventTriggerType type)
        {
            foreach (Entry entry in triggers.Where(t => t.eventID == type).ToList()) entry.callback.Invoke(new BaseEventData(EventSystem.current));
        }
    }
}
