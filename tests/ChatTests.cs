// The world's text chat and player list, voice and moderation, driven as the example drives them.
using System.Linq;
using Example;
using Photon.Chat;
using Photon.Pun;
using Second.Poo;
using StandIn;
using TorriRio;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Drives the world's chat panel, player list rows, voice state and mod menu end to end through
    /// Harness script commands (press, type, click, remote), then checks scene objects found by
    /// their paths. Each test starts with EnterChat, which clears the static text mutes, enters the
    /// world and waits for the Global channel, so mutes from one test do not carry into the next.
    /// Remote players are simulated with "remote join/say/speak" commands, or through PhotonHost
    /// and VoiceHost directly. Voice state is read back from VivoxVoiceManager. The path constants
    /// are prefixes that tests join with a row name and a child name.
    /// </summary>
    public class ChatTests
    {
        const string Input = "Canvas/Chat/ChatPanel/ChatTab/Input";
        /// <summary>
        /// The trailing slash lets a nick and a child be appended, as in Rows + "bob/Mute"; each
        /// player in the list has a row named after his nick.
        /// </summary>
        const string Rows = "Canvas/Chat/PlayerList/Content/";
        /// <summary>
        /// Each mod section under this prefix has an Input and a Send child, which the mod test
        /// fills in and then clicks.
        /// </summary>
        const string Mod = "Canvas/Menu/Mod/";
        /// <summary>
        /// VoiceHost.Position looks this object up by name, and the voice test expects its position
        /// to change as the local player walks.
        /// </summary>
        const string Positional = "EWERK3dPositionalAudio";

        /// <summary>
        /// Looks the ChatGui up again on every call instead of keeping it, so each call sees the
        /// instance in the scene that is currently loaded.
        /// </summary>
        static ChatGui Gui()
        {
            return Object.FindObjectOfType<ChatGui>();
        }

        /// <summary>
        /// Shown lines read as "Nick: text" joined by newlines, as the assertions compare them, and
        /// hold only the active channel's unmuted lines.
        /// </summary>
        static string ChatText()
        {
            return GameObject.Find("Canvas/Chat/ScrollPanel/ChatText").GetComponent<Text>().text;
        }

        /// <summary>
        /// True while the local microphone input is muted; it is muted on entering the world until
        /// the own row's MuteSound is clicked.
        /// </summary>
        static bool MicMuted()
        {
            return VivoxVoiceManager.Instance.AudioInputDevices.Muted;
        }

        /// <summary>Into the world as that user, until the chat has subscribed its channels (the text
        /// mutes are static, as they outlive a scene, so they are cleared first).</summary>
        static void EnterChat(string user = null)
        {
            ChatGui.mutedPlayerIds.Clear();
            Harness.EnterWorld(user);
            // The out variable is only there because TryGetChannel needs one; the wait depends on
            // the bool alone and gives up after 30 seconds.
            ChatChannel channel;
            Harness.Until(() => Gui().chatClient != null && Gui().chatClient.TryGetChannel("Global", out channel), 30f, "the chat");
            Harness.Run("wait 0.5");
        }

        static void Join(string nick, string id)
        {
            // The half-second wait lets the player list rebuild, so a row for the new nick exists
            // before a test clicks it.
            Harness.Run("remote join " + nick + " " + id + "\nwait 0.5");
        }

        [Fact]
        public void TypedLinesShowPerChannelAndMutingOrHidingAPlayerHidesHim()
        {
            EnterChat();
            Harness.Run("press Tab\nwait 0.5");
            Assert.True(Gui().ChatModeEnabled);
            Assert.True(Harness.Shown("Canvas/Chat/ChatPanel"));
            Harness.Run("type " + Input + " hello everyone");
            Join("bob", "2001");
            // The count of 2 includes the local player.
            Harness.Expect("Canvas/Chat/PlayerCount: Sceners: 2");
            Harness.Run("remote say bob hi alice!\nwait 0.2");
            // Lines appear in arrival order, whether they were typed locally or sent by a remote
            // player.
            Assert.Equal("Alice: hello everyone\nbob: hi alice!", ChatText());
            // Lines the muted player sends after the click never show.
            Harness.Run("click " + Rows + "bob/Mute\nremote say bob psst\nwait 0.2");
            Assert.Equal("Alice: hello everyone", ChatText());
            Harness.Run("click " + Rows + "bob/Hide");
            Assert.False(Remote.Avatar("bob").activeSelf);
            Harness.Run("press Tab\nwait 0.5");
            Assert.False(Harness.Shown("Canvas/Chat/ChatPanel"));
            // Closing the chat also fades the scroll panel to alpha 0, not just the input panel.
            Assert.Equal(0f, GameObject.Find("Canvas/Chat/ScrollPanel").GetComponent<CanvasGroup>().alpha);
        }

        [Fact]
        public void VoiceFollowsTheMicToggleTheSpeakerAndTheAvatar()
        {
            EnterChat();
            Assert.True(MicMuted());
            Harness.Run("click " + Rows + "alice/MuteSound");
            Assert.False(MicMuted());
            // Position is nullable, so the NotEqual check also fails if the object is missing both
            // times.
            Vector3? before = VoiceHost.Position(Positional);
            Harness.Run("hold W 1");
            Assert.NotEqual(before, VoiceHost.Position(Positional));
            Join("bob", "2001");
            Harness.Run("remote speak bob on\nwait 0.2");
            // The same Image is checked again after speaking stops, so the icon swaps its sprite
            // and does not replace the component.
            Image icon = GameObject.Find(Rows + "bob/MuteSound/Background").GetComponent<Image>();
            Assert.Equal("Speaking", icon.sprite.name);
            Assert.True(Remote.Avatar("bob").GetComponent<TalkingHeads>().isTalking);
            // Clicking a remote row's MuteSound sets LocalMute on that participant, who is looked
            // up by user id and nick at the end of the test.
            Harness.Run("remote speak bob off\nwait 0.2\nclick " + Rows + "bob/MuteSound");
            Assert.Equal("NotSpeaking", icon.sprite.name);
            Assert.False(Remote.Avatar("bob").GetComponent<TalkingHeads>().isTalking);
            Assert.True(VivoxVoiceManager.Instance.GetParticipant("2001", "bob").LocalMute);
        }

        // A player who speaks before his avatar has arrived gets the speaking icon on his row.
        [Fact]
        public void APlayerWithoutAnAvatarYetShowsSpeaking()
        {
            EnterChat();
            // Joins through PhotonHost and registers the voice participant directly, without the
            // remote join command, so speaking starts before any avatar is waited for.
            VoiceHost.AddParticipant(PhotonHost.RemoteJoin("bob", "2001").UserId, "bob");
            Harness.Run("wait 0.5");
            VoiceHost.SetSpeaking("2001", true);
            Harness.Run("wait 0.2");
            Assert.Equal("Speaking", GameObject.Find(Rows + "bob/MuteSound/Background").GetComponent<Image>().sprite.name);
        }

        [Fact]
        public void TheModSendsEachRpcAndEveryClientActsOnIt()
        {
            // User 1002 holds the mod role here; the default user in the next test does not.
            EnterChat("1002");
            Join("bob", "2001");
            Harness.Run("press Escape\nwait 0.1\nclick Canvas/Menu/ModButton");
            Assert.True(Harness.Shown("Canvas/Menu/Mod"));
            Harness.Run("type " + Mod + "Announcement/Input Free drinks!\nclick " + Mod + "Announcement/Send");
            Harness.Expect("[screen] Canvas/Announcement: Free drinks!");
            // The account record is changed first, so the UpdateAccount RPC has a new display name
            // to load; one second later the Photon nick shows it.
            WebStandIn.User("1002")["sharedData"]["displayName"] = "Mona Lisa";
            Harness.Run("type " + Mod + "UpdateAccount/Input Mona\nclick " + Mod + "UpdateAccount/Send\nwait 1");
            Assert.Equal("Mona Lisa", PhotonNetwork.NickName);
            Harness.Run("type " + Mod + "Disconnect/Input bob\nclick " + Mod + "Disconnect/Send\nwait 0.5");
            Harness.Expect("RPC_Disconnect: bob");
            // The DisconnectAll input "please" leaves the client in the room, while "YOLO" sends
            // it back to the launcher scene and disconnected.
            Harness.Run("type " + Mod + "DisconnectAll/Input please\nclick " + Mod + "DisconnectAll/Send\nwait 0.5");
            Assert.True(PhotonNetwork.InRoom);
            Harness.Run("type " + Mod + "DisconnectAll/Input YOLO\nclick " + Mod + "DisconnectAll/Send\nwait 0.5");
            Assert.Equal("0 - Launcher", SceneManager.GetActiveScene().name);
            Assert.False(PhotonNetwork.IsConnected);
        }

        [Fact]
        public void AUserWithoutTheModRoleGetsNoModButtonOrPanel()
        {
            EnterChat();
            Harness.Run("press Escape\nwait 0.1");
            Assert.False(Harness.Shown("Canvas/Menu/ModButton"));
            // Calling ShowMod directly still does not show the panel, so the role check is inside
            // the panel logic and not only on the button.
            Object.FindObjectOfType<MenuHandler>().ShowMod();
            Assert.False(Harness.Shown("Canvas/Menu/Mod"));
        }

        [Theory]
        [InlineData("/givemeokkies", -1)]
        [InlineData("/iamraccoon", 37)]
        [InlineData("/clearokkies", 0)]
        [InlineData("/nonsense", 5)]
        public void SlashCommandsSetTheOkkiesAndAreNeverPublished(string command, int okkies)
        {
            EnterChat();
            SecretOkkieSniper.SetOkkies(5);
            Harness.Run("press Tab\ntype " + Input + " " + command + "\nwait 0.2");
            // An okkies value of -1 means "expect the total". Starting from 5: /givemeokkies sets
            // the total, /iamraccoon 37, /clearokkies 0, and an unknown command leaves 5.
            Assert.Equal(okkies < 0 ? SecretOkkieSniper.TotalOkkies() : okkies, SecretOkkieSniper.OkkiesFound());
            // None of the commands reaches the chat text, not even the unknown one.
            Assert.DoesNotContain(command, ChatText());
        }

        [Fact]
        public void TheChannelTogglesSwitchChannelsThatKeepTheirOwnLines()
        {
            EnterChat();
            const string Toggles = "Canvas/Chat/ChatPanel/ChatTab/Channels/ChannelToggle(Clone)";
            // The "#n" suffix picks among same-named toggle clones; #2 is Party, as its isOn
            // confirms, and #1 later switches back to Global.
            Harness.Run("press Tab\ntype " + Input + " in global\nwait 0.2\nclick " + Toggles + "#2");
            ChannelSelector party = Object.FindObjectsOfType<ChannelSelector>().Single(c => c.Channel == "Party");
            Harness.Run("type " + Input + " in party\nwait 0.2");
            Assert.Equal("Alice: in party", ChatText());
            Assert.True(party.GetComponent<Toggle>().isOn);
            Harness.Run("click " + Toggles + "#1");
            Assert.Equal("Alice: in global", ChatText());
            Assert.False(party.GetComponent<Toggle>().isOn);
        }

        // Push-to-talk (the settings toggle) keeps the unmuted mic closed unless Left Control is held;
        // a muted user's mic stays closed with it held.
        [Theory]
        [InlineData(true, false, true)]
        [InlineData(true, true, false)]
        [InlineData(false, true, true)]
        public void PushToTalkOpensTheUnmutedMicOnlyWhileLeftControlIsHeld(bool unmute, bool holdControl, bool muted)
        {
            EnterChat();
            Harness.Run("press Escape\nwait 0.1\nclick Canvas/Menu/SettingsButton\nclick Canvas/Menu/Settings/PushToTalk");
            if (unmute)
            {
                Harness.Run("click " + Rows + "alice/MuteSound");
            }
            // SetKey holds the key across frames until it is set false, which happens two lines
            // later.
            HostInput.SetKey(KeyCode.LeftControl, holdControl);
            Harness.Run("wait 0.1");
            Assert.Equal(muted, MicMuted());
            HostInput.SetKey(KeyCode.LeftControl, false);
            Harness.Run("wait 0.1");
            Assert.True(MicMuted());
        }

        [Fact]
        public void LeavingPushToTalkMutesTheOwnRow()
        {
            EnterChat();
            Harness.Run("press Escape\nwait 0.1\nclick Canvas/Menu/SettingsButton\nclick Canvas/Menu/Settings/PushToTalk");
            // Enables push-to-talk, unmutes the own row, then turns push-to-talk off again with
            // the second click.
            Harness.Run("click " + Rows + "alice/MuteSound\nclick Canvas/Menu/Settings/PushToTalk\nwait 0.1");
            Assert.True(GameObject.Find(Rows + "alice/MuteSound").GetComponent<Toggle>().isOn);
            Assert.True(Gui().IsMuted);
            Assert.True(MicMuted());
            // Leaving push-to-talk saves 0 under SettingsPushToTalk in PlayerPrefs.
            Assert.Equal(0, PlayerPrefs.GetInt("SettingsPushToTalk"));
        }

        // A rebuilt list (another player joins) keeps a player's text mute and voice mute; one click
        // unmutes his lines again, and his row still shows him speaking.
        [Fact]
        public void MutesAndSpeakingOutliveTheListBeingRebuilt()
        {
            EnterChat();
            Join("bob", "2001");
            Harness.Run("click " + Rows + "bob/Mute\nclick " + Rows + "bob/MuteSound");
            Join("carol", "3001");
            // A third player joining makes the list rebuild; the count of 3 confirms the rebuild
            // has happened before the rows are checked.
            Harness.Expect("Canvas/Chat/PlayerCount: Sceners: 3");
            Assert.True(GameObject.Find(Rows + "bob/Mute").GetComponent<Toggle>().isOn);
            Assert.True(GameObject.Find(Rows + "bob/MuteSound").GetComponent<Toggle>().isOn);
            Assert.True(VivoxVoiceManager.Instance.GetParticipant("2001", "bob").LocalMute);
            Assert.False(VivoxVoiceManager.Instance.GetParticipant("3001", "carol").LocalMute);
            Harness.Run("remote say bob hidden\nremote say carol shown\nwait 0.2");
            Assert.Equal("carol: shown", ChatText());
            Harness.Run("click " + Rows + "bob/Mute\nremote say bob back\nwait 0.2");
            // Unmuting brings back the line sent while muted, in arrival order, so a text mute
            // hides lines and does not drop them.
            Assert.Equal("bob: hidden\ncarol: shown\nbob: back", ChatText());
            Harness.Run("remote speak bob on\nwait 0.2");
            Assert.Equal("Speaking", GameObject.Find(Rows + "bob/MuteSound/Background").GetComponent<Image>().sprite.name);
        }
    }
}
