/*
 * Builds one row of a player list that shows a player's name and a speaking indicator, and lets
 * the local user hide that player's avatar, add them to ChatGui's muted ids, or mute their voice
 * locally through Vivox. Init must run first: it stores the id and name, subscribes to participant
 * additions on every active Vivox channel, and then sets the row up for either the local player or
 * a remote one. The Vivox participant is bound at Init, later in CheckIfThisWidgetsPlayer when it
 * joins a channel, or, for the local player only, by polling in Update. Its SpeechDetected changes
 * swap the toggle sprite and set TalkingHeads.isTalking on the matching avatar. OnDestroy removes
 * these subscriptions.
 */
using Photon.Pun;
using Second.Poo;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using VivoxUnity;

namespace TorriRio
{
    public class PlayerEntry : MonoBehaviour
    {
        [SerializeField]
        private Toggle toggleMute;
        [SerializeField]
        private Toggle toggleHide;
        [SerializeField]
        private Image hideUncheckedImage;
        [SerializeField]
        private Image muteUncheckedImage;
        [SerializeField]
        private Sprite speakingImage;
        [SerializeField]
        private Sprite notSpeakingImage;
        [SerializeField]
        private TextMeshProUGUI label;
        /// <summary>
        /// Set only by Init; the toggle handlers return early while it is an empty string.
        /// </summary>
        private string playerId;
        private string username;

        private VivoxVoiceManager _vivoxVoiceManager;
        public Toggle toggleMuteSound;
        public GameObject soundTglBackground;
        private IParticipant thisParticipant;
        public bool isThisPlayer = false;
        /// <summary>
        /// Per-player local voice mute state. It is public and never assigned here, so it must be
        /// set before Init runs for a remote player, since Init reads and adds to it.
        /// </summary>
        public Dictionary<string, bool> mutedMap;
        private bool firstTime = true;
        /// <summary>
        /// Counts down by frame time in Update and is clamped at zero.
        /// </summary>
        public float timeRemaining;
        private bool hackyBool = false;


        /// <summary>
        /// A checked toggle means hidden, so the avatar's active state is the inverse of newState.
        /// BodilyFunction.Suspend is called only when hiding, and only if such a component is
        /// found.
        /// </summary>
        public void OnToggleHide(bool newState)
        {
            if (playerId == "") { return; }
            PlayerRemoteSetup.instances[playerId].SetActive(!newState);
            if (newState == true)
            {
                PlayerRemoteSetup.instances[playerId].GetComponentInChildren<BodilyFunction>()?.Suspend();
            }
            hideUncheckedImage.enabled = !newState;
        }

        /// <summary>
        /// Checking adds the id to ChatGui.mutedPlayerIds and unchecking removes it.
        /// </summary>
        public void OnToggleMute(bool newState)
        {
            if (playerId == "") { return; }
            muteUncheckedImage.enabled = !newState;
            if (newState == true)
            {
                ChatGui.mutedPlayerIds.Add(this.playerId);
            }
            else
            {
                ChatGui.mutedPlayerIds.Remove(this.playerId);
            }
        }

        public void Update()
        {
            UpdateParticipantInfo();
            // Example: starting at 0.5 with 0.2 s frames gives 0.3, 0.1, then −0.1, which is
            // clamped to 0, after which this branch is skipped.
            if (timeRemaining != 0f)
            {
                timeRemaining -= Time.deltaTime;
                if (timeRemaining <= 0f)
                {
                    timeRemaining = 0f;
                }
            }
        }

        /// <summary>
        /// For the local player this sets ChatGui.IsMuted. For others it records the choice in
        /// mutedMap and applies it as LocalMute on the Vivox participant.
        /// </summary>
        public void OnToggleMuteSound(bool newState)
        {
            if (isThisPlayer == true)
            {
                (GameObject.FindGameObjectWithTag("ChatScripts").GetComponent<ChatGui>()).IsMuted = newState;
            }
            else
            {
                mutedMap[playerId] = newState;

                // If the participant is still not found, only mutedMap holds the choice;
                // CheckIfThisWidgetsPlayer applies it when the participant is later added.
                if (thisParticipant == null)
                {
                    thisParticipant = _vivoxVoiceManager.GetParticipant(playerId, username);
                    if (thisParticipant != null)
                    {
                        thisParticipant.LocalMute = newState;
                    }
                }
                else
                {
                    thisParticipant.LocalMute = newState;
                }
            }
        }

        /// <summary>
        /// Handles AfterKeyAdded on a channel's participant dictionary. The sender is that
        /// dictionary and the key is the new participant. Only a participant whose ParticipantId
        /// matches the id derived from this row's playerId and username is bound.
        /// </summary>
        void CheckIfThisWidgetsPlayer(object sender, KeyEventArg<string> keyEventArg)
        {
            var p = ((VivoxUnity.IReadOnlyDictionary<string, IParticipant>)sender)[keyEventArg.Key];
            var participantId = _vivoxVoiceManager.GetParticipantStringId(playerId, username);
            if (p.ParticipantId == participantId)
            {
                // Detaches the handler from any earlier participant so the speech events are not
                // received twice after rebinding.
                if (thisParticipant != null)
                {
                    thisParticipant.PropertyChanged -= PaticipantPropertyChanged;
                }
                thisParticipant = p;
                thisParticipant.PropertyChanged += PaticipantPropertyChanged;
                // PropertyChanged only reports later changes, so the indicator is synced to the
                // current speech state here.
                if (thisParticipant.SpeechDetected)
                {
                    SpeechMagic();
                }
                else
                {
                    StopSpeechMagic();
                }
                // Players without a stored choice default to unmuted.
                if (!mutedMap.ContainsKey(playerId))
                {
                    mutedMap[playerId] = false;
                }
                thisParticipant.LocalMute = mutedMap[playerId];
            }
        }


        /// <summary>
        /// Runs every frame but acts only for the local player while no participant is bound. It
        /// keeps retrying until GetParticipant returns one, then subscribes once.
        /// </summary>
        void UpdateParticipantInfo()
        {
            if (thisParticipant == null && isThisPlayer)
            {
                _vivoxVoiceManager = VivoxVoiceManager.Instance;

                thisParticipant = _vivoxVoiceManager.GetParticipant(playerId, username);

                if (thisParticipant != null)
                {
                    thisParticipant.PropertyChanged += PaticipantPropertyChanged;
                }
            }
        }

        /// <summary>
        /// Removes the AfterKeyAdded handler from the channels active at destruction time, and
        /// releases the participant's PropertyChanged handler.
        /// </summary>
        void OnDestroy()
        {
            if (_vivoxVoiceManager != null)
            {
                foreach (var channel in _vivoxVoiceManager.ActiveChannels)
                {
                    channel.Participants.AfterKeyAdded -= CheckIfThisWidgetsPlayer;
                }
            }
            if (this.thisParticipant != null)
            {
                this.thisParticipant.PropertyChanged -= PaticipantPropertyChanged;
                this.thisParticipant = null;
            }
        }

        /// <summary>
        /// Reacts only to SpeechDetected changes and ignores other properties.
        /// </summary>
        void PaticipantPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs propertyChangedEventArgs)
        {
            if (this.thisParticipant == null)
                return;
            string propertyName = propertyChangedEventArgs.PropertyName;
            if (propertyName == "SpeechDetected")
            {
                if (thisParticipant.SpeechDetected)
                {
                    Debug.Log("Speaking: " + thisParticipant.Account.DisplayName);
                    SpeechMagic();
                }
                if (!thisParticipant.SpeechDetected)
                {
                    Debug.Log("Stopped Speaking: " + thisParticipant.Account.DisplayName);
                    StopSpeechMagic();
                }
            }
        }

        /// <summary>
        /// The sprite is reset even when no id is set. A remote player's avatar is updated only if
        /// it is registered and not null, while the local player's instance is used directly.
        /// </summary>
        void StopSpeechMagic()
        {
            if (soundTglBackground != null)
            {
                soundTglBackground.GetComponent<Image>().sprite = notSpeakingImage;
            }
            if (playerId == null || playerId == "")
            {
                return;
            }
            else
            {
                if (!this.isThisPlayer)
                {
                    if (!PlayerRemoteSetup.instances.ContainsKey(playerId))
                    {
                        return;
                    }
                    var pri = PlayerRemoteSetup.instances[playerId];
                    if (pri == null)
                    {
                        return;
                    }
                    pri.GetComponent<TalkingHeads>().isTalking = false;
                }
                else
                {
                    PlayerRemoteSetup.localPlayerInstance.GetComponent<TalkingHeads>().isTalking = false;
                }
            }
        }

        /// <summary>
        /// Mirrors StopSpeechMagic but sets isTalking to true. An empty id only logs.
        /// </summary>
        void SpeechMagic()
        {
            if (soundTglBackground != null)
            {
                soundTglBackground.GetComponent<Image>().sprite = speakingImage;
            }
            if (playerId == "")
            {
                Debug.Log("id is niks maak speaking: " + playerId);
            }
            else
            {
                if (!this.isThisPlayer)
                {
                    if (PlayerRemoteSetup.instances.TryGetValue(playerId, out GameObject pri) && pri != null)
                    {
                        pri.GetComponent<TalkingHeads>().isTalking = true;
                    }
                }
                else
                {
                    PlayerRemoteSetup.localPlayerInstance.GetComponent<TalkingHeads>().isTalking = true;
                }
            }
        }

        /// <summary>
        /// Subscribes before the Photon check, so participant additions are handled even if setup
        /// returns early.
        /// </summary>
        public void Init(string identifier, string displayName)
        {
            this.playerId = identifier;
            this.username = displayName;

            this.label.text = displayName;
            _vivoxVoiceManager = VivoxVoiceManager.Instance;
            foreach (var channel in _vivoxVoiceManager.ActiveChannels)
            {
                channel.Participants.AfterKeyAdded += CheckIfThisWidgetsPlayer;
            }
            // Without Photon auth values the row cannot tell whether it is the local player, so
            // the rest of the setup is skipped.
            if (PhotonNetwork.AuthValues == null)
            {
                Debug.LogError("Auth values are null, did you skip the launcher?");
                return;
            }
            // The row belongs to the local player when its id equals the Photon user id.
            if (PhotonNetwork.AuthValues.UserId == identifier)
            {
                // The local player cannot hide or chat-mute themselves, so only the sound toggle
                // is shown.
                this.toggleMute.gameObject.SetActive(false);
                this.toggleHide.gameObject.SetActive(false);
                this.toggleMuteSound.gameObject.SetActive(true);

                this.isThisPlayer = true;
                GameObject localChatGui = GameObject.FindGameObjectWithTag("ChatScripts");
                // Reflects ChatGui's own mute state in the sound toggle.
                this.toggleMuteSound.isOn = (localChatGui.GetComponent<ChatGui>().IsMuted);
                UpdateParticipantInfo();
            }
            else
            {
                if (!this.mutedMap.ContainsKey(playerId))
                {
                    this.mutedMap.Add(playerId, false);
                }
                this.toggleMuteSound.isOn = mutedMap[playerId];

                // Restores any existing chat mute for this player.
                if (ChatGui.mutedPlayerIds != null && ChatGui.mutedPlayerIds.Contains(this.playerId))
                {
                    this.toggleMute.isOn = true;
                }
                // The hide toggle is shown only when the avatar is registered and currently active
                // itself.
                if ((PlayerRemoteSetup.instances != null) && PlayerRemoteSetup.instances.ContainsKey(this.playerId) && this.toggleHide.gameObject != null && PlayerRemoteSetup.instances[this.playerId] != null)
                {
                    this.toggleHide.gameObject.SetActive(PlayerRemoteSetup.instances[this.playerId].activeSelf);
                }

                // Binds right away if the participant is already present. Otherwise
                // CheckIfThisWidgetsPlayer binds it when it is added.
                thisParticipant = _vivoxVoiceManager.GetParticipant(playerId, username);
                if (thisParticipant != null)
                {
                    thisParticipant.LocalMute = mutedMap[playerId];
                    thisParticipant.PropertyChanged += PaticipantPropertyChanged;
                }
            }
        }
    }
}
