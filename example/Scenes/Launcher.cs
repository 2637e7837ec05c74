// Scene 0, the launcher, as its scene file would hold it: the Launcher object (server settings,
// sign-in and the panels), the canvas with the loading screen, the sign-in button, the notification
// and the world choice (avatar window, the UI toolkit's player list, world buttons), the UI
// toolkit's widget prefabs, and the avatar model that the avatar window edits.
using System;
using System.Collections.Generic;
using Second.Poo;
using StandIn;
using TMPro;
using TorriRio;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>ServerSettings keeps its inspector values instead of asking the settings server
        /// (its useLocalSettingsInstead; env LOCAL_SETTINGS=1).</summary>
        public static bool LauncherLocalSettings = Environment.GetEnvironmentVariable("LOCAL_SETTINGS") == "1";

        static void BuildLauncher()
        {
            GameObject root = Make("Launcher", null);
            Launcher launcher = root.AddComponent<Launcher>();
            ServerSettings settings = root.AddComponent<ServerSettings>();
            LoginUIScript login = root.AddComponent<LoginUIScript>();
            SceneAuthentication auth = root.AddComponent<SceneAuthentication>();

            Transform canvas = Make("Canvas", null, typeof(RectTransform)).transform;
            ((RectTransform)canvas).sizeDelta = new Vector2(1920, 1080);
            LauncherToolkit(canvas.gameObject.AddComponent<TorriRio.UI.SUIMain>());

            // The panels start hidden but the loading screen; texts are filled in while hidden.
            GameObject loading = Make("Loading", canvas, typeof(RectTransform));
            GameObject signIn = LauncherHidden("SignIn", canvas);
            GameObject notification = LauncherHidden("Notification", canvas);
            GameObject choose = LauncherHidden("ChooseWorld", canvas);

            LoadingText loadingText = loading.AddComponent<LoadingText>();
            loadingText.text = Make<TextMeshProUGUI>("Text", loading.transform);
            loadingText.bar = Make<Slider>("Bar", loading.transform);
            loadingText.bar.maxValue = 100;

            LauncherButton(signIn, "Sign in with SceneID", auth.AuthenticateSceneID);

            PlayerCustomizationWidget window = Make<PlayerCustomizationWidget>("AvatarWindow", choose.transform);
            LauncherAvatar(window);
            LauncherBuildSuiWindow(choose.transform);
            LauncherButton(Make("EWERK", choose.transform), "EWERK", () => launcher.Connect("1 - EWERK"));

            login.loading = loading;
            login.signIn = signIn;
            login.chooseWorld = choose;
            login.avatarWindow = window;
            login.notification = notification.AddComponent<TextMeshProUGUI>();

            launcher.loadingScreen = loading;
            auth.loadingScreen = loading;
            settings.loadingScreen = loading;
            settings.useLocalSettingsInstead = LauncherLocalSettings;
            settings.minimalVersion = "1.0";
            settings.region = "eu";
            settings.level = "1 - EWERK";
            settings.maxNrOfPlayers = 20;
            settings.messageOfTheDay = "Local party";
            settings.streamEnabled = 1;
        }

        /// <summary>The UI toolkit's own window (SUI): a scrolling player list whose right click opens
        /// its context menu. It needs the scene's SUIMain (the launcher canvas).</summary>
        static void LauncherBuildSuiWindow(Transform parent)
        {
            Make("Players", parent, typeof(RectTransform), typeof(TorriRio.UI.SUI));
        }

        static GameObject LauncherHidden(string name, Transform parent)
        {
            GameObject go = Make(name, parent, typeof(RectTransform));
            go.SetActive(false);
            return go;
        }

        static void LauncherButton(GameObject go, string label, UnityAction click)
        {
            go.AddComponent<Image>();
            go.AddComponent<Button>().onClick.AddListener(click);
            Make<TextMeshProUGUI>("Text", go.transform).text = label;
        }

        /// <summary>SUIMain's widget prefabs, each with the parts that its widget drives.</summary>
        static void LauncherToolkit(TorriRio.UI.SUIMain main)
        {
            main.widgetPrefab = LauncherPrefab("Widget", 100, 30, null);
            main.labelPrefab = LauncherPrefab("Label", 160, 30, null, ("Text", typeof(Text)));
            // The background Image, then child 0 the icon and child 1 the caption.
            main.buttonPrefab = LauncherPrefab("Button", 160, 30, typeof(Image), ("Icon", typeof(Image)), ("Text", typeof(Text)));
            // The viewport must be child 2.
            GameObject scroll = LauncherPrefab("ScrollArea", 200, 200, typeof(ScrollRect),
                ("HorizontalScrollbar", typeof(Scrollbar)), ("VerticalScrollbar", typeof(Scrollbar)), ("Viewport", null));
            ScrollRect scrollRect = scroll.GetComponent<ScrollRect>();
            scrollRect.horizontalScrollbar = scroll.transform.GetChild(0).GetComponent<Scrollbar>();
            scrollRect.verticalScrollbar = scroll.transform.GetChild(1).GetComponent<Scrollbar>();
            main.scrollAreaPrefab = scroll;
            GameObject slider = LauncherPrefab("Slider", 160, 30, typeof(Slider), ("Fill", typeof(Image)), ("Text", typeof(Text)));
            slider.GetComponent<Slider>().fillRect = (RectTransform)slider.transform.GetChild(0);
            main.sliderPrefab = slider;
            GameObject lineEdit = LauncherPrefab("LineEdit", 160, 30, typeof(InputField), ("Placeholder", typeof(Text)), ("Text", typeof(Text)));
            InputField field = lineEdit.GetComponent<InputField>();
            field.placeholder = lineEdit.transform.GetChild(0).GetComponent<Text>();
            field.textComponent = lineEdit.transform.GetChild(1).GetComponent<Text>();
            main.lineEditPrefab = lineEdit;
        }

        static GameObject LauncherPrefab(string name, float width, float height, Type main, params (string name, Type type)[] children)
        {
            GameObject prefab = EngineHost.NewPrefab(name);
            prefab.AddComponent<RectTransform>().sizeDelta = new Vector2(width, height);
            if (main != null)
            {
                prefab.AddComponent(main);
            }
            foreach (var child in children)
            {
                GameObject part = Make(child.name, prefab.transform, typeof(RectTransform));
                if (child.type != null)
                {
                    part.AddComponent(child.type);
                }
            }
            return prefab;
        }

        /// <summary>The avatar model beside the window (body with skin, shirt and pants materials, hair
        /// and facial hair styles, name label) and the window's inspector values; the window turns
        /// the model on a drag over its hit box.</summary>
        static void LauncherAvatar(PlayerCustomizationWidget window)
        {
            Transform model = Make("AvatarModel", null).transform;
            Transform scaler = Make("Root", model).transform;
            SkinnedMeshRenderer body = Make<SkinnedMeshRenderer>("Body", scaler);
            body.sharedMaterials = new[] { LauncherMaterial("Skin"), LauncherMaterial("Shirt"), LauncherMaterial("Pants") };
            var hairRenderers = new List<MeshRenderer>();
            List<GameObject> hair = LauncherStyles(scaler, hairRenderers, null, "Mohawk", "Bob", "Curls");
            List<GameObject> facialHair = LauncherStyles(scaler, null, "Shaven", "Moustache", "Beard");

            Set(window, "hairStyles", hair);
            Set(window, "facialHairStyles", facialHair);
            Set(window, "hairRenderers", hairRenderers.ToArray());
            Set(window, "shirtLogos", LauncherIcons("Blank", "Star", "Heart"));
            Set(window, "pantsPatterns", LauncherIcons("Grey", "Stripes", "Dots"));
            Set(window, "resetImage", LauncherSprite("Reset"));
            Set(window, "playerLabel", Make<TextMeshPro>("Label", model));
            Set(window, "rootScaler", scaler);
            Set(window, "blendShapedMesh", body);

            // The main camera looks at the model; a drag over its hit box turns it.
            var camera = Make<Camera>("MainCamera", null);
            camera.tag = "MainCamera";
            camera.transform.position = new Vector3(0f, 1f, -3f);
            var hitBox = Make<BoxCollider>("characterHitBox", model);
            hitBox.center = new Vector3(0f, 1f, 0f);
            hitBox.size = new Vector3(1f, 2f, 1f);
            window.gameObject.AddComponent<CharacterCustomizationRotate>().character = model.gameObject;
        }

        /// <summary>One hidden object per style name (null keeps a "none" slot).</summary>
        static List<GameObject> LauncherStyles(Transform parent, List<MeshRenderer> renderers, params string[] names)
        {
            var styles = new List<GameObject>();
            foreach (string name in names)
            {
                GameObject style = name == null ? null : Make(name, parent);
                if (style != null)
                {
                    style.SetActive(false);
                    MeshRenderer r = style.AddComponent<MeshRenderer>();
                    r.sharedMaterial = LauncherMaterial(name);
                    if (renderers != null)
                    {
                        renderers.Add(r);
                    }
                }
                styles.Add(style);
            }
            return styles;
        }

        /// <summary>Picker entries; the first has no icon (nothing on the material).</summary>
        static List<PlayerCustomizationWidget.IconElement> LauncherIcons(params string[] labels)
        {
            var icons = new List<PlayerCustomizationWidget.IconElement>();
            foreach (string label in labels)
            {
                icons.Add(new PlayerCustomizationWidget.IconElement { icon = icons.Count == 0 ? null : LauncherSprite(label), label = label });
            }
            return icons;
        }

        static Sprite LauncherSprite(string name)
        {
            Texture2D texture = new Texture2D(8, 8) { name = name };
            Sprite sprite = Sprite.Create(texture, new Rect(0, 0, 8, 8), Vector2.zero);
            sprite.name = name;
            return sprite;
        }

        static Material LauncherMaterial(string name)
        {
            return new Material(Shader.Find("Standard")) { name = name };
        }
    }
}
