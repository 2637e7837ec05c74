// Runs the example's start and input lines inside a test, on a fresh PlayerPrefs file.
using System;
using System.IO;
using System.Linq;
using Example;
using StandIn;
using Second.Poo;
using TorriRio;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public static class Harness
    {
        /// <summary>The example's start on a new PlayerPrefs file (kept when keepPrefs).</summary>
        public static void Start(bool keepPrefs = false)
        {
            if (!keepPrefs || HostSettings.PlayerPrefsFile == "PlayerPrefs.json")
            {
                HostSettings.PlayerPrefsFile = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".json");
            }
            HostOutput.Echo = false;
            WebStandIn.SignInUser = null;
            WebStandIn.PendingChecks = 0;
            WebStandIn.Failing.Clear();
            WebStandIn.MinimalVersion = null;
            Program.Start();
        }

        /// <summary>Signs in as the web user (default alice, 1001) through scene 0, picks the world
        /// "1 - EWERK" and runs frames until it is the active scene and the local player exists.</summary>
        public static void EnterWorld(string user = null)
        {
            Start();
            WebStandIn.SignInUser = user ?? "1001";
            Until(() => Shown("Canvas/SignIn"), 30f, "the sign-in button");
            Run("click Canvas/SignIn");
            Until(() => Shown("Canvas/ChooseWorld"), 30f, "the world choice");
            Run("click Canvas/ChooseWorld/EWERK");
            Until(() => SceneManager.GetActiveScene().name == "1 - EWERK", 30f, "the world scene");
            // Once the world's GameManager has its player prefab, it spawns the local player.
            GameManager manager = UnityEngine.Object.FindObjectOfType<GameManager>();
            if (manager != null && manager.playerPrefab != null)
            {
                Until(() => PlayerRemoteSetup.localPlayerInstance != null, 30f, "the local player");
            }
        }

        /// <summary>Runs frames until the condition holds; fails after that many seconds.</summary>
        public static void Until(Func<bool> done, float seconds, string what)
        {
            for (float t = 0f; !done(); t += 1f / 60f)
            {
                if (t > seconds)
                {
                    Assert.Fail("waited " + seconds + " s for " + what + ":\n" + string.Join("\n", HostOutput.Lines.TakeLast(40)));
                }
                EngineHost.Frame();
            }
        }

        /// <summary>True when the object at the path is active in the scene.</summary>
        public static bool Shown(string path)
        {
            GameObject go = GameObject.Find(path);
            return go != null && go.activeInHierarchy;
        }

        /// <summary>Input lines as the example reads them, one per line.</summary>
        public static void Run(string lines)
        {
            foreach (string line in lines.Split('\n'))
            {
                Program.Perform(line);
            }
        }

        /// <summary>True when a printed line holds the text.</summary>
        public static bool Saw(string text)
        {
            lock (HostOutput.Lines)
            {
                return HostOutput.Lines.Any(l => l.Contains(text));
            }
        }

        /// <summary>Fails with the printed lines when no line holds the text.</summary>
        public static void Expect(string text)
        {
            if (!Saw(text))
            {
                lock (HostOutput.Lines)
                {
                    Assert.Fail("no line holds \"" + text + "\":\n" + string.Join("\n", HostOutput.Lines.TakeLast(60)));
                }
            }
        }
    }
}
