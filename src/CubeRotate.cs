using UnityEngine;

public class cubeRotate : MonoBehaviour
{
    public Vector3 RotateAmount;

    // Update is called once per frame
    void Update()
    {
        // Turns at RotateAmount times 10 degrees per second, independent of frame rate.
        transform.Rotate(RotateAmount * Time.deltaTime * 10);
    }
}
