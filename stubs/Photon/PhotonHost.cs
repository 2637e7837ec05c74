// Stand-in host API for the Photon stand-in (not a Photon type): lets the example and tests act as the other clients.
using System;
using System.Collections.Generic;
using Photon.Chat;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;

namespace StandIn
{
    public static class PhotonHost
    {
        // A room that exists on the server before the client joins it (empty, kept when left).
        public static void CreateRoom(string name)
        {
            PhotonServer.FindOrAddRoom(name);
        }

        // Another client joins the local client's room; OnPlayerEnteredRoom arrives with the next tick.
        public static Player RemoteJoin(string nick, string userId)
        {
            Room room = RequireRoom();
            Player player = PhotonServer.AddPlayer(room, new Player(nick, userId, false));
            PhotonServer.Later(() => PhotonServer.Callbacks(c => c.OnPlayerEnteredRoom(player)), true);
            return player;
        }

        // An object that player instantiated: its views are owned by that player (not mine).
        public static GameObject RemoteInstantiate(Player owner, string prefabName, Vector3 position, Quaternion rotation)
        {
            RequireRoom();
            return PhotonServer.Spawn(prefabName, position, rotation, owner);
        }

        // What the view's owner sent: the next serialization tick reads these on its observed components, in order.
        public static void RemoteStream(PhotonView view, params object[] values)
        {
            if (view.incoming == null)
            {
                view.incoming = new List<object[]>();
            }
            view.incoming.Add(values);
        }

        // The player leaves with the next tick: its objects are destroyed, then OnPlayerLeftRoom.
        public static void RemoteLeave(Player player)
        {
            PhotonServer.Later(() =>
            {
                Room room = PhotonServer.Room;
                if (room == null || !room.Players.ContainsKey(player.ActorNumber))
                {
                    return;
                }
                PhotonServer.DestroyObjectsOf(player);
                PhotonServer.RemovePlayer(room, player);
                PhotonServer.Callbacks(c => c.OnPlayerLeftRoom(player));
            }, true);
        }

        // A chat line from that player to the channel's subscribers, sent as the project's chat window sends
        // it (user id, display name and text joined by its separator), from the chat user id of its nickname.
        public static void RemoteSay(string channel, Player player, string text)
        {
            string line = player.UserId + ChatChannel.Separator + player.NickName + ChatChannel.Separator + text;
            ChatClient.Deliver(channel, player.NickName, line);
        }

        // The connection drops with the next tick (OnDisconnected with this cause).
        public static void SetDisconnected(DisconnectCause cause)
        {
            PhotonServer.Disconnect(cause, true);
        }

        private static Room RequireRoom()
        {
            if (PhotonServer.Room == null)
            {
                throw new InvalidOperationException("The local client is not in a room.");
            }
            return PhotonServer.Room;
        }
    }
}
