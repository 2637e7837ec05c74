// Stand-in for UnityEngine.Debug (Unity engine): log lines go to StandIn.HostOutput.Log.
using StandIn;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            HostOutput.Log(message == null ? "Null" : message.ToString());
        }

        public static void LogFormat(string format, params object[] args)
        {
            Log(string.Format(format, args));
        }

        public static void LogWarning(object message)
        {
            Log("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Log("Error: " + message);
        }

        public static void LogError(object message, Object context)
        {
            // The context object is ignored here.
            LogError(message);
        }
    }
}
