// Stand-in for UnityEngine.Input (Unity engine): keys, mouse, and virtual buttons/axes from ProjectSettings/InputManager.json, as StandIn.HostInput sets them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using StandIn;

namespace UnityEngine
{
    public static class Input
    {
        private sealed class Axis
        {
            public string name;
            public KeyCode positive;
            public KeyCode negative;
            public KeyCode altPositive;
            public KeyCode altNegative;
            public int mouse = -1;
        }

        private static List<Axis> settings;

        public static Vector3 mousePosition { get { return HostInput.mousePosition; } }

        public static bool GetKey(KeyCode key)
        {
            return HostInput.keys.held.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return HostInput.keys.down.Contains(key);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return GetKeyDown(KeyCode.Mouse0 + button);
        }

        public static bool GetMouseButtonUp(int button)
        {
            return HostInput.keys.up.Contains(KeyCode.Mouse0 + button);
        }

        public static bool GetButton(string buttonName)
        {
            return Button(buttonName, HostInput.keys.held, HostInput.buttons.held);
        }

        public static bool GetButtonDown(string buttonName)
        {
            return Button(buttonName, HostInput.keys.down, HostInput.buttons.down);
        }

        public static float GetAxis(string axisName)
        {
            // Same as GetAxisRaw here, with no smoothing; Unity's GetAxis eases toward the target
            // using the axis's sensitivity and gravity.
            return GetAxisRaw(axisName);
        }

        public static float GetAxisRaw(string axisName)
        {
            float set;
            if (HostInput.axes.TryGetValue(axisName, out set) && set != 0f)
            {
                return set;
            }
            float value = 0f;
            foreach (Axis axis in Find(axisName, "Input Axis " + axisName + " is not setup."))
            {
                float v;
                if (axis.mouse >= 0)
                {
                    Vector3 delta = HostInput.mousePosition - HostInput.lastMousePosition;
                    // A fixed factor of 0.1 scales the mouse delta here; Unity uses the
                    // sensitivity set for the axis.
                    v = axis.mouse == 0 ? delta.x * 0.1f : axis.mouse == 1 ? delta.y * 0.1f : 0f;
                }
                else
                {
                    v = (Held(axis.positive) || Held(axis.altPositive) ? 1f : 0f) - (Held(axis.negative) || Held(axis.altNegative) ? 1f : 0f);
                }
                if (Math.Abs(v) > Math.Abs(value))
                {
                    value = v;
                }
            }
            return value;
        }

        private static bool Held(KeyCode key)
        {
            return key != KeyCode.None && HostInput.keys.held.Contains(key);
        }

        private static bool Button(string name, HashSet<KeyCode> keys, HashSet<string> buttons)
        {
            if (buttons.Contains(name))
            {
                return true;
            }
            foreach (Axis axis in Find(name, "Input Button " + name + " is not setup."))
            {
                if ((axis.positive != KeyCode.None && keys.Contains(axis.positive)) || (axis.altPositive != KeyCode.None && keys.Contains(axis.altPositive)))
                {
                    return true;
                }
            }
            return false;
        }

        private static List<Axis> Find(string name, string error)
        {
            List<Axis> found = Load().FindAll(a => a.name == name);
            if (found.Count == 0 && !HostInput.buttons.held.Contains(name))
            {
                throw new ArgumentException(error + "\n To change the input settings use: Edit -> Settings -> Input");
            }
            return found;
        }

        internal static void ForgetSettings()
        {
            settings = null;
        }

        // Reads {"axes": [{"name", "positive", "negative", "altPositive", "altNegative"} or {"name", "mouseAxis": 0 (x), 1 (y), 2 (wheel: set by the host)}]}.
        private static List<Axis> Load()
        {
            if (settings != null)
            {
                return settings;
            }
            settings = new List<Axis>();
            string path = Path.Combine(HostSettings.DataDir, "ProjectSettings", "InputManager.json");
            if (!File.Exists(path))
            {
                Debug.LogError("Input settings not found: " + path);
                return settings;
            }
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path)))
            {
                foreach (JsonElement e in doc.RootElement.GetProperty("axes").EnumerateArray())
                {
                    Axis axis = new Axis();
                    axis.name = e.GetProperty("name").GetString();
                    axis.positive = KeyNamed(e, "positive");
                    axis.negative = KeyNamed(e, "negative");
                    axis.altPositive = KeyNamed(e, "altPositive");
                    axis.altNegative = KeyNamed(e, "altNegative");
                    JsonElement mouse;
                    if (e.TryGetProperty("mouseAxis", out mouse))
                    {
                        axis.mouse = mouse.GetInt32();
                    }
                    settings.Add(axis);
                }
            }
            return settings;
        }

        private static KeyCode KeyNamed(JsonElement e, string property)
        {
            JsonElement value;
            return e.TryGetProperty(property, out value) ? KeyFromName(value.GetString()) : KeyCode.None;
        }

        // Unity's input manager key names: "a", "1", "[1]", "f1", "space", "left shift", "left ctrl", "up", "mouse 0"...
        private static KeyCode KeyFromName(string name)
        {
            string n = name.Trim().ToLowerInvariant();
            KeyCode key;
            if (n.Length == 0)
            {
                return KeyCode.None;
            }
            if (n.Length == 1 && char.IsDigit(n[0]))
            {
                return KeyCode.Alpha0 + (n[0] - '0');
            }
            if (n.Length == 3 && n[0] == '[' && char.IsDigit(n[1]))
            {
                return KeyCode.Keypad0 + (n[1] - '0');
            }
            if (n.StartsWith("mouse "))
            {
                return KeyCode.Mouse0 + int.Parse(n.Substring(6));
            }
            switch (n)
            {
                case "up": return KeyCode.UpArrow;
                case "down": return KeyCode.DownArrow;
                case "left": return KeyCode.LeftArrow;
                case "right": return KeyCode.RightArrow;
                case "enter": return KeyCode.Return;
                case "left ctrl": return KeyCode.LeftControl;
                case "right ctrl": return KeyCode.RightControl;
                case "left cmd": return KeyCode.LeftCommand;
                case "right cmd": return KeyCode.RightCommand;
            }
            if (Enum.TryParse(n.Replace(" ", ""), true, out key))
            {
                return key;
            }
            throw new ArgumentException("Input Key named: " + name + " is unknown");
        }
    }
}
