// The host's part: what the Unity player would do. It registers the scenes, starts the web
// stand-in, runs the frame loop and feeds input lines from a file (or stdin), one action each.
using System;
using System.Globalization;
using System.IO;
using StandIn;
using UnityEngine;

namespace Example
{
    public static class Program
    {
        /// <summary>
        /// Every argument except "--tt" is taken as the input file, so with several such arguments
        /// the last one is read. With none, lines come from standard input. The return value is 0
        /// whenever Main finishes.
        /// </summary>
        public static int Main(string[] args)
        {
            string inputFile = null;
            foreach (string arg in args)
            {
                if (arg == "--tt")
                {
                    Scenes.UseTTAvatar = true;
                }
                else
                {
                    inputFile = arg;
                }
            }
            // The scene must be loaded and its first frame run before any input line acts on it.
            Start();
            TextReader input = inputFile == null ? Console.In : new StreamReader(inputFile);
            string line;
            // Reading stops at the end of the input or as soon as a quit has been requested. That
            // request can come from a "quit" line or from the game itself, and any lines after it
            // are not performed.
            while (!EngineHost.QuitRequested && (line = input.ReadLine()) != null)
            {
                Perform(line);
            }
            // When the input simply runs out, the run ends the way a "quit" line does: a quit
            // request, then one more frame.
            if (!EngineHost.QuitRequested)
            {
                Application.Quit();
                EngineHost.Frame();
            }
            return 0;
        }

        /// <summary>Fresh engine state, the web stand-in up, scene 0 loaded and its first frame run.</summary>
        public static void Start()
        {
            // Order matters here. The engine state is reset and the remote players are forgotten
            // before anything else, so a new start keeps no avatars from an earlier run. The
            // scenes are registered before scene 0 is loaded.
            EngineHost.Reset();
            Remote.Clear();
            WebStandIn.Start();
            Scenes.Register();
            UnityEngine.SceneManagement.SceneManager.LoadScene(0);
            EngineHost.Frame();
        }

        /// <summary>Carries out one input line.</summary>
        public static void Perform(string line)
        {
            // Splitting on spaces and dropping empty entries collapses runs of spaces. For
            // example, "  press   LeftAlt+F4 " gives ["press", "LeftAlt+F4"].
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // Blank lines and lines starting with '#' are neither logged nor performed.
            if (words.Length == 0 || words[0].StartsWith("#"))
            {
                return;
            }
            HostOutput.Log("> " + line.Trim());
            switch (words[0])
            {
                case "wait":
                    // A missing argument makes words[1] throw IndexOutOfRangeException; the same
                    // holds for the other actions.
                    EngineHost.Run(Number(words[1]));
                    break;
                case "press":
                    // All the keys are pressed together, then a single frame runs.
                    foreach (KeyCode key in Keys(words[1]))
                    {
                        HostInput.PressKey(key);
                    }
                    EngineHost.Frame();
                    break;
                case "hold":
                    foreach (KeyCode key in Keys(words[1]))
                    {
                        HostInput.SetKey(key, true);
                    }
                    // The keys stay down for the given run, then are released together. The final
                    // frame lets the game see the release.
                    EngineHost.Run(Number(words[2]));
                    foreach (KeyCode key in Keys(words[1]))
                    {
                        HostInput.SetKey(key, false);
                    }
                    EngineHost.Frame();
                    break;
                case "button":
                    HostInput.PressButton(words[1]);
                    EngineHost.Frame();
                    break;
                case "axis":
                    // The name may hold spaces ("Mouse ScrollWheel"): the last two words are numbers.
                    string axis = string.Join(" ", words, 1, words.Length - 3);
                    HostInput.SetAxis(axis, Number(words[words.Length - 2]));
                    EngineHost.Run(Number(words[words.Length - 1]));
                    // After the run the axis goes back to 0, so it does not stay set for later
                    // lines.
                    HostInput.SetAxis(axis, 0f);
                    EngineHost.Frame();
                    break;
                case "drag":
                    // A left-button drag, seen by Input polling and by the object's drag events.
                    var from = new Vector2(Number(words[2]), Number(words[3]));
                    var to = new Vector2(Number(words[4]), Number(words[5]));
                    HostInput.SetMousePosition(new Vector3(from.x, from.y, 0f));
                    HostInput.SetMouseButton(0, true);
                    EngineHost.Frame();
                    UIHost.Drag(Find(words[1]), from, to);
                    HostInput.SetMousePosition(new Vector3(to.x, to.y, 0f));
                    EngineHost.Frame();
                    HostInput.SetMouseButton(0, false);
                    EngineHost.Frame();
                    break;
                case "scroll":
                    UIHost.Scroll(Find(words[1]), Number(words[2]));
                    EngineHost.Frame();
                    break;
                case "mouse":
                    HostInput.SetMousePosition(new Vector3(Number(words[1]), Number(words[2]), 0f));
                    EngineHost.Frame();
                    break;
                case "click":
                    // Only a third word "right" selects button 1; anything else, or no third word,
                    // clicks with button 0.
                    UIHost.Click(Find(words[1]), words.Length > 2 && words[2] == "right" ? 1 : 0);
                    EngineHost.Frame();
                    break;
                case "type":
                    // The typed text is the remaining words joined by single spaces, so repeated
                    // spaces in the line are not kept.
                    UIHost.Type(Find(words[1]), Rest(words, 2));
                    EngineHost.Frame();
                    break;
                case "show":
                    // "show" only reports and runs no frame.
                    HostOutput.Screen(UIHost.Describe(Find(words[1])));
                    break;
                case "quit":
                    Application.Quit();
                    EngineHost.Frame();
                    break;
                case "remote":
                    // Remote receives the whole word array, so its action is words[1] and its nick
                    // is words[2].
                    Remote.Perform(words);
                    EngineHost.Frame();
                    break;
                default:
                    HostOutput.Log("unknown input line: " + line);
                    break;
            }
        }

        static float Number(string text)
        {
            // Parsing with the invariant culture makes "0.5" read the same under any locale. A
            // word that is not a number throws FormatException.
            return float.Parse(text, CultureInfo.InvariantCulture);
        }

        /// <summary>Keys held together are joined by '+', e.g. LeftAlt+F4.</summary>
        static KeyCode[] Keys(string names)
        {
            // Key names are matched ignoring case, so "leftalt+f4" gives LeftAlt and F4. An
            // unknown name throws ArgumentException.
            return Array.ConvertAll(names.Split('+'), name => (KeyCode)Enum.Parse(typeof(KeyCode), name, true));
        }

        public static string Rest(string[] words, int from)
        {
            // When from equals the word count, the result is an empty string.
            return string.Join(" ", words, from, words.Length - from);
        }

        /// <summary>An object by its path from the scene root, inactive ones included; a step NAME#N
        /// is the Nth (from 1) of the children of one parent named NAME.</summary>
        public static GameObject Find(string path)
        {
            // GameObject.Find only sees active objects; the loop below is the fallback for
            // inactive ones.
            GameObject found = GameObject.Find(path);
            if (found != null)
            {
                return found;
            }
            // FindObjectsOfTypeAll also returns transforms that are in no loaded scene, such as
            // prefabs. The scene-name test skips them, and the first match in the returned order
            // wins.
            foreach (Transform t in Resources.FindObjectsOfTypeAll<Transform>())
            {
                // The leading '/' is dropped because At anchors the first step at a root object,
                // one with no parent.
                if (At(t, path.TrimStart('/')) && t.gameObject.scene.name != null)
                {
                    return t.gameObject;
                }
            }
            throw new ArgumentException("no object at " + path);
        }

        static bool At(Transform t, string path)
        {
            // At checks the last step against t, then recurses on t's parent with that step cut
            // off. Example "Canvas/Chat#2": cut = 6 and step = ["Chat", "2"]. t must be named Chat
            // and be the second such child, and its parent must match "Canvas" with no parent of
            // its own.
            int cut = path.LastIndexOf('/');
            string[] step = path.Substring(cut + 1).Split('#');
            // Text after '#' that is not an integer makes int.Parse throw.
            if (t.name != step[0] || (step.Length > 1 && Nth(t) != int.Parse(step[1])))
            {
                return false;
            }
            return cut < 0 ? t.parent == null : t.parent != null && At(t.parent, path.Substring(0, cut));
        }

        /// <summary>Which of its parent's children of its name the object is, from 1.</summary>
        static int Nth(Transform t)
        {
            // Nth counts the earlier siblings that share the name. Example: with children A, B, A,
            // the second A has sibling index 2 and one earlier A, so it is number 2.
            int n = 1;
            for (int i = 0; i < t.GetSiblingIndex(); i++)
            {
                if (t.parent.GetChild(i).name == t.name)
                {
                    n++;
                }
            }
            return n;
        }
    }
}
