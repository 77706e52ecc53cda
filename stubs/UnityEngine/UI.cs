// Stand-in for the Unity engine's UI: Canvas, Graphic, Text (shown on the console as "NAME: text" when
// it changes or comes into view), Image, Button (onClick), Toggle (isOn, onValueChanged), Slider. Nothing is drawn.
using System;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public int sortingOrder;
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public Material material;

        public RectTransform rectTransform => transform as RectTransform;
    }

    public class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        [SerializeField] string m_Text = "";
        public Font font;
        public int fontSize = 14;
        [NonSerialized] string mShown = "";

        public virtual string text
        {
            get { return m_Text; }
            set
            {
                if (value != m_Text)
                {
                    m_Text = value ?? "";
                    Show();
                }
            }
        }

        /// <summary>Prints the text when it is in view and not printed yet as it stands (on a change, and when its object becomes active).</summary>
        internal void Show()
        {
            if (m_Text != mShown && gameObject.activeInHierarchy)
            {
                mShown = m_Text;
                Screen.Show(gameObject, m_Text);
            }
        }
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }

        public Sprite sprite;
        public Type type;
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
        public Graphic targetGraphic;
        public Image image { get { return targetGraphic as Image; } set { targetGraphic = value; } }
        public bool IsInteractable() => interactable && enabled;
    }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        /// <summary>A tap on the button, as the player's finger makes it.</summary>
        public void Click()
        {
            if (IsInteractable() && gameObject.activeInHierarchy)
            {
                onClick.Invoke();
            }
        }
    }

    public class Toggle : Selectable
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }

        public ToggleEvent onValueChanged = new ToggleEvent();
        public Graphic graphic;
        public ToggleGroup group;
        [SerializeField] bool m_IsOn;

        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (value != m_IsOn)
                {
                    m_IsOn = value;
                    if (graphic != null)
                    {
                        graphic.enabled = value;
                    }
                    onValueChanged.Invoke(value);
                }
            }
        }
    }

    public class ToggleGroup : Behaviour { }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }

        public SliderEvent onValueChanged = new SliderEvent();
        public float minValue;
        public float maxValue = 1f;
        public bool wholeNumbers;
        [SerializeField] float m_Value;

        public float value
        {
            get { return m_Value; }
            set
            {
                float v = Mathf.Clamp(wholeNumbers ? Mathf.Round(value) : value, minValue, maxValue);
                if (v != m_Value)
                {
                    m_Value = v;
                    onValueChanged.Invoke(v);
                }
            }
        }
    }
}

namespace UnityEngine
{
    // Immediate-mode GUI: nothing is drawn here and no button is ever pressed.
    public static class GUI
    {
        public static bool Button(Rect position, string text) => false;
    }
}
