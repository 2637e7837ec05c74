/*
 * Builds a row of 50 cubes under this object, spaced minSize apart along world X and each minSize
 * wide. Matching yellow wire cubes are drawn in the editor to preview the layout.
 */
using UnityEngine;

public class AV_SpectrumTest : MonoBehaviour
{
    public float minSize = 0.1f;
    public float maxSize = 2f;

    
    GameObject[] cubes;
    void Start()
    {
        cubes = new GameObject[50];
        for (int i = 0; i < 50; i++)
        {
            cubes[i] = GameObject.CreatePrimitive(PrimitiveType.Cube);
            cubes[i].transform.SetParent(transform); //set its parent
            cubes[i].transform.position = new Vector3(transform.position.x + minSize * i, transform.position.y, transform.position.z);
            cubes[i].transform.localScale = new Vector3(minSize, minSize, minSize);
        }
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.yellow;
        Gizmos.matrix = transform.localToWorldMatrix;
        for (int i = 0; i < 50; i++)
        {
            // The world position is converted back to local space because the gizmo matrix is
            // already this transform's local-to-world matrix.
            Gizmos.DrawWireCube(transform.InverseTransformPoint(new Vector3(transform.position.x + minSize * i, transform.position.y, transform.position.z)), new Vector3(minSize, minSize, minSize));
        }
    }


}
