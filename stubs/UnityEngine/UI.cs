// Stand-in for the Unity engine (not Unity itself): UnityEngine.UI components as plain state with their events.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    /// <summary>
    /// Models the UI components as plain fields and events: setters raise their events only on a
    /// real change, and no layout or drawing takes place.
    /// </summary>
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    [Serializable]
    public class RectOffset
    {
        public int left, right, top, bottom;
    }

    public class Canvas : Behaviour { }

    // A field a prefab always wires: a placeholder object gets a blank one.
    [AttributeUsage(AttributeTargets.Field)] internal sealed class PlaceholderAttribute : Attribute { }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
    }

    public class Text : Graphic
    {
        public string text = "";
        public int fontSize = 14;
        public TextAnchor alignment;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1;
    }

    public class Selectable : UIBehaviour, IPointerEnterHandler
    {
        public bool interactable = true;
        public virtual void OnPointerEnter(PointerEventData eventData) { }
        public void Select() { if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject); }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        /// <summary>
        /// The click is accepted from any pointer button, since eventData is ignored; Unity's
        /// Button and Toggle react only to the left button.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData) { if (isActiveAndEnabled && interactable) onClick.Invoke(); }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        ToggleGroup _group;
        bool _isOn;

        public ToggleGroup group
        {
            get { return _group; }
            set
            {
                _group = value;
                if (value != null && _isOn && value.isActiveAndEnabled) value.NotifyToggleOn(this);
            }
        }
        public bool isOn
        {
            get { return _isOn; }
            set
            {
                if (_isOn == value) return;
                if (!value && _group != null && _group.isActiveAndEnabled && !_group.allowSwitchOff && !_group.Toggles.Any(t => t != this && t._isOn)) return;
                _isOn = value;
                if (value && _group != null && _group.isActiveAndEnabled) _group.NotifyToggleOn(this);
                onValueChanged.Invoke(value);
            }
        }
        public void OnPointerClick(PointerEventData eventData) { if (isActiveAndEnabled && interactable) isOn = !isOn; }
    }

    public class ToggleGroup : UIBehaviour
    {
        public bool allowSwitchOff;
        internal IEnumerable<Toggle> Toggles { get { return FindObjectsOfType<Toggle>().Where(t => t.group == this); } }
        internal void NotifyToggleOn(Toggle toggle) { foreach (Toggle t in Toggles) if (t != toggle) t.isOn = false; }
    }

    public class InputField : Selectable, ISubmitHandler, ISelectHandler, IDeselectHandler
    {
        public class OnChangeEvent : UnityEvent<string> { }
        public class SubmitEvent : UnityEvent<string> { }
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public SubmitEvent onEndEdit = new SubmitEvent();
        string _text = "";
        Text _textComponent; // shows the text; a placeholder shows it on its own or its child's Text
        [NonSerialized] bool _focused;

        void Awake() { if (_textComponent == null && gameObject._placeholder) _textComponent = GetComponentInChildren<Text>(); }
        public string text
        {
            get { return _text; }
            set
            {
                value = value ?? "";
                if (_text == value) return;
                _text = value;
                if (_textComponent != null) _textComponent.text = value;
                onValueChanged.Invoke(value);
            }
        }
        public bool isFocused { get { return _focused; } }
        public void ActivateInputField()
        {
            if (!isActiveAndEnabled || !interactable) return;
            StartCoroutine(Activate());
        }
        // as in Unity: the field is focused and selected on the next frame
        IEnumerator Activate()
        {
            yield return null;
            if (_focused || !isActiveAndEnabled) yield break;
            _focused = true;
            EventSystem.current.SetSelectedGameObject(gameObject);
        }
        public void OnSelect(BaseEventData eventData) { ActivateInputField(); }
        public void OnDeselect(BaseEventData eventData) { DeactivateInputField(); }
        public void DeactivateInputField()
        {
            if (!_focused) return;
            _focused = false;
            onEndEdit.Invoke(_text);
        }
        /// <summary>
        /// Empty, since no caret is kept; Unity moves the caret to the end of the text.
        /// </summary>
        public void MoveTextEnd(bool shift) { }
        public virtual void OnSubmit(BaseEventData eventData) { if (!isFocused) ActivateInputField(); }
    }

    public class Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            public string text;
            public Sprite image;
            public OptionData() { }
            public OptionData(string text) { this.text = text; }
            public OptionData(string text, Sprite image) { this.text = text; this.image = image; }
        }
        [Serializable]
        public class OptionDataList
        {
            public List<OptionData> options = new List<OptionData>();
        }
        public class DropdownEvent : UnityEvent<int> { }

        [Placeholder] public Text captionText;
        public RectTransform template;
        public Text itemText;
        public Image itemImage;
        public DropdownEvent onValueChanged = new DropdownEvent();
        List<OptionData> _options = new List<OptionData>();
        int _value;

        public List<OptionData> options { get { return _options; } set { _options = value; RefreshShownValue(); } }
        public int value
        {
            get { return _value; }
            set
            {
                if (value == _value || _options.Count == 0) return;
                _value = Math.Max(0, Math.Min(value, _options.Count - 1));
                RefreshShownValue();
                onValueChanged.Invoke(_value);
            }
        }
        public void RefreshShownValue()
        {
            if (captionText != null) captionText.text = _options.Count > 0 && _value < _options.Count ? _options[_value].text ?? "" : "";
        }
        public void AddOptions(List<OptionData> options) { _options.AddRange(options); RefreshShownValue(); }
        public void AddOptions(List<string> options) { _options.AddRange(options.Select(s => new OptionData(s))); RefreshShownValue(); }
        public void ClearOptions() { _options.Clear(); _value = 0; RefreshShownValue(); }
    }

    public class Scrollbar : Selectable
    {
        public class ScrollEvent : UnityEvent<float> { }
        public ScrollEvent onValueChanged = new ScrollEvent();
        public int numberOfSteps;
        float _value;
        public float value
        {
            get { return _value; }
            set
            {
                // numberOfSteps is ignored here, whereas Unity rounds the value to that many steps
                // when it is above 1.
                value = Mathf.Clamp01(value);
                if (_value == value) return;
                _value = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public virtual void OnBeginDrag(PointerEventData eventData) { }
        public virtual void OnDrag(PointerEventData eventData) { }
        public virtual void OnEndDrag(PointerEventData eventData) { }
        [Placeholder] public RectTransform content;
        [Placeholder] public Scrollbar horizontalScrollbar, verticalScrollbar;
        /// <summary>
        /// Both normalized positions only mirror the scrollbars and give 0 without one; Unity works
        /// them out from the content and viewport bounds.
        /// </summary>
        public float horizontalNormalizedPosition { get { return horizontalScrollbar != null ? horizontalScrollbar.value : 0; } set { if (horizontalScrollbar != null) horizontalScrollbar.value = value; } }
        public float verticalNormalizedPosition { get { return verticalScrollbar != null ? verticalScrollbar.value : 0; } set { if (verticalScrollbar != null) verticalScrollbar.value = value; } }
    }

    public class CanvasScaler : UIBehaviour
    {
        public float scaleFactor = 1;
    }

    public class LayoutElement : UIBehaviour
    {
        public float minWidth = -1, minHeight = -1;
    }

    public abstract class HorizontalOrVerticalLayoutGroup : UIBehaviour
    {
        public float spacing;
        public RectOffset padding = new RectOffset();
    }
    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

    public class Shadow : UIBehaviour { }
}
