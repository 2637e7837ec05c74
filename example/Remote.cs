// The other clients' part of the input lines: remote players who join, talk, speak and leave,
// played through the Photon and voice stand-ins.
using System.Collections.Generic;
using Photon.Pun;
using Photon.Realtime;
using StandIn;
using UnityEngine;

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
                default:
                    HostOutput.Log("unknown remote line: " + string.Join(" ", words));
                    break;
            }
        }

        /// <summary>Forgets the remote players (a new start).</summary>
        public static void Clear()
        {
            players.Clear();
            avatars.Clear();
        }
    }
}
