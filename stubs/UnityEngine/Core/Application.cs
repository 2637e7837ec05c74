// Stand-in for UnityEngine's Application and Screen (Unity engine): version from the project settings, quit, the browser (OpenURL), screen size.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;
using StandIn;

namespace UnityEngine
{
    public static class Application
    {
        private static readonly HttpClient browser = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        private static readonly List<Task> pages = new List<Task>();
        private static string versionField;

        public static string version
        {
            get
            {
                if (versionField == null)
                {
                    string path = Path.Combine(HostSettings.DataDir, "ProjectSettings", "ProjectSettings.json");
                    versionField = "";
                    if (File.Exists(path))
                    {
                        using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path)))
                        {
                            JsonElement v;
                            if (doc.RootElement.TryGetProperty("bundleVersion", out v))
                            {
                                versionField = v.GetString();
                            }
                        }
                    }
                }
                return versionField;
            }
        }

        public static string dataPath { get { return HostSettings.DataDir.TrimEnd('/', '\\'); } }

        public static void Quit()
        {
            EngineHost.QuitRequested = true;
            EngineHost.SendQuit();
            PlayerPrefs.Save();
        }

        // The browser: requests the (mapped) URL; the page is fetched before the next frame.
        public static void OpenURL(string url)
        {
            // The page has loaded when the call returns, as a browser tab would before the
            // player comes back to the game.
            lock (pages)
            {
                pages.Add(browser.GetAsync(HostSettings.MapUrl(url)));
            }
            WaitForBrowser();
        }

        internal static void WaitForBrowser()
        {
            Task[] waiting;
            lock (pages)
            {
                waiting = pages.ToArray();
                pages.Clear();
            }
            foreach (Task page in waiting)
            {
                try
                {
                    page.Wait();
                }
                catch (AggregateException)
                {
                }
            }
        }

        internal static void ResetState()
        {
            WaitForBrowser();
            versionField = null;
        }
    }

    public enum FullScreenMode
    {
        ExclusiveFullScreen,
        FullScreenWindow,
        MaximizedWindow,
        Windowed
    }

    public struct Resolution
    {
        public int width;
        public int height;
    }

    public static class Screen
    {
        private static int widthField = 1920;
        private static int heightField = 1080;

        public static int width { get { return widthField; } }

        public static int height { get { return heightField; } }

        public static Resolution currentResolution
        {
            // Always 1920 by 1080 here, even after SetResolution; in Unity it is the display's
            // current resolution.
            get { return new Resolution { width = 1920, height = 1080 }; }
        }

        /// <summary>
        /// The fullscreen mode is ignored in this stub; Unity applies it to the window.
        /// </summary>
        public static void SetResolution(int width, int height, FullScreenMode fullscreenMode)
        {
            widthField = width;
            heightField = height;
        }

        internal static void ResetState()
        {
            widthField = 1920;
            heightField = 1080;
        }
    }
}
