/*
 * Scrolls a UI text to the left at scrollSpeed units per second and jumps it back to the start
 * once it has passed a point set by the message length. SetMessage replaces the text and restarts
 * the scroll.
 */
using UnityEngine;
using UnityEngine.UI;

public class Lichtkrant : MonoBehaviour
{

    [SerializeField] private string defaultMessage = "Where we're going, we don't need roads.";
    public Text text;
    public float scrollSpeed = 50f;

    private int startPos, endPos;
    
    void Start()
    {
        SetMessage(defaultMessage);
    }

    public void SetMessage(string message)
    {
        defaultMessage = message;
        
        text.text = defaultMessage;
        text.rectTransform.anchoredPosition = new Vector2(0, 0);
        startPos = 0;
        
        // The wrap point allows 48 units per character plus 1000 more: a 10-character message
        // wraps at x = -1480.
        endPos = -(48 * defaultMessage.Length+1000);
    }
    
    void Update()
    {
        text.rectTransform.anchoredPosition -= new Vector2(scrollSpeed * Time.deltaTime, 0);
        if (text.rectTransform.anchoredPosition.x <= endPos)
            text.rectTransform.anchoredPosition = new Vector2(startPos, 0);
    }
}
