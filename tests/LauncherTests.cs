// Scene 0, the launcher: server settings, sign-in, the avatar window, joining a world and the UI
// toolkit's own window, driven as the example drives them.
using System.Linq;
using Example;
using Photon.Pun;
using Photon.Realtime;
using Second.Poo;
using StandIn;
using TMPro;
using TorriRio;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Drives scene 0 through Harness, so each test starts on its own PlayerPrefs file, and then
    /// asserts on PlayerPrefs, Photon state, scene objects and the printed lines.
    /// </summary>
    public class LauncherTests
    {
        /// <summary>
        /// Path prefix of the avatar window's widgets, which the avatar tests extend with the rest
        /// of each control's path.
        /// </summary>
        const string Window = "Canvas/ChooseWorld/AvatarWindow/Widget/";
        /// <summary>
        /// Name of the room that the launcher joins ahead of any other existing room, as
        /// AnExistingRoomIsJoinedMasterRoomFirst checks.
        /// </summary>
        const string MasterRoom = "9b502b75-e821-4123-b7e2-a172f854b028";

        /// <summary>
        /// Null means no message is showing, because the text counts only while its object is
        /// active. A LoginUIScript must be in the scene, since FindObjectOfType returns null when
        /// none exists.
        /// </summary>
        static string Notification()
        {
            var text = Object.FindObjectOfType<LoginUIScript>().notification;
            return text.gameObject.activeInHierarchy ? text.text : null;
        }

        /// <summary>
        /// Counts matching lines, not occurrences, so a message printed again on every retry adds
        /// one each time; it holds the same lock Harness uses on HostOutput.Lines.
        /// </summary>
        static int Count(string text)
        {
            lock (HostOutput.Lines)
            {
                return HostOutput.Lines.Count(l => l.Contains(text));
            }
        }

        /// <summary>
        /// Waits until either the world choice or a notification appears, so it returns on success
        /// and on failure alike and the caller asserts which one happened. The half-second wait
        /// lets scene 0 run before the click.
        /// </summary>
        static void SignIn(string user)
        {
            WebStandIn.SignInUser = user;
            Harness.Run("wait 0.5\nclick Canvas/SignIn");
            Harness.Until(() => Harness.Shown("Canvas/ChooseWorld") || Notification() != null, 60f, "the sign-in's end");
        }

        [Fact]
        public void ServerSettingsGoToPlayerPrefsAndTheSignInShows()
        {
            Harness.Start();
            Harness.Run("wait 0.5");
            Assert.Equal("1.0", PlayerPrefs.GetString("minimalVersion"));
            Assert.Equal("eu", PlayerPrefs.GetString("region"));
            Assert.Equal(40, PlayerPrefs.GetInt("maxNrOfPlayers"));
            Assert.Equal("Welcome to the party!", PlayerPrefs.GetString("messageOfTheDay"));
            Assert.Equal(1, PlayerPrefs.GetInt("streamEnabled"));
            Assert.EndsWith("/beamslides/slide1.png", PlayerPrefs.GetString("slide_1"));
            Assert.EndsWith("/boozedrome/boozedrome.png", PlayerPrefs.GetString("boozedrome"));
            Assert.True(Harness.Shown("Canvas/SignIn"));
        }

        [Fact]
        public void LocalSettingsAskNoServer()
        {
            // A static flag that outlives the test, so the finally block resets it even when start
            // throws; tests share these statics and run one at a time.
            Scenes.LauncherLocalSettings = true;
            try
            {
                Harness.Start();
                Harness.Run("wait 0.5");
            }
            finally
            {
                Scenes.LauncherLocalSettings = false;
            }
            Assert.Equal(20, PlayerPrefs.GetInt("maxNrOfPlayers"));
            Assert.Equal("Local party", PlayerPrefs.GetString("messageOfTheDay"));
            // No printed line holding "version" shows that the settings were never requested from
            // the server.
            Assert.False(Harness.Saw("\"version\""));
            Assert.True(Harness.Shown("Canvas/SignIn"));
        }

        [Fact]
        public void AFailingSettingsServerEndsInConnectionErrorAfterElevenTries()
        {
            Harness.Start();
            WebStandIn.Failing.Add("getSettings.php");
            // Harness.Start has already started the example, so it starts again to pick up the
            // failing settings endpoint.
            Program.Start();
            Harness.Run("wait 19");
            // At 19 s the retries are still running: no message yet and the loading bar at 39; by
            // 21 s the eleventh failure has shown the connection error.
            Assert.Null(Notification());
            Assert.Equal(39f, Object.FindObjectOfType<LoadingText>().bar.value);
            Harness.Run("wait 2");
            Assert.Equal("Connection Error, check your internet", Notification());
            Assert.Equal(11, Count("Error while retrieving server settings"));
            Assert.False(Harness.Shown("Canvas/SignIn"));
        }

        [Fact]
        public void SignInWaitsForTheConfirmationAndFetchesTheUser()
        {
            Harness.Start();
            WebStandIn.PendingChecks = 3;
            SignIn("1002");
            Assert.True(Count("sceneID Pending") >= 3);
            Assert.Equal(AccountData.Role.Mod, PlayerData.currentUser.accountData.role);
            Assert.Equal("Mona", PlayerData.currentUser.sharedData.displayName);
            // The display name becomes the Photon nickname and the user id becomes the auth id,
            // while PlayerPrefs keeps the lower-case username, which is a separate value.
            Assert.Equal("Mona", PhotonNetwork.NickName);
            Assert.Equal("1002", PhotonNetwork.AuthValues.UserId);
            Assert.Equal("mona", PlayerPrefs.GetString("username"));
            Harness.Expect("[screen] AvatarModel/Label: Mona");
            Assert.False(Harness.Shown("Canvas/Loading"));
        }

        /// <summary>
        /// Each case ends on the sign-in screen with its own message: an account the server answers
        /// with a message, a failing user fetch, and a failing token check.
        /// </summary>
        [Theory]
        [InlineData("1003", null, "Halleeeee!!!")]
        [InlineData("1001", "getUserData.php", "GetUserData failed, check your internet")]
        [InlineData("1001", "checkToken.php", "Connection Error, check your internet")]
        public void AFailedSignInNotifiesAndStays(string user, string failing, string message)
        {
            Harness.Start();
            if (failing != null)
            {
                WebStandIn.Failing.Add(failing);
            }
            SignIn(user);
            Assert.Equal(message, Notification());
            Assert.False(Harness.Shown("Canvas/ChooseWorld"));
        }

        [Fact]
        public void TheAvatarWindowShowsTheUserAndItsEditsAreSaved()
        {
            Harness.Start();
            SignIn("1001");
            Assert.True(Harness.Shown("AvatarModel/Root/Bob"));
            // The user starts with body type 0.4 and the Bob hair, before the window's edits
            // change them.
            Assert.Equal(0.4f, Program.Find(Window + "Widget/Slider:BodyType").GetComponent<UnityEngine.UI.Slider>().value, 3);
            Harness.Run("type " + Window + "Widget/Slider:BodyType 0.9\n"
                + "type " + Window + "ColorPicker/Widget/Slider:G 0.75\n"
                + "click " + Window + "ScrollArea/Viewport/Widget/Button:Mohawk\n"
                + "click " + Window + "ScrollArea/Viewport/Widget/Button:Star\n"
                + "click " + Window + "ScrollArea/Viewport/Widget/Button:Dots\n"
                + "click " + Window + "ScrollArea/Viewport/Widget/Button:Beard");
            Assert.True(Harness.Shown("AvatarModel/Root/Mohawk"));
            Assert.False(Harness.Shown("AvatarModel/Root/Bob"));
            // The look is read and the web save is checked only after choosing the world, since
            // that click is what sends setUserData.
            Harness.Run("click Canvas/ChooseWorld/EWERK");
            SharedData look = PlayerData.currentUser.sharedData;
            Assert.Equal(0.9f, look.bodyType, 3);
            Assert.Equal(0.75f, look.shirtColor.g, 3);
            // In click order Mohawk, Star, Dots and Beard are expected to set hairStyle 1,
            // shirtLogo 1, partyPants 2 and facialHair 2.
            Assert.Equal(new[] { 1, 1, 2, 2 }, new[] { look.hairStyle, look.shirtLogo, look.partyPants, look.facialHair });
            Harness.Expect("web: setUserData 1001");
            var saved = WebStandIn.User("1001")["sharedData"];
            Assert.Equal(1, (int)saved["hairStyle"]);
            Assert.Equal(2, (int)saved["partyPants"]);
        }

        [Fact]
        public void DraggingOverTheAvatarTurnsIt()
        {
            Harness.Start();
            SignIn("1001");
            // The first drag starts on the avatar's hit box and the second on the Canvas; together
            // they must leave the avatar turned to 50 degrees.
            Harness.Run("drag AvatarModel/characterHitBox 960 540 959 540\ndrag Canvas 0 0 9 0");
            Assert.Equal(50f, Program.Find("AvatarModel").transform.eulerAngles.y, 1);
        }

        /// <summary>
        /// Typing text saves that name, while an empty field falls back to the sign-in name alice
        /// for the label, the nickname and the saved displayName alike.
        /// </summary>
        [Theory]
        [InlineData("Alicia", "Alicia")]
        [InlineData("", "alice")]
        public void AnEmptyNameFieldSavesTheSceneIdName(string typed, string saved)
        {
            Harness.Start();
            SignIn("1001");
            Harness.Run("type " + Window + "Widget/LineEdit " + typed);
            Harness.Expect("[screen] AvatarModel/Label: " + saved);
            Harness.Run("click Canvas/ChooseWorld/EWERK");
            Assert.Equal(saved, PhotonNetwork.NickName);
            Assert.Equal(saved, (string)WebStandIn.User("1001")["sharedData"]["displayName"]);
        }

        [Fact]
        public void JoiningAWorldLoadsItsScene()
        {
            // With no room open, joining randomly fails and the launcher creates the room, taking
            // its 40 players from the server settings.
            Harness.EnterWorld();
            Assert.Equal("1 - EWERK", SceneManager.GetActiveScene().name);
            Assert.True(PhotonNetwork.InRoom);
            Harness.Expect("Launcher: OnJoinRandomFailed()");
            Harness.Expect("[screen] Canvas/Loading/Text: Loading: 1 - EWERK");
            Assert.Equal(40, PhotonNetwork.CurrentRoom.MaxPlayers);
        }

        [Theory]
        [InlineData(MasterRoom)]
        [InlineData("side room")]
        public void AnExistingRoomIsJoinedMasterRoomFirst(string existing)
        {
            Harness.Start();
            // Rooms made on the Photon host before sign-in. When both exist the master room must
            // win, and no OnCreatedRoom line proves nothing new was made.
            PhotonHost.CreateRoom("side room");
            if (existing == MasterRoom)
            {
                PhotonHost.CreateRoom(MasterRoom);
            }
            SignIn("1001");
            Harness.Run("click Canvas/ChooseWorld/EWERK");
            Harness.Until(() => PhotonNetwork.InRoom, 5f, "a room");
            Assert.Equal(existing, PhotonNetwork.CurrentRoom.Name);
            Assert.False(Harness.Saw("OnCreatedRoom"));
        }

        [Fact]
        public void AnOldClientIsToldToDownloadAndDoesNotConnect()
        {
            Harness.Start();
            WebStandIn.MinimalVersion = "2.0";
            // Starts again so the new minimal version is read; the old client stays in scene 0,
            // unconnected, with the download notice.
            Program.Start();
            SignIn("1001");
            Harness.Run("click Canvas/ChooseWorld/EWERK\nwait 1");
            Assert.Equal("Download the new version at www.client-download.example", Notification());
            Assert.False(PhotonNetwork.IsConnected);
            Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        }

        [Fact]
        public void AMinimalVersionWithThreePartsLetsANewerClientIn()
        {
            Harness.Start();
            // A minimal version with three parts must still parse and let this client into a room.
            WebStandIn.MinimalVersion = "0.9.1";
            Program.Start();
            SignIn("1001");
            Harness.Run("click Canvas/ChooseWorld/EWERK");
            Harness.Until(() => PhotonNetwork.InRoom, 5f, "a room");
        }

        [Fact]
        public void ADisconnectReturnsToASignInThatWorksAgain()
        {
            Harness.Start();
            SignIn("1001");
            Harness.Run("click Canvas/ChooseWorld/EWERK");
            // A server timeout while joining must show Disconnected and bring back scene 0, where
            // a second sign-in reaches the world choice again.
            PhotonHost.SetDisconnected(DisconnectCause.ServerTimeout);
            Harness.Run("wait 1");
            Harness.Expect("[screen] Canvas/Loading/Text: Disconnected");
            Assert.True(Harness.Shown("Canvas/SignIn"));
            Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
            SignIn("1001");
            Assert.True(Harness.Shown("Canvas/ChooseWorld"));
        }

        [Fact]
        public void ADropInTheWorldReturnsToTheSignIn()
        {
            Harness.EnterWorld();
            // "remote drop" cuts the connection from inside the world; the extra half second lets
            // the sign-in button show again.
            Harness.Run("remote drop");
            Harness.Until(() => SceneManager.GetActiveScene().buildIndex == 0, 10f, "scene 0");
            Harness.Run("wait 0.5");
            Assert.True(Harness.Shown("Canvas/SignIn"));
        }

        [Fact]
        public void LeavingTheRoomReturnsToTheLauncher()
        {
            Harness.EnterWorld();
            Harness.Run("press Escape\nclick Canvas/Menu/QuitButton\nclick Canvas/Menu/Quit/LeaveButton");
            Harness.Until(() => SceneManager.GetActiveScene().buildIndex == 0, 10f, "scene 0");
            Harness.Run("wait 0.5");
            Assert.True(Harness.Shown("Canvas/SignIn"));
        }

        [Fact]
        public void APlayersRightClickOpensTheContextMenu()
        {
            Harness.Start();
            SignIn("1001");
            string player = "Canvas/ChooseWorld/Players/ScrollArea/Viewport/Widget/Button:New_player";
            // The pointer is placed first so the menu opens where it is; a left click must print
            // no context-menu line, and only the right click opens it.
            Harness.Run("mouse 240 900\nclick " + player);
            Assert.False(Harness.Saw("Canvas/ContextMenu"));
            Harness.Run("click " + player + " right");
            GameObject menu = GameObject.Find("Canvas/ContextMenu");
            Assert.NotNull(menu);
            Assert.Equal(new Vector2(240, -180), ((RectTransform)menu.transform).anchoredPosition);
            Harness.Expect("[screen] Canvas/ContextMenu/Button:show/Text: show");
            // Closing through the UI toolkit deactivates the menu rather than destroying it, so
            // the same object can still be checked.
            UIHost.Exit(menu);
            Assert.False(menu.activeSelf);
        }
    }
}
