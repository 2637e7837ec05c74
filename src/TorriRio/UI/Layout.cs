using UnityEngine;

namespace TorriRio.UI
{
    /// <summary>
    /// Places a widget's children; runs on every Sync of that widget.
    /// </summary>
    public abstract class Layout
    {
        public abstract void Apply(Widget widget);
    }

    /// <summary>
    /// Puts the children one after another from the top-left along one direction, each by its own
    /// size, and grows the widget along that direction to hold them.
    /// </summary>
    public abstract class BoxLayout : Layout
    {
        protected abstract bool horizontal { get; }

        public override void Apply(Widget widget)
        {
            float along = 0;
            foreach (Widget child in widget.IterChildren())
            {
                Rect geometry = child.Geometry();
                geometry.position = this.horizontal ? new Vector2(along, 0) : new Vector2(0, along);
                child.SetGeometry(geometry);
                along += this.horizontal ? geometry.width : geometry.height;
            }
            if (this.horizontal)
            {
                widget.size.x = Mathf.Max(widget.size.x, along);
            }
            else
            {
                widget.size.y = Mathf.Max(widget.size.y, along);
            }
        }
    }

    public class HBoxLayout : BoxLayout
    {
        protected override bool horizontal => true;
    }

    public class VBoxLayout : BoxLayout
    {
        protected override bool horizontal => false;
    }

    /// <summary>
    /// Fits the viewport (the first child) to the whole scroll area.
    /// </summary>
    public class ScrollAreaLayout : Layout
    {
        public override void Apply(Widget widget)
        {
            widget.Child(0).SetGeometry(new Rect(Vector2.zero, widget.size));
        }
    }
}
