/*
 * From Start, toggles BlinkableGameObject on and off every BlinkSpeed seconds for as long as
 * IsBlinking stays true; with no object assigned, no coroutine starts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Blink : MonoBehaviour
{

    [SerializeField] private bool IsBlinking = true;
    [SerializeField] private float BlinkSpeed = 0.5f; 
    [SerializeField] private GameObject BlinkableGameObject;
    
    // Start is called before the first frame update
    void Start()
    {
        if (BlinkableGameObject != null)
        {
            StartCoroutine(BlinkBlink());
        }
    }
    IEnumerator BlinkBlink()
    {
        // IsBlinking is only checked between waits, so clearing it ends the loop after the current
        // wait and leaves the object in its last state.
        while (IsBlinking)
        {
            BlinkableGameObject.SetActive(!BlinkableGameObject.activeInHierarchy);
            yield return new WaitForSeconds(BlinkSpeed);
        }
    }
}
