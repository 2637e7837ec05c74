using Photon.Pun;
using UnityEngine;

namespace TorriRio
{
    // for components that are controlling the local client's avatar
    public class Player_LocalMonoBehaviour : Player_MonoBehaviour
    {
        /// <summary>
        /// Disables local-only behaviour on avatars owned by other clients.
        /// </summary>
        protected virtual void Awake()
        {
            enabled = isLocalPlayer;
        }
    }
}
