/*
 * Sets up a networked scene. Awake applies the Photon send and serialization rates and loads saved
 * settings after the first frame, Start records the singleton and spawns the local player at the
 * tagged start point when none exists, and LateUpdate keeps the rates at their field values.
 * Leaving the room shows a disconnect notice, drops voice channels and returns to scene 0; each
 * player who joins makes tagged, locally controlled views sync unreliably for a short while.
 */
using UnityEngine;
using System.Collections;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine.SceneManagement;
using TorriRio;

namespace Second.Poo
{
    public class GameManager : MonoBehaviourPunCallbacks
    {
        public static GameManager Instance;
        [SerializeField]
        public SettingsManager loadSettings;

        /// <summary>
        /// Reapplied in LateUpdate whenever PhotonNetwork holds a different value, so these fields
        /// decide the rates.
        /// </summary>
        public int sendRate = 20;
        public int serializeRate = 10;

        [Tooltip("the prefab to use for representing the player")]
        public GameObject playerPrefab;

        public override void OnLeftRoom()
        {
            Debug.Log("GameManager: OnLeftRoom");
            StartCoroutine(BackToLauncher());
        }

        /// <summary>
        /// The four-second wait keeps the announcement up before voice is dropped, the cursor is
        /// freed and scene 0 loads.
        /// </summary>
        IEnumerator BackToLauncher()
        {
            Announcement.announcement = "Disconnected :(";
            yield return new WaitForSeconds(4.0f);
            VivoxVoiceManager.Instance.DisconnectAllChannels();
            Cursor.lockState = CursorLockMode.None;
            SceneManager.LoadScene(0);
        }

        public void Awake()
        {
            PhotonNetwork.SendRate = sendRate;
            PhotonNetwork.SerializationRate = serializeRate;
            StartCoroutine(Delay1F());
        }

        /// <summary>
        /// Waiting for the end of the first frame lets other objects finish Awake and Start before
        /// saved settings are applied.
        /// </summary>
        IEnumerator Delay1F()
        {
            yield return new WaitForEndOfFrame();
            loadSettings.LoadFromPlayerPrefs();
        }

        private void LateUpdate()
        {
            if (PhotonNetwork.SendRate != sendRate)
            {
                PhotonNetwork.SendRate = sendRate;
            }
            if (PhotonNetwork.SerializationRate != serializeRate)
            {
                PhotonNetwork.SerializationRate = serializeRate;
            }
        }

        public override void OnJoinedRoom()
        {
        }

        /// <summary>
        /// Only the local controller changes the view: after 15 s it switches to Unreliable, which
        /// sends every update, for 3 s, then back to UnreliableOnChange, so a newcomer also gets
        /// values that have not changed.
        /// </summary>
        IEnumerator ForceUpdate(GameObject g)
        {
            if (g.GetComponent<PhotonView>().Controller.IsLocal)
            {
                yield return new WaitForSeconds(15.0f);
                g.GetComponent<PhotonView>().Synchronization = ViewSynchronization.Unreliable;
                yield return new WaitForSeconds(3.0f);
                g.GetComponent<PhotonView>().Synchronization = ViewSynchronization.UnreliableOnChange;
            }
        }

        public override void OnPlayerEnteredRoom(Player other)
        {
            Debug.LogFormat("OnPlayerEnteredRoom() {0}", other.NickName);

            if (PhotonNetwork.IsMasterClient)
            {
                Debug.LogFormat("OnPlayerEnteredRoom() IsMasterClient {0}", PhotonNetwork.IsMasterClient);
            }

            // Every object tagged PhotonForceUpdate gets its own coroutine for the player who
            // joined.
            GameObject[] fAll = GameObject.FindGameObjectsWithTag("PhotonForceUpdate");
            foreach (GameObject g in fAll)
            {
                StartCoroutine(ForceUpdate(g));
            }
        }

        public override void OnPlayerLeftRoom(Player other)
        {
            Debug.LogFormat("OnPlayerLeftRoom() {0}", other.NickName);

            if (PhotonNetwork.IsMasterClient)
            {
                Debug.LogFormat("OnPlayerLeftRoom IsMasterClient {0}", PhotonNetwork.IsMasterClient);
            }
        }

        public void LeaveRoom()
        {
            Debug.Log("GameManager: LeaveRoom()");
            PhotonNetwork.LeaveRoom();
        }

        void Start()
        {
            Instance = this;
            if (playerPrefab == null)
            {
                Debug.LogError("<Color=Red><a>Missing</a></Color> playerPrefab Reference. Please set it up in GameObject 'Game Manager'", this);
                return;
            }

            GameObject SpawnPoint = GameObject.FindGameObjectWithTag("PlayerStartPos"); ;
            Debug.LogFormat("We are Instantiating LocalPlayer from {0}", SceneManager.GetActiveScene().name);
            // A local player that already exists is kept, so reloading the scene does not spawn a
            // second one.
            if (TorriRio.PlayerRemoteSetup.localPlayerInstance == null)
            {
                Debug.LogFormat("We are Instantiating LocalPlayer from {0}", SceneManagerHelper.ActiveSceneName);
                TorriRio.PlayerRemoteSetup.localPlayerInstance = PhotonNetwork.Instantiate(this.playerPrefab.name, SpawnPoint.transform.position, SpawnPoint.transform.rotation, 0);
            }
            else
            {
                Debug.LogFormat("Ignoring scene load for {0}", SceneManagerHelper.ActiveSceneName);
            }
        }
    }
}
