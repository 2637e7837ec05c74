// Stand-in for the web servers that src/ names (settings, sign-in, user data, playlist and video
// info PHP endpoints): a small HTTP server on 127.0.0.1 keeping its data in memory, seeded from
// WebData.json beside it. It is not the real service.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

namespace StandIn
{
    public static class WebStandIn
    {
        /// <summary>The https hosts that src/ calls; all are served here.</summary>
        public static readonly string[] Hosts = { "www.api-host.example", "www.gameserver.example", "www.playlist-api.example", "video-info.example" };

        /// <summary>Id of the user who signs in on the confirm page (env WEB_USER, default: the first user).</summary>
        public static string SignInUser = Environment.GetEnvironmentVariable("WEB_USER");
        /// <summary>checkToken answers pending this many times after the confirm page (env WEB_PENDING_CHECKS).</summary>
        public static int PendingChecks = ParseInt(Environment.GetEnvironmentVariable("WEB_PENDING_CHECKS"));
        /// <summary>Endpoints (file names such as getSettings.php) that answer 503 (env WEB_FAIL, comma separated).</summary>
        public static HashSet<string> Failing = new HashSet<string>((Environment.GetEnvironmentVariable("WEB_FAIL") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries));
        /// <summary>The minimal client version that getSettings names instead of the seeded one (env WEB_MIN_VERSION).</summary>
        public static string MinimalVersion = Environment.GetEnvironmentVariable("WEB_MIN_VERSION");

        static HttpListener listener;
        static JsonObject data;
        static readonly Dictionary<string, TokenState> tokens = new Dictionary<string, TokenState>();
        static readonly object gate = new object();

        class TokenState
        {
            public string userId;
            public int pendingLeft;
        }

        static int ParseInt(string s)
        {
            int n;
            return int.TryParse(s, out n) ? n : 0;
        }

        /// <summary>Starts serving (once) and maps every host to it; the data is seeded anew.</summary>
        public static string Start()
        {
            lock (gate)
            {
                data = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Web", "WebData.json"))).AsObject();
                tokens.Clear();
                if (MinimalVersion != null)
                {
                    data["settings"]["version"] = MinimalVersion;
                }
                if (listener == null)
                {
                    var probe = new TcpListener(IPAddress.Loopback, 0);
                    probe.Start();
                    int port = ((IPEndPoint)probe.LocalEndpoint).Port;
                    probe.Stop();
                    listener = new HttpListener();
                    listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
                    listener.Start();
                    new Thread(Serve) { IsBackground = true }.Start();
                }
                string baseUrl = listener.Prefixes.GetEnumerator().MoveNext() ? FirstPrefix() : null;
                foreach (string host in Hosts)
                {
                    HostSettings.WebHosts[host] = baseUrl;
                }
                return baseUrl;
            }
        }

        static string FirstPrefix()
        {
            foreach (string p in listener.Prefixes)
            {
                return p.TrimEnd('/');
            }
            return null;
        }

        /// <summary>The stored user record (accountData, privateData, sharedData as objects).</summary>
        public static JsonObject User(string id)
        {
            lock (gate)
            {
                foreach (JsonNode u in data["users"].AsArray())
                {
                    if ((string)u["id"] == id)
                    {
                        return u.AsObject();
                    }
                }
                return null;
            }
        }

        static void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try
                {
                    ctx = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                string body;
                int status = 200;
                try
                {
                    var form = ReadForm(ctx.Request);
                    string file = Path.GetFileName(ctx.Request.Url.AbsolutePath);
                    if (Failing.Contains(file))
                    {
                        status = 503;
                        body = "unavailable";
                    }
                    else
                    {
                        lock (gate)
                        {
                            body = Answer(file, form, ref status);
                        }
                        if (body == null)
                        {
                            status = 404;
                            body = "not found";
                        }
                    }
                }
                catch (Exception e)
                {
                    status = 500;
                    body = e.Message;
                }
                byte[] bytes = Encoding.UTF8.GetBytes(body);
                ctx.Response.StatusCode = status;
                ctx.Response.ContentLength64 = bytes.Length;
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.Close();
            }
        }

        static Dictionary<string, string> ReadForm(HttpListenerRequest request)
        {
            var form = new Dictionary<string, string>();
            string text = request.Url.Query.TrimStart('?');
            if (request.HasEntityBody)
            {
                using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                {
                    text += "&" + reader.ReadToEnd();
                }
            }
            foreach (string pair in text.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                string key = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
                form[key] = eq < 0 ? "" : WebUtility.UrlDecode(pair.Substring(eq + 1));
            }
            return form;
        }

        static string Reply(object result, JsonNode payload)
        {
            var o = new JsonObject { ["result"] = JsonValue.Create(result.ToString()), ["data"] = payload };
            return o.ToJsonString();
        }

        static string Answer(string file, Dictionary<string, string> form, ref int status)
        {
            string value;
            switch (file)
            {
                case "getSettings.php":
                    return data["settings"].ToJsonString();
                case "requestToken.php":
                    if (!form.ContainsKey("p") || form["p"].Length == 0)
                    {
                        return Reply(2, "missing identifier");
                    }
                    string token = Convert.ToHexString(Guid.NewGuid().ToByteArray()).ToLowerInvariant();
                    tokens[token] = new TokenState();
                    return Reply(0, token);
                case "auth.php":
                    TokenState opened;
                    if (form.TryGetValue("token", out value) && tokens.TryGetValue(value, out opened))
                    {
                        opened.userId = SignInUser ?? (string)data["users"][0]["id"];
                        opened.pendingLeft = PendingChecks;
                        HostOutput.Log("web: token confirmed for user " + opened.userId);
                        return "<html><body>Signed in. You can return to the game.</body></html>";
                    }
                    return "<html><body>Unknown token.</body></html>";
                case "checkToken.php":
                    TokenState state;
                    if (!form.TryGetValue("p", out value) || !tokens.TryGetValue(value, out state))
                    {
                        return Reply(2, "unknown token");
                    }
                    if (state.userId == null || state.pendingLeft-- > 0)
                    {
                        return Reply(1, "waiting for confirmation");
                    }
                    var signedIn = User(state.userId);
                    return new JsonObject { ["result"] = "0", ["username"] = (string)signedIn["username"], ["id"] = state.userId }.ToJsonString();
                case "getUserData.php":
                    var user = Authorised(form);
                    if (user == null)
                    {
                        return Reply(3, "invalid token");
                    }
                    return Reply(0, new JsonObject
                    {
                        ["accountData"] = user["accountData"].ToJsonString(),
                        ["privateData"] = user["privateData"].ToJsonString(),
                        ["sharedData"] = user["sharedData"].ToJsonString()
                    });
                case "getSharedData.php":
                    var shared = form.TryGetValue("id", out value) ? User(value) : null;
                    return shared == null ? Reply(4, "unknown user") : Reply(0, shared["sharedData"].ToJsonString());
                case "setUserData.php":
                    var owner = Authorised(form);
                    if (owner == null)
                    {
                        return Reply(3, "invalid token");
                    }
                    foreach (string section in new[] { "accountData", "privateData", "sharedData" })
                    {
                        if (form.TryGetValue(section, out value))
                        {
                            owner[section] = JsonNode.Parse(value);
                        }
                    }
                    HostOutput.Log("web: setUserData " + owner["id"] + " sharedData " + owner["sharedData"].ToJsonString());
                    return Reply(0, "saved");
                case "getTwitchStreams.php":
                    var playlist = data["playlist"];
                    if (form.TryGetValue("hash", out value) && value == (string)playlist["MetaData"]["hash"])
                    {
                        return Reply(1, "playlist unchanged");
                    }
                    return Reply(0, playlist.ToJsonString());
                case "info":
                    string url = form.TryGetValue("url", out value) ? value : "";
                    var formats = data["videoFormats"][url];
                    if (formats == null)
                    {
                        // As the service answers for a video it cannot find (an offline channel too).
                        status = 500;
                        return new JsonObject { ["error"] = "ERROR: no video found at " + url }.ToJsonString();
                    }
                    return new JsonObject { ["videos"] = new JsonArray(new JsonObject { ["formats"] = formats.DeepClone() }) }.ToJsonString();
            }
            return null;
        }

        static JsonObject Authorised(Dictionary<string, string> form)
        {
            string id, token;
            TokenState state;
            if (!form.TryGetValue("id", out id) || !form.TryGetValue("token", out token) || !tokens.TryGetValue(token, out state) || state.userId != id)
            {
                return null;
            }
            return User(id);
        }
    }
}
