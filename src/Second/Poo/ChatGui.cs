/*
 * Drives the local player's text chat and proximity voice. Awake hooks the Vivox login and
 * participant events, and Start logs in with the name and ID from PlayerPrefs. Photon Chat
 * connects only once the local user appears in a voice channel; from then on Update services the
 * chat client, applies push-to-talk and sends the player's pose to the positional voice channels.
 * Chat callbacks keep one toggle per channel and redraw the selected channel, room callbacks
 * rebuild the player list, and opening or closing the menu runs a fade coroutine and sets a shared
 * menu flag.
 */
using TorriRio;
using System;
using System.Collections;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using Photon.Chat;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;
using VivoxUnity;

namespace Second.Poo
{
    /// <summary>
    /// This Chat count is essentially a uGUI wrapper for the ChatClient class.
    /// Simplifies connecting, subscribing to channels and chatting.
    /// </summary>
    public class ChatGui : MonoBehaviourPunCallbacks, IChatClientListener
    {
        #region Private Serializable Fields

        /// <summary>
        /// Subscribed after Photon Chat connects; the first entry is also the channel OnSubscribed
        /// shows.
        /// </summary>
        [SerializeField]
        private string[] ChannelsToJoinOnConnect = new string[] { };

        [SerializeField]
        private int HistoryLengthToFetch;       // set in inspector. Up to a certain degree, previously sent messages can be fetched for context

        [SerializeField]
        protected internal AppSettings chatAppSettings;

        #endregion

        #region Private Fields

        public int chatlength = 5000;
        public bool ShowState = true;

        /// <summary>
        /// Read from PlayerPrefs in Start; it is both the Vivox login name and the Photon Chat
        /// authentication user.
        /// </summary>
        private string UserName;
        private string selectedChannelName;         // mostly for UI

        /// <summary>
        /// Null until Connect runs, so Update, OnDestroy and OnApplicationQuit check it before use.
        /// </summary>
        public ChatClient chatClient;

        [SerializeField]
        private RectTransform ChatPanel;			// set in inspector (to enable/disable panel)

        [SerializeField]
        private InputField InputFieldChat;			// set in inspector

        [SerializeField]
        private Text CurrentChannelText;			// set in inspector

        [SerializeField]
        private Toggle ChannelToggleToInstantiate;	// set in inspector

        /// <summary>
        /// One cloned toggle per channel name: InstantiateChannelButton adds entries,
        /// OnUnsubscribed removes them, and ShowChannel turns on only the matching one.
        /// </summary>
        private readonly Dictionary<string, Toggle> channelToggles = new Dictionary<string, Toggle>();

        [SerializeField]
        private TorriRio.PlayerListWidget playerList;

        public GameObject gameManager;
        /// <summary>
        /// From PlayerPrefs or a fresh GUID; it is the Vivox login ID and marks the local row in
        /// the player list.
        /// </summary>
        private string UserID;

        /// <summary>
        /// The user's own mute choice; under push-to-talk the input device can still be muted while
        /// this is false.
        /// </summary>
        private bool isMuted = true;

        // fade window settings
        public GameObject AlwaysShow;
        public GameObject ScrollPanel;
        /// <summary>
        /// True while the menu is open; FadeChatWindow checks it after a fade-out so a menu
        /// reopened mid-fade stays active.
        /// </summary>
        public bool ChatModeEnabled;
        public Text PlayerCount;

        // vivox
        private VivoxVoiceManager _vivoxVoiceManager;
        private string Audio3dChannelName = "3dPositionalAudio";
        public int ConversationalDistance = 5;
        public float AudioFadeIntensityByDistance = 4.0f;
        public int AudibleDistance = 10;
        public AudioFadeModel AudioFadeModel = AudioFadeModel.InverseByDistance;

        #endregion

        #region Public Properties

        /// <summary>
        /// Static, so one set is shared by every ChatGui and lasts across scene loads; ShowChannel
        /// passes it when rendering channel text.
        /// </summary>
        public static HashSet<string> mutedPlayerIds = new HashSet<string>();

        /// <summary>
        /// Setting true always mutes the input device. Setting false unmutes it only when
        /// push-to-talk is off; with push-to-talk on, the device stays muted and Update unmutes it
        /// while Left Control is held. The stored flag is updated in every case.
        /// </summary>
        public bool IsMuted
        {
            get
            {
                return isMuted;
            }
            set
            {
                if(value == true)
                {
                    _vivoxVoiceManager.AudioInputDevices.Muted = true;
                }
                else if(value == false && pushToTalk == false)
                {
                    _vivoxVoiceManager.AudioInputDevices.Muted = false;
                }

                isMuted = value;
            }
        }

        private bool pushToTalk = false;
        /// <summary>
        /// The setter fetches and initializes the Vivox manager itself, so it works even before
        /// Awake has run. Turning it on mutes the device until Update sees Left Control; turning it
        /// off switches the player's mute toggle on and marks the user muted without touching the
        /// device directly.
        /// </summary>
        public bool PushToTalk
        {
            get
            {
                return pushToTalk;
            }
            set
            {
                _vivoxVoiceManager = VivoxVoiceManager.Instance;
                _vivoxVoiceManager.Initialize();

                if (value == true)
                {
                    _vivoxVoiceManager.AudioInputDevices.Muted = true;
                }
                else
                {
                    playerList.thisPlayer.toggleMuteSound.isOn = true;
                    isMuted = true;
                }

                pushToTalk = value;
            }
        }


        #endregion


        #region MonoBehaviour CallBacks

        private UnityEngine.EventSystems.EventSystem _evtSystem;

        public void Awake()
        {
            // Scales the inspector value by conversational distance over fade intensity and
            // truncates: with the defaults, (10 * 5) / 4.0 = 12.5, stored as 12. OnUserLoggedIn
            // passes the result to the channel properties.
            AudibleDistance = (int)((AudibleDistance * ConversationalDistance) / AudioFadeIntensityByDistance);

            string currentScene = SceneManager.GetActiveScene().name;
            // Drops the first four characters of the scene name, so a scene named "MainPlaza"
            // gives "Plaza3dPositionalAudio" and each scene has its own positional channel; a name
            // shorter than four characters makes Substring throw.
            Audio3dChannelName = currentScene.Substring(4) + "3dPositionalAudio";
            _evtSystem = EventSystem.current;
            if (!_evtSystem)
            {
                Debug.LogError("Unable to find EventSystem object.");
            }

            _vivoxVoiceManager = VivoxVoiceManager.Instance;
            _vivoxVoiceManager.Initialize();
            // Handlers are attached before the login state is checked, so a later login or logout
            // still reaches this object.
            _vivoxVoiceManager.OnUserLoggedInEvent += OnUserLoggedIn;
            _vivoxVoiceManager.OnUserLoggedOutEvent += OnUserLoggedOut;

            // hook this so we can wait until we've joined a channel, which is the last
            //  step before considering ourselves connected to vivox
            _vivoxVoiceManager.OnParticipantAddedEvent += OnParticipantAdded;

            // If login finished before this object existed, the event will not fire again, so the
            // handler is called directly to join the positional channel now.
            if (_vivoxVoiceManager.LoginState == LoginState.LoggedIn)
            {
                OnUserLoggedIn();
            }
            else
            {
                OnUserLoggedOut();
            }
        }

        public void Start()
        {
            CloseChatMenu();
            // CloseChatMenu only starts a fade from full alpha, so the panel is deactivated here
            // at once and never shows at startup.
            ChatPanel.gameObject.SetActive(false); //hide

            UserName = PlayerPrefs.GetString("username", "Anonyhorse");
            // Playerprefs stuff
            UserID = PlayerPrefs.GetString("userID", System.Guid.NewGuid().ToString());

            _vivoxVoiceManager.AudioInputDevices.Muted = true; // starts muted, user can decide to unmute from UI

            // setup vivox:
            LoginToVivox();
        }

        private bool IsInitialized;
        /// <summary>
        /// Connects even after logging a missing chat app ID. Setting IsInitialized afterwards lets
        /// Update start its work and keeps OnParticipantAdded from connecting again.
        /// </summary>
        public void DoPhotonChat()
        {
            chatAppSettings = PhotonNetwork.PhotonServerSettings.AppSettings;

            if (string.IsNullOrEmpty(chatAppSettings.AppIdChat))
            {
                Debug.LogError("You need to set the chat app ID in the PhotonServerSettings file in order to continue.");
            }
            Connect();
            IsInitialized = true;
        }

        public void TglChatMenu()
        {
            if (ChatModeEnabled)
            {
                CloseChatMenu();
                return;
            }
            OpenChatMenu();
        }

        private void LoginToVivox()
        {
            // Without a user name no login happens, so neither the positional channel nor, through
            // OnParticipantAdded, Photon Chat will start.
            if (string.IsNullOrEmpty(UserName))
            {
                Debug.LogError("Vivox: User name is empty");
                return;
            }

            _vivoxVoiceManager.Login(UserName , UserID);
        }

        private void LogoutOfVivoxService()
        {
            // always explicitly logout to check for residual login/connections
            _vivoxVoiceManager.DisconnectAllChannels();
            _vivoxVoiceManager.Logout();
        }

        private void OnUserLoggedIn()
        {
            // Builds the positional audio settings from the distances prepared in Awake and joins
            // this scene's positional channel.
            Channel3DProperties channel3DProperties = new Channel3DProperties(AudibleDistance, ConversationalDistance, AudioFadeIntensityByDistance, AudioFadeModel);
            _vivoxVoiceManager.JoinChannel(Audio3dChannelName, ChannelType.Positional, VivoxVoiceManager.ChatCapability.AudioOnly, true, channel3DProperties);

            // Every active channel, not only the new one, is asked to connect audio; the callback
            // only logs.
            foreach (var channel in _vivoxVoiceManager.ActiveChannels)
            {
                channel.BeginSetAudioConnected(true, true, ar => { Debug.Log("Now transmitting into lobby channel"); });
            }
        }

        private void OnUserLoggedOut()
        {
            _vivoxVoiceManager.DisconnectAllChannels();
        }

        private void OnParticipantAdded(string username, ChannelId channel, IParticipant participant)
        {
            if (participant.IsSelf && !IsInitialized)
            {
                // Photon Chat connects once, when this client first appears in a voice channel.
                // Until then IsInitialized stays false and Update does nothing.
                DoPhotonChat();
            }        
        }

        /// <summary>
        /// Last pose sent to Vivox; both start at their default values, so the first frame at any
        /// other pose sends a position.
        /// </summary>
        Vector3 lastPlayerPosition;
        Quaternion lastPlayerRotation;

        public void Update()
        {
            //first, check if initialized (as there are cases where the chat gui does start until in the main room)
            if (IsInitialized == false)
                return;

            // chat menu toggle
            if (Input.GetButtonDown("ToggleChat"))
            {
                TglChatMenu();
            }

            // chat service
            if (this.chatClient != null)
            {
                this.chatClient.Service(); // make sure to call this regularly! it limits effort internally, so calling often is ok!
            }

            // Push-to-talk: holding Left Control unmutes only if the user has not muted
            // themselves, and releasing it mutes again. The Muted checks stop each branch from
            // re-setting a value it already has.
            if (Input.GetKey(KeyCode.LeftControl) && pushToTalk && _vivoxVoiceManager.AudioInputDevices.Muted && !isMuted)
            {
                _vivoxVoiceManager.AudioInputDevices.Muted = false;
            }
            else if(!Input.GetKey(KeyCode.LeftControl) && pushToTalk && !_vivoxVoiceManager.AudioInputDevices.Muted)
            {
                _vivoxVoiceManager.AudioInputDevices.Muted = true;
            }

            // Update the 3D audio position (only if the player has moved)
            if(PlayerRemoteSetup.localPlayerInstance == null)
            {
                return;
            }


            // The voice position follows the model transform from PlayerAnimator, not the player
            // root.
            Transform playerModelTransform = PlayerRemoteSetup.localPlayerInstance.GetComponent<PlayerAnimator>().ModelTransform();

            if(playerModelTransform == null)
            {
                Debug.LogError("Unexpected: PlayerAnimator did not have a reference to model transform 'Character'.");
                return;
            }
            if (lastPlayerPosition == playerModelTransform.position && lastPlayerRotation == playerModelTransform.rotation)
            {
                return; // don't update
            }
            // The stored pose is updated only after this check, so a frame with no channels is
            // retried on the next frame.
            if (_vivoxVoiceManager.ActiveChannels == null)
            {
                return;
            }
            lastPlayerPosition = playerModelTransform.position;
            lastPlayerRotation = playerModelTransform.rotation;

            // update 3d position data for all active channels
            foreach (var channel in _vivoxVoiceManager.ActiveChannels)
            {
                if (channel != null && channel.AudioState == ConnectionState.Connected)
                {
                    // The same position is given as both speaker and listener position, with the
                    // model's forward and up as listener orientation.
                    channel.Set3DPosition(
                        playerModelTransform.position,
                        playerModelTransform.position,
                        playerModelTransform.forward,
                        playerModelTransform.up
                    );
                }
            }
        }

        /// <summary>
        /// Removing the handlers stops the long-lived voice manager from calling into this
        /// destroyed object.
        /// </summary>
        public void OnDestroy()
        {
            if (this.chatClient != null)
            {
                this.chatClient.Disconnect();
            }

            _vivoxVoiceManager.OnParticipantAddedEvent -= OnParticipantAdded;
            _vivoxVoiceManager.OnUserLoggedInEvent -= OnUserLoggedIn;
            _vivoxVoiceManager.OnUserLoggedOutEvent -= OnUserLoggedOut;
        }

        public void OnApplicationQuit()
        {
            if (this.chatClient != null)
            {
                this.chatClient.Disconnect();
            }
        }

        /// <summary>
        /// Every room change rebuilds the whole player list from PhotonNetwork.PlayerList.
        /// </summary>
        public override void OnPlayerEnteredRoom(Player other)
        {
            UpdatePlayerList();
        }

        public override void OnPlayerLeftRoom(Player other)
        {
            UpdatePlayerList();
        }

        public override void OnLeftRoom()
        {
            UpdatePlayerList();
        }

        public override void OnJoinedRoom()
        {
            UpdatePlayerList();
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Creates a ChatClient with this object as listener and connects with app version "1.0"
        /// and the user name as auth user; results arrive through the listener methods once Update
        /// calls Service. The template toggle is hidden so only its clones show as channel buttons.
        /// </summary>
        public void Connect()
        {
            this.chatClient = new ChatClient(this);
            this.chatClient.Connect(this.chatAppSettings.AppIdChat, "1.0", new AuthenticationValues(this.UserName));
            ChannelToggleToInstantiate.gameObject.SetActive(false);
            Debug.Log("Connecting to chat as: " + UserName + " with ID: " + UserID);
        }

        public void OpenChatMenu()
        {
            ChatModeEnabled = true;

            SetChatMode(ChatModeEnabled);
            // Sets the Tab bit in the shared activeMenus flags; CloseChatMenu clears only that bit
            // and leaves other menus' bits alone.
            TorriRio.PlayerStateInfo.activeMenus |= TorriRio.PlayerStateInfo.Menus.Tab;
        }

        public void CloseChatMenu()
        {
            ChatModeEnabled = false;
            SetChatMode(ChatModeEnabled);

            TorriRio.PlayerStateInfo.activeMenus &= ~TorriRio.PlayerStateInfo.Menus.Tab;
        }

        public void OnEnterSend()
        {
            // Sends only while Return or keypad Enter is held, so a call for any other reason
            // sends nothing.
            if (Input.GetKey(KeyCode.Return) || Input.GetKey(KeyCode.KeypadEnter))
            {
                OnClickSend();
            }
        }

        public void OnClickSend()
        {
            if (InputFieldChat == null)
                return;

            // Packs the Photon user ID, display name and typed text into one string joined by a
            // separator string, e.g. "u1", "Ann" and "hi" give u1, separator, Ann, separator, hi.
            // SendChatMessage splits on that same separator.
            SendChatMessage(PhotonNetwork.LocalPlayer.UserId + "ワイフ" + TorriRio.PlayerData.currentUser.sharedData.displayName + "ワイフ" + InputFieldChat.text);
            InputFieldChat.text = "";
            InputFieldChat.Select();
            InputFieldChat.ActivateInputField();
        }

        private void SendChatMessage(string inputLine)
        {
            if (string.IsNullOrEmpty(inputLine))
            {
                return;
            }

            // Index 2 is the typed text of the line packed in OnClickSend; a line with fewer than
            // three parts would make this throw.
            string message = inputLine.Split(new string[] { "ワイフ" }, StringSplitOptions.None)[2];

            // Any text starting with a slash is treated as a command and is never published,
            // whether or not it matches a case.
            if (message.StartsWith("/"))
            {
                switch (message) //easter egg commands
                {
                    case "/givemeokkies":
                        {
                            SecretOkkieSniper.SetOkkies(SecretOkkieSniper.TotalOkkies());
                            break;
                        }
                    case "/iamraccoon":
                        {
                            SecretOkkieSniper.SetOkkies(37);
                            break;
                        }
                    case "/clearokkies":
                        {
                            SecretOkkieSniper.SetOkkies(0);
                            break;
                        }
                    default:
                        break;
                }
                return;
            }
            // The whole packed line is published, so receivers get the sender ID and display name
            // along with the text.
            chatClient.PublishMessage(selectedChannelName, inputLine, false); // every channel sends to other clients, but not to local user - local user client always processes message immediately
        }

#endregion

        #region IChatClientListener Implementation

        public void DebugReturn(DebugLevel level, string message)
        {
            if (level == ExitGames.Client.Photon.DebugLevel.ERROR)
            {
                Debug.LogError(message);
            }
            else if (level == ExitGames.Client.Photon.DebugLevel.WARNING)
            {
                Debug.LogWarning(message);
            }
            else
            {
                Debug.Log(message);
            }
        }

        /// <summary>
        /// Overrides the PUN callback and also serves as the chat listener's OnConnected, so one
        /// body answers both. It subscribes to the configured channels with the inspector's history
        /// length; with none configured nothing is subscribed and OnSubscribed never runs. It then
        /// closes chat mode, sets the online status and refreshes the player list.
        /// </summary>
        public override void OnConnected()
        {
            if (this.ChannelsToJoinOnConnect != null && this.ChannelsToJoinOnConnect.Length > 0)
            {
                this.chatClient.Subscribe(this.ChannelsToJoinOnConnect, this.HistoryLengthToFetch);
            }

            ChatModeEnabled = false;
            SetChatMode(ChatModeEnabled);

            this.chatClient.SetOnlineStatus(ChatUserStatus.Online); // You can set your online state (without a mesage).
            UpdatePlayerList();
        }

        //called by Photon event:
        public void OnDisconnected()
        {
        }

        public void OnChatStateChange(ChatState state)
        {
            // use OnConnected() and OnDisconnected()
            // this method might become more useful in the future, when more complex states are being used.
        }

        /// <summary>
        /// Creates a button per channel when a template toggle is set, then shows the first
        /// configured channel, which also turns its toggle on.
        /// </summary>
        public void OnSubscribed(string[] channels, bool[] results)
        {
            foreach (string channelName in channels)
            {
                if (ChannelToggleToInstantiate != null) //skip for using Toggle as instance
                {
                    InstantiateChannelButton(channelName);
                }
            }
            ShowChannel(ChannelsToJoinOnConnect[0]);  // show first channel
        }

        private void InstantiateChannelButton(string channelName)
        {
            // Duplicate names are ignored, so OnPrivateMessage can call this for every message.
            if (channelToggles.ContainsKey(channelName))
            {
                Debug.Log("Skipping creation for an existing channel toggle.");
                return;
            }

            Toggle cbtn = Instantiate(ChannelToggleToInstantiate);
            cbtn.gameObject.SetActive(true);
            cbtn.GetComponentInChildren<ChannelSelector>().SetChannel(channelName);
            // Parenting beside the template with worldPositionStays false keeps the clone's local
            // placement in that layout.
            cbtn.transform.SetParent(ChannelToggleToInstantiate.transform.parent, false);

            channelToggles.Add(channelName, cbtn);
        }

        public void OnUnsubscribed(string[] channels)
        {
            foreach (string channelName in channels)
            {
                if (channelToggles.ContainsKey(channelName))
                {
                    Destroy(channelToggles[channelName].gameObject);

                    channelToggles.Remove(channelName);

                    Debug.Log("Unsubscribed from channel '" + channelName + "'.");

                    // Showing another channel if we unsubscribed from the current
                    if (channelName == selectedChannelName && this.channelToggles.Count > 0)
                    {
                        // Falls back to whichever entry the dictionary enumerates first, shows it
                        // and turns its toggle on.
                        IEnumerator<KeyValuePair<string, Toggle>> enumerator = this.channelToggles.GetEnumerator();
                        enumerator.MoveNext();
                        ShowChannel(enumerator.Current.Key);
                        enumerator.Current.Value.isOn = true;
                    }
                }
                else
                {
                    Debug.Log("Can't unsubscribe from channel '" + channelName + "' because you are currently not subscribed to it.");
                }
            }
        }

        public void OnGetMessages(string channelName, string[] senders, object[] messages)
        {
            // Only the selected channel is redrawn; messages for other channels stay in the client
            // until that channel is shown.
            if (channelName.Equals(selectedChannelName))
            {
                // update text
                ShowChannel(selectedChannelName);
            }
        }

        /// <summary>
        /// A button is made for the private channel before redrawing, so the first private message
        /// creates its entry.
        /// </summary>
        public void OnPrivateMessage(string sender, object message, string channelName)
        {
            // you also get messages that you sent yourself. in that case, the channelName is determinig the target of your message
            InstantiateChannelButton(channelName);
            if (channelName.Equals(selectedChannelName))
            {
                // update text
                ShowChannel(channelName);
            }
        }

        public void OnStatusUpdate(string user, int status, bool gotMessage, object message)
        {
            Debug.LogWarning("status: " + string.Format("{0} is {1}. Msg:{2}", user, status, message));
        }

        public void OnUserSubscribed(string channel, string user)
        {
            Debug.LogFormat("OnUserSubscribed: channel=\"{0}\" userId=\"{1}\"", channel, user);
        }

        public void OnUserUnsubscribed(string channel, string user)
        {
            Debug.LogFormat("OnUserUnsubscribed: channel=\"{0}\" userId=\"{1}\"", channel, user);
        }

        /// <summary>
        /// Adds a message under the sender "Evilbot" to the client's copy of the selected channel
        /// without publishing it; the text shows only after ShowChannel runs again.
        /// </summary>
        public void AddMessageToSelectedChannel(string msg)
        {
            ChatChannel channel = null;
            bool found = this.chatClient.TryGetChannel(this.selectedChannelName, out channel);
            if (!found)
            {
                Debug.Log("AddMessageToSelectedChannel failed to find channel: " + this.selectedChannelName);
                return;
            }

            if (channel != null)
            {
                channel.Add("Evilbot", msg, 0);
            }
        }

        /// <summary>
        /// A null, empty or unknown name leaves the previous selection in place. Otherwise it
        /// records the selection, rewrites the whole text from the channel's history with the muted
        /// IDs, refocuses input and turns on only the matching toggle.
        /// </summary>
        public void ShowChannel(string channelName)
        {
            if (string.IsNullOrEmpty(channelName))
            {
                return;
            }

            ChatChannel channel = null;
            bool found = this.chatClient.TryGetChannel(channelName, out channel);
            if (!found)
            {
                Debug.Log("ShowChannel failed to find channel: " + channelName);
                return;
            }

            this.selectedChannelName = channelName;
            this.CurrentChannelText.text = channel.ToStringMessages(mutedPlayerIds);

            InputFieldChat.Select();
            InputFieldChat.ActivateInputField();

            foreach(KeyValuePair<string, Toggle> toggle in channelToggles)
            {
                toggle.Value.isOn = toggle.Key == channelName;
            }
        }

        /// <summary>
        /// Rebuilds from scratch: the local player goes in first under the stored ID and name, then
        /// each Photon player with a different UserId, so the local player appears once. The count
        /// label then reads the widget's own count.
        /// </summary>
        private void UpdatePlayerList()
        {
            //clear the scrollview
            playerList.Clear();
            //grab the local player
            playerList.OnNetwokedPlayerAdded(UserID, UserName);
            //loop through photon player list and pass
            foreach (Player p in PhotonNetwork.PlayerList)
            {
                if (p.UserId == UserID)
                {
                    continue;
                }
                else
                {
                    playerList.OnNetwokedPlayerAdded(p.UserId, p.NickName);
                }
            }

            PlayerCount.text = "Sceners: " + playerList.PlayerCount().ToString();

        }

        /// <summary>
        /// Opening starts the fade-in and focuses input; closing resets the chat tab through
        /// ChatSettings, starts the fade-out and drops input focus.
        /// </summary>
        private void SetChatMode(bool enable)
        {
            if (enable) // enable chatting
            {
                StartCoroutine(FadeChatWindow(enable));
                InputFieldChat.Select();
                InputFieldChat.ActivateInputField();
            }
            else // disable chatting
            {
                GetComponent<ChatSettings>().SetChatTab();
                StartCoroutine(FadeChatWindow(enable));

                InputFieldChat.DeactivateInputField();
            }
        }

        /// <summary>
        /// Fades over 0.25 seconds using frame time; 0.1 s into a fade-in gives alpha 0.1 / 0.25 =
        /// 0.4. The panel is activated before the loop so the fade-in can be seen. With the
        /// always-show toggle on, the scroll panel is held at full alpha on open and the fade
        /// leaves it alone.
        /// </summary>
        private IEnumerator FadeChatWindow(bool enable)
        {
            float duration = 0.25f;

            float start = (enable) ? 0.0f : 1.0f;
            float end = (enable) ? 1.0f : 0.0f;

            bool alwaysShow = AlwaysShow.GetComponent<Toggle>().isOn;

            if (enable)
            {
                ChatPanel.gameObject.SetActive(true);
                if (alwaysShow)
                {
                    ScrollPanel.GetComponent<CanvasGroup>().alpha = 1.0f;
                }
            }

            for (float t = 0.0f; t < duration; t += Time.deltaTime)
            {
                float normalizedTime = t / duration;
                ChatPanel.GetComponent<CanvasGroup>().alpha = Mathf.Lerp(start, end, normalizedTime);
                if (!alwaysShow)
                {  
                    ScrollPanel.GetComponent<CanvasGroup>().alpha = Mathf.Lerp(start, end, normalizedTime);
                }

                yield return null;
            }

            // The loop stops before reaching the full duration, so the end alpha is set
            // explicitly.
            ChatPanel.GetComponent<CanvasGroup>().alpha = end;
            if (!alwaysShow)
            {
                ScrollPanel.GetComponent<CanvasGroup>().alpha = end;
            }

            // The panel is hidden only after fading to 0, so the fade-out stays visible, and not
            // when the chat was opened again meanwhile.
            if (!enable && !ChatModeEnabled)
            {
                ChatPanel.gameObject.SetActive(false);
            }

            ChatPanel.GetComponent<CanvasGroup>().alpha = end;
            if (!alwaysShow)
            {
                ScrollPanel.GetComponent<CanvasGroup>().alpha = end;
            }
        }
        #endregion
    }
}
