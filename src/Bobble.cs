/*
 * Each frame sets local rotation about X and position from P, scaling the shared SecretOkkieSniper
 * values by rotateX and translateY.
 */
using UnityEngine;

public class Bobble : MonoBehaviour 
{
    public Vector3 P;
    public float rotateX;
    public float translateY;
    
    void Update () 
    {
        transform.localRotation = Quaternion.AngleAxis(SecretOkkieSniper.bobble_a * rotateX, Vector3.right);
        transform.localPosition = P + Vector3.up * SecretOkkieSniper.bobble_t * translateY;
    }
}
