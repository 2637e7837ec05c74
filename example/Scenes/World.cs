// The world scene's base "1 - EWERK": the game manager with the networked player prefab (or the
// older TT avatar), ground, spawn and respawn points, the main camera, the announcement text, the
// Escape menu with its panels, the map and minimap, statistics, kill volumes and a portal.
using System;
using System.Collections.Generic;
using System.Reflection;
using Second.Poo;
using Photon.Pun;
using StandIn;
using TMPro;
using TorriRio;
using UnityEngine;
using UnityEngine.Animations;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scenes
    {
        static void BuildWorldBase()
        {
            // Ground 60 x 60 with its top at y = 0; walking past its edge falls off the world.
            var ground = Make<BoxCollider>("Ground", null);
            ground.center = new Vector3(0f, -0.5f, 0f);
            ground.size = new Vector3(60f, 1f, 60f);
            WorldPoint("PlayerStartPos", new Vector3(0f, 0f, 0f), "PlayerStartPos");
            GameObject compo = WorldPoint("CompoResetPos", new Vector3(20f, 0f, 20f), null);
            WorldPoint("SessionMarker", new Vector3(0f, 0f, 0f), "SessionMarker");
            // North of the compo position a kill volume, to its south the TT era's portal, to its east the edge.
            WorldBox("KillVolume", new Vector3(20f, 0f, 26f), new Vector3(4f, 4f, 2f), "KillVolume");
            var portal = WorldBox("Portal", new Vector3(20f, 1f, 12f), new Vector3(4f, 2f, 2f), null).gameObject.AddComponent<Portal>();
            portal.destination = WorldPoint("PortalExit", new Vector3(-20f, 1f, -10f), null).transform;

            var camera = Make<Camera>("MainCamera", null);
            camera.tag = "MainCamera";
            camera.transform.position = new Vector3(0f, 2f, -4f);

            var canvas = Make("Canvas", null, typeof(RectTransform), typeof(EventSystem));
            var announcement = Make("Announcement", canvas.transform, typeof(RectTransform), typeof(TextMeshProUGUI), typeof(Announcement));
            announcement.GetComponent<TextMeshProUGUI>().enabled = false;
            var help = WorldPanel("HelpOverlay", canvas.transform);
            WorldText("Text", help.transform, "WASD walk, Shift walk or run, Space jump, 0-9 emotes, F5 respawn, F6 compo, F7 set marker, F8 restore");
            Make<HelpToggle>("HelpToggle", canvas.transform).helpPanel = help;
            var manager = Make<GameManager>("GameManager", null);
            manager.loadSettings = WorldMenu(canvas.transform, portal.gameObject, compo);
            // The quit panel's way back to the launcher: leaving the room.
            WorldButton("LeaveButton", canvas.transform.Find("Menu/Quit"), manager.LeaveRoom);
            GameObject player = WorldPlayer();
            ChatPlayerParts(player);
            DrinksPlayerParts(player);
            SceneryPlayerParts(player);
            GameObject tt = WorldTTPlayer();
            manager.playerPrefab = UseTTAvatar ? tt : player;
            Remote.AvatarPrefab = manager.playerPrefab.name;
        }

        static GameObject WorldPoint(string name, Vector3 position, string tag)
        {
            GameObject go = Make(name, null);
            go.transform.position = position;
            if (tag != null)
            {
                go.tag = tag;
            }
            return go;
        }

        static BoxCollider WorldBox(string name, Vector3 position, Vector3 size, string tag)
        {
            var box = WorldPoint(name, position, tag).AddComponent<BoxCollider>();
            box.size = size;
            box.isTrigger = true;
            return box;
        }

        static Text WorldText(string name, Transform parent, string text)
        {
            var go = Make(name, parent, typeof(RectTransform), typeof(Text));
            go.GetComponent<Text>().text = text;
            return go.GetComponent<Text>();
        }

        static Button WorldButton(string name, Transform parent, UnityAction action)
        {
            var button = Make(name, parent, typeof(RectTransform), typeof(Button)).GetComponent<Button>();
            button.onClick.AddListener(action);
            return button;
        }

        static GameObject WorldPanel(string name, Transform parent)
        {
            var go = Make(name, parent, typeof(RectTransform));
            go.SetActive(false);
            return go;
        }

        static Material WorldMaterial(string name)
        {
            return new Material(Shader.Find("Standard")) { name = name };
        }

        static Sprite WorldSprite()
        {
            return Sprite.Create(new Texture2D(4, 4), new Rect(0f, 0f, 4f, 4f), new Vector2(0.5f, 0.5f));
        }

        // ---- the Escape menu, its panels, the map and minimap

        static SettingsManager WorldMenu(Transform canvas, params GameObject[] pinObjects)
        {
            var menu = Make("Menu", canvas, typeof(RectTransform));
            var handler = menu.AddComponent<MenuHandler>();
            var controls = Make<UIControls>("UIControls", canvas);
            controls.menu = menu;
            Set(controls, "menuHandler", handler);

            handler.Map = WorldPanel("Map", menu.transform);
            handler.Stats = WorldPanel("Stats", menu.transform);
            handler.Settings = WorldPanel("Settings", menu.transform);
            handler.Stream = WorldPanel("Stream", menu.transform);
            handler.Help = WorldPanel("Help", menu.transform);
            handler.Mod = WorldPanel("Mod", menu.transform);
            handler.Quit = WorldPanel("Quit", menu.transform);
            WorldButton("MapButton", menu.transform, handler.ShowMap);
            WorldButton("StatsButton", menu.transform, handler.ShowStats);
            WorldButton("SettingsButton", menu.transform, handler.ShowSettings);
            WorldButton("StreamButton", menu.transform, handler.ShowStream);
            WorldButton("HelpButton", menu.transform, handler.ShowHelp);
            var modButton = WorldButton("ModButton", menu.transform, handler.ShowMod);
            WorldButton("QuitButton", menu.transform, handler.ShowQuit);
            WorldButton("CloseButton", menu.transform, controls.CloseMenu);
            menu.AddComponent<ModeratorButtons>().modButton = modButton.gameObject;

            WorldText("Text", handler.Help.transform, "Walk with WASD, look with the mouse, Tab to chat, Escape for this menu.");
            WorldText("Text", handler.Quit.transform, "Leaving already?");
            var quit = handler.Quit.AddComponent<Quit>();
            WorldButton("YesButton", handler.Quit.transform, quit.QuitApplication);
            WorldButton("NoButton", handler.Quit.transform, controls.CloseMenu);

            var stats = handler.Stats.AddComponent<MenuStatistics>();
            foreach (string field in new[] { "okkies", "timetrial", "timetrial2", "timetrial3", "timetrial4" })
            {
                Set(stats, field, WorldText(field, handler.Stats.transform, ""));
            }

            var settings = handler.Settings.AddComponent<SettingsManager>();
            settings.sfxVolume = WorldSlider("SFXVolume", handler.Settings.transform, 0f, 1f);
            settings.mouseXSensitivity = WorldSlider("MouseXSensitivity", handler.Settings.transform, 0.1f, 5f);
            settings.mouseYSensitivity = WorldSlider("MouseYSensitivity", handler.Settings.transform, 0.1f, 5f);
            settings.bloom = WorldSlider("Bloom", handler.Settings.transform, 0f, 2f);
            settings.pushToTalk = Make("PushToTalk", handler.Settings.transform, typeof(RectTransform), typeof(Toggle)).GetComponent<Toggle>();
            settings.fullscreen = Make("Fullscreen", handler.Settings.transform, typeof(RectTransform), typeof(Toggle)).GetComponent<Toggle>();
            settings.windowedWidth = Make("WindowedWidth", handler.Settings.transform, typeof(RectTransform), typeof(InputField)).GetComponent<InputField>();
            settings.windowedHeight = Make("WindowedHeight", handler.Settings.transform, typeof(RectTransform), typeof(InputField)).GetComponent<InputField>();

            // The big map: map units are world metres mirrored, pins follow their objects.
            var overlay = handler.Map.AddComponent<MapOverlay>();
            var zoom = Make("Zoom", handler.Map.transform, typeof(RectTransform));
            var pan = Make("Pan", zoom.transform, typeof(RectTransform));
            overlay.MapScale = 10f;
            overlay.PlayerPin = Make("PlayerPin", pan.transform, typeof(RectTransform));
            overlay.pinObjects = pinObjects;
            overlay.pins = Array.ConvertAll(pinObjects, o => Make(o.name + "Pin", pan.transform, typeof(RectTransform)));
            var mouse = handler.Map.AddComponent<MapMouseHandler>();
            mouse.Zoom = zoom;
            mouse.Pan = pan;
            mouse.Overlay = overlay;
            mouse.zoomStepSize = 0.5f;
            WorldButton("ZoomInButton", handler.Map.transform, mouse.ZoomIn);
            WorldButton("ZoomOutButton", handler.Map.transform, mouse.ZoomOut);
            WorldButton("CenterButton", handler.Map.transform, mouse.CenterCamera);

            // The minimap: a camera looking down from a rig whose local x and y are world x and z.
            var rig = Make("MiniMapRig", null);
            rig.transform.position = new Vector3(0f, 100f, 0f);
            rig.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
            var miniCamera = Make<Camera>("MiniMapCamera", rig.transform);
            miniCamera.orthographicSize = 20f;
            miniCamera.targetTexture = new RenderTexture(256, 256, 16);
            var mini = Make("MiniMap", handler.Map.transform, typeof(RectTransform), typeof(MiniMapCameraController));
            ((RectTransform)mini.transform).sizeDelta = new Vector2(256f, 256f);
            var miniMap = mini.GetComponent<MiniMapCameraController>();
            Set(miniMap, "cameraBounds", new Rect(-50f, -50f, 100f, 100f));
            Set(miniMap, "cameraTransform", miniCamera.transform);
            Set(miniMap, "camera", miniCamera);
            Set(miniMap, "minZoom", 5f);
            Set(miniMap, "zoomSpeed", 100f);
            Set(miniMap, "panSpeed", 2f);
            var trigger = mini.GetComponent<EventTrigger>();
            WorldTrigger(trigger, EventTriggerType.BeginDrag, miniMap.OnDragStart);
            WorldTrigger(trigger, EventTriggerType.Drag, miniMap.OnMouseDrag);
            WorldTrigger(trigger, EventTriggerType.Scroll, miniMap.OnScroll);
            WorldButton("FocusButton", mini.transform, miniMap.FocusOnPlayer);
            WorldButton("ZoomInButton", mini.transform, () => miniMap.ZoomStep(100f));
            WorldButton("ZoomOutButton", mini.transform, () => miniMap.ZoomStep(-100f));
            return settings;
        }

        static Slider WorldSlider(string name, Transform parent, float min, float max)
        {
            var slider = Make(name, parent, typeof(RectTransform), typeof(Slider)).GetComponent<Slider>();
            slider.minValue = min;
            slider.maxValue = max;
            return slider;
        }

        static void WorldTrigger(EventTrigger trigger, EventTriggerType type, UnityAction<BaseEventData> action)
        {
            var entry = new EventTrigger.Entry { eventID = type };
            entry.callback.AddListener(action);
            trigger.triggers.Add(entry);
        }

        // ---- the networked player prefab

        static GameObject WorldPlayer()
        {
            GameObject player = EngineHost.NewPrefab("Player");
            EngineHost.RegisterResource(player.name, player);
            var view = player.AddComponent<PhotonView>();
            var cc = player.AddComponent<CharacterController>();
            cc.center = new Vector3(0f, 1f, 0f);
            player.AddComponent<Rigidbody>().isKinematic = true;
            var listener = player.AddComponent<AudioListener>();
            var audio = player.AddComponent<AudioSource>();

            var yaw = Make("CameraYaw", player.transform);
            var pitch = Make("CameraPitch", yaw.transform);
            pitch.transform.localPosition = new Vector3(0f, 1.6f, 0f);
            Transform[] anchors =
            {
                WorldAnchor("ZoomFirstPerson", pitch.transform, new Vector3(0f, 0f, 0.2f)),
                WorldAnchor("ZoomNear", pitch.transform, new Vector3(0f, 0.3f, -3f)),
                WorldAnchor("ZoomFar", pitch.transform, new Vector3(0f, 1f, -7f)),
            };

            var characters = Make("Characters", player.transform);
            var charactersView = characters.AddComponent<PhotonView>();
            var transformView = characters.AddComponent<CustomTransformView>();
            var kut = characters.AddComponent<KutPhoton>();
            kut.scene = "";
            var constraint = characters.AddComponent<ParentConstraint>();
            constraint.AddSource(new ConstraintSource { weight = 1f });
            constraint.enabled = false;
            charactersView.ObservedComponents = new List<Component> { transformView, kut };

            var human = Make<Animator>("Human", characters.transform);
            var body = Make<SkinnedMeshRenderer>("Body", human.transform);
            body.sharedMaterials = new[] { WorldMaterial("Skin"), WorldMaterial("Shirt"), WorldMaterial("Pants") };
            var hairs = new List<GameObject>();
            var hairRenderers = new List<MeshRenderer>();
            for (int i = 0; i < 4; i++)
            {
                var hair = Make<MeshRenderer>("Hair" + i, human.transform);
                hair.sharedMaterial = WorldMaterial("Hair");
                hairs.Add(hair.gameObject);
                hairRenderers.Add(hair);
            }
            var beards = new List<GameObject> { Make("Beard0", human.transform), Make("Beard1", human.transform) };
            var female = Make("Female", human.transform);
            var male = Make("Male", human.transform);
            male.SetActive(false);
            var label = Make("Label", characters.transform);
            label.AddComponent<TextMeshPro>();
            label.transform.localPosition = new Vector3(0f, 2.2f, 0f);
            var cart = Make("GolfCart", characters.transform);
            cart.SetActive(false);
            var flashlight = Make<Light>("Flashlight", characters.transform);
            flashlight.enabled = false;

            var movement = player.AddComponent<PlayerMovement>();
            movement.cameraYaw = yaw.transform;
            var animator = player.AddComponent<PlayerAnimator>();
            Set(animator, "mover", movement);
            Set(animator, "animator", human);
            Set(animator, "cameraYaw", yaw.transform);
            Set(animator, "modelTransform", human.transform);
            var look = player.AddComponent<CameraInputControl>();
            Set(look, "cameraYaw", yaw.transform);
            Set(look, "cameraPitch", pitch.transform);
            var zoom = player.AddComponent<CameraZoomControl>();
            Set(zoom, "cameraZoomLevels", WorldZoomLevels(anchors));
            Set(zoom, "hideInFirstPerson", new[] { human.gameObject });
            zoom.zoomLevel = 1f;
            var drinks = player.AddComponent<PlayerDrinks>();
            Set(drinks, "animator", human);
            Set(drinks, "cameraTransform", pitch.transform);
            Set(drinks, "audioSource", audio);
            player.AddComponent<Respawn>().messages = new string[0];
            var setup = player.AddComponent<PlayerRemoteSetup>();
            Set(setup, "theAudioListener", listener);
            Set(setup, "aids2", new List<GameObject> { human.gameObject });
            Set(setup, "remotePlayerMarkerMaterial", WorldMaterial("RemoteMarker"));
            var look2 = player.AddComponent<PlayerCustomization>();
            Set(look2, "rootScaler", human.transform);
            Set(look2, "hairStyles", hairs);
            Set(look2, "hairRenderers", hairRenderers.ToArray());
            Set(look2, "facialHairStyles", beards);
            Set(look2, "blendShapedMesh", body);
            Set(look2, "shirtLogos", WorldIcons("Logo", 3));
            Set(look2, "pantsPatterns", WorldIcons("Pants", 3));
            Set(player.AddComponent<PlayerLabel>(), "label", label);
            var gta = player.AddComponent<PlayerGTA>();
            Set(gta, "parentConstraint", constraint);
            Set(gta, "cameraYaw", yaw.transform);
            Set(gta, "animator", human);
            Set(gta, "kutPhoton", kut);
            Set(gta, "characters", characters);
            Set(gta, "pc", look2);
            gta.carModels = new List<GameObject> { cart };
            gta.humanModel = human.gameObject;
            kut.mode = gta;
            var light = player.AddComponent<PlayerFlashlight>();
            Set(light, "lightSource", flashlight);
            Set(light, "photonView", view);
            Set(light, "playerGta", gta);
            player.AddComponent<BodilyFunction>();
            Set(player.GetComponent<BodilyFunction>(), "audioSource", audio);
            player.AddComponent<TalkingHeads>();
            var alive = player.AddComponent<TTStayinAlive>();
            alive.photonView = view;
            alive.animator = human;
            alive.snorren = new GameObject[0];
            // The hair is PlayerCustomization's: TTStayinAlive rolls no colour over it.
            alive.hairMaterials = new MeshRenderer[0];
            var ttCamera = player.AddComponent<TTCameraLogic>();
            ttCamera.cameraTransform = pitch.transform;
            ttCamera.modelTransforms = new[] { female.transform, male.transform };
            player.AddComponent<RPCHandler>();
            view.ObservedComponents = new List<Component> { alive, player.GetComponent<BodilyFunction>() };
            return player;
        }

        static Transform WorldAnchor(string name, Transform parent, Vector3 position)
        {
            var go = Make(name, parent);
            go.transform.localPosition = position;
            return go.transform;
        }

        /// <summary>CameraZoomControl's private CameraState array, one state per anchor (the first is first person).</summary>
        static Array WorldZoomLevels(Transform[] anchors)
        {
            Type type = typeof(CameraZoomControl).GetNestedType("CameraState", BindingFlags.NonPublic);
            Array states = Array.CreateInstance(type, anchors.Length);
            for (int i = 0; i < anchors.Length; i++)
            {
                object state = Activator.CreateInstance(type);
                Set(state, "anchor", anchors[i]);
                Set(state, "fov", i == 0 ? 75f : 60f);
                Set(state, "mode", i == 0 ? CameraZoomControl.CameraMode.FirstPerson : CameraZoomControl.CameraMode.ThirdPerson);
                Set(state, "smoothTransition", true);
                states.SetValue(state, i);
            }
            return states;
        }

        static List<PlayerCustomizationWidget.IconElement> WorldIcons(string label, int count)
        {
            var icons = new List<PlayerCustomizationWidget.IconElement>();
            for (int i = 0; i < count; i++)
            {
                icons.Add(new PlayerCustomizationWidget.IconElement { icon = WorldSprite(), label = label + i });
            }
            return icons;
        }

        // ---- the older TT avatar

        static GameObject WorldTTPlayer()
        {
            GameObject tt = EngineHost.NewPrefab("TTPlayer");
            EngineHost.RegisterResource(tt.name, tt);
            var view = tt.AddComponent<PhotonView>();
            tt.AddComponent<CharacterController>().center = new Vector3(0f, 1f, 0f);
            tt.AddComponent<Rigidbody>().isKinematic = true;
            var networkCollider = tt.AddComponent<BoxCollider>();
            networkCollider.enabled = false;
            var listener = tt.AddComponent<AudioListener>();
            var yaw = Make("CameraYaw", tt.transform);
            var camera = Make("FirstPersonCamera", yaw.transform);
            camera.transform.localPosition = new Vector3(0f, 1.6f, 0f);
            var model = Make<Animator>("Model", tt.transform);
            var female = Make("Female", model.transform);
            var male = Make("Male", model.transform);
            male.SetActive(false);
            var label = Make("Label", tt.transform);
            label.AddComponent<TextMeshPro>();
            var cart = Make("GolfCart", tt.transform);
            cart.SetActive(false);

            var logic = tt.AddComponent<TTPlayerLogic>();
            logic.cameraYaw = yaw.transform;
            logic.modelTransform = model.transform;
            logic.photonView = view;
            logic.audioListener = listener;
            logic.networkCollider = networkCollider;
            var ttCamera = tt.AddComponent<TTCameraLogic>();
            ttCamera.cameraTransform = camera.transform;
            ttCamera.modelTransforms = new[] { female.transform, male.transform };
            ttCamera.localPlayerModelLayer = 8;
            var alive = tt.AddComponent<TTStayinAlive>();
            alive.photonView = view;
            alive.animator = model;
            alive.snorren = new GameObject[0];
            alive.hairMaterials = new MeshRenderer[0];
            var look = tt.AddComponent<CameraInputControl>();
            Set(look, "photonViewOverride", view);
            Set(look, "cameraYaw", yaw.transform);
            Set(look, "cameraPitch", camera.transform);
            Set(tt.AddComponent<PlayerLabel>(), "label", label);
            var drinks = tt.AddComponent<PlayerDrinks>();
            Set(drinks, "animator", model);
            Set(drinks, "cameraTransform", camera.transform);
            Set(drinks, "audioSource", tt.AddComponent<AudioSource>());
            Set(drinks, "vomit", Make<ParticleSystem>("Vomit", tt.transform));
            Set(drinks, "propLocator", Make("PropLocator", model.transform).transform);
            Set(drinks, "slurpSounds", new[] { Clip("Slurp", 1f) });
            tt.AddComponent<Respawn>().messages = new string[0];
            // Respawn asks PlayerGTA for the mode: the TT avatar keeps one that never drives.
            var gta = tt.AddComponent<PlayerGTA>();
            Set(gta, "animator", model);
            Set(gta, "characters", model.gameObject);
            gta.carModels = new List<GameObject> { cart };
            gta.humanModel = model.gameObject;
            view.ObservedComponents = new List<Component> { alive };
            return tt;
        }
    }
}
