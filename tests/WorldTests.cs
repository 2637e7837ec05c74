// Avatars, moving, announcements, menus and settings, the map and statistics run as the example
// runs them, and the rules they rest on.
using System;
using Example;
using StandIn;
using TMPro;
using TorriRio;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Each test enters the world through Harness, drives it with scripted lines of key presses,
    /// holds, clicks and waits, and then checks the positions, objects and texts that result.
    /// </summary>
    public class WorldTests
    {
        /// <summary>
        /// Null until a world has loaded a local player, which is why the reload test polls it
        /// before use.
        /// </summary>
        static GameObject Player
        {
            get { return PlayerRemoteSetup.localPlayerInstance; }
        }

        /// <summary>
        /// Passes only when the straight-line distance is strictly below the tolerance (0.05 by
        /// default), and prints both vectors on failure.
        /// </summary>
        static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.05f)
        {
            Assert.True(Vector3.Distance(expected, actual) < tolerance, "expected " + expected + ", got " + actual);
        }

        static GameObject Find(string path)
        {
            return Program.Find(path);
        }

        [Fact]
        public void RemoteAvatarGetsLabelLookMovesAndLeaves()
        {
            Harness.EnterWorld();
            Assert.True(Player.transform.Find("Characters/Human/Hair2").gameObject.activeSelf);
            // The hair keeps the user's colour (grey, times 1.5), none hidden.
            MeshRenderer hair = Player.transform.Find("Characters/Human/Hair0").GetComponent<MeshRenderer>();
            Assert.True(hair.enabled);
            // With grey at 0.5 per channel and alpha 1, scaling by 1.5 gives 0.75 for each colour
            // channel and 1.5 for alpha.
            Assert.Equal(new Color(0.75f, 0.75f, 0.75f, 1.5f), hair.material.color);
            // Bob joins with id 2001 and, after a second, is moved to (5, 0, -3) with the male
            // look.
            Harness.Run("remote join Bob 2001\nwait 1\nremote move Bob 5 0 -3 male\nwait 0.5");
            GameObject bob = Remote.Avatar("Bob");
            Harness.Expect("Player(Clone)/Characters/Label: Bob");
            // The remote avatar shows Hair3 where the local one shows Hair2, so looks are applied
            // per player rather than shared.
            Assert.True(bob.transform.Find("Characters/Human/Hair3").gameObject.activeSelf);
            Assert.False(bob.transform.Find("Characters/Human/Hair2").gameObject.activeSelf);
            // The remote copy has its listener and its movement turned off, leaving hearing and
            // control to the local player.
            Assert.False(bob.GetComponent<AudioListener>().enabled);
            Assert.False(bob.GetComponent<PlayerMovement>().enabled);
            // The move is checked on the Characters child, not on the avatar root.
            Near(new Vector3(5f, 0f, -3f), bob.transform.Find("Characters").position);
            Assert.True(bob.transform.Find("Characters/Human/Male").gameObject.activeSelf);
            Harness.Run("remote leave Bob\nwait 0.5");
            // Unity's overloaded equality makes a destroyed object compare equal to null.
            Assert.True(bob == null);
            // Remote instances are keyed by the id string given at join, not by the shown name.
            Assert.False(PlayerRemoteSetup.instances.ContainsKey("2001"));
        }

        [Fact]
        public void PlayerRunsJumpsAndFallsBackToTheStart()
        {
            Harness.EnterWorld();
            Harness.Run("hold W 1");
            // One second of W at the default pace covers 4.5 units along z.
            Near(new Vector3(0f, 0f, 4.5f), Player.transform.position);
            Harness.Run("press Space\nwait 0.3");
            Assert.True(Player.transform.position.y > 0.9f);
            // After F6 and three seconds of D the player leaves the ground, falls, gets the retry
            // announcement and is put back at the origin.
            Harness.Run("wait 1\npress F6\nhold D 3\nwait 4");
            Harness.Expect("Canvas/Announcement: Oh, you Fussock. Try again...");
            Near(Vector3.zero, Player.transform.position);
        }

        [Fact]
        public void TTAvatarWalksRunsAndTakesThePortal()
        {
            // The flag is read when the world is entered, so it is set first and reset in finally
            // so later tests get the default avatar.
            Scenes.UseTTAvatar = true;
            try
            {
                Harness.EnterWorld();
                Assert.NotNull(Player.GetComponent<TTPlayerLogic>());
                Harness.Run("hold W 1");
                Near(new Vector3(0f, 0f, 1.5f), Player.transform.position);
                Harness.Run("press CapsLock\nhold W 1\npress CapsLock");
                // Walking covers 1.5 units in the first second; with CapsLock toggled the next
                // second covers 7.5 more, ending at z 9.
                Near(new Vector3(0f, 0f, 9f), Player.transform.position);
                Harness.Run("press Alpha2");
                // Alpha2 sets Emote to 3, one above the digit, matching the number-key test below.
                Assert.Equal(3f, Player.transform.Find("Model").GetComponent<Animator>().GetFloat("Emote"));
                Harness.Run("press F6\nhold S 5");
                // Five seconds of S after F6 must carry the player past x -15, through the portal.
                Assert.True(Player.transform.position.x < -15f, "portal not taken: " + Player.transform.position);
            }
            finally
            {
                Scenes.UseTTAvatar = false;
            }
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void DiagonalKeysMoveNoFasterThanStraight(bool tt)
        {
            Scenes.UseTTAvatar = tt;
            try
            {
                Harness.EnterWorld();
                Harness.Run("hold W 1");
                Vector3 straight = Player.transform.position;
                Harness.Run("hold W+D 1");
                // Both runs start at the origin, so the straight run's magnitude is its distance;
                // a diagonal second must cover the same, for example 4.5 rather than about 6.36,
                // within one decimal place.
                Assert.Equal(straight.magnitude, Vector3.Distance(straight, Player.transform.position), 1);
            }
            finally
            {
                Scenes.UseTTAvatar = false;
            }
        }

        [Fact]
        public void WelcomeStaysThirtySecondsAndAnnouncementsTheirDuration()
        {
            Harness.EnterWorld();
            var text = Find("Canvas/Announcement").GetComponent<TextMeshProUGUI>();
            Assert.StartsWith("Don't tell satellite jokes", text.text);
            // The welcome is still shown at 25 seconds and gone by 31.
            Harness.Run("wait 25");
            Assert.True(text.enabled);
            Harness.Run("wait 6");
            Assert.False(text.enabled);
            // Setting the static field is enough to queue a new announcement; it is on screen
            // within 7 seconds and off one second later.
            Announcement.announcement = "Drinks are on the house";
            Harness.Run("wait 7");
            Assert.True(text.enabled);
            Assert.Equal("Drinks are on the house", text.text);
            Harness.Run("wait 1");
            Assert.False(text.enabled);
        }

        [Fact]
        public void MenuShowsOnePanelQuitsOnAltF4AndKeepsSettings()
        {
            Harness.EnterWorld();
            // Opening Map and then Settings leaves only Settings active.
            Harness.Run("press Escape\nclick Canvas/Menu/MapButton\nclick Canvas/Menu/SettingsButton");
            Assert.False(Find("Canvas/Menu/Map").activeSelf);
            Assert.True(Find("Canvas/Menu/Settings").activeSelf);
            Assert.True(PlayerStateInfo.isInMenu);
            // Escape closes the whole menu and clears the in-menu flag along with it.
            Harness.Run("type Canvas/Menu/Settings/MouseXSensitivity 2.5\npress Escape");
            Assert.False(Find("Canvas/Menu").activeSelf);
            Assert.False(PlayerStateInfo.isInMenu);
            Harness.Run("press F1");
            Assert.True(Find("Canvas/HelpOverlay").activeSelf);
            // F4 on its own opens nothing; only with LeftAlt held does it bring up the quit panel.
            Harness.Run("press F4");
            Assert.False(Find("Canvas/Menu").activeSelf);
            Harness.Run("press LeftAlt+F4");
            Assert.True(Find("Canvas/Menu/Quit").activeSelf);
            Harness.Run("click Canvas/Menu/Quit/YesButton");
            Assert.True(EngineHost.QuitRequested);

            // A fresh start keeps PlayerPrefs, so the 2.5 typed before quitting is read back both
            // from the prefs and into the slider.
            Harness.Start(true);
            Assert.Equal(2.5f, PlayerPrefs.GetFloat("MouseXSensitivity"));
            WebStandIn.SignInUser = "1001";
            Harness.Run("wait 0.5\nclick Canvas/SignIn\nwait 3\nclick Canvas/ChooseWorld/EWERK\nwait 2");
            Assert.Equal(2.5f, Find("Canvas/Menu/Settings/MouseXSensitivity").GetComponent<Slider>().value);
        }

        [Fact]
        public void MapPlacesPinsZoomsAndPansAndMinimapFollows()
        {
            Harness.EnterWorld();
            Harness.Run("press F6\nwait 0.5\npress Escape\nclick Canvas/Menu/MapButton");
            // The reset pin sits at (-200, -200) in the pan layer.
            Near(new Vector3(-200f, -200f, 0f), Find("Canvas/Menu/Map/Zoom/Pan/CompoResetPosPin").transform.localPosition);
            Vector3 camera = Camera.main.transform.position;
            // World x and z map to map x and y scaled by -10, so a camera at (20, y, 20) would
            // place the pin at (-200, -200).
            Near(new Vector3(-camera.x * 10f, -camera.z * 10f, 0f), Find("Canvas/Menu/Map/Zoom/Pan/PlayerPin").transform.localPosition);
            Transform zoom = Find("Canvas/Menu/Map/Zoom").transform;
            Harness.Run("click Canvas/Menu/Map/ZoomInButton");
            // Zoom steps by a factor of 1.5: 5 out to 10/3, then back in to 5.
            Assert.Equal(5f, zoom.localScale.x);
            Harness.Run("click Canvas/Menu/Map/ZoomOutButton");
            Assert.Equal(10f / 3f, zoom.localScale.x, 3);
            Harness.Run("click Canvas/Menu/Map/ZoomInButton");
            Assert.Equal(5f, zoom.localScale.x, 3);
            Transform miniCamera = Find("MiniMapRig/MiniMapCamera").transform;
            // The minimap camera hovers 100 units up at (20, 20).
            Near(new Vector3(20f, 100f, 20f), miniCamera.position);
            Harness.Run("click Canvas/Menu/Map/MiniMap/ZoomInButton");
            Assert.True(System.Math.Abs(miniCamera.GetComponent<Camera>().orthographicSize - 12.15f) < 0.01f);
            // Dragging 64 pixels to the left moves the camera below x 15, and the focus button
            // centres it on (20, 20) again.
            UIHost.Drag(Find("Canvas/Menu/Map/MiniMap"), Vector2.zero, new Vector2(-64f, 0f));
            Assert.True(miniCamera.position.x < 15f);
            Harness.Run("click Canvas/Menu/Map/MiniMap/FocusButton");
            Near(new Vector3(20f, 100f, 20f), miniCamera.position);
        }

        [Fact]
        public void StatisticsShowOkkiesAndBestTimes()
        {
            Harness.EnterWorld();
            // 3725.05 seconds is 62 minutes and 5.05 seconds, shown as 62:05.050, with minutes not
            // wrapped into hours.
            PlayerPrefs.SetFloat("Time trial", 3725.05f);
            Harness.Run("press Escape\nclick Canvas/Menu/StatsButton");
            Harness.Expect("Canvas/Menu/Stats/okkies: Okkies Found: 0/");
            Harness.Expect("Canvas/Menu/Stats/timetrial: Dirt Track: 62:05.050");
            // A track with no stored time reads "no time set".
            Harness.Expect("Canvas/Menu/Stats/timetrial2: TT Assen: no time set");
        }

        [Theory]
        [InlineData("press Alpha3", 4f, 0f)]
        [InlineData("press Keypad0", 1f, 0f)]
        [InlineData("hold LeftShift+Alpha9 0.1", 0f, 10f)]
        public void NumberKeysPickEmotesAndWithRunDances(string line, float emote, float dance)
        {
            Harness.EnterWorld();
            Harness.Run(line);
            Animator animator = Player.transform.Find("Characters/Human").GetComponent<Animator>();
            Assert.Equal(emote, animator.GetFloat("Emote"));
            Assert.Equal(dance, animator.GetFloat("Dance"));
        }

        [Fact]
        public void KillVolumeAndSessionMarkerNeedTheirConditions()
        {
            Harness.EnterWorld();
            // At x 20 the kill volume includes z 26 but not z 27.
            Assert.True(Respawn.IsInKillVolume(new Vector3(20f, 0f, 26f)));
            Assert.False(Respawn.IsInKillVolume(new Vector3(20f, 0f, 27f)));
            // A half-second hold of F7 leaves the marker at the origin; the one-second hold that
            // follows sets it where the player stands.
            Harness.Run("hold W 1\nhold F7 0.5");
            Assert.Equal(Vector3.zero, GameObject.FindGameObjectWithTag("SessionMarker").transform.position);
            Harness.Run("hold F7 1\npress F5\nhold F8 0.1");
            Harness.Expect("Canvas/Announcement: Session Marker Restored");
            // After F5 and F8 the player is back at z 4.5, where the marker was set.
            Near(new Vector3(0f, 0f, 4.5f), Player.transform.position);
        }

        [Fact]
        public void RespawnKeysWorkAfterTheWorldIsLoadedAgain()
        {
            Harness.EnterWorld();
            // Leaving goes back through sign-in and world choice, and each stage is polled with
            // its own timeout.
            Harness.Run("press Escape\nclick Canvas/Menu/QuitButton\nclick Canvas/Menu/Quit/LeaveButton");
            Harness.Until(() => Harness.Shown("Canvas/SignIn"), 10f, "the sign-in button");
            Harness.Run("click Canvas/SignIn");
            Harness.Until(() => Harness.Shown("Canvas/ChooseWorld"), 30f, "the world choice");
            Harness.Run("click Canvas/ChooseWorld/EWERK");
            Harness.Until(() => Player != null, 30f, "the local player");
            Harness.Run("press F6");
            // F6 must still place the player at (20, 0, 20) after the reload.
            Near(new Vector3(20f, 0f, 20f), Player.transform.position);
        }

        [Fact]
        public void ACarWithoutAStartPositionRespawnsAtTheStartPose()
        {
            Harness.EnterWorld();
            // With PlayerStartPos gone, F5 must fall back to the origin.
            UnityEngine.Object.Destroy(Find("PlayerStartPos"));
            // C brings up the cart, which is then driven forward past z 1.
            Harness.Run("press C\nhold LeftShift 1.1\nhold W 1");
            Transform car = Find("Cart(Clone)").transform;
            Assert.True(car.position.z > 1f);
            Harness.Run("press F5");
            Near(Vector3.zero, car.position);
        }

        [Fact]
        public void CapsLockMakesWalkingTheDefault()
        {
            Harness.EnterWorld();
            Harness.Run("press CapsLock\nhold W 1\npress CapsLock");
            Near(new Vector3(0f, 0f, 1.5f), Player.transform.position);
            // With the Run button held, the next second covers only 1.5 more, ending at z 3 rather
            // than the 4.5 of a plain hold.
            HostInput.SetButton("Run", true);
            Harness.Run("hold W 1");
            HostInput.SetButton("Run", false);
            Near(new Vector3(0f, 0f, 3f), Player.transform.position);
        }
    }
}
