// Day and night, video streams, audio visualization, music and sound spots, the party speaker and
// the moving scenery run as the example runs them, and the rules they rest on.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Example;
using Photon.Pun;
using StandIn;
using TMPro;
using TorriRio;
using UMP;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Enters the world through Harness for almost every test, then moves the player with axis
    /// inputs and reads lights, sources, players and printed lines to check the scenery's rules.
    /// </summary>
    public class SceneryTests
    {
        /// <summary>
        /// Relative path, so it resolves against the test run's working directory; the playlist
        /// tests write and delete it around each run.
        /// </summary>
        static readonly string SavedPlaylist = Path.Combine("MelsaVo_Data", "Resources", "playlist.json");

        // The world scene makes the build's data folder; these tests touch its playlist before the first world.
        static SceneryTests()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(SavedPlaylist));
        }

        /// <summary>
        /// Null until EnterWorld has spawned the local player.
        /// </summary>
        static GameObject Player
        {
            get { return PlayerRemoteSetup.localPlayerInstance; }
        }

        static T Get<T>(string path) where T : Component
        {
            return Program.Find(path).GetComponent<T>();
        }

        /// <summary>
        /// Sets an instance field, public or private, by name; GetField returns null for an unknown
        /// name, so a misspelt field fails with a null reference.
        /// </summary>
        static void Set(object target, string field, object value)
        {
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
        }

        static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.1f)
        {
            Assert.True(Vector3.Distance(expected, actual) < tolerance, "expected " + expected + ", got " + actual);
        }

        static int Count(string text)
        {
            lock (HostOutput.Lines)
            {
                return HostOutput.Lines.Count(l => l.Contains(text));
            }
        }

        /// <summary>
        /// Picks the offset so that UTC time plus the offset equals the wanted hour: at 9.5 h UTC,
        /// hour 21 gives 11.5 and hour 3 gives -6.5. The tenth of a second lets the cycle apply it.
        /// </summary>
        static void Hour(TorriRio.DayNightCycle cycle, float hour)
        {
            Set(cycle, "timeZoneHoursOffset", hour - (float)DateTime.UtcNow.TimeOfDay.TotalHours);
            EngineHost.Run(0.1f);
        }

        [Fact]
        public void SunMoonAndLightsFollowTheHourAndTheHallDimsTheAmbient()
        {
            Harness.EnterWorld();
            var cycle = UnityEngine.Object.FindObjectOfType<TorriRio.DayNightCycle>();
            // 21 h lies between the path's last two entries: the sun is low but still up.
            foreach (float hour in new[] { 12f, 21f, 23f, 3f })
            {
                Hour(cycle, hour);
                // Day and night overlap from 20 to 22 h, so at 21 h the sun and the street lights
                // are both on and the moon is off.
                bool day = hour > 6f && hour < 22f;
                bool night = hour > 20f || hour < 6f;
                Assert.True(day == Get<Light>("DayNightCycle/Sun").enabled, "sun at " + hour);
                Assert.True(day != Get<Light>("DayNightCycle/Moon").enabled, "moon at " + hour);
                Assert.True(night == Get<Light>("StreetLights/Lamp2").enabled, "street light at " + hour);
                Assert.True(night == Get<Light>("Boozedrome/Lights/Strobe").enabled, "Boozedrome lights at " + hour);
            }
            Hour(cycle, 12f);
            Assert.Equal(1f, RenderSettings.ambientIntensity, 2);
            // These moves walk the player into the hall, which dims the ambient to 0.3; walking
            // back out restores 1.
            Harness.Run("axis Horizontal 1 3.1\naxis Vertical -1 2.9");
            Assert.Equal(0.3f, RenderSettings.ambientIntensity, 2);
            Harness.Expect("lighting: ambient 0.3");
            Harness.Run("axis Vertical 1 2.9");
            Assert.Equal(1f, RenderSettings.ambientIntensity, 2);
        }

        [Theory]
        [InlineData("sun")]
        [InlineData("moon")]
        public void AmbientAndReflectionFollowTheNightWithoutALight(string light)
        {
            Harness.EnterWorld();
            var cycle = UnityEngine.Object.FindObjectOfType<TorriRio.DayNightCycle>();
            Hour(cycle, 12f);
            // With either light field cleared, 23 h must still bring ambient and reflection down
            // to 0.01.
            Set(cycle, light, null);
            Hour(cycle, 23f);
            Assert.Equal(0.01f, RenderSettings.ambientIntensity, 3);
            Assert.Equal(0.01f, RenderSettings.reflectionIntensity, 3);
        }

        [Fact]
        public void StreamPlaysChoicesUpdatesItsPlaylistAndFollowsDistance()
        {
            // Deleting the saved playlist makes the world start on its built-in one, whose default
            // is the 720 stream.
            File.Delete(SavedPlaylist);
            try
            {
                Harness.EnterWorld();
                var player = Get<UniversalMediaPlayer>("StreamManager");
                Assert.Equal("https://stream.example/main/720.m3u8", player.Path);
                Harness.Run("press Escape\nclick Canvas/Menu/StreamButton\ntype Canvas/Menu/Stream/Quality 480p");
                Assert.Equal("https://stream.example/main/480.m3u8", player.Path);
                // Choosing the classic category needs a lookup, hence the half-second wait before
                // the resolved 480p address is checked.
                Harness.Run("type Canvas/Menu/Stream/Category TwitchStreams (classic)\nwait 0.5");
                Assert.Equal("https://stream.example/twitch/revisionparty/480p.m3u8", player.Path);
                Harness.Run("click Canvas/Menu/Stream/UpdatePlaylist\nwait 0.5");
                Harness.Expect("Video library succesfully updated");
                // After the update the server's categories replace the old ones, and the saved
                // file carries the server's hash, server-2.
                Assert.Equal(new[] { "Live", "Archive" }, Get<TMP_Dropdown>("Canvas/Menu/Stream/Category").options.Select(o => o.text));
                Assert.Contains("server-2", File.ReadAllText(SavedPlaylist));
                Harness.Run("click Canvas/Menu/CloseButton\npress F11");
                Assert.True(Harness.Shown("Canvas/FullScreenVideo"));
                // The first Escape leaves full screen; at the start position the stream is silent,
                // and walking closer raises its volume.
                Harness.Run("press Escape\npress Escape");
                Assert.False(Harness.Shown("Canvas/FullScreenVideo"));
                Assert.Equal(0f, player.Volume);
                Harness.Run("axis Horizontal -1 2.7\naxis Vertical -1 2");
                // The stage speaker's 0.8 less 0.04 per metre: about 0.2 at 15 m.
                Assert.InRange(player.Volume, 15f, 25f);
            }
            finally
            {
                File.Delete(SavedPlaylist);
            }
        }

        [Fact]
        public void ADownloadedPlaylistIsUsedAtTheNextStart()
        {
            // This file holds the server's hash, so the world starts on its default entry and an
            // update finds nothing new.
            File.WriteAllText(SavedPlaylist, "{\"MetaData\":{\"DefaultCategory\":\"Saved\",\"DefaultName\":\"Party\",\"QualityList\":[\"720p\"],\"hash\":\"server-2\"},"
                + "\"Saved\":{\"Party\":{\"Qualities\":{\"720p\":\"https://stream.example/saved.m3u8\"}}}}");
            try
            {
                Harness.EnterWorld();
                Assert.Equal("https://stream.example/saved.m3u8", Get<UniversalMediaPlayer>("StreamManager").Path);
                Harness.Run("press Escape\nclick Canvas/Menu/StreamButton\nclick Canvas/Menu/Stream/UpdatePlaylist\nwait 0.5");
                Harness.Expect("Video library is still up to date");
            }
            finally
            {
                File.Delete(SavedPlaylist);
            }
        }

        [Fact]
        public void AClassicStreamThatCannotBeLookedUpIsAnnouncedOffline()
        {
            Harness.EnterWorld();
            // A classic name that cannot be looked up must be announced offline within four
            // seconds.
            Harness.Run("press Escape\nclick Canvas/Menu/StreamButton\ntype Canvas/Menu/Stream/Category TwitchStreams (classic)\nwait 0.5\n"
                + "type Canvas/Menu/Stream/Name afterparty\nwait 4");
            Harness.Expect("afterparty could not be played, and is probably offline");
        }

        [Fact]
        public void AClassicStreamWithoutFormatsIsAnnouncedOffline()
        {
            // A classic entry with no qualities at all must be announced offline as well when the
            // world starts on it.
            File.WriteAllText(SavedPlaylist, "{\"MetaData\":{\"DefaultCategory\":\"TwitchStreams (classic)\",\"DefaultName\":\"quiet\",\"QualityList\":[],\"hash\":\"server-2\"},"
                + "\"TwitchStreams (classic)\":{\"quiet\":{}}}");
            try
            {
                Harness.EnterWorld();
                Harness.Run("wait 4");
                Harness.Expect("quiet could not be played, and is probably offline");
            }
            finally
            {
                File.Delete(SavedPlaylist);
            }
        }

        // Two bars at 120 BPM: a kick on every beat, a snare on 2 and 4, a hi-hat between.
        static string BeatWav()
        {
            string path = Path.Combine(Path.GetTempPath(), "beat-" + Guid.NewGuid().ToString("N") + ".wav");
            // Four seconds of samples; the i / rate % 2 below repeats the two-second pattern
            // twice.
            const int rate = 44100, count = 4 * rate;
            // Each hit is a start time within the two-second bar and a tone in hertz.
            var hits = new[] { (0f, 55f), (0.5f, 55f), (1f, 55f), (1.5f, 55f), (0.5f, 300f), (1.5f, 300f), (0.25f, 7500f), (0.75f, 7500f), (1.25f, 7500f), (1.75f, 7500f) };
            using (var w = new BinaryWriter(File.Create(path)))
            {
                // The header of 16-bit mono PCM: "RIFF", size, "WAVE", "fmt ", 16, format and channels 1,
                // rate, bytes per second, block align 2 and 16 bits, "data", data size.
                foreach (int word in new[] { 0x46464952, 36 + count * 2, 0x45564157, 0x20746D66, 16, 0x10001, rate, rate * 2, 0x100002, 0x61746164, count * 2 })
                {
                    // BinaryWriter writes each value as a 4-byte little-endian int.
                    w.Write(word);
                }
                for (int i = 0; i < count; i++)
                {
                    double v = 0;
                    foreach (var (at, hz) in hits)
                    {
                        double t = (double)i / rate % 2 - at;
                        // Each hit is a 0.12 s tone under a sine-squared swell of peak 0.5. At
                        // most two hits overlap (kick and snare at 0.5 and 1.5), so the sum stays
                        // within ±1 and the short cast below cannot overflow.
                        v += t >= 0 && t < 0.12 ? 0.5 * System.Math.Pow(System.Math.Sin(System.Math.PI * t / 0.12), 2) * System.Math.Sin(2 * System.Math.PI * hz * t) : 0;
                    }
                    w.Write((short)(v * 32767));
                }
            }
            return path;
        }

        [Fact]
        public void BeatsFlashStrobesAndScaleCubesButSilenceDoesNot()
        {
            string wav = BeatWav();
            string before = HostSettings.CaptureWavFile;
            // The world's audio capture reads this file; the old value is restored in finally so
            // later worlds hear silence again.
            HostSettings.CaptureWavFile = wav;
            try
            {
                Harness.EnterWorld();
                // Counts taken before the wait, so that only flashes from the next two seconds
                // count. One bar holds 4 kicks, 2 snares and 4 hi-hats, and the ranges allow one
                // more or fewer.
                int kicks = Count("strobe Kick flashes"), snares = Count("strobe Snare flashes"), hats = Count("strobe HiHat flashes");
                Harness.Run("wait 2");
                Assert.InRange(Count("strobe Kick flashes") - kicks, 3, 5);
                Assert.InRange(Count("strobe Snare flashes") - snares, 1, 3);
                Assert.InRange(Count("strobe HiHat flashes") - hats, 3, 5);
                Assert.True(Program.Find("AudioViz/Cubes/Kick").transform.localScale.x > 1f);
            }
            finally
            {
                HostSettings.CaptureWavFile = before;
                File.Delete(wav);
            }
            // A second world without the capture file: no flash lines and cubes left at scale 1.
            Harness.EnterWorld();
            Harness.Run("wait 2");
            Assert.False(Harness.Saw("flashes"));
            Assert.Equal(1f, Program.Find("AudioViz/Cubes/Kick").transform.localScale.x);
        }

        [Fact]
        public void ABeatFiresOnARiseAndRearmsAfterItsTimeout()
        {
            // Resets the engine host and runs one frame before the beat detector is built and used
            // alone.
            EngineHost.Reset();
            EngineHost.Frame();
            int fired = 0;
            var beat = new AV_BeatDetection_Beat { bandStart = 0, bandWidth = 2, detectionType = AV_BeatDetection_Beat.DetectionType.sum, onBeatEvent = new AV_BeatDetection_Beat.OnBeatEvent() };
            beat.onBeatEvent.AddListener(() => fired++);
            // With bandStart 0 and bandWidth 2, the summed band is 1 + 1 = 2 for loud and 0 for
            // quiet.
            float[] loud = { 1f, 1f, 0f }, quiet = new float[3];
            Action<float[], int> calc = (s, n) => { for (int i = 0; i < n; i++) { beat.Calculate(s); } };
            // Three loud calls in a row fire only once; one quiet call is too short to rearm it,
            // while ten quiet calls are enough.
            calc(loud, 3);
            Assert.Equal(1, fired);
            calc(quiet, 1);
            calc(loud, 1);
            Assert.Equal(1, fired);
            calc(quiet, 10);
            calc(loud, 1);
            Assert.Equal(2, fired);
            // With ignore set, a rise no longer fires the event, but OnBeat still reports it.
            beat.ignore = true;
            calc(quiet, 10);
            calc(loud, 1);
            Assert.Equal(2, fired);
            Assert.True(beat.OnBeat);
        }

        [Fact]
        public void BoozedromeFollowsUtcAndSpotsPlayOnEAndOnEntry()
        {
            Harness.EnterWorld();
            var drome = Get<AudioSource>("Boozedrome");
            AudioClip[] tracks = Get<Boozedrome>("Boozedrome").tracks;
            double start = tracks.TakeWhile(t => t != drome.clip).Sum(t => t.length);
            double now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() * 0.001 % 600;
            // Wraps the gap between playback and the ten-minute UTC loop into -300 to 300.
            // Example: position 598 with clock 2 gives (596 + 900) % 600 - 300 = -4. The +900 is
            // needed because C#'s % keeps the sign of the left side.
            double late = ((start + drome.time - now) % 600 + 900) % 600 - 300;
            Assert.InRange(late, -5, 5);
            Assert.Equal(drome.clip.name, Get<Text>("Boozedrome/Lichtkrant/Text").text);

            var jukebox = Get<AudioSource>("Jukebox");
            // Walking to the jukebox and pressing E plays it at full volume; 4.5 s later it must
            // be fading.
            Harness.Run("axis Horizontal 1 2.67\naxis Vertical 1 0.7\npress E\nwait 1");
            Assert.True(jukebox.isPlaying && jukebox.volume >= 1f);
            Harness.Run("wait 4.5");
            Assert.InRange(jukebox.volume, 0.05f, 0.95f);
            // After a single Escape, E must not fire the confetti cannon; after another Escape, it
            // must.
            Harness.Run("axis Vertical 1 1.2\npress Escape\npress E");
            Assert.False(Get<ParticleSystem>("ConfettiCannon").isEmitting);
            Harness.Run("press Escape\npress E");
            Assert.True(Get<ParticleSystem>("ConfettiCannon").isEmitting);
            var crowd = Get<AudioSource>("CrowdZone");
            // Entering the crowd zone starts its sound, and stepping back out fades it below 0.9
            // until it stops.
            Harness.Run("axis Vertical 1 1.1");
            Assert.True(crowd.isPlaying);
            Harness.Run("axis Vertical 1 0.7\nwait 1");
            Assert.True(crowd.isPlaying && crowd.volume < 0.9f);
            Harness.Run("wait 1.5");
            Assert.False(crowd.isPlaying);
        }

        [Fact]
        public void SpeakerIsSpawnedCarriedDroppedAndBroughtBackWhenLost()
        {
            Harness.EnterWorld();
            Harness.Run("wait 0.2");
            // Exactly one pickup item exists, the speaker spawned at (10, 0.5, -5).
            Assert.Single(UnityEngine.Object.FindObjectsOfType<PickupItem>());
            GameObject speaker = GameObject.Find("partySpeaker(Clone)");
            Near(new Vector3(10f, 0.5f, -5f), speaker.transform.position);
            Harness.Run("axis Vertical -1 0.67\naxis Horizontal 1 1.9\npress E\nwait 0.1");
            // E parents the speaker to the player, so it moves with them; a second E drops it
            // where it is.
            Assert.Equal(Player.transform, speaker.transform.parent);
            Harness.Run("axis Horizontal -1 1");
            Near(new Vector3(5.5f, 0.5f, -5f), speaker.transform.position);
            Harness.Run("press E\naxis Horizontal -1 1");
            Assert.Null(speaker.transform.parent);
            Near(new Vector3(5.5f, 0.5f, -5f), speaker.transform.position);
            // A speaker placed far below the floor is back at the party-machine spawn after one
            // frame.
            speaker.transform.position = new Vector3(0f, -31f, 0f);
            EngineHost.Frame();
            Near(GameObject.Find("PartyMachineSpawn").transform.position, speaker.transform.position);
        }

        [Fact]
        public void ARemotePlayersSpeakerIsTakenOverWithE()
        {
            Harness.EnterWorld();
            // Bob owns the speaker he spawns, so pressing E must take over its PhotonView as well
            // as carry it.
            var bob = PhotonHost.RemoteJoin("bob", "2001");
            GameObject theirs = PhotonHost.RemoteInstantiate(bob, "partySpeaker", new Vector3(0f, 0.5f, 2f), Quaternion.identity);
            Harness.Run("wait 0.2");
            Assert.False(theirs.GetComponent<PhotonView>().IsMine);
            Harness.Run("press E\nwait 0.1");
            Assert.True(theirs.GetComponent<PhotonView>().IsMine);
            Assert.Equal(Player.transform, theirs.transform.parent);
        }

        [Fact]
        public void RailingMoonTrainHudAndAlpacas()
        {
            Harness.EnterWorld();
            // Walking to the railing prints the announcement, and the next move must leave the
            // player near (0, 100, 300).
            Harness.Run("axis Vertical 1 2.2\naxis Horizontal -1 2.6");
            Harness.Expect("Canvas/Announcement: Don't do it, we love you <3");
            Harness.Run("axis Vertical 1 0.6");
            Near(new Vector3(0f, 100f, 300f), Player.transform.position, 2f);
            Assert.Equal("Background", Program.Find("HUD").transform.GetChild(0).name);
            var icon = Get<Image>("HUD/ShowNames/Icon");
            string first = icon.sprite.name;
            // The click toggles name display, which swaps the icon's sprite.
            Harness.Run("click HUD/ShowNames");
            Assert.NotEqual(first, icon.sprite.name);
            Harness.Until(() => Harness.Saw("Kedeng Kedeng"), 12f, "the train");
            Assert.True(Program.Find("TreinLeven/Treintje").activeSelf);
            // The alpacas are away from 11:30 to 11:55 and 23:30 to 23:55, or when forced.
            double minute = DateTime.Now.TimeOfDay.TotalMinutes % 720;
            Assert.Equal(minute < 690 || minute >= 715, Program.Find("Alpacas").activeSelf);
            // Forcing hides both the alpacas and their HUD button on the next frame.
            Get<AlpacaBouncers>("AlpacaBouncers").ForceHide = true;
            EngineHost.Frame();
            Assert.False(Program.Find("Alpacas").activeSelf || Program.Find("HUD/AlpacaButton").activeSelf);
        }

        [Fact]
        public void FpsCounterShowsASteadyFrameRate()
        {
            Harness.EnterWorld();
            // Thirty frames of 0.03 s each, and 1 / 0.03 = 33.3, which the counter shows as 33.
            for (int i = 0; i < 30; i++)
            {
                EngineHost.Frame(0.03f);
            }
            Assert.Equal("33 FPS", Get<TextMeshProUGUI>("HUD/FPS").text);
        }
    }
}
