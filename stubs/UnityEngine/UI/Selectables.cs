// Stand-in for UnityEngine.UI's controls (Unity UI): Selectable, Button, Toggle, Slider, Scrollbar,
// ScrollRect and InputField hold their values and invoke their events; StandIn.UIHost clicks and types.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        [SerializeField] private bool interactableValue = true;

        public bool interactable
        {
            get { return interactableValue; }
            set { interactableValue = value; }
        }

        /// <summary>
        /// Empty in this stub; Unity's Select makes this object the event system's selected object.
        /// </summary>
        public virtual void Select()
        {
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // Only the mouse button and the interactable flag are checked here, while Unity's
            // Button also needs to be active and enabled and needs its parent canvas groups to
            // allow interaction.
            if (eventData.button == PointerEventData.InputButton.Left && interactable)
            {
                onClick.Invoke();
            }
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        [SerializeField] private bool isOnValue = true;

        public ToggleEvent onValueChanged = new ToggleEvent();

        public bool isOn
        {
            get { return isOnValue; }
            set
            {
                if (isOnValue == value)
                {
                    return;
                }
                isOnValue = value;
                onValueChanged.Invoke(value);
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left && interactable)
            {
                isOn = !isOn;
            }
        }
    }

    public class Slider : Selectable
    {
        public enum Direction
        {
            LeftToRight,
            RightToLeft,
            BottomToTop,
            TopToBottom
        }

        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        [SerializeField] private float minValueValue = 0f;
        [SerializeField] private float maxValueValue = 1f;
        [SerializeField] private float valueValue = 0f;

        /// <summary>
        /// Only held here; Unity's Slider moves fillRect's anchors to show the value, and this stub
        /// does not.
        /// </summary>
        public RectTransform fillRect;
        public Direction direction = Direction.LeftToRight;

        public SliderEvent onValueChanged = new SliderEvent();

        public float minValue
        {
            get { return minValueValue; }
            set { minValueValue = value; Set(valueValue); }
        }

        public float maxValue
        {
            get { return maxValueValue; }
            set { maxValueValue = value; Set(valueValue); }
        }

        public virtual float value
        {
            get { return valueValue; }
            set { Set(value); }
        }

        // Clamped to the range; listeners hear only a real change.
        private void Set(float input)
        {
            float low = Math.Min(minValueValue, maxValueValue);
            float high = Math.Max(minValueValue, maxValueValue);
            float next = Math.Clamp(input, low, high);
            if (next == valueValue)
            {
                return;
            }
            valueValue = next;
            onValueChanged.Invoke(next);
        }
    }

    public class Scrollbar : Selectable
    {
    }

    public class ScrollRect : UIBehaviour
    {
        public RectTransform content;
        public bool horizontal = true;
        public bool vertical = true;
        public Scrollbar horizontalScrollbar;
        public Scrollbar verticalScrollbar;
    }

    public class InputField : Selectable
    {
        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        [SerializeField] private string textValue = "";

        // The text shown inside the field; it follows the field's text.
        public Text textComponent;
        /// <summary>
        /// Only held here; Unity's InputField turns the placeholder on while the text is empty.
        /// </summary>
        public Graphic placeholder;
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public SubmitEvent onEndEdit = new SubmitEvent();
        public SubmitEvent onSubmit = new SubmitEvent();

        public string text
        {
            get { return textValue; }
            set
            {
                string next = value ?? "";
                if (next == textValue)
                {
                    return;
                }
                textValue = next;
                if (textComponent != null)
                {
                    textComponent.text = next;
                }
                onValueChanged.Invoke(next);
            }
        }

        public void ActivateInputField()
        {
        }

        /// <summary>
        /// Empty in this stub; Unity's DeactivateInputField ends editing and invokes onEndEdit.
        /// </summary>
        public void DeactivateInputField()
        {
        }
    }
}
