/*
 * Base for a top-level window component. On Awake it anchors its own RectTransform top-left,
 * removes existing child objects, gets a widget tree from the subclass's Init and cooks that tree
 * under itself.
 */
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;


namespace TorriRio.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class SUIWindowBase : MonoBehaviour
    {
        [SerializeField]
        private bool cook = false;
            
        protected Widget window = null;
    
        protected abstract Widget Init();
        
        protected void Cook()
        {
            // Stops a second build; window is set only once Init has returned.
            if (this.window != null)
            {
                return;
            }
            
            var rect = this.GetComponent<RectTransform>();
            rect.anchorMin = Vector2.up;
            rect.anchorMax = Vector2.up;
            rect.pivot = Vector2.up;
            rect.anchoredPosition = Vector2.zero;
            
            // Destroys at most ten children, always taking index 0 because each immediate destroy
            // shifts the rest down; any children beyond ten remain.
            for (int i = 10; this.transform.childCount > 0 && i > 0; --i)
            {
                GameObject.DestroyImmediate(this.transform.GetChild(0).gameObject);
            }

            this.window = this.Init();
            this.window.Cook(this.gameObject);
        }

        protected virtual void Awake()
        {
            this.Cook();
        }

        protected virtual void Update()
        {
        }
    }
}
