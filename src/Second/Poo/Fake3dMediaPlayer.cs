using System;
using UnityEngine;
using UMP;
using TorriRio;

namespace Second.Poo
{
    /// <summary>
    /// Fake3dMediaPlayer gets the distance of this player instance from its
    /// attached Fake3dSource objects to set the volume of the video being played.
    /// </summary>
    [Serializable]
    public class Fake3dMediaPlayer : MonoBehaviour
    {
        public GameObject[] streamAudioSources;
        public float maxVolume = 100.0f;

        void Update()
        {
            if (PlayerRemoteSetup.localPlayerInstance == null)
            {
                return;
            }

            // This lookup runs every frame. It needs an object named "StreamManager" with a
            // VideoPlaylistManager, or it throws.
            VideoPlaylistManager VPM = GameObject.Find("StreamManager").GetComponent<VideoPlaylistManager>();
            if (VPM.fullScreenVideo != null && VPM.fullScreenVideo.activeSelf)
            {
                // fullscreen video takes comprehensive control of audio, so get out of the way
                return;
            }

            // While a menu is open, the last volume set stays in effect.
            if (!PlayerStateInfo.isInMenu)
            {
                float maxVolFromSources = 0.0f;
                // The loudest source wins, and volumes are not summed. An empty array leaves the
                // volume at 0.
                foreach (GameObject musicPlayerStreamEmitter in streamAudioSources)
                {
                    Fake3dSource fake3dSource = musicPlayerStreamEmitter.GetComponent<Fake3dSource>();

                    // A source gives its own volume minus distance times rolloff. For example,
                    // volume 0.8 at 1 unit with rolloff 0.5 gives 0.3, and at 1.6 units or more it
                    // gives 0.
                    float volumeCandidate = fake3dSource.volume - (Vector3.Distance(fake3dSource.transform.position, PlayerRemoteSetup.localPlayerInstance.transform.position) * fake3dSource.rolloff);
                    volumeCandidate = Mathf.Clamp(volumeCandidate, 0.0f, 1.0f);
                    if (volumeCandidate > maxVolFromSources)
                    {
                        maxVolFromSources = volumeCandidate;
                    }
                }

                // Sources give 0 to 1, but the player takes 0 to 100. So 0.3 becomes 30, capped at
                // maxVolume.
                float finalVolume = System.Math.Min(maxVolume, (maxVolFromSources * 100));
                GetComponent<UniversalMediaPlayer>().SetVolume(finalVolume);
            }
        }
    }
}
