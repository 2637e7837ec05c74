// Stand-in for UnityEngine.Resources (Unity engine): assets the host registered, and every object.
using System;
using StandIn;

namespace UnityEngine
{
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            return EngineHost.LoadResource(path) as T;
        }

        public static Object[] FindObjectsOfTypeAll(Type type)
        {
            return EngineHost.FindObjects(type, true).ToArray();
        }

        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            return EngineHost.FindObjects(typeof(T), true).ConvertAll(o => (T)o).ToArray();
        }
    }
}
