using UnityEngine;
using UnityEngine.UI;

namespace TorriRio.UI
{
    /// <summary>
    /// Shows its text in the Text of the label prefab.
    /// </summary>
    public class Label : Widget
    {
        public Label(string text) : base()
        {
            this.caption = text;
        }

        public override GameObject Prefab()
        {
            return SUIMain.Prefab(SUIMain.WidgetType.Label);
        }

        public override void Sync()
        {
            base.Sync();
            if (this.instance != null)
            {
                this.instance.GetComponentInChildren<Text>(true).text = this.caption;
            }
        }
    }
}
