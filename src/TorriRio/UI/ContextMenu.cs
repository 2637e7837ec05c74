/*
 * A vertical-list popup widget that is built under the UI root on its first PopUp. It is then
 * moved to the given point and shown, and it hides again when the pointer leaves it.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace TorriRio.UI
{
    public class ContextMenu : Widget
    {
        public ContextMenu() : base()
        {
            this.SetLayout(new VBoxLayout());
            this.size.x = 160;
        }

        public void PopUp(Vector2 where)
        {
            where.y = Screen.height - where.y;
            
            if (this.instance == null)
            {
                this.Cook(SUIMain.root);
            }
            
            this.SetGeometry(new Rect(where, this.Geometry().size));
            this.instance.SetActive(true);
        }

        public Button AddAction(string label)
        {
            var action = new Button(label);
            AddChild(action);
            return action;
        }

        public override void OnMouseLeave(PointerEventData eventData)
        {
            this.instance.SetActive(false);
        }
    }
}
