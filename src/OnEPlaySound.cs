/*
 * Plays a random clip with a fade-in when the local player is inside this trigger and presses E,
 * and fades it out near the clip's end. Trigger callbacks set active, and Update starts either
 * PlayRandomMusic or FadeOut. fadingOut stops a second fade-out from starting until the running
 * one finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OnEPlaySound : MonoBehaviour
{
    public AudioClip[] myMusic;
    public float fadeDuration = 1f;

    private bool fadingOut;
    bool active;

    int playingTrackIndex;

    AudioSource src;

    public IEnumerator FadeIn()
    {
        src.volume = 0.001f;
        src.Play();

        // Volume rises by deltaTime / fadeDuration each frame, so it takes about fadeDuration
        // seconds to reach full; for example, with 1 s at 60 fps it gains about 0.017 per frame.
        while (src.volume < 1f)
        {
            src.volume += Time.deltaTime / fadeDuration;
            yield return null;
        }
    }

    public IEnumerator FadeOut()
    {
        src.volume = 1f;

        while (src.volume > 0.01f)
        {
            src.volume -= Time.deltaTime / fadeDuration;
            yield return null;
        }

        src.volume = 0f;

        src.Stop();
        fadingOut = false;
    }

    private void Awake()
    {
        src = GetComponent<AudioSource>();
    }

    void OnTriggerEnter(Collider e)
    {
        if (e.gameObject == TTStayinAlive.LocalPlayerInstance)
        {
            active = true;
        }
    }

    void OnTriggerExit(Collider e)
    {
        if (e.gameObject == TTStayinAlive.LocalPlayerInstance)
        {
            active = false;
        }
    }

    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (active && Input.GetKeyDown(KeyCode.E))
        {
            // Pressing E while a clip is still playing does nothing.
            if (!(transform.GetComponent<AudioSource>().isPlaying == true))
            {
                PlayRandomMusic();
            }
        }
        else
        {
            if (!fadingOut)
            {
                // This runs on every frame without an E press, even before anything has played, so
                // myMusic must not be empty; for example, with a 180 s clip and a 1 s fade, fading
                // starts after 179 s.
                if (src.time > myMusic[playingTrackIndex].length - fadeDuration)
                {
                    fadingOut = true;
                    StartCoroutine(FadeOut());
                }
            }
        }
    }

    void PlayRandomMusic()
    {
        // The integer Range excludes the maximum, so the index is always valid for a non-empty
        // array.
        this.playingTrackIndex = UnityEngine.Random.Range(0, myMusic.Length);
        this.GetComponent<AudioSource>().clip = myMusic[playingTrackIndex];
        StartCoroutine(FadeIn());
    }
}
