/*
 * Plays the attached AudioSource after a random delay between minDelay and maxDelay seconds, and
 * draws a fresh delay after each play.
 */
using UnityEngine;

public class PlayAudioInterval : MonoBehaviour
{

    private float time = 0;

    public float minDelay = 15 * 60;        // 15 Min
    public float maxDelay = 60 * 60;        // 60 Min

    private float triggerTime;

    private void Start()
    {
        triggerTime = Random.Range(minDelay, maxDelay);
    }

    void Update()
    {
        // Time.deltaTime is scaled, so a timeScale of 0 pauses the countdown.
        time += Time.deltaTime;

        if (time >= triggerTime)
        {
            PlaySound();
        }

    }

    private void PlaySound()
    {
        Debug.Log("Ring ding ding ding bem bem bem");
        GetComponent<AudioSource>().Play();
        time = 0;
        triggerTime = Random.Range(minDelay, maxDelay);
    }

}
