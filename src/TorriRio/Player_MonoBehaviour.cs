using Photon.Pun;
using UnityEngine;

namespace TorriRio
{
    // Please use this instead of MonoBehaviour for all Player components - it has a pointer to the PhotonView

    public class Player_MonoBehaviour : MonoBehaviour
    {
        [SerializeField]
        private PhotonView photonViewOverride; // will only need this assigned when using a TTCamera instead of a PlayerCharacter

        private PhotonView _photonView = null;

        /// <summary>
        /// Lookup order: explicit override, cached value, own component, any child, then a child
        /// named "Characters". A null result is not cached, so the search repeats each access.
        /// </summary>
        protected PhotonView photonView
        {
            get
            {
                if (photonViewOverride != null)
                {
                    return photonViewOverride;
                }

                if (_photonView != null)
                {
                    return _photonView;
                }

                _photonView = GetComponent<PhotonView>();
                if (_photonView == null) { _photonView = gameObject.GetComponentInChildren<PhotonView>(); }
                if (_photonView == null) { _photonView = transform.Find("Characters")?.GetComponent<PhotonView>(); }

                return _photonView;
            }
        }

        protected bool isLocalPlayer
        {
            get
            {
                if(photonView == null)
                {
                    return false;
                }
                // Offline, every avatar counts as local.
                return !PhotonNetwork.IsConnected || photonView.IsMine;
            }
        }
    }
}
