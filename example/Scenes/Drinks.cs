// This part of the world scene: the bars of both kinds and the Dubmarine with their drinks, the
// camera's post-processing, bodily functions, the secret okkies, the vehicles (car models, the golf
// cart, no-drive volumes, the UFO), a time trial and the photobooth.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using EVP;
using StandIn;
using TorriRio;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>
        /// BuildDrinks needs a "MainCamera" object in the scene, and it draws on the world base's
        /// WorldMaterial, WorldBox and Clip.
        /// </summary>
        static void BuildDrinks()
        {
            // Drinks: name, drunkenness per swig, swigs.
            GameObject beer = DrinksBottle("Beer", 0.1f, 4);
            // Each drink is a prefab with DrinkInfo's per-swig amount and swig count. Beer and
            // Pils have 4 swigs of 0.1, Wine 3 of 0.15 and Schnapps 1 of 0.2.
            GameObject pils = DrinksBottle("Pils", 0.1f, 4);
            GameObject wine = DrinksBottle("Wine", 0.15f, 3);
            GameObject schnapps = DrinksBottle("Schnapps", 0.2f, 1);

            // The bars stand beside the start; their trigger volumes let rays pass.
            var bar = DrinksVolume("Bar", new Vector3(6f, 1f, 0f), new Vector3(4f, 2f, 4f)).AddComponent<TorriRio.BarInstance>();
            Set(bar, "beerBottlePrefabs", new[] { beer, pils });
            bar.beerOpen = DrinksAudio(bar.gameObject, "BeerOpen", 0.5f);
            // The old bar is the BarInstance type in the global namespace, unlike the TorriRio one
            // above, and it offers wine only.
            var oldBar = DrinksVolume("OldBar", new Vector3(-6f, 1f, 0f), new Vector3(4f, 2f, 4f)).AddComponent<global::BarInstance>();
            Set(oldBar, "beerBottlePrefabs", new[] { wine });
            var dub = DrinksVolume("Dubmarine", new Vector3(12f, 1f, 0f), new Vector3(4f, 2f, 4f)).AddComponent<Dubmarine>();
            Set(dub, "beerBottlePrefabs", new[] { schnapps });
            dub.schnappsTime = 5f;

            // The camera: the post-processing passes (18 bloom, 19 exposure, 20 drunk), the vehicle camera.
            GameObject camera = GameObject.Find("MainCamera");
            // The stack has 21 passes. Indices 18, 19 and 20 get the Bloom, Exposure and Drunk
            // materials and the rest Pass0 to Pass17. DrinksPostProcessingView reads exactly
            // indices 18 to 20.
            var stack = camera.AddComponent<PostProcessingStack>();
            stack.stack = new PostProcessingStack.Pass[21];
            for (int i = 0; i < stack.stack.Length; i++)
            {
                string pass = i == 18 ? "Bloom" : i == 19 ? "Exposure" : i == 20 ? "Drunk" : "Pass" + i;
                stack.stack[i] = new PostProcessingStack.Pass { mtl = WorldMaterial(pass) };
            }
            // The vehicle camera controller is present but starts disabled.
            camera.AddComponent<VehicleCameraController>().enabled = false;
            camera.AddComponent<DrinksPostProcessingView>();

            BuildDrinksOkkies();

            // Where driving is not allowed (behind the start, and where the road ends), and the UFO.
            DrinksVolume("NoDriving", new Vector3(0f, 2f, -10f), new Vector3(8f, 6f, 4f)).tag = "NoDriving";
            DrinksVolume("NoDrivingRoadEnd", new Vector3(0f, 3f, 95f), new Vector3(12f, 8f, 10f)).tag = "NoDriving";
            // A null parent puts the UFO at the scene root; it is found by its "UFO" tag.
            var ufo = Make<MeshRenderer>("UFO", null);
            ufo.tag = "UFO";
            ufo.transform.position = new Vector3(24f, 10f, 0f);

            // The time trial on the road straight ahead of the start: start, one checkpoint, finish.
            var road = Make<BoxCollider>("Road", null);
            // The road box spans x -5 to 5 and z 30 to 100, with its top face at y 0.
            road.center = new Vector3(0f, -0.5f, 65f);
            road.size = new Vector3(10f, 1f, 70f);
            var track = Make<TimeTrialTrack>("TimeTrial", null);
            // The gates stand at z 12, 40 and 70 and are named Start, Checkpoint1 and Finish. A
            // middle gate's name takes its index.
            float[] marks = { 12f, 40f, 70f };
            var checkpoints = new TimeTrialCheckpoint[marks.Length];
            for (int i = 0; i < marks.Length; i++)
            {
                GameObject go = DrinksVolume(i == 0 ? "Start" : i == marks.Length - 1 ? "Finish" : "Checkpoint" + i, new Vector3(0f, 1.5f, marks[i]), new Vector3(10f, 3f, 1f));
                // Passing true keeps each gate's world position while it moves under the track.
                go.transform.SetParent(track.transform, true);
                checkpoints[i] = go.AddComponent<TimeTrialCheckpoint>();
            }
            Set(track, "checkpointsInOrder", checkpoints);

            // The photobooth with its own camera rendering into a texture, the flash and the shutter.
            var booth = DrinksVolume("Photoboot", new Vector3(-6f, 1f, 6f), new Vector3(4f, 2f, 4f)).AddComponent<Photoboot>();
            booth.photobootCamera = Make<Camera>("PhotobootCamera", booth.transform);
            // The photobooth camera renders into a 64x48 texture with a 24-bit depth buffer. It
            // starts disabled and the flash starts dark.
            booth.photobootCamera.targetTexture = new RenderTexture(64, 48, 24);
            booth.photobootCamera.enabled = false;
            booth.flash = Make<Light>("Flash", booth.transform);
            booth.flash.intensity = 0f;
            booth.sfx = DrinksAudio(booth.gameObject, "Shutter", 0.5f);
            booth.showForPhoto = new GameObject[0];
        }

        /// <summary>This part's pieces of the player prefab (called by the world base).</summary>
        static void DrinksPlayerParts(GameObject player)
        {
            // On the Player layer, which the okkie sniper's ray passes.
            player.layer = LayerMask.NameToLayer("Player");
            // The player prefab must already hold Characters/Human and a PlayerDrinks, or the
            // lookups give null.
            Transform human = player.transform.Find("Characters/Human");
            var vomit = Make<ParticleSystem>("Vomit", human);
            var pee = Make<ParticleSystem>("Pee", human);
            var drinks = player.GetComponent<PlayerDrinks>();
            var hand = Make("PropLocator", human);
            hand.transform.localPosition = new Vector3(0.3f, 1.2f, 0.3f);
            // The prop hand sits 0.3 to the side and front, and 1.2 up, of Human.
            Set(drinks, "propLocator", hand.transform);
            Set(drinks, "slurpSounds", new[] { Clip("Slurp", 1f) });
            Set(drinks, "vomit", vomit);
            Set(drinks, "soberRate", 20f);
            Set(drinks, "vomitEfficiency", 0.1f);

            // Pee follows its button (P); vomiting (V) lasts at most 2 s, then needs 3 s released.
            Type kind = typeof(BodilyFunction).GetNestedType("Function", BindingFlags.NonPublic);
            Array functions = Array.CreateInstance(kind, 2);
            // Each row gives inputName, fluid, maxDuration and timeout. Pee's zeros give no limit
            // and no pause, while Vomit gets 2 and 3. Each sound clip is named after the input, as
            // in "PeeSound".
            object[,] rows = { { "Pee", pee, 0f, 0f }, { "Vomit", vomit, 2f, 3f } };
            for (int i = 0; i < 2; i++)
            {
                object f = Activator.CreateInstance(kind);
                Set(f, "inputName", rows[i, 0]);
                Set(f, "fluid", rows[i, 1]);
                Set(f, "maxDuration", rows[i, 2]);
                Set(f, "timeout", rows[i, 3]);
                Set(f, "sfxLoop", Clip(rows[i, 0] + "Sound", 2f));
                functions.SetValue(f, i);
            }
            // Remote.Move reads this field and each entry's inputName. For each function, a "move"
            // line sends true when the function's name, "Pee" or "Vomit", is among the line's
            // extra words.
            Set(player.GetComponent<BodilyFunction>(), "functions", functions);

            // The car models the avatar sits in, unlocked by okkies; the first is the golf cart.
            var gta = player.GetComponent<PlayerGTA>();
            Transform characters = player.transform.Find("Characters");
            // Order matters: index 0 is the golf cart, which needs no okkies and is the only car
            // with nitro. The tractor needs 8 okkies and the panzer 42.
            gta.carModels = new List<GameObject>
            {
                DrinksCar(characters.Find("GolfCart").gameObject, 0, true),
                DrinksCar(Make("Tractor", characters), 8, false),
                DrinksCar(Make("Panzer", characters), 42, false),
            };
            // The four wheel transforms are made under the golf cart and stored in the PlayerGTA
            // fields of the same names.
            foreach (string wheel in new[] { "wheel_f_l", "wheel_f_r", "wheel_b_l", "wheel_b_r" })
            {
                Set(gta, wheel, Make(wheel, gta.carModels[0].transform).transform);
            }
            Set(gta, "golfCartPrefab", DrinksCartPrefab());
        }

        /// <summary>The golf cart that PlayerGTA drives, its dashboard with the nitro gauge.</summary>
        static GameObject DrinksCartPrefab()
        {
            GameObject cart = EngineHost.NewPrefab("Cart");
            // The collider's center at 0.6 and height 1.2 put the cart's box between y 0 and 1.2.
            cart.AddComponent<Rigidbody>().drag = 0.2f;
            var cartBox = cart.AddComponent<BoxCollider>();
            cartBox.center = new Vector3(0f, 0.6f, 0f);
            cartBox.size = new Vector3(1.4f, 1.2f, 2.4f);
            var controller = cart.AddComponent<VehicleController>();
            // The controller gets four new Wheel entries, and VehicleDamage gets four empty mesh
            // slots.
            controller.wheels = new[] { new Wheel(), new Wheel(), new Wheel(), new Wheel() };
            cart.AddComponent<VehicleDamage>().meshes = new MeshFilter[4];
            cart.AddComponent<VehicleVisualEffects>();
            cart.AddComponent<VehicleStandardInput>();
            var nitro = cart.AddComponent<VehicleNitro>();
            nitro.afterBurnerAudioSource = DrinksAudio(cart, "AfterBurner", 2f);
            var dash = Make("Dashboard", cart.transform, typeof(RectTransform));
            // The nitro gauge and its two fade images are children of the cart's Dashboard.
            Set(nitro, "gaugeSlider", Make("NitroGauge", dash.transform, typeof(RectTransform)).AddComponent<Slider>());
            Set(nitro, "gaugeImageFade0", Make("GaugeFade0", dash.transform, typeof(RectTransform)).AddComponent<Image>());
            Set(nitro, "gaugeImageFade1", Make("GaugeFade1", dash.transform, typeof(RectTransform)).AddComponent<Image>());
            var particles = cart.AddComponent<VehicleParticles>();
            particles.skid = DrinksAudio(cart, "Skid", 1f);
            particles.handbrake = Make<ParticleSystem>("HandbrakeSmoke", cart.transform);
            particles.nitro = Make<ParticleSystem>("NitroFlame", cart.transform);
            var sound = cart.AddComponent<VehicleSound>();
            sound.doors = DrinksAudio(cart, "Doors", 1f);
            sound.engine1 = DrinksAudio(cart, "Engine", 3f);
            sound.brake = DrinksAudio(cart, "Brake", 1f);
            sound.hit = DrinksAudio(cart, "Hit", 1f);
            cart.AddComponent<VehicleInputDisable>();
            var firstPerson = cart.AddComponent<VehicleFirstPerson>();
            firstPerson.firstPersonPos = Make("FirstPersonPos", cart.transform).transform;
            firstPerson.firstPersonPos.localPosition = new Vector3(-0.3f, 1.5f, 0f);
            cart.AddComponent<GolfCartLights>();
            return cart;
        }

        static GameObject DrinksCar(GameObject car, int okkiesNeeded, bool hasNitro)
        {
            // Each car model starts inactive and gets its seat, logo, windshield, steering and
            // light children.
            car.SetActive(false);
            car.AddComponent<MeshFilter>();
            var properties = car.AddComponent<VehicleProperties>();
            properties.okkiesNeeded = okkiesNeeded;
            properties.hasNitro = hasNitro;
            // Only a car with nitro gets a pun.
            properties.nitropuns = hasNitro ? new[] { "Fore!" } : new string[0];
            foreach (string part in new[] { "seat_b", "MelsaVo_Logo", "windshield" })
            {
                Make<MeshFilter>(part, car.transform);
            }
            Make("Steer", car.transform);
            var lights = Make("lights", car.transform);
            Make<MeshRenderer>("headLights", lights.transform);
            Make<Light>("front", lights.transform);
            Make<Light>("back", lights.transform);
            return car;
        }

        // 50 okkies: two at eye height 3 m left and right of the start's view, the rest high up.
        static void BuildDrinksOkkies()
        {
            // The sniper shares the root's AudioSource object and its single "Ooh" sound.
            var root = Make("SecretOkkies", null, typeof(AudioSource));
            var sniper = root.AddComponent<SecretOkkieSniper>();
            sniper.okkieSounds = new[] { Clip("Ooh", 1f) };
            for (int i = 0; i < 50; i++)
            {
                // The D2 format names the okkies Okkie01 to Okkie50, so they sort in creation
                // order.
                var okkie = Make("Okkie" + (i + 1).ToString("D2"), root.transform);
                okkie.tag = "Okkie";
                // Okkies 0 and 1 stand at (-3, 1.9, 8) and (3, 1.9, 8). The rest fill a grid at
                // height 12 with x = -27 + (i % 10) * 6 and z = -24 + (i / 10) * 12. For example i
                // = 2 gives (-15, 12, -24) and i = 49 gives (27, 12, 24).
                okkie.transform.position = i < 2 ? new Vector3(6f * i - 3f, 1.9f, 8f) : new Vector3(-27f + (i % 10) * 6f, 12f, -24f + (i / 10) * 12f);
                var golden = Make<Okkie>("Golden", okkie.transform);
                // The PressE prompt and the Found marker both start hidden.
                golden.interactable = Make("PressE", golden.transform);
                golden.interactable.SetActive(false);
                Set(golden.gameObject.AddComponent<OkkieShake>(), "okkie", golden);
                var bobble = golden.gameObject.AddComponent<Bobble>();
                bobble.rotateX = 15f;
                bobble.translateY = 0.1f;
                Make("Found", okkie.transform).SetActive(false);
                var hitbox = Make<BoxCollider>("Hitbox", okkie.transform);
                hitbox.size = new Vector3(1.5f, 1.5f, 1.5f);
                hitbox.isTrigger = true;
                // Each hitbox is a 1.5 m trigger cube on the SecretOkkie layer.
                hitbox.gameObject.layer = LayerMask.NameToLayer("SecretOkkie");
            }
        }

        static GameObject DrinksBottle(string name, float perSwig, int swigs)
        {
            GameObject bottle = EngineHost.NewPrefab(name);
            var info = bottle.AddComponent<DrinkInfo>();
            info.drunkenPerSwig = perSwig;
            info.numSwigs = swigs;
            var box = bottle.AddComponent<BoxCollider>();
            box.size = new Vector3(0.1f, 0.3f, 0.1f);
            // The bottle's collider is made disabled.
            box.enabled = false;
            bottle.AddComponent<MeshRenderer>();
            return bottle;
        }

        /// <summary>A trigger volume on the "Ignore Raycast" layer.</summary>
        static GameObject DrinksVolume(string name, Vector3 position, Vector3 size)
        {
            GameObject go = WorldBox(name, position, size, null).gameObject;
            // Physics raycasts skip the Ignore Raycast layer by default, so these volumes do not
            // block rays.
            go.layer = LayerMask.NameToLayer("Ignore Raycast");
            return go;
        }

        static AudioSource DrinksAudio(GameObject owner, string clip, float seconds)
        {
            // Each call adds another AudioSource, so an owner can carry several. None of them
            // plays on awake.
            var source = owner.AddComponent<AudioSource>();
            source.playOnAwake = false;
            source.clip = Clip(clip, seconds);
            return source;
        }
    }

    /// <summary>
    /// The engine's post-processing on the main camera, seen as text: it renders the DrunkenEffects
    /// effect as the post-processing layer would and shows the passes' values when they change.
    /// </summary>
    public class DrinksPostProcessingView : MonoBehaviour
    {
        readonly DrunkenEffectsRenderer drunken = new DrunkenEffectsRenderer();
        /// <summary>
        /// shown holds the last drunkenness printed and starts at 0, so a sober start prints
        /// nothing.
        /// </summary>
        float shown;

        void LateUpdate()
        {
            // Nothing is shown until a local player with PlayerDrinks exists.
            if (TTStayinAlive.LocalPlayerInstance == null || TTStayinAlive.LocalPlayerInstance.GetComponent<PlayerDrinks>() == null)
            {
                return;
            }
            // A new context each frame renders the effect once. Its uDrunkenness is then read back
            // from the DrunkenEffects shader's property sheet.
            var context = new PostProcessRenderContext();
            drunken.Render(context);
            float effect = context.propertySheets.Get(Shader.Find("Postal/DrunkenEffects")).properties.GetFloat("uDrunkenness");
            // One line per 0.05 of drunkenness, and when it is back to sober.
            if (Mathf.Abs(effect - shown) < 0.05f && !(effect == 0f && shown != 0f))
            {
                return;
            }
            shown = effect;
            // Indices 18, 19 and 20 are the Bloom, Exposure and Drunk passes that BuildDrinks
            // created.
            PostProcessingStack.Pass[] stack = GetComponent<PostProcessingStack>().stack;
            HostOutput.Screen(string.Format(CultureInfo.InvariantCulture,
                "post-processing: uBloom {0:0.00} uExposure {1:0.00} uDrunkenness {2:0.000}; DrunkenEffects uDrunkenness {3:0.00}",
                stack[18].mtl.GetFloat("uBloom"), stack[19].mtl.GetFloat("uExposure"), stack[20].mtl.GetFloat("uDrunkenness"), effect));
        }
    }
}
