// Stand-in for UnityEngine's ScriptableObject and TextAsset (Unity engine): plain data assets.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)Activator.CreateInstance(typeof(T), true);
        }
    }

    public class TextAsset : Object
    {
        private readonly string content;

        public TextAsset(string text)
        {
            content = text;
        }

        public string text { get { return content; } }
    }
}
