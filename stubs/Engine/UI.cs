// Stand-in for UnityEngine.UI (uGUI): Graphic/Image/RawImage/Text, Button, Toggle and ToggleGroup,
// Slider, Scrollbar, ScrollRect, InputField, Canvas, CanvasGroup and layout groups as data holders
// whose events fire as Unity's do: onValueChanged only on a real change; turning a grouped toggle on
// turns the others off. Nothing is drawn.
using System;
using UnityEngine.Events;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        /// <summary>
        /// Does nothing, since no layout is computed here; Unity rebuilds pending canvas layouts
        /// and graphics.
        /// </summary>
        public static void ForceUpdateCanvases() { }
    }

    public sealed class CanvasGroup : Behaviour
    {
        float alphaValue = 1f;
        public float alpha { get => alphaValue; set => alphaValue = Mathf.Clamp01(value); }
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }
}

namespace UnityEngine.UI
{
    public class UIBehaviour : MonoBehaviour { }

    public abstract class Graphic : UIBehaviour
    {
        Color colorValue = Color.white;
        public Color color { get => colorValue; set => colorValue = value; }
        public bool raycastTarget { get; set; } = true;
        public RectTransform rectTransform => (RectTransform)transform;
        /// <summary>
        /// Sets the color's alpha at once, ignoring duration and ignoreTimeScale; Unity fades the
        /// CanvasRenderer's alpha over time and leaves color unchanged.
        /// </summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) => colorValue.a = alpha;
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        Sprite spriteValue;
        float fill = 1f;
        public Sprite sprite { get => spriteValue; set => spriteValue = value; }
        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
        public void SetNativeSize()
        {
            if (spriteValue != null) rectTransform.sizeDelta = spriteValue.rect.size;
        }
    }

    public class RawImage : MaskableGraphic
    {
        Texture textureValue;
        public Texture texture { get => textureValue; set => textureValue = value; }
    }

    public class Text : MaskableGraphic
    {
        string textValue = "";
        int size = 14;
        public string text { get => textValue; set => textValue = value ?? ""; }
        public int fontSize { get => size; set => size = value; }
    }

    public class Selectable : UIBehaviour
    {
        bool interactableValue = true;
        Graphic target;
        public bool interactable { get => interactableValue; set => interactableValue = value; }
        // The target graphic: as in a default control, the Image on the same object.
        public Graphic targetGraphic { get => target ?? (target = GetComponent<Graphic>() ?? gameObject.AddComponent<Image>()); set => target = value; }
        public Image image { get => targetGraphic as Image; set => target = value; }
    }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        ButtonClickedEvent click = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get => click; set => click = value; }
    }

    public class Toggle : Selectable
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        // The checkmark: a child "Checkmark" with an Image, as in a default toggle.
        public Graphic graphic;
        bool on;
        ToggleGroup groupValue;

        void Awake()
        {
            if (graphic == null)
            {
                GameObject mark = transform.Find("Checkmark")?.gameObject;
                if (mark == null)
                {
                    mark = new GameObject("Checkmark");
                    mark.transform.SetParent(transform, false);
                }
                graphic = mark.GetComponent<Graphic>() ?? mark.AddComponent<Image>();
            }
        }

        public ToggleGroup group
        {
            get => groupValue;
            set
            {
                groupValue?.toggles.Remove(this);
                groupValue = value;
                if (value != null && !value.toggles.Contains(this)) value.toggles.Add(this);
                if (value != null && on) value.NotifyToggleOn(this);
            }
        }

        public bool isOn
        {
            get => on;
            set
            {
                if (on == value) return;
                on = value;
                if (groupValue != null && groupValue.isActiveAndEnabled && isActiveAndEnabled
                    && (on || (!groupValue.AnyTogglesOn() && !groupValue.allowSwitchOff)))
                {
                    on = true;
                    groupValue.NotifyToggleOn(this);
                }
                onValueChanged.Invoke(on);
            }
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        internal readonly List<Toggle> toggles = new List<Toggle>();
        public bool allowSwitchOff { get; set; }
        public bool AnyTogglesOn() => toggles.Exists(t => t.isOn);
        internal void NotifyToggleOn(Toggle toggle)
        {
            foreach (Toggle t in toggles.ToArray())
                if (t != toggle) t.isOn = false;
        }
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        float min, max = 1f, current;
        public float minValue { get => min; set { min = value; this.value = current; } }
        public float maxValue { get => max; set { max = value; this.value = current; } }
        public float value
        {
            get => current;
            set
            {
                float v = Mathf.Clamp(value, min, max);
                if (v == current) return;
                current = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class Scrollbar : Selectable
    {
        [Serializable] public class ScrollEvent : UnityEvent<float> { }
        public ScrollEvent onValueChanged { get; set; } = new ScrollEvent();
        float current;
        public float value
        {
            get => current;
            set
            {
                float v = Mathf.Clamp01(value);
                if (v == current) return;
                current = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class ScrollRect : UIBehaviour
    {
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }
        public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();
        RectTransform contentValue;
        Vector2 position = new Vector2(0, 1);

        // The scrolled content: as in a default scroll view, a child "Content".
        public RectTransform content
        {
            get
            {
                // An unassigned content is created on first read; Unity's content stays null until
                // it is set.
                if (contentValue == null)
                {
                    Transform c = transform.Find("Content");
                    if (c == null)
                    {
                        GameObject go = new GameObject("Content");
                        go.transform.SetParent(transform, false);
                        c = go.transform;
                    }
                    contentValue = (RectTransform)c;
                }
                return contentValue;
            }
            set => contentValue = value;
        }

        /// <summary>
        /// The position is only stored and the content never moves, whereas Unity's
        /// normalizedPosition is computed from the content's position and moves it when set.
        /// </summary>
        public Vector2 normalizedPosition
        {
            get => position;
            set
            {
                Vector2 v = new Vector2(Mathf.Clamp01(value.x), Mathf.Clamp01(value.y));
                if (v == position) return;
                position = v;
                onValueChanged.Invoke(v);
            }
        }
        public float horizontalNormalizedPosition { get => position.x; set => normalizedPosition = new Vector2(value, position.y); }
        public float verticalNormalizedPosition { get => position.y; set => normalizedPosition = new Vector2(position.x, value); }
    }

    public class InputField : Selectable
    {
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        /// <summary>
        /// Nothing here invokes onEndEdit; Unity fires it when the user finishes editing.
        /// </summary>
        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
        public int characterLimit { get; set; }
        string textValue = "";
        public string text
        {
            get => textValue;
            set
            {
                string v = value ?? "";
                if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
                if (v == textValue) return;
                textValue = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public abstract class LayoutGroup : UIBehaviour { }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        /// <summary>
        /// Spacing is only stored: no layout group here positions or sizes its children, which
        /// Unity's layout groups do.
        /// </summary>
        public float spacing { get; set; }
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
}
