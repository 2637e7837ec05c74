/*
 * Builds a scrolling list of ten buttons. A right-click on any of them shows one shared context
 * menu, whose two buttons are relabelled before it pops up at the pointer.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;


namespace TorriRio.UI
{
    public class SUI : SUIWindowBase
    {
        private ContextMenu ctx = null;
        
        private void OnPlayerClicked(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Right)
            {
                return;
            }
            // The menu is created once, on the first right-click, and its actions are added in a
            // fixed order, so Child(0) and Child(1) below are "hide" and "mute".
            if (this.ctx == null)
            {
                this.ctx = new ContextMenu();
                ctx.AddAction("hide");
                ctx.AddAction("mute");
            }
            
            // Gets the clicked widget back through the EventHijack component on the selected
            // object.
            var hijack = eventData.selectedObject.GetComponent<EventHijack>();
            var playerWidget = hijack.widget as Button;
            var hide = this.ctx.Child(0) as Button;
            hide.text = "show";
            var mute = this.ctx.Child(1) as Button;
            mute.text = "unmute";
            
            this.ctx.PopUp(eventData.position);
        }
        
        protected override Widget Init()
        {
            var scrollArea = new ScrollArea();
            scrollArea.enableHorizontalScroll = false;
            var container = new Widget();
            scrollArea.Viewport().AddChild(container);
            container.SetLayout(new VBoxLayout());
            
            for (int i = 0; i < 10; ++i)
            {
                var w = container.AddChild2(new Button("New player"));
                w.clicked += this.OnPlayerClicked;
            }
            scrollArea.SetGeometry(new Rect(100, 100, 220, 48));
            
            return scrollArea;
        }
    }
}
