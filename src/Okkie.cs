/*
 * Shows the interactable object while the countdown set by Mark is above zero, lowering it by
 * frame time each Update, and hides it once the countdown runs out.
 */
using UnityEngine;

public class Okkie : MonoBehaviour
{
    [HideInInspector]
    public int ID;
    public float markTime = 0f;
    public GameObject interactable;

    public void Mark( float time )
    {
        markTime = time;
    }

    void Update()
    {
        if (markTime > 0f)
        {
            interactable.SetActive(true);
            markTime -= Time.deltaTime;
        }
        else
        {
            interactable.SetActive(false);
        }
    }
}
