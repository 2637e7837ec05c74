/*
 * Sets up each player avatar according to who owns it. The local avatar is stored in
 * localPlayerInstance and takes its customization from PlayerData. A remote avatar loses its audio
 * listener and has the listed components and objects switched off. It is registered in instances
 * under its owner's user id and requests that user's shared data from WebAPI. Good or Bad then
 * switch everything back on, and Good also applies the customization and the marker material.
 * OnDestroy removes the registry entry.
 */
using Photon.Pun;
using SimpleJSON;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace TorriRio
{
    public class PlayerRemoteSetup : Player_MonoBehaviour
    {
        /// <summary>
        /// Maps a remote owner's UserId to its avatar and never holds the local player. Entries are
        /// added in Awake and removed in OnDestroy.
        /// </summary>
        public static System.Collections.Generic.Dictionary<string, GameObject> instances = new System.Collections.Generic.Dictionary<string, GameObject>();

        [SerializeField]
        private MeshRenderer[] markerModels = new MeshRenderer[0];
        [SerializeField]
        private Material remotePlayerMarkerMaterial;
        [SerializeField]
        private AudioListener theAudioListener;

        public static GameObject localPlayerInstance;
        /// <summary>
        /// Usable only after the local avatar's Awake has set localPlayerInstance.
        /// </summary>
        public static PhotonView localPlayerPhotonView { get { return localPlayerInstance.GetComponent<PlayerRemoteSetup>().photonView; } }

        [SerializeField]
        private List<UnityEngine.MonoBehaviour> aids = new List<MonoBehaviour>();
        [SerializeField]
        private List<GameObject> aids2 = new List<GameObject>();

        public void Suspend()
        {
            foreach (var aid in aids)
            {
                aid.enabled = false;
            }
            foreach (var aid in aids2)
            {
                aid.SetActive(false);
            }
        }

        /// <summary>
        /// Called from both Good and Bad, so a remote avatar is switched back on whatever the
        /// request returns. Null entries are skipped.
        /// </summary>
        public void Resume()
        {
            foreach (var aid in aids)
            {
                if (aid == null)
                    continue;
                aid.enabled = true;
            }
            foreach (var aid in aids2)
            {
                if (aid == null)
                    continue;
                aid.SetActive(true);
            }
        }

        bool Good(JSONNode node)
        {
            Resume();
            string errorMessage = node["result"].Value;
            // A result of "0" means success, and any other value is logged as the error text.
            if (errorMessage != "0")
            {
                Debug.LogError( errorMessage + " : " + node);
                return false;
            }

            JSONNode sharedDataNode = node["data"];
            // data holds JSON encoded as a string, so its Value is parsed a second time. Anything
            // that is not an object is rejected.
            sharedDataNode = JSON.Parse(sharedDataNode.Value);
            if ((sharedDataNode as SimpleJSON.JSONObject) == null)
            {
                Debug.LogError(errorMessage + " : invalid sharedData : " + sharedDataNode);
                return false;
            }

            if (photonView == null)
            {
                return false;
            }

            // The customization is built with the owner's nickname.
            SharedData sharedData = new SharedData(photonView.Owner.NickName, sharedDataNode as SimpleJSON.JSONObject);
            GetComponent<PlayerCustomization>().Set(sharedData);

            foreach (MeshRenderer marker in markerModels)
            {
                marker.sharedMaterial = remotePlayerMarkerMaterial;
            }

            return true;
        }

        void Bad()
        {
            Resume();
            if(photonView != null)
            {
                Debug.LogError("Could not retrieve sharedData : " + photonView.Owner.UserId);
            }
        }

        void Awake()
        {
            if (isLocalPlayer)
            {
                if (!PhotonNetwork.IsConnected)
                {
                    // Without a connection, the child CustomTransformView is disabled.
                    GetComponentInChildren<CustomTransformView>().enabled = false;
                }
                localPlayerInstance = gameObject;
                if(PlayerData.currentUser.sharedData == null)
                {
                    Debug.LogWarning("PlayerData.currentUser.sharedData was null, this is only valid when not using the launcher.");
                    return;
                }
                GetComponent<PlayerCustomization>().Set(PlayerData.currentUser.sharedData);
            }
            else
            {
                theAudioListener.enabled = false;

                Suspend();

                // Indexer assignment, so a repeated UserId replaces the earlier avatar instead of
                // throwing.
                instances[photonView.Owner.UserId] = gameObject;
                StartCoroutine(WebAPI.SharedUserData(photonView.Owner.UserId, Good, Bad));
            }
        }

        public void OnDestroy()
        {
            // Owner is checked because the registry key comes from it.
            if(photonView != null && photonView.Owner != null)
            {
                instances.Remove(photonView.Owner.UserId);
            }
        }
    }
}
