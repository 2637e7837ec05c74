/*
 * Wraps the scroll-area prefab. Its first child is a viewport widget, and the viewport's first
 * child becomes the ScrollRect content. Cook binds the viewport to an existing object inside the
 * prefab and cooks the viewport's children into it. The scroll flags and Sync keep the
 * ScrollRect's directions and scrollbars matched to the settings.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;
using UnityEngine.UI;

namespace TorriRio.UI
{
    public class ScrollArea : Widget
    {
        public ScrollArea() : base()
        {
            // The viewport is added before any other child, so Viewport() can read it at index 0.
            this.AddChild(new Widget());
            this.SetLayout(new ScrollAreaLayout());
        }
        
        public Widget Viewport()
        {
            return this.children[0];
        }
        
        public override GameObject Prefab()
        {
            return SUIMain.Prefab(SUIMain.WidgetType.ScrollArea);
        }

        public override void Cook(GameObject parent)
        {
            this.InstantiatePrefab();
            this.instance.AddComponent<EventHijack>().widget = this;
            this.instance.transform.SetParent(parent.transform, false);
            this.Sync();

            // Relies on the prefab's structure: the viewport reuses the prefab's child at index 2
            // instead of instantiating its own object.
            this.Viewport().instance = this.instance.transform.GetChild(2).gameObject;

            this.Viewport().Sync();

            foreach (Widget widget in this.Viewport().IterChildren())
            {
                widget.Cook(this.Viewport().instance);
            }
            
            var scrollRect = this.instance.GetComponent<ScrollRect>();
            // Only the viewport's first child becomes the scroll content; with no children, the
            // content is left as the prefab set it.
            if (this.Viewport().ChildCount() > 0)
            {
                scrollRect.content = this.Viewport().Child(0).instance.transform as RectTransform;
            }
        }
        
        private bool _enableVerticalScroll = true;
        public bool enableVerticalScroll
        {
            get => _enableVerticalScroll;
            set
            {
                _enableVerticalScroll = value;
                SyncScrollAreaSettings();
            }
        }
        
        private bool _enableHorizontalScroll = true;
        public bool enableHorizontalScroll
        {
            get => _enableHorizontalScroll;
            set
            {
                _enableHorizontalScroll = value;
                SyncScrollAreaSettings();
            }
        }
        
        protected void SyncScrollAreaSettings()
        {
            // A flag set before Cook is only stored here; the Sync call inside Cook applies it
            // once the instance exists.
            if (this.instance == null)
            {
                return;
            }
            
            var scrollRect = this.instance.GetComponent<ScrollRect>();
            scrollRect.horizontal = this.enableHorizontalScroll;
            scrollRect.vertical = this.enableVerticalScroll;
        
            var viewportRect = this.Viewport().Geometry();
            // Each scrollbar is sized to the viewport's length along its axis, measured from the
            // left or top edge, and is shown only when that direction is enabled.
            scrollRect.horizontalScrollbar.GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 0, viewportRect.width);
            scrollRect.horizontalScrollbar.gameObject.SetActive(scrollRect.horizontal);
            scrollRect.verticalScrollbar.GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, 0, viewportRect.height);
            scrollRect.verticalScrollbar.gameObject.SetActive(scrollRect.vertical);
        }

        public override void Sync()
        {
            base.Sync();
            SyncScrollAreaSettings();
        }
    }
}
