/*
 * Attaches a component with no behaviour; Start and Update are empty.
 */
using UnityEngine;

public class GolfCartLights : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
