/*
 * Each frame, places the player pin at the main camera and one pin for each tracked object,
 * converting world positions with WorldToMap. pins must be at least as long as pinObjects.
 */
using UnityEngine;

public class MapOverlay : MonoBehaviour
{
    public GameObject[] pinObjects;

    public GameObject[] pins;

    public GameObject PlayerPin;
    public Vector2 MapOffset;

    public float MapScale;

    void Update()
    {
        PlayerPin.transform.localPosition = WorldToMap(Camera.main.transform.position);

        for (int i = 0; i < pinObjects.Length; i++)
        {
            pins[i].transform.localPosition = WorldToMap(pinObjects[i].transform.position);
        }
    }

    public Vector3 WorldToMap(Vector3 worldPosition)
    {
        // World x and z are negated, shifted by MapOffset and scaled, and height is dropped: with
        // offset (100, 50) and scale 2, world (30, y, 10) maps to (140, 80).
        return new Vector3((-worldPosition.x + MapOffset.x) * MapScale, (-worldPosition.z + MapOffset.y) * MapScale, 0);
    }
}
