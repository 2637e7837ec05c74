// Stand-in for Photon Realtime's player, room and settings types (Photon PUN 2): plain values held by the in-process server.
using System;
using System.Collections.Generic;
using StandIn;

namespace Photon.Realtime
{
    public class Player
    {
        internal Player(string nickName, string userId, bool isLocal)
        {
            NickName = nickName;
            UserId = userId;
            IsLocal = isLocal;
            ActorNumber = -1;
        }

        /// <summary>
        /// Only stored in this stub; in Photon, setting the local player's nickname also sends it
        /// to the room.
        /// </summary>
        public string NickName { get; set; }

        public string UserId { get; internal set; }

        public int ActorNumber { get; internal set; }

        public bool IsLocal { get; private set; }

        public bool IsMasterClient
        {
            get { return PhotonServer.Room != null && PhotonServer.Room.MasterClientId == ActorNumber && ActorNumber > 0; }
        }
    }

    public class Room
    {
        internal int MasterClientId;
        internal int NextActor = 1;
        internal int LastViewNr;
        internal bool Kept;
        internal readonly List<KeyValuePair<UnityEngine.GameObject, Player>> Objects = new List<KeyValuePair<UnityEngine.GameObject, Player>>();

        internal Room(string name, byte maxPlayers)
        {
            Name = name;
            MaxPlayers = maxPlayers;
            IsOpen = true;
            IsVisible = true;
            Players = new Dictionary<int, Player>();
        }

        public string Name { get; private set; }

        public byte MaxPlayers { get; set; }

        public bool IsOpen { get; set; }

        public bool IsVisible { get; set; }

        public Dictionary<int, Player> Players { get; private set; }

        public int PlayerCount
        {
            get { return Players.Count; }
        }
    }

    public class RoomOptions
    {
        public byte MaxPlayers;
        public bool PublishUserId;
    }

    public class AuthenticationValues
    {
        public AuthenticationValues()
        {
        }

        public AuthenticationValues(string userId)
        {
            UserId = userId;
        }

        public string UserId { get; set; }
    }

    public class AppSettings
    {
        public string AppIdChat { get; set; }
        public string FixedRegion { get; set; }
    }

    /// <summary>
    /// Only five causes here; Photon's enum has many more, such as Exception and MaxCcuReached.
    /// </summary>
    public enum DisconnectCause
    {
        None,
        ServerTimeout,
        ClientTimeout,
        DisconnectByServerLogic,
        DisconnectByClientLogic
    }
}
