/*
 * Keeps value, maximum, direction and an optional fill colour in fields and writes them to the
 * UnityEngine.UI.Slider in Sync, which each setter runs only once the widget is cooked. Values go
 * out through Sync and come back through the onValueChanged listener added in Cook, so Value()
 * reflects what the control last reported, including a value it clamped to its range.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TorriRio.UI
{
    /// <summary>
    /// Drives the UnityEngine.UI.Slider on the slider prefab; the prefab's Text shows the label and
    /// the fill rect's Image takes the fill colour. Moving the slider updates Value.
    /// </summary>
    public class Slider : Widget
    {
        private float value = 0;
        private float max = 1;
        /// <summary>
        /// Until SetFillColor is called, the fill keeps the prefab's own colour.
        /// </summary>
        private bool hasFillColor = false;
        private Color fillColor;
        private UnityEngine.UI.Slider.Direction direction = UnityEngine.UI.Slider.Direction.LeftToRight;

        public Slider(string label) : base()
        {
            this.caption = label;
        }

        public float Value()
        {
            return this.value;
        }

        public void SetValue(float value)
        {
            this.value = value;
            this.SyncIfCooked();
        }

        public void SetMax(float max)
        {
            this.max = max;
            this.SyncIfCooked();
        }

        public void SetFillColor(Color color)
        {
            this.fillColor = color;
            this.hasFillColor = true;
            this.SyncIfCooked();
        }

        public void SetDirection(UnityEngine.UI.Slider.Direction direction)
        {
            this.direction = direction;
            this.SyncIfCooked();
        }

        public override GameObject Prefab()
        {
            return SUIMain.Prefab(SUIMain.WidgetType.Slider);
        }

        public override void Cook(GameObject parent)
        {
            base.Cook(parent);
            this.instance.GetComponent<UnityEngine.UI.Slider>().onValueChanged.AddListener(this.OnValueChanged);
        }

        private void OnValueChanged(float value)
        {
            this.value = value;
        }

        public override void Sync()
        {
            base.Sync();
            if (this.instance == null)
            {
                return;
            }
            // The maximum goes first so that the value is not clamped to the old one.
            float value = this.value;
            // The value was copied first because assigning maxValue can clamp the control's value
            // and fire onValueChanged, whose handler would overwrite this.value before it is
            // applied.
            var slider = this.instance.GetComponent<UnityEngine.UI.Slider>();
            slider.maxValue = this.max;
            slider.direction = this.direction;
            slider.value = value;
            if (this.hasFillColor)
            {
                slider.fillRect.GetComponent<Image>().color = this.fillColor;
            }
            // Searches the instance and its children, inactive ones included, and takes the first
            // Text; a prefab with none leaves the caption unshown.
            var label = this.instance.GetComponentInChildren<Text>(true);
            if (label != null)
            {
                label.text = this.caption;
            }
        }
    }
}
