// Stand-in for the Unity engine (host): UnityEngine.UI controls (Button, Toggle, Slider, InputField, Dropdown,
// ScrollRect) with their events; the pointer reaches them through ExecuteEvents.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;

        public Image image { get; set; }

        // Active, enabled, interactable, and no parent CanvasGroup turns interaction off.
        internal bool IsUsable()
        {
            if (!enabled || !gameObject.activeInHierarchy || !interactable)
            {
                return false;
            }
            // Every ancestor's CanvasGroup is checked here; Unity stops climbing at a group that
            // has ignoreParentGroups set.
            for (Transform t = transform; t != null; t = t.parent)
            {
                foreach (CanvasGroup g in t.GetComponents<CanvasGroup>())
                {
                    if (g.enabled && !g.interactable)
                    {
                        return false;
                    }
                }
            }
            return true;
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        ButtonClickedEvent m_OnClick;

        public ButtonClickedEvent onClick
        {
            get { return UnityEventBase.Owned(ref m_OnClick, this); }
        }

        /// <summary>
        /// The event data is ignored, so any pointer button clicks here; Unity's Button reacts only
        /// to the left button.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsUsable())
            {
                onClick.Invoke();
            }
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        ToggleEvent m_OnValueChanged;
        bool m_IsOn;

        public ToggleEvent onValueChanged
        {
            get { return UnityEventBase.Owned(ref m_OnValueChanged, this); }
        }

        // Setting a different value raises onValueChanged.
        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn != value)
                {
                    m_IsOn = value;
                    onValueChanged.Invoke(value);
                }
            }
        }

        /// <summary>
        /// Any pointer button toggles here, where Unity needs the left one, and there is no toggle
        /// group, so turning this on never turns others off.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsUsable())
            {
                isOn = !isOn;
            }
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float>
        {
        }

        SliderEvent m_OnValueChanged;
        float m_Value;

        public float minValue { get; set; } = 0f;
        public float maxValue { get; set; } = 1f;

        public SliderEvent onValueChanged
        {
            get { return UnityEventBase.Owned(ref m_OnValueChanged, this); }
        }

        // Clamped to [minValue, maxValue]; a change raises onValueChanged.
        public float value
        {
            get { return m_Value; }
            // No wholeNumbers rounding happens here, unlike Unity's Slider, which rounds the
            // clamped value when that option is on.
            set
            {
                float v = Math.Max(minValue, Math.Min(maxValue, value));
                if (v != m_Value)
                {
                    m_Value = v;
                    onValueChanged.Invoke(v);
                }
            }
        }
    }

    public class InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        public delegate char OnValidateInput(string text, int charIndex, char addedChar);

        OnChangeEvent m_OnValueChanged;
        string m_Text = "";

        public OnChangeEvent onValueChanged
        {
            get { return UnityEventBase.Owned(ref m_OnValueChanged, this); }
        }

        // Setting a different text raises onValueChanged.
        public string text
        {
            get { return m_Text; }
            // The text is stored as given here; Unity's InputField also cuts it to characterLimit
            // and filters it by content type before storing it.
            set
            {
                string v = value ?? "";
                if (v != m_Text)
                {
                    m_Text = v;
                    onValueChanged.Invoke(v);
                }
            }
        }
    }

    public class Dropdown : Selectable, IPointerClickHandler
    {
        public class DropdownEvent : UnityEvent<int>
        {
        }

        public class OptionData
        {
            public string text { get; set; }
            public Sprite image { get; set; }
        }

        DropdownEvent m_OnValueChanged;
        List<OptionData> m_Options = new List<OptionData>();
        int m_Value;
        GameObject m_Blocker;

        public Text captionText { get; set; }
        public Image captionImage { get; set; }

        public List<OptionData> options
        {
            get { return m_Options; }
            set { m_Options = value ?? new List<OptionData>(); RefreshShownValue(); }
        }

        public DropdownEvent onValueChanged
        {
            get { return UnityEventBase.Owned(ref m_OnValueChanged, this); }
        }

        // Ignored when unchanged or when there are no options; else clamped, shown and raised.
        public int value
        {
            get { return m_Value; }
            set
            {
                if (value == m_Value || m_Options.Count == 0)
                {
                    return;
                }
                m_Value = Math.Max(0, Math.Min(m_Options.Count - 1, value));
                RefreshShownValue();
                onValueChanged.Invoke(m_Value);
            }
        }

        // Shows the chosen option's text and image in the caption (the image is hidden without a sprite).
        public void RefreshShownValue()
        {
            OptionData data = m_Value >= 0 && m_Value < m_Options.Count ? m_Options[m_Value] : null;
            if (captionText != null)
            {
                captionText.text = data != null && data.text != null ? data.text : "";
            }
            if (captionImage != null)
            {
                captionImage.sprite = data != null ? data.image : null;
                captionImage.enabled = captionImage.sprite != null;
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            Show();
        }

        // Opens the list: a full-size "Blocker" object with a Button under the root; clicking it closes the list.
        public void Show()
        {
            // Only the blocker is made here, under the topmost transform; Unity's Dropdown also
            // builds the option list from its template and gives the blocker its own Canvas and
            // Image under the root canvas.
            if (!IsUsable() || m_Blocker != null)
            {
                return;
            }
            m_Blocker = new GameObject("Blocker");
            Transform root = transform;
            while (root.parent != null)
            {
                root = root.parent;
            }
            m_Blocker.transform.SetParent(root, false);
            m_Blocker.AddComponent<Button>().onClick.AddListener(Hide);
        }

        // Closes the list (when open), destroying the blocker.
        public void Hide()
        {
            if (m_Blocker != null)
            {
                GameObject blocker = m_Blocker;
                m_Blocker = null;
                DestroyBlocker(blocker);
            }
        }

        protected virtual void DestroyBlocker(GameObject blocker)
        {
            Object.Destroy(blocker);
        }
    }

    public class ScrollRect : UIBehaviour
    {
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        ScrollRectEvent m_OnValueChanged;
        Vector3 m_LastContentPosition;
        bool m_Tracked;

        // The scrolled child; the viewport is the ScrollRect's own rect.
        public RectTransform content { get; set; }

        public ScrollRectEvent onValueChanged
        {
            get { return UnityEventBase.Owned(ref m_OnValueChanged, this); }
        }

        // 0 = content's left edge at the viewport's left edge, 1 = right edges together.
        public float horizontalNormalizedPosition
        {
            get { return GetNormalized(0); }
            set { SetNormalized(0, value); }
        }

        // 0 = bottom edges together, 1 = top edges together.
        public float verticalNormalizedPosition
        {
            get { return GetNormalized(1); }
            set { SetNormalized(1, value); }
        }

        public Vector2 normalizedPosition
        {
            get { return new Vector2(GetNormalized(0), GetNormalized(1)); }
            set { SetNormalized(0, value.x); SetNormalized(1, value.y); }
        }

        void Bounds(int axis, out float viewMin, out float contentMin, out float hidden)
        {
            var view = (RectTransform)transform;
            float viewSize = axis == 0 ? view.rect.width : view.rect.height;
            float contentSize = axis == 0 ? content.rect.width : content.rect.height;
            viewMin = axis == 0 ? view.rect.x : view.rect.y;
            contentMin = (axis == 0 ? content.localPosition.x : content.localPosition.y)
                + (axis == 0 ? content.rect.x : content.rect.y);
            hidden = contentSize - viewSize;
        }

        float GetNormalized(int axis)
        {
            if (content == null)
            {
                return 0f;
            }
            Bounds(axis, out float viewMin, out float contentMin, out float hidden);
            if (hidden <= 0f)
            {
                return viewMin > contentMin ? 1f : 0f;
            }
            return (viewMin - contentMin) / hidden;
        }

        void SetNormalized(int axis, float value)
        {
            if (content == null)
            {
                return;
            }
            Bounds(axis, out float viewMin, out float contentMin, out float hidden);
            float shift = (viewMin - value * Math.Max(0f, hidden)) - contentMin;
            Vector3 p = content.localPosition;
            if (axis == 0)
            {
                p.x += shift;
            }
            else
            {
                p.y += shift;
            }
            if (shift != 0f)
            {
                content.localPosition = p;
                m_LastContentPosition = p;
                m_Tracked = true;
                onValueChanged.Invoke(normalizedPosition);
            }
        }

        // Raises onValueChanged when the content has moved since the last check (each LateUpdate).
        void CheckMoved()
        {
            if (content == null)
            {
                return;
            }
            Vector3 p = content.localPosition;
            bool moved = m_Tracked && p != m_LastContentPosition;
            m_LastContentPosition = p;
            m_Tracked = true;
            if (moved)
            {
                onValueChanged.Invoke(normalizedPosition);
            }
        }

        /// <summary>
        /// Only the content position is compared here; Unity's ScrollRect also raises
        /// onValueChanged from LateUpdate when the view or content bounds change.
        /// </summary>
        void LateUpdate()
        {
            CheckMoved();
        }
    }
}
