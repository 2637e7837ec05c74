/*
 * Plays the track list as if it had been looping since the Unix epoch, so any instance with the
 * same clock and tracks picks the same track and offset. It also shows the track name on the
 * lichtkrant. When a clip stops, Update calls Kick again to resync.
 */
using System;
using UnityEngine;

public class Boozedrome : MonoBehaviour
{

    public AudioClip[] tracks;
    public Lichtkrant lichtkrant;
    private AudioSource audioSource;
    private double totalLength = 0;

    void Start()
    {
        audioSource = GetComponent<AudioSource>();
        foreach (AudioClip t in tracks)
        {
            totalLength += t.length;
        }
        Kick();
    }

    private void Kick()
    {
        // Position in seconds within the whole playlist; for example, a 600 s total and a clock of
        // 1000 s give 400 s.
        double currentPosition = (new DateTimeOffset(DateTime.UtcNow).ToUnixTimeMilliseconds() * 0.001) % totalLength;
        double elapsedLength = 0;
        int trackIndex = 0;
        for (int i = 0; i < tracks.Length; i++)
        {
            // With two 300 s tracks and position 400, the first check fails, elapsedLength becomes
            // 300, and the second track starts at 100 s.
            if (elapsedLength + tracks[i].length > currentPosition)
            {
                trackIndex = i;
                break;
            }
            elapsedLength += tracks[i].length;
        }
        audioSource.loop = false;
        audioSource.playOnAwake = false;
        audioSource.clip = tracks[trackIndex];
        audioSource.time = (float)(currentPosition - elapsedLength);
        audioSource.Play();
        lichtkrant.SetMessage(tracks[trackIndex].name);
    }

    void Update()
    {
        if (!audioSource.isPlaying)
        {
            Kick();
        }
    }
}
