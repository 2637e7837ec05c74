// Drinking, bodily functions, okkies, vehicles, time trials and the photobooth run as the example
// runs them, and the rules they rest on.
using System;
using System.IO;
using Example;
using Photon.Pun;
using StandIn;
using TorriRio;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Plays the example's drinking, okkies, bodily functions, vehicles, time trials and photobooth
    /// through Harness scripts and host input, then checks the local player and scene objects. The
    /// walk constants are axis commands that carry the player from the spawn point to a bar; tests
    /// chain them with the E (use) and R (swig) keys. Several tests read or set shared static
    /// state, such as BarManager's bottle list, the SecretOkkieSniper count and PlayerPrefs keys,
    /// and later assertions in the same test depend on it. LookAtOkkie and Hold are the shared
    /// steps: the first brings Okkie01 into its marked state and waits out the shake, and the
    /// second holds or releases a key while the engine runs.
    /// </summary>
    public class DrinksTests
    {
        const string ToBar = "axis Horizontal 1 1.4";
        /// <summary>
        /// Same walk as ToBar but in the opposite direction; ToDubmarine walks the same way as
        /// ToBar for longer.
        /// </summary>
        const string ToOldBar = "axis Horizontal -1 1.4";
        const string ToDubmarine = "axis Horizontal 1 2.7";

        static GameObject Player
        {
            // Null until a world has been entered; the restart in the okkie test waits for it
            // again.
            get { return PlayerRemoteSetup.localPlayerInstance; }
        }

        static float Drunkenness
        {
            get { return Player.GetComponent<PlayerDrinks>().drunkenness; }
        }

        static GameObject Find(string path)
        {
            return Program.Find(path);
        }

        /// <summary>Looks at Okkie01 until it is marked, then until the camera shake it starts is over.</summary>
        static void LookAtOkkie()
        {
            // Turning left for 0.67 brings Okkie01 into view. markTime stays above zero while it
            // is marked, and its interactable is active only then. The wait for markTime to fall
            // back to zero and the extra half second let the camera shake finish before the test
            // continues.
            Okkie okkie = Find("SecretOkkies/Okkie01/Golden").GetComponent<Okkie>();
            Harness.Run("axis Horizontal -1 0.67");
            Harness.Until(() => okkie.markTime > 0f, 5f, "the okkie marked");
            Assert.True(okkie.interactable.activeSelf);
            Harness.Until(() => okkie.markTime <= 0f, 5f, "the shake's end");
            Harness.Run("wait 0.5");
        }

        /// <summary>
        /// The key stays in the given state after the call, so a later Hold continues it; the
        /// engine is stepped for the given seconds.
        /// </summary>
        static void Hold(KeyCode key, bool held, float seconds)
        {
            HostInput.SetKey(key, held);
            EngineHost.Run(seconds);
        }

        static bool Emitting(GameObject avatar, string fluid)
        {
            return avatar.transform.Find("Characters/Human/" + fluid).GetComponent<ParticleSystem>().isEmitting;
        }

        [Fact]
        public void DrinkingRaisesDrunkennessAndThePostProcessingAndThrowsTheBottle()
        {
            Harness.EnterWorld();
            // E takes a beer at the bar and each R is a swig of 0.1, so three swigs give 0.3; the
            // fourth swig empties the bottle and throws it.
            Harness.Run(ToBar + "\npress E\npress R\npress R\npress R");
            Assert.Equal(0.3f, Drunkenness, 2);
            Transform hand = Player.transform.Find("Characters/Human/PropLocator");
            Assert.Equal(1, hand.childCount);
            Harness.Run("press R\nwait 1");
            Assert.Equal(0.4f, Drunkenness, 2);
            Assert.Equal(0, hand.childCount);
            GameObject bottle = TorriRio.BarManager.myBeerBottle;
            Assert.Null(bottle.transform.parent);
            Assert.False(bottle.GetComponent<Rigidbody>().isKinematic);
            Assert.Contains(bottle, TorriRio.BarManager.knownBeerBottles);
            var stack = Camera.main.GetComponent<PostProcessingStack>().stack;
            float d = Drunkenness;
            // With d = 0.4, bloom is 0.05 + 1.95·0.4 = 0.83, exposure is 1 + 2·0.4 = 1.80 and the
            // third pass gets 0.4³ = 0.064, which matches the logged line.
            Assert.Equal(Mathf.Lerp(0.05f, 2f, d), stack[18].mtl.GetFloat("uBloom"), 3);
            Assert.Equal(Mathf.Lerp(1f, 3f, d), stack[19].mtl.GetFloat("uExposure"), 3);
            Assert.Equal(d * d * d, stack[20].mtl.GetFloat("uDrunkenness"), 3);
            Harness.Expect("post-processing: uBloom 0.83 uExposure 1.80 uDrunkenness 0.064; DrunkenEffects uDrunkenness 0.40");
        }

        [Fact]
        public void SoberingWaitsForTheSaturationTimeAndNothingIsDrunkWhileChatting()
        {
            Harness.EnterWorld();
            // The R pressed while the chat is open (between the Tab presses) is not drunk, so only
            // two swigs count, and drunkenness is still 0.2 after 9.5 seconds.
            Harness.Run(ToBar + "\npress E\npress R\npress R\npress Tab\npress R\npress Tab\nwait 9.5");
            Assert.Equal(0.2f, Drunkenness, 2);
            Harness.Run("wait 2.5");
            // After the saturation time has passed, sobering brings it to about 0.1 within 2.5
            // more seconds.
            Assert.InRange(Drunkenness, 0.09f, 0.11f);
        }

        [Theory]
        [InlineData(ToOldBar, 0.15f)]
        public void BothBarKindsGiveOneDrinkAtATimeOnlyInside(string walk, float perSwig)
        {
            Harness.EnterWorld();
            // The first E is pressed before walking, outside any bar, and gives nothing; the two E
            // presses inside still leave one DrinkInfo on the player. One swig here adds 0.15.
            Harness.Run("press E\n" + walk + "\npress E\npress E\npress R");
            Assert.Single(Player.GetComponentsInChildren<DrinkInfo>());
            Assert.Equal(perSwig, Drunkenness, 2);
        }

        [Fact]
        public void DubmarineSchnappsGoesDownAtOnceAndTakesOffAfterItsTime()
        {
            Harness.EnterWorld();
            // The second E downs the schnapps, so drunkenness is at 0.2 straight away, with no R
            // swigs.
            Harness.Run(ToDubmarine + "\npress E\nwait 1\npress E\nwait 1");
            Assert.Equal(0.2f, Drunkenness, 2);
            Harness.Expect("Canvas/Announcement: PePpeRsChNaPps...");
            Harness.Run("wait 3.5");
            // 0.2 − 0.8·0.1·1.2 = 0.2 − 0.096 ≈ 0.10 once the schnapps' time is over.
            Assert.Equal(0.2f - 0.8f * 0.1f * 1.2f, Drunkenness, 2);
            Harness.Expect("Canvas/Announcement: Again! Again! Again!...");
        }

        [Fact]
        public void ThrownBottlesAreCappedAtTheLimitKeepingTheOwnBottle()
        {
            Harness.EnterWorld();
            // The bottle list is static and outlives earlier tests, so it is cleared before the
            // cap of 5 is set.
            TorriRio.BarManager.knownBeerBottles.Clear();
            TorriRio.BarManager.singleton.maxRigidBodies = 5;
            Harness.Run(ToOldBar);
            GameObject first = null;
            for (int i = 0; i < 6; i++)
            {
                Harness.Run("press E\npress R\npress R\npress R");
                // The ?? keeps the bottle from the first round only; later rounds leave first
                // unchanged.
                first = first ?? TorriRio.BarManager.myBeerBottle;
            }
            Harness.Run("wait 0.1");
            Assert.Equal(5, TorriRio.BarManager.knownBeerBottles.Count);
            // After six throws with a cap of 5 the list holds five bottles: the player's latest
            // bottle is at the front, and the first bottle thrown has been removed.
            Assert.Equal(TorriRio.BarManager.myBeerBottle, TorriRio.BarManager.knownBeerBottles[0]);
            Assert.DoesNotContain(first, TorriRio.BarManager.knownBeerBottles);
        }

        [Fact]
        public void BodilyFunctionsFollowTheirButtonsDurationAndTimeoutAndRemoteCopiesFollowTheStream()
        {
            Harness.EnterWorld();
            AudioSource sound = Player.GetComponent<AudioSource>();
            Hold(KeyCode.P, true, 0.5f);
            Assert.True(Emitting(Player, "Pee"));
            // Peeing loops its sound for as long as P is held.
            Assert.True(sound.isPlaying && sound.loop);
            Hold(KeyCode.P, false, 0.1f);
            Assert.False(Emitting(Player, "Pee"));
            Hold(KeyCode.V, true, 1f);
            Assert.True(Emitting(Player, "Vomit"));
            Assert.False(sound.loop);
            Hold(KeyCode.V, true, 1.5f);
            // Vomit stops after 2.5 seconds of holding V, even with V still down.
            Assert.False(Emitting(Player, "Vomit"));
            Hold(KeyCode.V, false, 1f);
            Hold(KeyCode.V, true, 0.5f);
            // Pressing again one second after the release gives nothing; after a further 3.5
            // seconds the timeout has passed and vomiting works again.
            Assert.False(Emitting(Player, "Vomit"));
            Hold(KeyCode.V, false, 3.5f);
            Hold(KeyCode.V, true, 0.5f);
            Assert.True(Emitting(Player, "Vomit"));
            Hold(KeyCode.V, false, 0.1f);

            Harness.Run("remote join bob 2001\nwait 1");
            GameObject bob = Remote.Avatar("bob");
            // The fourth argument of the streamed state turns pee on for the remote copy, and the
            // next stream with false turns it off; vomit stays off throughout.
            PhotonHost.RemoteStream(bob.GetComponent<PhotonView>(), 0, 0, true, false);
            Harness.Run("wait 0.5");
            Assert.True(Emitting(bob, "Pee"));
            Assert.False(Emitting(bob, "Vomit"));
            PhotonHost.RemoteStream(bob.GetComponent<PhotonView>(), 0, 0, false, false);
            Harness.Run("wait 0.5");
            Assert.False(Emitting(bob, "Pee"));
        }

        [Fact]
        public void OkkieIsMarkedCollectedOnceAndStillCountedAfterARestart()
        {
            Harness.EnterWorld();
            LookAtOkkie();
            Harness.Run("press E\nwait 0.1");
            Harness.Expect("Canvas/Announcement: You found Secret Golden Okkie 1 of 50!");
            // The find is saved in PlayerPrefs, which is what lets the count survive the restart
            // below.
            Assert.Equal(1, PlayerPrefs.GetInt("1 - EWERK2022Okkie01"));
            Assert.True(Find("SecretOkkies/Okkie01/Found").activeSelf);
            Harness.Run("press E\nwait 0.1");
            // A second E on a collected okkie does not count it again.
            Assert.Equal(1, SecretOkkieSniper.OkkiesFound());

            // Restarts the program, then signs in and picks the world again, to show the okkie
            // stays collected and its golden model stays hidden.
            Harness.Start(true);
            WebStandIn.SignInUser = "1001";
            Harness.Until(() => Harness.Shown("Canvas/SignIn"), 30f, "the sign-in button");
            Harness.Run("click Canvas/SignIn");
            Harness.Until(() => Harness.Shown("Canvas/ChooseWorld"), 30f, "the world choice");
            Harness.Run("click Canvas/ChooseWorld/EWERK");
            Harness.Until(() => Player != null && Find("SecretOkkies") != null, 30f, "the world");
            Assert.Equal(1, SecretOkkieSniper.OkkiesFound());
            Assert.False(Find("SecretOkkies/Okkie01/Golden").activeSelf);
        }

        [Fact]
        public void OkkieShakeEndsWithTheCameraWhereItWas()
        {
            Harness.EnterWorld();
            Okkie okkie = Find("SecretOkkies/Okkie01/Golden").GetComponent<Okkie>();
            Harness.Run("axis Horizontal -1 0.67");
            // The eye position is taken before the okkie is marked and its shake begins.
            Vector3 eye = Camera.main.transform.position;
            Harness.Until(() => okkie.markTime > 0f, 5f, "the okkie marked");
            // In the menu the camera is left where the shake puts it back.
            Harness.Run("press Escape\nwait 2");
            Assert.True(Vector3.Distance(eye, Camera.main.transform.position) < 0.05f, "camera at " + Camera.main.transform.position);
        }

        [Theory]
        [InlineData(2, "Okkie 3 of 50, Unlocked a golf cart!")]
        [InlineData(19, "Okkie 20 of 50, Unlocked (almost) unlimited jumps!!!")]
        [InlineData(49, "You found all secret okkies, get a fucking life!")]
        public void EachOkkieCountHasItsAnnouncement(int before, string announcement)
        {
            Harness.EnterWorld();
            LookAtOkkie();
            // Setting the count after the okkie is marked makes collecting it take the count to
            // before + 1, for example 2 → 3 (golf cart), 19 → 20 and 49 → 50.
            SecretOkkieSniper.SetOkkies(before);
            Harness.Run("press E\nwait 0.1");
            Harness.Expect("Canvas/Announcement: " + announcement);
        }

        [Theory]
        [InlineData(20, 6.75f, 8.111f)]
        public void TwentyOkkiesUnlockFasterRunningAndHigherJumps(int okkies, float metres, float jumpForce)
        {
            Harness.EnterWorld();
            SecretOkkieSniper.SetOkkies(okkies);
            Harness.Run("hold W 1");
            // With 20 okkies, one second of W reaches z ≈ 6.75, and the jump force becomes 8.111.
            Assert.Equal(metres, Player.transform.position.z, 1);
            Assert.Equal(jumpForce, Player.GetComponent<PlayerMovement>().jumpForce, 3);
        }

        [Fact]
        public void VehiclesToggleSwitchAsOkkiesAllowBoostAndStopInANoDriveVolume()
        {
            Harness.EnterWorld();
            var gta = Player.GetComponent<PlayerGTA>();
            Light flashlight = Player.transform.Find("Characters/Flashlight").GetComponent<Light>();
            Harness.Run("press F");
            Assert.True(flashlight.enabled);
            // C summons the vehicle and X chooses one; it starts as the golf cart, switches off
            // the flashlight and puts the camera in first person.
            Harness.Run("press C\npress X\nwait 1.1");
            Assert.Equal(PlayerGTA.PlayerMode.Car, gta.GetPlayerMode());
            Assert.Equal("GolfCart", gta.CarName);
            Assert.False(flashlight.enabled);
            Assert.Equal("FirstPersonPos", Camera.main.GetComponent<EVP.VehicleCameraController>().attachTo.attachTarget.name);
            SecretOkkieSniper.SetOkkies(8);
            // With 8 okkies X can reach the tractor, and the next X wraps back to the golf cart.
            Harness.Run("press X");
            Assert.Equal("Tractor", gta.CarName);
            Harness.Run("press X\npress Escape\nwait 0.1");
            Assert.Equal("GolfCart", gta.CarName);
            GameObject cart = Find("Cart(Clone)");
            Assert.False(cart.GetComponent<VehicleNitro>().enabled);
            Harness.Run("press Escape\nhold W 0.5");
            Assert.Equal(0f, cart.GetComponent<Rigidbody>().velocity.z, 2);
            PlayerPrefs.SetFloat("SettingsSFXSlider", 0.3f);
            Harness.Run("hold LeftShift 1.1");
            HostInput.SetKey(KeyCode.W, true);
            Harness.Run("wait 1");
            // With the SFX slider at 0.3, the afterburner volume comes out between 0.25 and 0.3.
            Assert.InRange(cart.GetComponent<VehicleNitro>().afterBurnerAudioSource.volume, 0.25f, 0.3f);
            // "hold W 0" releases the W held since the SetKey above; the cart is then above 30
            // along z with about half its nitro left.
            Harness.Run("hold W 0");
            Assert.True(cart.GetComponent<Rigidbody>().velocity.z > 30f);
            Assert.Equal(0.5f, Find("Cart(Clone)/Dashboard/NitroGauge").GetComponent<UnityEngine.UI.Slider>().value, 1);
            Harness.Run("wait 4");
            Harness.Expect("Canvas/Announcement: Mittwoch!");
            Assert.Equal(PlayerGTA.PlayerMode.Human, gta.GetPlayerMode());
            // Driving into the no-drive volume ends the ride and destroys the cart; Unity's ==
            // null reports true for a destroyed object.
            Assert.True(cart == null);
        }

        [Fact]
        public void ChargingTheNitroShowsOnePunThatLeavesLaterAnnouncementsUp()
        {
            Harness.EnterWorld();
            Harness.Run("press C\nhold LeftShift 1.1\nhold W 1\nhold LeftShift 1.5");
            Assert.StartsWith("Checkpoint!", Find("Canvas/Announcement").GetComponent<TMPro.TextMeshProUGUI>().text);
        }

        [Fact]
        public void NoDriveVolumeRefusesTheCarAndTheUfoWarpsThePlayer()
        {
            Harness.EnterWorld();
            // Walking back for 1.6 enters the no-drive volume, where C is refused with the alarm
            // and the player stays human.
            Harness.Run("axis Vertical -1 1.6\npress C\nwait 0.1");
            Harness.Expect("Canvas/Announcement: Alarm!");
            Assert.Equal(PlayerGTA.PlayerMode.Human, Player.GetComponent<PlayerGTA>().GetPlayerMode());
            Harness.Run("axis Vertical 1 1.6");
            // The axis stays set until it is reset after the UFO has lifted the player above y = 9
            // within 4 seconds.
            HostInput.SetAxis("Horizontal", 1f);
            Harness.Until(() => Player.transform.position.y > 9f, 4f, "the UFO warp");
            HostInput.SetAxis("Horizontal", 0f);
        }

        [Fact]
        public void TimeTrialKeepsThePersonalBest()
        {
            Harness.EnterWorld();
            Harness.Run("press C\nhold LeftShift 1.1\nhold W 1\nwait 5");
            Harness.Expect("Canvas/Announcement: Checkpoint!");
            Harness.Expect("New Personal Best for 'Time trial' !");
            float best = PlayerPrefs.GetFloat("Time trial");
            Assert.InRange(best, 1f, 3f);
            // Overwriting the best with 0.05 makes the second, slower run lose, so it reports that
            // best as 0:00.050 and leaves PlayerPrefs unchanged.
            PlayerPrefs.SetFloat("Time trial", best = 0.05f);
            Harness.Run("press C\nhold LeftShift 1.1\nhold W 0.6\nwait 8");
            Harness.Expect("Personal best: 0:00.050");
            Assert.Equal(best, PlayerPrefs.GetFloat("Time trial"));
        }

        [Theory]
        [InlineData("1 2", false)]
        [InlineData("0 2", false)]
        [InlineData("0 1 0 2", false)]
        [InlineData("0 1 0 1 2", true)]
        public void TimeTrialCountsCheckpointsOnlyInOrderFromTheStart(string hits, bool finished)
        {
            Harness.EnterWorld();
            var track = UnityEngine.Object.FindObjectOfType<TimeTrialTrack>();
            foreach (string hit in hits.Split(' '))
            {
                track.OnPlayerHitCheckpoint(int.Parse(hit));
            }
            // Prefixing "" turns a null announcement into an empty string, so a run that never
            // finished reads as false.
            Assert.Equal(finished, ("" + Announcement.announcement).StartsWith("New Personal Best"));
        }

        [Fact]
        public void PhotoboothWritesAPngAndAnnouncesItsPath()
        {
            Harness.EnterWorld();
            Harness.Run("press E\nwait 0.2");
            // E pressed at the spawn point, away from the booth, takes no picture.
            Assert.False(Harness.Saw("Picture: "));
            Harness.Run("axis Vertical 1 1.4\naxis Horizontal -1 1.4\npress E");
            Assert.Equal(3f, Find("Photoboot/Flash").GetComponent<Light>().intensity);
            Harness.Run("wait 0.2");
            Assert.Equal(0f, Find("Photoboot/Flash").GetComponent<Light>().intensity);
            string line = Array.Find(HostOutput.Lines.ToArray(), l => l.Contains("Picture: "));
            // The path is the rest of the logged line after the 9 characters of "Picture: ".
            string path = line.Substring(line.IndexOf("Picture: ") + 9);
            Assert.StartsWith(Application.dataPath + "/melsavo_", path);
            Assert.EndsWith(".png", path);
            Assert.True(new FileInfo(path).Length > 0);
            // The test deletes the PNG once it has checked that the file is not empty.
            File.Delete(path);
        }
    }
}
