// Stand-in for the Unity engine's UI system (UnityEngine.UI), its events (UnityEngine.Events) and
// the event system (UnityEngine.EventSystems): graphics with colour and texture, selectables that
// take the selection, buttons, toggles, input fields, dropdowns and scroll views. Taps are
// delivered by the player (player/).
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 in_arg0);

    public class UnityEvent
    {
        readonly List<UnityAction> _listeners = new List<UnityAction>();

        public void AddListener(UnityAction in_call)
        {
            _listeners.Add(in_call);
        }

        public void RemoveAllListeners()
        {
            _listeners.Clear();
        }

        public void Invoke()
        {
            foreach (UnityAction listener in _listeners.ToArray())
            {
                listener();
            }
        }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> _listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> in_call)
        {
            _listeners.Add(in_call);
        }

        public void Invoke(T0 in_arg0)
        {
            foreach (UnityAction<T0> listener in _listeners.ToArray())
            {
                listener(in_arg0);
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive()
        {
            return isActiveAndEnabled;
        }
    }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }

        public GameObject currentSelectedGameObject { get; private set; }

        /// <summary>
        /// This stub only records the object; Unity's EventSystem also sends deselect and select
        /// events to the old and new selections.
        /// </summary>
        public void SetSelectedGameObject(GameObject in_selected)
        {
            currentSelectedGameObject = in_selected;
        }

        void OnEnable()
        {
            current = this;
        }

        void OnDisable()
        {
            if (current == this)
            {
                current = null;
            }
        }
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem in_eventSystem)
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem in_eventSystem) : base(in_eventSystem)
        {
        }
    }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData in_eventData);
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public Color color { get; set; } = Color.white;

        public RectTransform rectTransform
        {
            get { return (RectTransform)transform; }
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        public string text { get; set; } = string.Empty;
        public int fontSize { get; set; } = 14;
        public int resizeTextMaxSize { get; set; } = 40;
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }

        public void SetNativeSize()
        {
            if (texture != null)
            {
                rectTransform.sizeDelta = new Vector2(texture.width, texture.height);
            }
        }
    }

    public class Image : MaskableGraphic
    {
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;

        public virtual void Select()
        {
            if (EventSystem.current != null)
            {
                EventSystem.current.SetSelectedGameObject(gameObject);
            }
        }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : Events.UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    /// <summary>
    /// This stub's Toggle has no group, unlike Unity's, which can belong to a ToggleGroup.
    /// </summary>
    public class Toggle : Selectable
    {
        public class ToggleEvent : Events.UnityEvent<bool>
        {
        }

        bool _isOn;

        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();

        public bool isOn
        {
            get { return _isOn; }
            set
            {
                if (_isOn != value)
                {
                    _isOn = value;
                    onValueChanged.Invoke(value);
                }
            }
        }
    }

    public class InputField : Selectable
    {
        public delegate char OnValidateInput(string in_text, int in_charIndex, char in_addedChar);

        public class SubmitEvent : Events.UnityEvent<string>
        {
        }

        string _text = string.Empty;

        public Text textComponent { get; set; }
        public OnValidateInput onValidateInput { get; set; }
        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();

        public string text
        {
            get { return _text; }
            set
            {
                _text = value ?? string.Empty;
                if (textComponent != null)
                {
                    textComponent.text = _text;
                }
            }
        }
    }

    public class Dropdown : Selectable
    {
        public Text captionText { get; set; }
    }

    public class ScrollRect : UIBehaviour
    {
        /// <summary>
        /// This is only a stored number in this stub; Unity's ScrollRect computes it from the
        /// content's position and moves the content when it is set.
        /// </summary>
        public float verticalNormalizedPosition { get; set; } = 1f;
    }
}
