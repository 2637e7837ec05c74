/*
 * Zooms the map with the scroll wheel or the ZoomIn and ZoomOut buttons, and pans it by dragging
 * with Fire1. Zoom and Pan are separate objects: Zoom's x scale holds the zoom level and Pan's
 * local position holds the offset. Drag distances are divided by the scale so the map follows the
 * cursor at any zoom. On enable, the map resets to scale 5, centred on the main camera through
 * Overlay.WorldToMap.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MapMouseHandler : MonoBehaviour
{
    public float ZoomSpeed = 200f;

    public GameObject Zoom;
    public GameObject Pan;
    public MapOverlay Overlay;

    Vector3 mouseStartPos;
    public float mapLimitsHorizontal = 1750;
    public float mapLimitsVertical = 1200;

    public float zoomLimitIn = 0.1f;
    public float zoomLimitOut = 5.0f;
    public float zoomStepSize = 1.0f;

    void OnEnable() {
        CenterCamera();
    }

    void Update()
    {
        //map zooming (uses percentages)
        float mouseScroll = Input.GetAxis("Mouse ScrollWheel");
        // Limits are checked before the step is applied, so a single scroll can carry the scale
        // slightly past zoomLimitIn or zoomLimitOut.
        if ((Zoom.transform.localScale.x > zoomLimitIn && mouseScroll < 0) || (Zoom.transform.localScale.x < zoomLimitOut && mouseScroll > 0))
        {
            // The change is proportional to the current scale, so a scroll tick zooms by the same
            // percentage at any zoom level.
            float newScale = mouseScroll * Time.deltaTime * ZoomSpeed * Zoom.transform.localScale.x;
            Zoom.transform.localScale += new Vector3(newScale, newScale, 0.0f);
        }

        //map panning
        if (Input.GetButtonDown("Fire1"))
        {
            mouseStartPos = Input.mousePosition;
        }
        if (Input.GetButton("Fire1"))
        {
            // Screen movement is divided by the scale: at scale 5, a 100-pixel drag moves the map
            // by 20 units.
            Vector3 mouseDistance = (mouseStartPos - Input.mousePosition) / Zoom.transform.localScale.x;
            Vector3 newMapLocation = Pan.transform.localPosition + -mouseDistance;

            // A move that would leave the limits is dropped whole rather than clamped, so the map
            // can stop a little short of its edge.
            if (newMapLocation.x < mapLimitsHorizontal && newMapLocation.x > -mapLimitsHorizontal && newMapLocation.y < mapLimitsVertical && newMapLocation.y > -mapLimitsVertical)
            {
                Pan.transform.localPosition += -mouseDistance;
            }
            // Resetting the start point every frame makes each frame pan only by that frame's
            // mouse movement.
            mouseStartPos = Input.mousePosition;
        }
    }

    public void CenterCamera()
    {
        // Scale 5 equals the default zoomLimitOut, so with default settings the map opens fully
        // zoomed in and ZoomIn does nothing until the player zooms out.
        Zoom.transform.localScale = new Vector3(5f, 5f, 0.0f);
        // Negating the camera's map position moves the map so that the camera's spot sits at the
        // pan origin.
        Pan.transform.localPosition = -Overlay.WorldToMap(Camera.main.transform.position);
    }

    public void ZoomIn()
    {
        if (Zoom.transform.localScale.x < zoomLimitOut)
        {
            // Each step multiplies the scale by 1 + zoomStepSize: 1.0 doubles it, and ZoomOut at
            // 1.0 halves it again.
            float newScale =  zoomStepSize * Zoom.transform.localScale.x;
            Zoom.transform.localScale += new Vector3(newScale, newScale, 0.0f);
        }
    }

    public void ZoomOut()
    {
        if (Zoom.transform.localScale.x > zoomLimitIn)
        {
            // Removing step/(1+step) of the scale divides it by 1+step, which exactly undoes one
            // ZoomIn: with step 0.5, ZoomIn takes 2 to 3 and ZoomOut takes 3 back to 2.
            float newScale = zoomStepSize * Zoom.transform.localScale.x / (1f + zoomStepSize);
            Zoom.transform.localScale -= new Vector3(newScale, newScale, 0.0f);
        }
    }
}
