/*
 * Stores text and placeholder text and pushes them into the InputField on Sync, which the setters
 * run only once the widget is cooked; edits in the field come back into the stored text and out
 * through valueChanged. Because Cook adds its listener after base.Cook has already run the first
 * Sync, the starting text raises no event.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace TorriRio.UI
{
    /// <summary>
    /// Drives the InputField on the line-edit prefab: the field holds the text and its placeholder
    /// shows previewText. Typing updates text and raises valueChanged.
    /// </summary>
    public class LineEdit : Widget
    {
        public event Action<LineEdit, string> valueChanged;

        private string _text;
        private string _previewText;

        public LineEdit(string previewText, string text) : base()
        {
            this._previewText = previewText;
            this._text = text;
        }

        public string text
        {
            get => this._text;
            set
            {
                this._text = value;
                this.SyncIfCooked();
            }
        }

        public string previewText
        {
            get => this._previewText;
            set
            {
                this._previewText = value;
                this.SyncIfCooked();
            }
        }

        public override GameObject Prefab()
        {
            return SUIMain.Prefab(SUIMain.WidgetType.LineEdit);
        }

        public override void Cook(GameObject parent)
        {
            base.Cook(parent);
            // Unity's InputField fires onValueChanged when its text property is set to a different
            // string, so after Cook, setting text in code also raises valueChanged.
            this.instance.GetComponent<InputField>().onValueChanged.AddListener(this.OnValueChanged);
        }

        private void OnValueChanged(string value)
        {
            // The field is written directly rather than through the setter, so the edit is not
            // pushed back into the InputField. It is written before the event, so handlers reading
            // text see the new value.
            this._text = value;
            if (this.valueChanged != null)
            {
                this.valueChanged(this, value);
            }
        }

        public override void Sync()
        {
            base.Sync();
            if (this.instance == null)
            {
                return;
            }
            var field = this.instance.GetComponent<InputField>();
            field.placeholder.GetComponent<Text>().text = this._previewText;
            field.text = this._text;
        }
    }
}
