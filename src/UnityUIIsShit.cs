/*
 * Reports whether a pointer is pressed on this UI element: true from pointer down until pointer
 * up.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UnityUIIsShit : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    private bool isSelected;
    public bool IsSelected { get => isSelected; }
    public void OnPointerDown(PointerEventData eventData)
    {
        isSelected = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        isSelected = false;
    }

}
