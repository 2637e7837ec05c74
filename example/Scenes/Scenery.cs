// The world scene's scenery: day and night, the video streams, the audio visualization, the music
// and sound spots, the party speaker and the moving props. Map (ground 60 x 60, spawn at 0,0,0,
// facing +z): music spots along x = 12 (jukebox z 4, confetti z 9, crowd zone z 14, Boozedrome
// z 25), the party speaker at (10, 0, -5), the indoor hall around (14, 2, -16), the "don't jump"
// railing at (-12, 1, 10) with the moon warp at (-10, 1, 13), the stream's speakers at (-12, 2, -24)
// and by the screens (0, 4, 29).
using System;
using System.Collections.Generic;
using System.IO;
using Assets.WasapiAudio.Scripts.Unity;
using DG.Tweening;
using Photon.Pun;
using Second.Poo;
using StandIn;
using TMPro;
using TorriRio;
using UMP;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>
        /// Runs the six scenery builders in order. SceneryStream dereferences the MenuHandler it
        /// finds, and SceneryProps hands the found GameManager to Attractor, so both objects should
        /// already be in the scene before this runs.
        /// </summary>
        static void BuildScenery()
        {
            SceneryDayNight();
            SceneryStream();
            SceneryAudioViz();
            SceneryMusicSpots();
            SceneryPartySpeaker();
            SceneryProps();
        }

        /// <summary>This part's pieces of the player prefab: none. The world base's prefab already
        /// has the Rigidbody that Attractor pulls and the TTStayinAlive that OnEPlaySound watches.</summary>
        static void SceneryPlayerParts(GameObject player)
        {
        }

        // ---- day and night

        static void SceneryDayNight()
        {
            // Unity throws when a tag is assigned that is not in the project's tag list, so
            // "DayNightCycle" (like the other tags below) must be defined there.
            var go = Make("DayNightCycle", null);
            go.tag = "DayNightCycle";
            var cycle = go.AddComponent<DayNightCycle>();
            Light sun = Make<Light>("Sun", go.transform);
            Light moon = Make<Light>("Moon", go.transform);
            moon.color = new Color(0.6f, 0.7f, 1f);
            // The indoor control sits on the cycle's own object and is passed to the cycle as its
            // single ambient modifier.
            var indoor = go.AddComponent<IndoorAmbientControl>();
            Set(indoor, "fadeRange", 1f);
            Set(indoor, "ambientIntensity", 0.3f);
            Set(cycle, "sun", sun);
            Set(cycle, "moon", moon);
            Set(cycle, "ambientModifiers", new IAmbientModifier[] { indoor });
            Set(cycle, "nightFogDensity", 0.03f);
            Set(cycle, "nightFogColor", new Color(0.05f, 0.05f, 0.15f, 1f));
            // Local clock hours (UTC + 2) with the sun's altitude and azimuth in degrees.
            Set(cycle, "sunPath", new[]
            {
                new SunPosition(5.5f, 0f, 50f), new SunPosition(9f, 30f, 100f), new SunPosition(13.5f, 58f, 180f),
                new SunPosition(18f, 30f, 260f), new SunPosition(21.5f, 0f, 310f),
            });

            // The hall: a box volume tagged for IndoorAmbientControl.
            var hall = Make<BoxCollider>("IndoorVolume", null);
            // The volume is centred at (14, 2, -16) with size 8 x 6 x 8. It spans x 10 to 18, y -1
            // to 5 and z -20 to -12. Being a trigger, players walk into it instead of bumping
            // against it.
            hall.tag = "AmbientModifier";
            hall.isTrigger = true;
            hall.transform.position = new Vector3(14f, 2f, -16f);
            hall.size = new Vector3(8f, 6f, 8f);

            var lamps = Make<NightLight>("StreetLights", null);
            Set(lamps, "dayNightCycle", cycle);
            // The one window starts at hour 20 and ends at hour 6, so its start is later than its
            // end and it crosses midnight.
            Set(lamps, "enableDuringHours", new[] { new Vector2(20f, 6f) });
            Make<Light>("Lamp1", lamps.transform);
            Make<Light>("Lamp2", lamps.transform);

            // These two objects have no position or links. They only need to exist in the scene.
            Make<NoFogInForwardCamera>("ForwardCamera", null);
            Make<SceneryLightingView>("LightingView", null);
        }

        // ---- video streams

        static void SceneryStream()
        {
            var go = Make("StreamManager", null);
            var player = go.AddComponent<UniversalMediaPlayer>();
            go.AddComponent<Fake3dMediaPlayer>();
            var manager = go.AddComponent<VideoPlaylistManager>();
            manager.MediaPlayer = player;
            // File.ReadAllText throws if the file is absent, so Data/playlist.json under
            // HostSettings.DataDir must exist before the scene is built.
            string json = File.ReadAllText(Path.Combine(HostSettings.DataDir, "Data", "playlist.json"));
            // The JSON text is wrapped in a TextAsset named "playlist" and given to the manager in
            // place of an inspector asset.
            manager.PlaylistJsonFile = new TextAsset(json) { name = "playlist" };
            // The installed game's data folder, where the manager keeps a downloaded playlist.
            Directory.CreateDirectory(Path.Combine("MelsaVo_Data", "Resources"));

            // The Escape menu's stream panel holds the dropdowns and buttons.
            MenuHandler menu = UnityEngine.Object.FindObjectOfType<MenuHandler>();
            // menu is used without a null check, so the scene must already hold a MenuHandler
            // whose Stream panel is set.
            Transform panel = menu.Stream.transform;
            // The dropdowns form a chain. Changing the category refills the names, changing the
            // name refills the qualities, and picking a quality plays the video. The index passed
            // to each lambda is ignored.
            manager.categoryDropDown = SceneryDropdown("Category", panel, i => manager.UpdateNameDropdown());
            manager.nameDropDown = SceneryDropdown("Name", panel, i => manager.UpdateQualityDropdown());
            manager.qualityDropDown = SceneryDropdown("Quality", panel, i => manager.PlaySetVideo());
            manager.scrubSlider = Make("Scrub", panel, typeof(RectTransform), typeof(Slider)).GetComponent<Slider>();
            SceneryButton("UpdatePlaylist", panel, manager.UpdatePlaylistData);
            SceneryButton("Refresh", panel, manager.RefreshStream);
            GameObject thumbnail = Make("Thumbnail", panel, typeof(RectTransform), typeof(Image));
            // The assigner gets a one-element array holding the thumbnail image made on the stream
            // panel.
            Set(go.AddComponent<VideoScreenAssigner>(), "thumbnails", new[] { thumbnail });
            // It is parented to the menu's parent rather than to the panel, so it is a sibling of
            // the menu. It starts hidden.
            manager.fullScreenVideo = Make("FullScreenVideo", menu.transform.parent, typeof(RectTransform), typeof(Image));
            manager.fullScreenVideo.SetActive(false);

            foreach (string name in new[] { "MainScreen", "BarScreen" })
            {
                // Both screens are placed at the same point (0, 4, 29), and each is tagged as a
                // video target.
                SceneryAt(Make(name, null, typeof(MeshRenderer)), new Vector3(0f, 4f, 29f)).tag = "StreamVideoTarget";
            }
            // Each tuple gives a speaker's name and position, deconstructed in the loop header.
            foreach (var (name, position) in new[] { ("StageSpeaker", new Vector3(-12f, 2f, -24f)), ("ScreenSpeaker", new Vector3(0f, 4f, 29f)) })
            {
                var source = SceneryAt(Make(name, null), position).AddComponent<Fake3dSource>();
                source.gameObject.tag = "StreamAudioTarget";
                // Both tagged audio targets get the same rolloff of 0.04.
                source.rolloff = 0.04f;
            }
        }

        /// <summary>
        /// The listener receives the new option index. The callers above ignore it.
        /// </summary>
        static TMP_Dropdown SceneryDropdown(string name, Transform parent, UnityAction<int> changed)
        {
            var dropdown = Make(name, parent, typeof(RectTransform), typeof(TMP_Dropdown)).GetComponent<TMP_Dropdown>();
            dropdown.onValueChanged.AddListener(changed);
            return dropdown;
        }

        /// <summary>
        /// Only a RectTransform and a Button are added, with no Image or label.
        /// </summary>
        static GameObject SceneryButton(string name, Transform parent, UnityAction click)
        {
            var go = Make(name, parent, typeof(RectTransform), typeof(Button));
            go.GetComponent<Button>().onClick.AddListener(click);
            return go;
        }

        // ---- audio visualization

        static void SceneryAudioViz()
        {
            // The capture component on the root is shared by the beat detection and the debug
            // gizmo below.
            var root = SceneryAt(Make("AudioViz", null), new Vector3(-20f, 0f, 20f));
            var capture = root.AddComponent<WasapiAudioSource>();

            // Each drum group is a Beat whose target is one MeshRenderer child. The energy Beat
            // has an empty target array.
            var cubes = Make<AV_CubeScale>("Cubes", root.transform);
            cubes.speed = 2f;
            cubes.kick = SceneryCubes(cubes.transform, "Kick");
            cubes.snare = SceneryCubes(cubes.transform, "Snare");
            cubes.hihat = SceneryCubes(cubes.transform, "HiHat");
            cubes.energy = new Beat { target = new Transform[0] };

            var strobes = Make<AV_Strobes>("Strobes", root.transform);
            strobes.Kick = SceneryStrobe("Kick", strobes.transform);
            strobes.Snare = SceneryStrobe("Snare", strobes.transform);
            strobes.HiHat = SceneryStrobe("HiHat", strobes.transform);
            // The chained assignment gives all three drop values 8.
            strobes.kickDrop = strobes.snareDrop = strobes.hihatDrop = 8f;
            // The view sits on the strobes object, so its GetComponentsInChildren finds the three
            // strobe lights.
            strobes.gameObject.AddComponent<SceneryStrobeView>();

            // Bands of the 32 bars (20 Hz to 20 kHz, logarithmic): kick 38-90 Hz, snare 215-410 Hz, hi-hat 5.5-10 kHz.
            var detection = Make<AV_BeatDetection>("BeatDetection", root.transform);
            detection.WasapiAudioSource = capture;
            // Each entry passes a start bar and a width in bars: 3 and 4, 11 and 3, 26 and 3. Each
            // entry also passes two handlers, so a single beat drives both the cubes and the
            // strobes.
            detection.beatDetection = new[]
            {
                SceneryBeat(3, 4, cubes.OnKick, strobes.OnKick),
                SceneryBeat(11, 3, cubes.OnSnare, strobes.OnSnare),
                SceneryBeat(26, 3, cubes.OnHiHat, strobes.OnHiHat),
            };

            Make<AV_SpectrumTest>("SpectrumCubes", root.transform);
            Make<AudioVizDebugGizmo>("Gizmo", root.transform).WasapiAudioSource = capture;
        }

        /// <summary>
        /// Builds a Beat with one new cube as its target.
        /// </summary>
        static Beat SceneryCubes(Transform parent, string name)
        {
            return new Beat { target = new[] { Make(name, parent, typeof(MeshRenderer)).transform } };
        }

        /// <summary>
        /// At intensity 8, a rise from a low value is far above the 0.5 step that SceneryStrobeView
        /// counts as a flash.
        /// </summary>
        static Light SceneryStrobe(string name, Transform parent)
        {
            Light light = Make<Light>(name, parent);
            light.intensity = 8f;
            return light;
        }

        /// <summary>
        /// The event object is created here before listeners are added. The params calls are added
        /// in the order given, which is the order they run in.
        /// </summary>
        static AV_BeatDetection_Beat SceneryBeat(int bandStart, int bandWidth, params UnityAction[] calls)
        {
            var beat = new AV_BeatDetection_Beat
            {
                bandStart = bandStart,
                bandWidth = bandWidth,
                detectionType = AV_BeatDetection_Beat.DetectionType.sum,
                onBeatEvent = new AV_BeatDetection_Beat.OnBeatEvent(),
            };
            foreach (UnityAction call in calls)
            {
                beat.onBeatEvent.AddListener(call);
            }
            return beat;
        }

        // ---- music and sound spots

        static void SceneryMusicSpots()
        {
            // The sign is made before the Boozedrome so that it starts first and the track name replaces its default.
            var drome = SceneryAt(Make("Boozedrome", null), new Vector3(12f, 0f, 25f));
            // The sign's Text child is what Boozedrome later writes the track name into through
            // booze.lichtkrant.
            var sign = Make<Lichtkrant>("Lichtkrant", drome.transform);
            sign.text = Make("Text", sign.transform, typeof(RectTransform), typeof(Text)).GetComponent<Text>();
            // The AudioSource starts without a clip. Its clips come from the tracks list.
            SceneryAudio(drome, null);
            var booze = drome.AddComponent<Boozedrome>();
            booze.lichtkrant = sign;
            // Clip is called with a name and a number for each of the three tracks.
            booze.tracks = new[] { Clip("Gabber Gandalf - Hakken op de Brink", 200f), Clip("DJ Kaasschaaf - Frikandel Forever", 240f), Clip("Zware Jongens - Kedeng", 160f) };

            var lights = Make<BoozedromeLights>("Lights", drome.transform);
            lights.Color1 = Make<Light>("Color1", lights.transform);
            lights.Color2 = Make<Light>("Color2", lights.transform);
            lights.Color3 = Make<Light>("Color3", lights.transform);
            lights.Strobe = Make<Light>("Strobe", lights.transform);
            var clock = Make<Clock>("Clock", drome.transform);
            clock.text = Make("Face", clock.transform, typeof(RectTransform), typeof(Text)).GetComponent<Text>();

            // ScenerySpot returns the trigger's GameObject. The AudioSource is added to that same
            // object next, beside OnEPlaySound.
            var jukebox = ScenerySpot("Jukebox", new Vector3(12f, 1f, 4f)).AddComponent<OnEPlaySound>();
            SceneryAudio(jukebox.gameObject, null);
            jukebox.myMusic = new[] { Clip("Jukebox - Smartlap", 6f) };

            var cannon = ScenerySpot("ConfettiCannon", new Vector3(12f, 1f, 9f));
            cannon.AddComponent<ParticleSystem>();
            cannon.AddComponent<onESpawnParticle>();

            // The zone's trigger spans z 13 to 15. The jukebox spans z 3 to 5 and the cannon z 8
            // to 10, so the three spots along x = 12 do not overlap.
            var zone = ScenerySpot("CrowdZone", new Vector3(12f, 1f, 14f));
            var sfx = zone.AddComponent<TriggerSFX>();
            // SceneryAudio returns the new AudioSource, which becomes the Sfx field. StopOnLeave
            // is set to true.
            Set(sfx, "Sfx", SceneryAudio(zone, Clip("Crowd cheering", 30f)));
            Set(sfx, "StopOnLeave", true);

            // SceneryAudio returns the AudioSource, and its gameObject is used to add the player
            // component to the same object.
            var random = SceneryAudio(Make("Seagulls", null), null).gameObject.AddComponent<PlayRandomSound>();
            random.myMusic = new[] { Clip("Seagulls", 8f) };
            random.timeBetweenClips = 10f;
            // The bell's delay is set between 20 and 30.
            var bell = SceneryAudio(Make("ChurchBell", null), Clip("Bell", 3f)).gameObject.AddComponent<PlayAudioInterval>();
            bell.minDelay = 20f;
            bell.maxDelay = 30f;
        }

        /// <summary>A trigger box of 3 x 2 x 2 at the position.</summary>
        static GameObject ScenerySpot(string name, Vector3 position)
        {
            // The box keeps its default zero centre, so it is centred on the position. For the
            // jukebox at (12, 1, 4), it spans x 10.5 to 13.5, y 0 to 2 and z 3 to 5.
            var box = Make<BoxCollider>(name, null);
            box.isTrigger = true;
            box.size = new Vector3(3f, 2f, 2f);
            return SceneryAt(box.gameObject, position);
        }

        static AudioSource SceneryAudio(GameObject go, AudioClip clip)
        {
            // playOnAwake is false, so nothing sounds at start until a component calls Play.
            var audio = go.AddComponent<AudioSource>();
            audio.playOnAwake = false;
            audio.clip = clip;
            return audio;
        }

        // ---- the party speaker

        static void SceneryPartySpeaker()
        {
            // The spawn marker and the networked object stand at the same x and z, with heights 1
            // and 0.5.
            SceneryAt(Make("PartyMachineSpawn", null), new Vector3(10f, 1f, -5f));
            SceneryAt(Make("partySpeakerPhoton", null, typeof(partySpeakerPhoton)), new Vector3(10f, 0.5f, -5f));

            // The prefab is registered as a resource under its own name, "partySpeaker".
            GameObject prefab = EngineHost.NewPrefab("partySpeaker");
            EngineHost.RegisterResource(prefab.name, prefab);
            prefab.AddComponent<PhotonView>();
            prefab.AddComponent<Rigidbody>();
            // The root's solid collider is the body. The wider child trigger, 4 x 2 x 4, marks the
            // pickup range.
            prefab.AddComponent<BoxCollider>();
            var trigger = Make<BoxCollider>("Trigger", prefab.transform);
            trigger.isTrigger = true;
            trigger.size = new Vector3(4f, 2f, 4f);
            // The PlayerTrigger on the child trigger becomes the PickupItem's theTrigger.
            prefab.AddComponent<PickupItem>().theTrigger = trigger.gameObject.AddComponent<PlayerTrigger>();
            var light = Make<partySpeakerLight>("Light", prefab.transform);
            light.gameObject.AddComponent<Light>();
            light.colors = new[] { Color.red, Color.green, Color.cyan, Color.magenta };
        }

        // ---- moving scenery and props

        static void SceneryProps()
        {
            // Make returns the component. Its gameObject is placed, and GetComponent takes the
            // component back for the fields set next.
            var train = SceneryAt(Make<TreinLeven>("TreinLeven", null).gameObject, new Vector3(0f, 0f, 40f)).GetComponent<TreinLeven>();
            train.treintje = Make("Treintje", train.transform, typeof(MeshRenderer));
            SceneryAt(Make<DreadFulAnimationAirplane>("Airplane", null).gameObject, new Vector3(0f, 80f, -500f));
            Make("Blimp", null, typeof(DOTweenPath), typeof(DOTWeenOnlyOnMaster));
            // The windmill's axis is Vector3.forward, with a speed of 45.
            var windmill = Make<RotateOverTime>("Windmill", null);
            windmill.axis = Vector3.forward;
            windmill.speed = 45f;
            Make<cubeRotate>("DiscoBall", null).RotateAmount = new Vector3(0f, 5f, 0f);
            var neon = Make<Blink>("NeonSign", null);
            // The neon child is created and handed over in the same Set call.
            Set(neon, "BlinkableGameObject", Make("Neon", neon.transform));

            var billboard = Make<MeshRenderer>("Billboard", null);
            billboard.sharedMaterial = new Material(Shader.Find("Standard")) { name = "Billboard" };
            var frames = new List<Texture2D>();
            for (int i = 0; i < 4; i++)
            {
                // There are four 4 x 4 textures, named with the index 0 to 3 appended.
                frames.Add(new Texture2D(4, 4) { name = "kontje" + i });
            }
            var sequencer = billboard.gameObject.AddComponent<PngSequencer>();
            Set(sequencer, "kontjes", frames);
            Set(sequencer, "renderer", billboard);

            // The field and the ball share the point (24, 3, 24). The field is a 2 x 2 x 2 trigger
            // around the ball.
            var field = SceneryAt(Make<BoxCollider>("SuckerField", null).gameObject, new Vector3(24f, 3f, 24f)).GetComponent<BoxCollider>();
            field.isTrigger = true;
            field.size = new Vector3(2f, 2f, 2f);
            var ball = SceneryAt(Make<Rigidbody>("SuckerBall", null).gameObject, new Vector3(24f, 3f, 24f)).GetComponent<Rigidbody>();
            ball.mass = 10f;
            Set(ball.gameObject.AddComponent<SuckerBall>(), "field", field);
            var attractor = ball.gameObject.AddComponent<Attractor>();
            Set(attractor, "ThisRigidbody", ball);
            // FindObjectOfType returns null if the scene has no GameManager yet. In that case the
            // field is set to null.
            Set(attractor, "gameManager", UnityEngine.Object.FindObjectOfType<GameManager>());

            // The railing is a solid box, not a trigger, of 1 x 2 x 2. It spans z 9 to 11.
            var railing = SceneryAt(Make<BoxCollider>("Railing", null).gameObject, new Vector3(-12f, 1f, 10f));
            railing.GetComponent<BoxCollider>().size = new Vector3(1f, 2f, 2f);
            railing.AddComponent<NietSpringen>();
            var warp = ScenerySpot("MoonWarp", new Vector3(-10f, 1f, 13f)).AddComponent<WarpToMoon>();
            // The landing point is at height 100. The moon surface below is 1 thick and centred at
            // 99.5, so its top face is exactly at 100.
            Set(warp, "WarpLocation", SceneryAt(Make("MoonLanding", null), new Vector3(0f, 100f, 300f)));
            var moon = SceneryAt(Make<BoxCollider>("MoonSurface", null).gameObject, new Vector3(0f, 99.5f, 300f));
            // The 40 x 40 surface spans x -20 to 20 and z 280 to 320 around the landing point.
            moon.GetComponent<BoxCollider>().size = new Vector3(40f, 1f, 40f);

            // The HUD: FPS counter, alpaca button, icon checkbox and an animated button; the
            // background is made last and moved to the back by forceObjectOrder.
            var hud = Make("HUD", null, typeof(RectTransform));
            var fps = Make("FPS", hud.transform, typeof(RectTransform), typeof(TextMeshProUGUI), typeof(fpsCounter));
            // The counter writes into the TextMeshProUGUI on its own object.
            fps.GetComponent<fpsCounter>()._fpsText = fps.GetComponent<TextMeshProUGUI>();
            var herd = Make("Alpacas", null);
            Make("Alpaca1", herd.transform);
            Make("Alpaca2", herd.transform);
            var bouncers = Make<AlpacaBouncers>("AlpacaBouncers", null);
            Set(bouncers, "Alpacas", herd);
            Set(bouncers, "btn", Make<AlpacaButton>("AlpacaButton", hud.transform));
            var check = Make("ShowNames", hud.transform, typeof(RectTransform), typeof(Toggle));
            var icon = Make<Image>("Icon", check.transform);
            // AddComponent creates the IconCheckbox once. The next two Set calls reach that same
            // instance through GetComponent.
            Set(check.AddComponent<IconCheckbox>(), "target", icon);
            Set(check.GetComponent<IconCheckbox>(), "unChecked", ScenerySprite("unchecked"));
            Set(check.GetComponent<IconCheckbox>(), "isChecked", ScenerySprite("checked"));
            Make("PartyButton", hud.transform, typeof(RectTransform), typeof(Button), typeof(UnityUIIsShit), typeof(ButtonAnimator))
                .GetComponent<ButtonAnimator>().animation = ButtonAnimator.ButtonAnimation.Zoom;
            // Background is created after the other HUD children, so it starts last among them.
            // Index 0 is the place it is set to.
            Make<forceObjectOrder>("Background", hud.transform).index = 0;
        }

        /// <summary>
        /// The pivot is centred, unlike the zero pivot of LauncherSprite in the launcher.
        /// </summary>
        static Sprite ScenerySprite(string name)
        {
            Sprite sprite = Sprite.Create(new Texture2D(4, 4), new Rect(0f, 0f, 4f, 4f), new Vector2(0.5f, 0.5f));
            sprite.name = name;
            return sprite;
        }

        /// <summary>
        /// Returns the same object, so placement can be chained into other calls.
        /// </summary>
        static GameObject SceneryAt(GameObject go, Vector3 position)
        {
            go.transform.position = position;
            return go;
        }

    }

    /// <summary>
    /// The engine's lighting seen as text: the ambient, reflection and fog values that the frame
    /// renders with, one line when they change by a visible step.
    /// </summary>
    public class SceneryLightingView : MonoBehaviour
    {
        /// <summary>
        /// shown starts as null, and the formatted text is never null, so the first frame always
        /// prints a line.
        /// </summary>
        string shown;

        void LateUpdate()
        {
            // InvariantCulture keeps the decimal point as "." in any locale. Ambient and
            // reflection are rounded to one decimal and fog to two. For example, a change of fog
            // from 0.030 to 0.034 still prints 0.03, so no line is written.
            string text = string.Format(System.Globalization.CultureInfo.InvariantCulture, "lighting: ambient {0:0.0} reflection {1:0.0} fog {2:0.00}",
                RenderSettings.ambientIntensity, RenderSettings.reflectionIntensity, RenderSettings.fogDensity);
            if (text != shown)
            {
                shown = text;
                HostOutput.Screen(text);
            }
        }
    }

    /// <summary>The strobe lights seen as text: one line per flash (a light that got brighter this frame).</summary>
    public class SceneryStrobeView : MonoBehaviour
    {
        /// <summary>
        /// Holds each light's intensity from the previous frame.
        /// </summary>
        readonly Dictionary<Light, float> last = new Dictionary<Light, float>();

        void LateUpdate()
        {
            foreach (Light light in GetComponentsInChildren<Light>())
            {
                float before;
                // A light seen for the first time has no entry, so it never counts as a flash on
                // its first frame. A rise from 0 to 8 is reported; a rise from 7.8 to 8 is not.
                if (last.TryGetValue(light, out before) && light.intensity > before + 0.5f)
                {
                    HostOutput.Screen("strobe " + light.name + " flashes");
                }
                // The entry is updated every frame, including frames with a flash, so a light held
                // at 8 reports only once.
                last[light] = light.intensity;
            }
        }
    }
}
