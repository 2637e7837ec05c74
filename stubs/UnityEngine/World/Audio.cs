// Stand-in for UnityEngine's AudioSource, AudioClip and AudioListener (Unity engine): silent, a clip plays for its length in game time.
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        private float clipLength;

        public float length { get { return clipLength; } }

        /// <summary>A blank clip; its length is lengthSamples / frequency seconds.</summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, clipLength = frequency > 0 ? (float)lengthSamples / frequency : 0f };
        }
    }

    public class AudioListener : Behaviour
    {
    }

    public class AudioSource : Behaviour
    {
        private bool playing;
        private bool paused;
        private float position;
        private float since;
        private float oneShotEnd = -1f;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;

        public bool isPlaying
        {
            get
            {
                Advance();
                return (playing && !paused) || Time.time < oneShotEnd;
            }
        }

        /// <summary>Seconds into the clip; set before Play to start there.</summary>
        public float time
        {
            get
            {
                Advance();
                return position;
            }
            set
            {
                Advance();
                position = value;
            }
        }

        // A playing source continues where it is, so repeated calls do not restart it.
        public void Play()
        {
            if (clip == null || !isActiveAndEnabled)
            {
                return;
            }
            Advance();
            playing = true;
            paused = false;
            if (position >= clip.length || position < 0f)
            {
                position = 0f;
            }
        }

        public void PlayOneShot(AudioClip oneShot, float volumeScale = 1f)
        {
            if (oneShot != null && isActiveAndEnabled)
            {
                oneShotEnd = Math.Max(oneShotEnd, Time.time + oneShot.length);
            }
        }

        public void Stop()
        {
            playing = false;
            paused = false;
            position = 0f;
            oneShotEnd = -1f;
        }

        public void Pause()
        {
            Advance();
            paused = true;
        }

        private void OnEnable()
        {
            if (playOnAwake)
            {
                Play();
            }
        }

        private void OnDisable()
        {
            Stop();
        }

        private void Advance()
        {
            float now = Time.time;
            if (playing && !paused)
            {
                // The position advances by one second per second of Time.time, so pitch is ignored
                // here, whereas in Unity it scales the playback speed.
                position += now - since;
                float length = clip != null ? clip.length : 0f;
                if (position >= length)
                {
                    if (loop && length > 0f)
                    {
                        position %= length;
                    }
                    else
                    {
                        playing = false;
                        position = 0f;
                    }
                }
            }
            since = now;
        }
    }
}
