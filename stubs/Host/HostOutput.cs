// Stand-in host output (not a Unity API): the screen lines and the log, printed and kept for tests.
using System;
using System.Collections.Generic;

namespace StandIn
{
    public static class HostOutput
    {
        public static readonly List<string> Lines = new List<string>();

        public static bool Echo = true;

        public static void Screen(string text)
        {
            Write("[screen] " + text);
        }

        public static void Log(string text)
        {
            Write("[log] " + text);
        }

        private static void Write(string line)
        {
            lock (Lines)
            {
                Lines.Add(line);
            }
            if (Echo)
            {
                Console.WriteLine(line);
            }
        }
    }
}
