// Stand-in host input (not a Unity API): the keyboard and mouse that UnityEngine.Input reads.
using System.Collections.Generic;
using UnityEngine;

namespace StandIn
{
    public static class HostInput
    {
        // Held switches with this frame's down and up edges; a press is released after one frame.
        internal sealed class Switches<T>
        {
            internal readonly HashSet<T> held = new HashSet<T>();
            internal readonly HashSet<T> down = new HashSet<T>();
            internal readonly HashSet<T> up = new HashSet<T>();
            private readonly HashSet<T> releaseNext = new HashSet<T>();

            internal void Set(T key, bool isHeld)
            {
                if (isHeld && held.Add(key))
                {
                    down.Add(key);
                }
                else if (!isHeld && held.Remove(key))
                {
                    up.Add(key);
                }
            }

            internal void Press(T key)
            {
                Set(key, true);
                releaseNext.Add(key);
            }

            internal void EndFrame()
            {
                down.Clear();
                up.Clear();
                foreach (T key in releaseNext)
                {
                    Set(key, false);
                }
                releaseNext.Clear();
            }

            internal void Clear()
            {
                held.Clear();
                down.Clear();
                up.Clear();
                releaseNext.Clear();
            }
        }

        internal static readonly Switches<KeyCode> keys = new Switches<KeyCode>();
        internal static readonly Switches<string> buttons = new Switches<string>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static Vector3 mousePosition;
        internal static Vector3 lastMousePosition;

        public static void SetKey(KeyCode key, bool held)
        {
            keys.Set(key, held);
        }

        public static void PressKey(KeyCode key)
        {
            keys.Press(key);
        }

        public static void SetButton(string name, bool held)
        {
            buttons.Set(name, held);
        }

        public static void PressButton(string name)
        {
            buttons.Press(name);
        }

        public static void SetAxis(string name, float v)
        {
            axes[name] = v;
        }

        public static void SetMousePosition(Vector3 p)
        {
            mousePosition = p;
        }

        public static void SetMouseButton(int b, bool held)
        {
            keys.Set(KeyCode.Mouse0 + b, held);
        }

        internal static void EndFrame()
        {
            keys.EndFrame();
            buttons.EndFrame();
            lastMousePosition = mousePosition;
        }

        internal static void Reset()
        {
            keys.Clear();
            buttons.Clear();
            axes.Clear();
            mousePosition = Vector3.zero;
            lastMousePosition = Vector3.zero;
            Input.ForgetSettings();
        }
    }
}
