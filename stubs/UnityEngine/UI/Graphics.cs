// Stand-in for UnityEngine.UI's graphics (Unity UI): Graphic, Text and Image hold their values; a Text
// whose shown text changes prints one screen line. Also UnityEngine's CanvasGroup (alpha held).
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] private Color colorValue = Color.white;

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        public virtual Color color
        {
            get { return colorValue; }
            set { colorValue = value; }
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] private string textValue = "";

        public virtual string text
        {
            get { return textValue; }
            set
            {
                string old = textValue;
                // A null value is stored as null here, where Unity's Text stores an empty string.
                textValue = value;
                StandIn.UIHost.Shown(this, old, value);
            }
        }
    }

    public class Image : MaskableGraphic
    {
        [SerializeField] private Sprite spriteValue;

        public Sprite sprite
        {
            get { return spriteValue; }
            set { spriteValue = value; }
        }
    }
}

namespace UnityEngine
{
    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField] private float alphaValue = 1f;

        public float alpha
        {
            get { return alphaValue; }
            set { alphaValue = Math.Clamp(value, 0f, 1f); }
        }
    }
}
