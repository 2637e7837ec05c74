/*
 * Runs a train on a repeating schedule: Awake hides it and records its start position, it appears
 * after firstTrain seconds and moves by speed each frame, and once its local x drops below -200 it
 * is reset, hidden, and the next run waits interval seconds. With no train assigned the component
 * does nothing.
 */
using UnityEngine;

public class TreinLeven : MonoBehaviour
{
    public float firstTrain = 10;
    public float interval = 600;
    public Vector3 speed = new Vector3(-10, 0, 0);
    public float distance = 2400;
    public GameObject treintje;
    private Vector3 startPos;

    private float timeout;

    private bool immaDrivinMaTrain = false;

    void Awake()
    {
        if (treintje == null){
            Debug.LogWarning("Zonder trein geen feest: null");
            return;
        }
        treintje.SetActive(false);
        startPos = treintje.transform.localPosition;
        Debug.Log("train: " + startPos);
        timeout = firstTrain;
    }

    void Update()
    {
        if (treintje == null){
            return;
        }
        if (immaDrivinMaTrain){
            treintje.transform.Translate(speed * Time.deltaTime);
            // speed must carry x downward, as the default -10 does, or a run never ends.
            if (treintje.transform.localPosition.x < -200){
                Debug.Log("Uuuuu Uuuuuuuuu");
                treintje.transform.localPosition = startPos;
                timeout = interval;
                immaDrivinMaTrain = false;

                treintje.SetActive(false);
            }
        } else {
            timeout -= Time.deltaTime;
            if (timeout <= 0){
                Debug.Log("Kedeng Kedeng ");
                immaDrivinMaTrain = true;
                treintje.SetActive(true);
            }

        }
        
    }
}
