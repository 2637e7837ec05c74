using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace TorriRio.UI
{
    /// <summary>
    /// A node of a window tree. Cook makes its GameObject from SUIMain's prefab for its type under
    /// a parent, and Sync pushes its state to that object. Geometry is in pixels from the parent's
    /// top-left corner with y pointing down; a size left at 0 takes the prefab's size at Cook.
    /// </summary>
    public class Widget
    {
        protected List<Widget> children = new List<Widget>();
        protected string caption = "";
        private Vector2 position = Vector2.zero;
        private Layout layout = null;

        public Vector2 size = Vector2.zero;
        public GameObject instance = null;

        public void AddChild(Widget child)
        {
            this.children.Add(child);
        }

        public T AddChild2<T>(T child) where T : Widget
        {
            this.children.Add(child);
            return child;
        }

        public Widget Child(int index)
        {
            return this.children[index];
        }

        public int ChildCount()
        {
            return this.children.Count;
        }

        public IEnumerable<Widget> IterChildren()
        {
            return this.children;
        }

        public Rect Geometry()
        {
            return new Rect(this.position, this.size);
        }

        public void SetGeometry(Rect geometry)
        {
            this.position = geometry.position;
            this.size = geometry.size;
            this.SyncIfCooked();
        }

        public void SetLayout(Layout layout)
        {
            this.layout = layout;
            this.SyncIfCooked();
        }

        public virtual GameObject Prefab()
        {
            return SUIMain.Prefab(SUIMain.WidgetType.Widget);
        }

        /// <summary>
        /// The copy is named after the widget's type and caption (spaces as '_'), so a path to it
        /// reads like the window.
        /// </summary>
        protected void InstantiatePrefab()
        {
            this.instance = GameObject.Instantiate(this.Prefab());
            this.instance.name = this.caption == "" ? this.GetType().Name : this.GetType().Name + ":" + this.caption.Replace(' ', '_');
            Vector2 prefabSize = this.instance.GetComponent<RectTransform>().sizeDelta;
            if (this.size.x == 0)
            {
                this.size.x = prefabSize.x;
            }
            if (this.size.y == 0)
            {
                this.size.y = prefabSize.y;
            }
        }

        /// <summary>
        /// Children are cooked before the widget syncs, so its layout sees their sizes.
        /// </summary>
        public virtual void Cook(GameObject parent)
        {
            this.InstantiatePrefab();
            this.instance.AddComponent<EventHijack>().widget = this;
            this.instance.transform.SetParent(parent.transform, false);
            foreach (Widget child in this.children)
            {
                child.Cook(this.instance);
            }
            this.Sync();
        }

        public virtual void Sync()
        {
            if (this.layout != null)
            {
                this.layout.Apply(this);
            }
            if (this.instance == null)
            {
                return;
            }
            var rect = this.instance.GetComponent<RectTransform>();
            rect.anchorMin = Vector2.up;
            rect.anchorMax = Vector2.up;
            rect.pivot = Vector2.up;
            rect.anchoredPosition = new Vector2(this.position.x, -this.position.y);
            rect.sizeDelta = this.size;
        }

        protected void SyncIfCooked()
        {
            if (this.instance != null)
            {
                this.Sync();
            }
        }

        public virtual void OnMouseLeave(PointerEventData eventData)
        {
        }
    }
}
