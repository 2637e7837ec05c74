using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using Photon.Pun;
using Photon.Realtime;
using TorriRio;
using TMPro;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Second.Poo
{
    /// <summary>
    /// Drives the join flow: Connect either joins a random room or connects to Photon.
    /// OnConnectedToMaster then joins the fixed master room, a failed join falls back to a random
    /// room, a failed random join creates a new room, and OnJoinedRoom loads the level.
    /// </summary>
    public class Launcher : MonoBehaviourPunCallbacks
    {
        #region Public Fields

        public GameObject loadingScreen;

        #endregion

        #region Private Fields

        /// <summary>
        /// Makes the switch to the scene-ID login run only once, on the first frame after
        /// ServerSettings reports it has finished.
        /// </summary>
        private bool waitForServerSettigns = true;

        bool isConnecting;

        /// <summary>
        /// Default level, replaced on every call to Connect.
        /// </summary>
        string levelToLoad = "1 - EWERK";

        #endregion

        void Awake()
        {
            // #Critical
            // this makes sure we can use PhotonNetwork.LoadLevel() on the master client and all clients in the same room sync their level automatically
            PhotonNetwork.AutomaticallySyncScene = true;
        }

        // Start is called before the first frame update
        void Start()
        {
            // Optionally we want to switch to fullscreen
            if (PlayerPrefs.GetInt("SettingsToggleFullscreen", 1) == 1)
            {
                // With no saved setting the default is 1, so the app starts fullscreen at the
                // monitor's current resolution.
                Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, FullScreenMode.ExclusiveFullScreen);
            }
            else
            {
                // With no saved size, the current window size is kept.
                var width = PlayerPrefs.GetInt("SettingsWindowedWidth", Screen.width);
                var height = PlayerPrefs.GetInt("SettingsWindowedHeight", Screen.height);
                Screen.SetResolution(width, height, FullScreenMode.Windowed);
            }
        }

        // Update is called once per frame
    
        void Update()
        {
            // Expects ServerSettings and LoginUIScript on this same GameObject; GetComponent runs
            // every frame until the flag clears.
            if (waitForServerSettigns && gameObject.GetComponent<ServerSettings>().ServerSettingsFinished)
            {
                gameObject.GetComponent<LoginUIScript>().SetLogintoSceneID();
                waitForServerSettigns = false;
            }
          

            //Force quit open application.
            if (Input.GetKey(KeyCode.Escape))
            {
                // Unity ignores Application.Quit in the Editor.
                Application.Quit();
            }


        }


        /// <summary>
        /// Unity also calls a method named Reset in the Editor when the component is added or
        /// reset, so this runs there too.
        /// </summary>
        void Reset()
        {
            if (gameObject.GetComponent<LoginUIScript>().useSceneID)
            {
                gameObject.GetComponent<LoginUIScript>().SetLogintoSceneID();
            }
            else
            {
                gameObject.GetComponent<LoginUIScript>().SetChooseWorld();

            }

        }

        #region Public Methods

        /// <summary>
        /// Start the connection process.
        /// - If already connected, we attempt joining a random room
        /// - if not yet connected, Connect this application instance to Photon Cloud Network
        /// </summary>
        public void Connect(String level)
        {
            gameObject.GetComponent<LoginUIScript>().SetLoading();
            loadingScreen.GetComponent<LoadingText>().SetLoadingScreen($"Prepare Connection", true, 10);
            // Submit runs as a coroutine and is not awaited, so connecting goes ahead while it
            // runs.
            StartCoroutine(PlayerData.currentUser.Submit());
            PhotonNetwork.NickName = PlayerData.currentUser.sharedData.displayName;
            levelToLoad = level;
                // Clients with a different GameVersion are kept apart by Photon, so this must be
                // set before connecting or joining.
                PhotonNetwork.GameVersion = Application.version;
                PhotonNetwork.PhotonServerSettings.AppSettings.FixedRegion = PlayerPrefs.GetString("region");

                Debug.Log(PhotonNetwork.OfflineMode);
                // Offline mode skips the version check and the connection step.
                if (PhotonNetwork.OfflineMode)
                {
                    PhotonNetwork.JoinRandomRoom();
                }
                else
                {
                    // Versions are compared part by part, so 1.10 is above 1.9; without a minimal
                    // version there is nothing to check. A client below the minimum never connects.
                    if (Version.TryParse(PlayerPrefs.GetString("minimalVersion"), out Version minimalVersion) && Version.Parse(PhotonNetwork.GameVersion) < minimalVersion)
                    {
                        Debug.LogWarning("Client Version: " + PhotonNetwork.GameVersion + "  Current Version: " + PlayerPrefs.GetString("minimalVersion"));
                        gameObject.GetComponent<LoginUIScript>().SetNotification("Download the new version at www.client-download.example");
                        return;

                    }
                    else
                    {
                        // An existing connection skips the master room and goes straight to a
                        // random room; isConnecting stays false.
                        if (PhotonNetwork.IsConnected)
                        {
                            Debug.Log("Photon is already connected, join a random room");
                            loadingScreen.GetComponent<LoadingText>().SetLoadingScreen("Already connected, joining room", true, 80);
                            PhotonNetwork.JoinRandomRoom();
                        }
                        else
                        {
                            loadingScreen.GetComponent<LoadingText>().SetLoadingScreen("Connecting...", true, 20);
                            // True means only that the connect request was sent.
                            // OnConnectedToMaster reports the actual connection.
                            isConnecting = PhotonNetwork.ConnectUsingSettings();
                            if (isConnecting)
                            {
                                loadingScreen.GetComponent<LoadingText>().SetLoadingScreen("Connection Succesfull!", true, 80);
                            }
                            else
                            {
                                Debug.LogError("something went wrong in PhotonNetwork.ConnectUsingSettings");
                                gameObject.GetComponent<LoginUIScript>().SetNotification("Something went wrong :(");
                                // Returns the login UI to its start state.
                                Reset();
                            }
                        }
                    }
        }
    }

    #endregion
    #region MonoBehaviourPunCallbacks Callbacks

    public override void OnConnectedToMaster()
    {
        Debug.Log("Launcher: OnConnectedToMaster() was called");
        // isConnecting is set only by a fresh connect and is cleared after the first join. Later
        // returns to the master server therefore don't rejoin.
        if (isConnecting)
        {
            Debug.Log("Launcher: Loading Level");
            loadingScreen.GetComponent<LoadingText>().SetLoadingScreen("Joining Master Room", true, 90);
            // A fixed room name shared by every client, so all of them try the same master room
            // first.
            PhotonNetwork.JoinRoom("9b502b75-e821-4123-b7e2-a172f854b028");
            isConnecting = false;
        }
        // we don't want to do anything if we are not attempting to join a room.
        // this case where isConnecting is false is typically when you lost or quit the game, when this level is loaded, OnConnectedToMaster will be called, in that case
        // we don't want to do anything.
    }


    public override void OnDisconnected(DisconnectCause cause)
    {
        Debug.Log("Launcher: OnDisconnected() was called");
        // Any disconnect, for any cause, sets the bar to 100 and returns to the login UI.
        loadingScreen.GetComponent<LoadingText>().SetLoadingScreen("Disconnected", true, 100);
        Reset();
    }

    /// <summary>
    /// Called when a JoinRandom() call failed. The parameter provides ErrorCode and message.
    /// </summary>
    /// <remarks>
    /// Most likely all rooms are full or no rooms are available. <br/>
    /// <b>OnCreateRoomFailed</b> got called when the room can't be created. <see cref="ErrorCode"/> defines the cause.
    /// </remarks>
    /// <param name="returnCode">Operation ReturnCode from the Photon server.</param>
    /// <param name="message">Debug message for the error.</param>
    public override void OnJoinRandomFailed(short returnCode, string message)
    {
        Debug.Log("Launcher: OnJoinRandomFailed() " + returnCode.ToString() + " " + message);

        // #Critical: we failed to join a random room, maybe none exists or they are all full. No worries, we create a new room.
        RoomOptions roomOptions = new RoomOptions();
        // Unchecked byte cast: 300 wraps to 44. A missing setting reads as 0, which Photon treats
        // as no player limit.
        roomOptions.MaxPlayers = (byte)PlayerPrefs.GetInt("maxNrOfPlayers");
        // Lets everyone in the room see the other players' UserIds.
        roomOptions.PublishUserId = true;
        loadingScreen.GetComponent<LoadingText>().SetLoadingScreen("Creating Room", true, 90);
        // A null name makes the server assign a unique room name.
        PhotonNetwork.CreateRoom(null, roomOptions);
    }

    public override void OnJoinRoomFailed(short returnCode, string message)
    {
        // Any failure to join the master room falls back to a random room, and from there to
        // creating one.
        PhotonNetwork.JoinRandomRoom();
    }

    /// <summary>
    /// Called after the local client enters a room. The <see cref="Room"/> is available and syncing via PhotonNetwork.CurrentRoom. <see cref="Room.Players"/> includes all axisting remote Players, but not yourself.
    /// </summary>
    /// <remarks>
    /// When this is called, you can access the existing players in <see cref="Room.Players"/>, their custom properties and <see cref="Room.CustomProperties"/>.
    ///
    /// In this callback, you could create player objects. For example in Unity, instantiate a prefab for the player.
    ///
    /// If you want a match to be started "actively", you can call <see cref="LoadBalancingClient.OpRaiseEvent"/> here, when this client enters the room.
    /// </remarks>
    /// <seealso cref="OnMasterClientSwitched"/>
    public override void OnJoinedRoom()
    {
        Debug.Log("Launcher: OnJoinedRoom() was called, lets load the level");
     
        
        StartCoroutine(LoadLevelAsync());

    }

    /// <summary>
    /// Called when this client creates a room and enters it. OnJoinedRoom() will be called as well.
    /// </summary>
    /// <remarks>
    /// This callback is only called on the client which created a room (see <see cref="LoadBalancingClient.OpCreateRoom"/>).
    ///
    /// As any client might close (or drop connection) anytime, there is a chance that the
    /// creator of a room does not execute OnCreatedRoom.
    ///
    /// If you need specific room properties or a "start signal", implement <see cref="IMatchmakingCallbacks.OnMasterClientSwitched"/>
    /// and make each new MasterClient check the room's state.
    /// </remarks>
    public override void OnCreatedRoom()
    {
        Debug.Log("OnCreatedRoom");
        base.OnCreatedRoom();
    }

    public override void OnCreateRoomFailed(short returnCode, string message)
    {
        Debug.Log("OnCreatedRoomFailed: " + returnCode + ": " + message);
        // No further join is tried after this; the loading screen stays at 100.
        loadingScreen.GetComponent<LoadingText>().SetLoadingScreen("Could not create room", true, 100);
        base.OnCreateRoomFailed(returnCode, message);
    }

    #endregion

    /// <summary>
    /// LevelLoadingProgress runs from 0 to 1 and is shown as a percent, e.g. 0.45 shows 45. The
    /// loop stops at 1.
    /// </summary>
    IEnumerator LoadLevelAsync()
    {
        loadingScreen.GetComponent<LoadingText>().SetLoadingScreen($"Loading: {levelToLoad}", true, 0);
        PhotonNetwork.LoadLevel(levelToLoad);
        while (PhotonNetwork.LevelLoadingProgress < 1)
        {
            loadingScreen.GetComponent<LoadingText>().SetLoadingScreen($"Loading: {levelToLoad}", true, PhotonNetwork.LevelLoadingProgress * 100);

            // Updates the progress once per frame.
            yield return new WaitForEndOfFrame();
        }

        yield return new WaitForSeconds(2);

    }
    }
}
