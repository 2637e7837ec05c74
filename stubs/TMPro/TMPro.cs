// Stand-in for TextMeshPro (TMPro): texts and the dropdown hold their values and invoke
// their events; a text (or a dropdown's shown option) that changes prints one screen line.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : MaskableGraphic
    {
        [SerializeField] private string textValue = "";

        public bool enableVertexGradient;

        public virtual string text
        {
            get { return textValue; }
            set
            {
                string old = textValue;
                textValue = value;
                StandIn.UIHost.Shown(this, old, value);
            }
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TextMeshPro : TMP_Text
    {
    }

    public class TMP_Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            public string text;

            public OptionData()
            {
            }

            public OptionData(string text)
            {
                this.text = text;
            }
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int>
        {
        }

        [SerializeField] private int valueIndex;
        [SerializeField] private string shownText = "";

        public List<OptionData> options = new List<OptionData>();
        public DropdownEvent onValueChanged = new DropdownEvent();

        // Clamped to the options; listeners hear only a real change.
        public int value
        {
            get { return valueIndex; }
            set
            {
                if (options.Count == 0 || value == valueIndex)
                {
                    return;
                }
                valueIndex = Math.Clamp(value, 0, options.Count - 1);
                RefreshShownValue();
                onValueChanged.Invoke(valueIndex);
            }
        }

        public void ClearOptions()
        {
            options.Clear();
            valueIndex = 0;
            RefreshShownValue();
        }

        public void RefreshShownValue()
        {
            string old = shownText;
            shownText = valueIndex < options.Count ? options[valueIndex].text ?? "" : "";
            StandIn.UIHost.Shown(this, old, shownText);
        }
    }
}
