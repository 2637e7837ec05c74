using UnityEngine;
using UnityEngine.EventSystems;

namespace TorriRio.UI
{
    /// <summary>
    /// Sits on every cooked widget's GameObject and hands its pointer events to the widget: a
    /// click to a Button's clicked, with this object as the selected object, and an exit to
    /// OnMouseLeave.
    /// </summary>
    public class EventHijack : MonoBehaviour, IPointerClickHandler, IPointerExitHandler
    {
        public Widget widget = null;

        public void OnPointerClick(PointerEventData eventData)
        {
            var button = this.widget as Button;
            if (button == null)
            {
                return;
            }
            eventData.selectedObject = this.gameObject;
            button.Click(eventData);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (this.widget != null)
            {
                this.widget.OnMouseLeave(eventData);
            }
        }
    }
}
