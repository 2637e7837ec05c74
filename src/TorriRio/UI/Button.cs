/*
 * Button keeps its caption, icon, margins and background in fields. Each setter stores its value
 * and calls SyncIfCooked, and Sync copies the fields onto the instantiated prefab's background
 * Image, icon Image and Text. Clicks arrive through Click, which raises the clicked event.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TorriRio.UI
{
    public delegate void ClickEvent(PointerEventData eventData);

    /// <summary>
    /// The button prefab's own Image is the background, its child 0 holds the icon Image and
    /// child 1 the Text. Margins are left, top, right, bottom insets from the button's edges.
    /// </summary>
    public class Button : Widget
    {
        public event ClickEvent clicked;

        private Sprite image = null;
        private Vector4 textMargins = Vector4.zero;
        private Vector4 imageMargins = Vector4.zero;
        private bool hasBackground = false;
        private Color background;

        public Button(string text) : base()
        {
            this.caption = text;
        }

        public string text
        {
            get => this.caption;
            set
            {
                this.caption = value;
                this.SyncIfCooked();
            }
        }

        public void SetImage(Sprite image)
        {
            this.image = image;
            this.SyncIfCooked();
        }

        public void SetTextMargins(Vector4 margins)
        {
            this.textMargins = margins;
            this.SyncIfCooked();
        }

        public void SetImageMargins(Vector4 margins)
        {
            this.imageMargins = margins;
            this.SyncIfCooked();
        }

        public void SetBackground(Color color)
        {
            this.background = color;
            this.hasBackground = true;
            this.SyncIfCooked();
        }

        /// <summary>
        /// Called by the instance's EventHijack on a pointer click.
        /// </summary>
        public void Click(PointerEventData eventData)
        {
            // clicked is null when no handler is subscribed.
            if (this.clicked != null)
            {
                this.clicked(eventData);
            }
        }

        public override GameObject Prefab()
        {
            return SUIMain.Prefab(SUIMain.WidgetType.Button);
        }

        public override void Sync()
        {
            base.Sync();
            // Stops after base.Sync when there is no instance yet; the stored fields are applied
            // on a later Sync.
            if (this.instance == null)
            {
                return;
            }
            // Unless SetBackground has been called, the prefab's own background color is left as
            // it is.
            if (this.hasBackground)
            {
                this.instance.GetComponent<Image>().color = this.background;
            }
            var icon = this.instance.transform.GetChild(0).GetComponent<Image>();
            icon.sprite = this.image;
            // A missing sprite disables the icon, since a Unity Image with no sprite draws as a
            // solid rectangle.
            icon.enabled = this.image != null;
            this.Inset(icon.GetComponent<RectTransform>(), this.imageMargins);
            var label = this.instance.transform.GetChild(1).GetComponent<Text>();
            label.text = this.caption;
            this.Inset(label.GetComponent<RectTransform>(), this.textMargins);
        }

        private void Inset(RectTransform rect, Vector4 margins)
        {
            // Anchors and pivot sit at the top-left corner (Vector2.up is (0,1)). Positions are
            // measured from there with y growing upward, so the top margin is negated.
            rect.anchorMin = Vector2.up;
            rect.anchorMax = Vector2.up;
            rect.pivot = Vector2.up;
            rect.anchoredPosition = new Vector2(margins.x, -margins.y);
            // For example, a size of (200, 50) with margins (10, 5, 10, 5) gives position (10, -5)
            // and size (180, 40).
            rect.sizeDelta = new Vector2(this.size.x - margins.x - margins.z, this.size.y - margins.y - margins.w);
        }
    }
}
