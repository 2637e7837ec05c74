// Stand-in for Universal Media Player's UniversalMediaPlayer (UMP): holds what it plays and at which volume, and logs both.
using StandIn;
using UnityEngine;

namespace UMP
{
    public class UniversalMediaPlayer : MonoBehaviour
    {
        private float volume = 100f;

        public string Path { get; set; }

        public GameObject[] RenderingObjects { get; set; }

        public bool IsPlaying { get; private set; }

        /// <summary>
        /// 0 to 100.
        /// </summary>
        public float Volume
        {
            get { return volume; }
        }

        public void Play()
        {
            IsPlaying = true;
            HostOutput.Log("UniversalMediaPlayer " + name + " plays " + Path);
        }

        public void Stop()
        {
            IsPlaying = false;
        }

        /// <summary>
        /// Logs when the volume changes by a whole step, so a volume set every frame stays quiet.
        /// </summary>
        public void SetVolume(float value)
        {
            bool changed = Mathf.RoundToInt(value) != Mathf.RoundToInt(volume);
            volume = value;
            if (changed)
            {
                HostOutput.Log("UniversalMediaPlayer " + name + " volume " + Mathf.RoundToInt(value));
            }
        }
    }
}
