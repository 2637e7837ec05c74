// The other clients' part of the input lines: remote players who join, talk, speak, move and
// leave, played through the Photon and voice stand-ins.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using Photon.Pun;
using Photon.Realtime;
using StandIn;
using TorriRio;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Example
{
    public static class Remote
    {
        /// <summary>The chat channel that remote lines are said on (the scene's first channel).</summary>
        public static string Channel = "Global";
        /// <summary>The prefab that a remote player's avatar is made from.</summary>
        public static string AvatarPrefab = "Player";

        static readonly Dictionary<string, Player> players = new Dictionary<string, Player>();
        static readonly Dictionary<string, GameObject> avatars = new Dictionary<string, GameObject>();

        public static GameObject Avatar(string nick)
        {
            return avatars[nick];
        }

        public static void Perform(string[] words)
        {
            if (words[1] == "drop")
            {
                // The server drops the connection.
                PhotonHost.SetDisconnected(DisconnectCause.ServerTimeout);
                return;
            }
            string nick = words[2];
            switch (words[1])
            {
                case "join":
                    Player player = PhotonHost.RemoteJoin(nick, words[3]);
                    players[nick] = player;
                    avatars[nick] = PhotonHost.RemoteInstantiate(player, AvatarPrefab, Vector3.zero, Quaternion.identity);
                    VoiceHost.AddParticipant(player.UserId, nick);
                    break;
                case "say":
                    PhotonHost.RemoteSay(Channel, players[nick], Program.Rest(words, 3));
                    break;
                case "speak":
                    VoiceHost.SetSpeaking(players[nick].UserId, words[3] == "on");
                    break;
                case "leave":
                    VoiceHost.RemoveParticipant(players[nick].UserId);
                    PhotonHost.RemoteLeave(players[nick]);
                    players.Remove(nick);
                    avatars.Remove(nick);
                    break;
                case "move":
                    var extra = new List<string>(words).GetRange(6, words.Length - 6);
                    Move(avatars[nick], new Vector3(Number(words[3]), Number(words[4]), Number(words[5])), extra.Contains("male"), extra);
                    break;
                case "show":
                    Transform part = words.Length > 3 ? avatars[nick].transform.Find(words[3]) : avatars[nick].transform;
                    HostOutput.Screen(UIHost.Describe(part != null ? part.gameObject : null));
                    break;
                default:
                    HostOutput.Log("unknown remote line: " + string.Join(" ", words));
                    break;
            }
        }

        /// <summary>
        /// What the avatar's owner sends from that place: every view of the avatar gets the values its
        /// observed components read, in their order (pose; not driving, car 0, this scene; no snor and
        /// the gender; the bodily functions whose input names are listed on, the others off).
        /// </summary>
        static void Move(GameObject avatar, Vector3 position, bool male, List<string> active)
        {
            foreach (PhotonView view in avatar.GetComponentsInChildren<PhotonView>(true))
            {
                var values = new List<object>();
                List<Component> observed = view.ObservedComponents;
                if (observed == null || observed.Count == 0)
                {
                    observed = new List<Component>(view.GetComponents<MonoBehaviour>());
                }
                foreach (Component c in observed)
                {
                    if (c is CustomTransformView)
                    {
                        values.AddRange(new object[] { position, Quaternion.identity });
                    }
                    else if (c is KutPhoton)
                    {
                        values.AddRange(new object[] { false, 0, SceneManager.GetActiveScene().name });
                    }
                    else if (c is TTStayinAlive)
                    {
                        values.AddRange(new object[] { 0, male ? 1 : 0 });
                    }
                    else if (c is BodilyFunction)
                    {
                        var functions = (Array)typeof(BodilyFunction).GetField("functions", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(c);
                        foreach (object function in functions)
                        {
                            values.Add(active.Contains((string)function.GetType().GetField("inputName").GetValue(function)));
                        }
                    }
                }
                PhotonHost.RemoteStream(view, values.ToArray());
            }
        }

        static float Number(string text)
        {
            return float.Parse(text, CultureInfo.InvariantCulture);
        }

        /// <summary>Forgets the remote players (a new start).</summary>
        public static void Clear()
        {
            players.Clear();
            avatars.Clear();
        }
    }
}
