// Stand-in host settings (not a Unity API): files and web hosts that the engine stand-ins use.
using System;
using System.Collections.Generic;

namespace StandIn
{
    public static class HostSettings
    {
        public static string PlayerPrefsFile { get; set; } = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "PlayerPrefs.json";

        public static string CaptureWavFile { get; set; } = Environment.GetEnvironmentVariable("CAPTURE_WAV");

        public static Dictionary<string, string> WebHosts { get; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public static string DataDir { get; set; } = AppContext.BaseDirectory;

        // https://HOST/path?query becomes BASE/path?query when HOST is mapped.
        public static string MapUrl(string url)
        {
            Uri uri;
            string mapped;
            if (url != null && Uri.TryCreate(url, UriKind.Absolute, out uri) && WebHosts.TryGetValue(uri.Host, out mapped))
            {
                return mapped.TrimEnd('/') + uri.PathAndQuery;
            }
            return url;
        }
    }
}
