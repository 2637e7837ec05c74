// Stand-in for UnityEngine.PlayerPrefs (Unity engine): kept in the JSON file StandIn.HostSettings.PlayerPrefsFile, written on Save and at quit.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using StandIn;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        // File form: {"ints": {key: int}, "floats": {key: float}, "strings": {key: string}}.
        private sealed class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        private static Store store;

        private static Store Data
        {
            get
            {
                if (store == null)
                {
                    string path = HostSettings.PlayerPrefsFile;
                    store = path != null && File.Exists(path) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(path)) : new Store();
                }
                return store;
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            int v;
            return Data.ints.TryGetValue(key, out v) ? v : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            float v;
            return Data.floats.TryGetValue(key, out v) ? v : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            string v;
            return Data.strings.TryGetValue(key, out v) ? v : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Remove(key);
            Data.ints[key] = value;
        }

        public static void SetFloat(string key, float value)
        {
            Remove(key);
            Data.floats[key] = value;
        }

        public static void SetString(string key, string value)
        {
            Remove(key);
            Data.strings[key] = value;
        }

        private static void Remove(string key)
        {
            Data.ints.Remove(key);
            Data.floats.Remove(key);
            Data.strings.Remove(key);
        }

        public static void Save()
        {
            // With no PlayerPrefsFile set, nothing is ever written, so values last only for this
            // run, whereas Unity always keeps PlayerPrefs on disk.
            if (store != null && HostSettings.PlayerPrefsFile != null)
            {
                File.WriteAllText(HostSettings.PlayerPrefsFile, JsonSerializer.Serialize(store, new JsonSerializerOptions { WriteIndented = true }));
            }
        }

        /// <summary>
        /// Drops the loaded values, so the next read loads the file again and unsaved changes are
        /// lost; Unity's PlayerPrefs has no such call.
        /// </summary>
        internal static void Forget()
        {
            store = null;
        }
    }
}
