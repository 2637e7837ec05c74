using UnityEngine;

namespace Second.Poo
{
    /// <summary>
    /// Fake3dSource is a marker placed in the environment for use by a Fake3dMediaPlayer,
    /// which sets its volume based on the distance of the local player from it.
    /// </summary>
    public class Fake3dSource : MonoBehaviour
    {
        [Range(0, 1)]
        public float volume = 0.8f;
        public float rolloff = 0.5f;

        private void OnDrawGizmosSelected()
        {
            // The sphere shows where a full-volume source (volume 1) fades to silence. With
            // rolloff 0.5 that is 2 units; a rolloff of 0 gives an infinite radius.
            Gizmos.DrawWireSphere(transform.position, 1.0f / rolloff);
        }
    }
}
