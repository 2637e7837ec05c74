/*
 * Plays a random clip from myMusic through the AudioSource on the same object once a silence timer
 * runs out. The clip fades in through a coroutine, and a fade-out coroutine starts three seconds
 * before the clip ends. Update counts the timer down only while nothing is playing. fadingOut
 * keeps a second fade-out from starting while one is running.
 */
using System;
using System.Collections;
using UnityEngine;
using Random = UnityEngine.Random;

public class PlayRandomSound : MonoBehaviour
{
	public AudioClip[] myMusic;

	public float fadeDuration = 3f;

	public float maxVolume = 1f;

	private bool fadingOut;

	private int playingTrackIndex;

	public float timeBetweenClips = 900f;

	private float timer;

	private AudioSource src;

	public IEnumerator FadeIn()
	{
		src.volume = 0.001f;
		src.Play();
		while (src.volume < maxVolume)
		{
			// Volume rises by the fraction of fadeDuration that passed this frame; with
			// fadeDuration 3 it gains a third per second and reaches maxVolume 1 in about 3 s.
			src.volume += Time.deltaTime / fadeDuration;
			src.volume = Math.Min(maxVolume, src.volume);
			yield return null;
		}
	}

	public IEnumerator FadeOut()
	{
		src.volume = 1f;
		while (src.volume > 0.01f)
		{
			src.volume -= Time.deltaTime / fadeDuration;
			src.volume = Math.Min(maxVolume, src.volume);
			yield return null;
		}
		src.volume = 0f;
		src.Stop();
		fadingOut = false;
	}

	private void Awake()
	{
		// Random first delay between 0 and timeBetweenClips; for example, 900 × 0.25 gives a first
		// clip after 225 s.
		timer = timeBetweenClips * Random.Range(0f, 1f);
		src = GetComponent<AudioSource>();
	}

	private void Update()
	{
		src.volume = Math.Min(maxVolume, src.volume);
		if (!GetComponent<AudioSource>().isPlaying)
		{
			if (timer > 0f)
			{
				timer -= Time.deltaTime;
			}
			else
			{
				PlayRandomMusic();
				// The timer restarts only when a clip is started, so the silence is counted from
				// the moment playback stops.
				timer = timeBetweenClips;
			}
		}
		else if (!fadingOut && src.time > myMusic[playingTrackIndex].length - 3f)
		{
			fadingOut = true;
			StartCoroutine(FadeOut());
		}
	}

	private void PlayRandomMusic()
	{
		playingTrackIndex = Random.Range(0, myMusic.Length);
		GetComponent<AudioSource>().clip = myMusic[playingTrackIndex];
		StartCoroutine(FadeIn());
	}
}
