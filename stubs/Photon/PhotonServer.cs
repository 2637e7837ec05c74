// Stand-in for the Photon game server (Photon PUN 2): one in-process server holding rooms, players and network objects.
using System;
using System.Collections.Generic;
using System.Reflection;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;
using Object = UnityEngine.Object;

namespace StandIn
{
    internal static class PhotonServer
    {
        private const short GameDoesNotExist = 32758;
        private const short NoRandomMatchFound = 32760;
        private const short GameClosed = 32764;
        private const short GameFull = 32765;
        private const short GameIdAlreadyExists = 32766;

        private static readonly List<Room> rooms = new List<Room>();
        private static LaterQueue later = new LaterQueue();
        private static float serializeTimer;
        private static bool connecting;

        internal static Player Local = new Player("", null, true);
        internal static Room Room;
        internal static bool Connected;

        static PhotonServer()
        {
            EngineHost.OnUpdate += Tick;
            EngineHost.Resetting += Clear;
        }

        // Calling it runs the static constructor, which joins the frame loop.
        internal static void Hook()
        {
        }

        private static void Clear()
        {
            rooms.Clear();
            later = new LaterQueue();
            serializeTimer = 0f;
            connecting = false;
            Local = new Player("", null, true);
            Room = null;
            Connected = false;
            PhotonNetwork.ResetValues();
        }

        internal static Player MasterClient
        {
            get
            {
                Player master;
                return Room != null && Room.Players.TryGetValue(Room.MasterClientId, out master) ? master : null;
            }
        }

        internal static Player[] PlayerList()
        {
            if (Room == null)
            {
                return new Player[0];
            }
            List<int> actors = new List<int>(Room.Players.Keys);
            actors.Sort();
            return actors.ConvertAll(a => Room.Players[a]).ToArray();
        }

        internal static void Later(Action action, bool host = false)
        {
            later.Add(action, host);
        }

        private static void Tick()
        {
            later.Run();
            if (Room == null)
            {
                return;
            }
            float interval = 1f / Math.Max(1, PhotonNetwork.SerializationRate);
            serializeTimer += Time.deltaTime;
            if (serializeTimer >= interval)
            {
                serializeTimer = serializeTimer >= 2f * interval ? 0f : serializeTimer - interval;
                Serialize();
            }
        }

        // Callbacks go to every enabled MonoBehaviourPunCallbacks in the scene.
        internal static void Callbacks(Action<MonoBehaviourPunCallbacks> call)
        {
            foreach (MonoBehaviourPunCallbacks target in Object.FindObjectsOfType<MonoBehaviourPunCallbacks>())
            {
                if (target == null || !target.isActiveAndEnabled)
                {
                    continue;
                }
                try
                {
                    call(target);
                }
                catch (Exception e)
                {
                    Debug.LogError(e.ToString());
                }
            }
        }

        internal static bool Connect()
        {
            if (Connected || connecting)
            {
                Debug.LogWarning("ConnectUsingSettings: already connected or connecting");
                return false;
            }
            connecting = true;
            Later(() =>
            {
                connecting = false;
                Connected = true;
                Local.UserId = PhotonNetwork.AuthValues != null && PhotonNetwork.AuthValues.UserId != null ? PhotonNetwork.AuthValues.UserId : Guid.NewGuid().ToString();
                Callbacks(c => c.OnConnected());
                Callbacks(c => c.OnConnectedToMaster());
            });
            return true;
        }

        private static bool CanMatch(string operation)
        {
            if (!PhotonNetwork.IsConnected || Room != null)
            {
                Debug.LogError(operation + ": needs a connection and no room joined");
                return false;
            }
            return true;
        }

        internal static bool JoinRoom(string name)
        {
            if (!CanMatch("JoinRoom"))
            {
                return false;
            }
            Later(() =>
            {
                Room room = rooms.Find(r => r.Name == name);
                if (room == null)
                {
                    Callbacks(c => c.OnJoinRoomFailed(GameDoesNotExist, "Game does not exist"));
                }
                else if (!room.IsOpen)
                {
                    Callbacks(c => c.OnJoinRoomFailed(GameClosed, "Game closed"));
                }
                else if (Full(room))
                {
                    Callbacks(c => c.OnJoinRoomFailed(GameFull, "Game full"));
                }
                else
                {
                    Enter(room);
                    Callbacks(c => c.OnJoinedRoom());
                }
            });
            return true;
        }

        internal static bool JoinRandomRoom()
        {
            if (!CanMatch("JoinRandomRoom"))
            {
                return false;
            }
            Later(() =>
            {
                Room room = rooms.Find(r => r.IsOpen && r.IsVisible && !Full(r));
                if (room == null)
                {
                    Callbacks(c => c.OnJoinRandomFailed(NoRandomMatchFound, "No match found"));
                }
                else
                {
                    Enter(room);
                    Callbacks(c => c.OnJoinedRoom());
                }
            });
            return true;
        }

        internal static bool CreateRoom(string name, RoomOptions options)
        {
            if (!CanMatch("CreateRoom"))
            {
                return false;
            }
            Later(() =>
            {
                string roomName = name ?? Guid.NewGuid().ToString();
                if (rooms.Exists(r => r.Name == roomName))
                {
                    Callbacks(c => c.OnCreateRoomFailed(GameIdAlreadyExists, "A game with the specified id already exist."));
                    return;
                }
                Room room = new Room(roomName, options != null ? options.MaxPlayers : (byte)0);
                rooms.Add(room);
                Enter(room);
                Callbacks(c => c.OnCreatedRoom());
                Callbacks(c => c.OnJoinedRoom());
            });
            return true;
        }

        internal static bool LeaveRoom()
        {
            if (Room == null)
            {
                Debug.LogError("LeaveRoom: not in a room");
                return false;
            }
            Later(() =>
            {
                if (Room == null)
                {
                    return;
                }
                Leave();
                Callbacks(c => c.OnLeftRoom());
                Later(() => Callbacks(c => c.OnConnectedToMaster()));
            });
            return true;
        }

        internal static void Disconnect(DisconnectCause cause, bool host)
        {
            if (!Connected && !connecting && !host)
            {
                return;
            }
            Later(() =>
            {
                bool wasInRoom = Room != null;
                if (wasInRoom)
                {
                    Leave();
                }
                connecting = false;
                Connected = false;
                // As PUN: a disconnect while in a room calls OnLeftRoom before OnDisconnected.
                if (wasInRoom)
                {
                    Callbacks(c => c.OnLeftRoom());
                }
                Callbacks(c => c.OnDisconnected(cause));
            }, host);
        }

        private static bool Full(Room room)
        {
            return room.MaxPlayers > 0 && room.PlayerCount >= room.MaxPlayers;
        }

        internal static Room FindOrAddRoom(string name)
        {
            Room room = rooms.Find(r => r.Name == name);
            if (room == null)
            {
                room = new Room(name, 0);
                room.Kept = true;
                rooms.Add(room);
            }
            return room;
        }

        internal static Player AddPlayer(Room room, Player player)
        {
            player.ActorNumber = room.NextActor++;
            room.Players[player.ActorNumber] = player;
            if (!room.Players.ContainsKey(room.MasterClientId))
            {
                room.MasterClientId = player.ActorNumber;
            }
            return player;
        }

        internal static void RemovePlayer(Room room, Player player)
        {
            room.Players.Remove(player.ActorNumber);
            if (room.MasterClientId == player.ActorNumber)
            {
                room.MasterClientId = 0;
                foreach (int actor in room.Players.Keys)
                {
                    if (room.MasterClientId == 0 || actor < room.MasterClientId)
                    {
                        room.MasterClientId = actor;
                    }
                }
            }
        }

        private static void Enter(Room room)
        {
            AddPlayer(room, Local);
            Room = room;
        }

        // Leaving destroys the room's network objects here.
        private static void Leave()
        {
            foreach (KeyValuePair<GameObject, Player> entry in Room.Objects)
            {
                if (entry.Key != null)
                {
                    Object.Destroy(entry.Key);
                }
            }
            Room.Objects.Clear();
            RemovePlayer(Room, Local);
            if (Room.PlayerCount == 0 && !Room.Kept)
            {
                rooms.Remove(Room);
            }
            Local.ActorNumber = -1;
            Room = null;
        }

        // Clones the resource prefab inactive, gives its views ids and owner, then activates it (so Awake sees them).
        internal static GameObject Spawn(string prefabName, Vector3 position, Quaternion rotation, Player owner)
        {
            // Always loads the prefab from Resources and clones it directly, whereas PUN goes
            // through PhotonNetwork.PrefabPool, whose default pool also loads from Resources.
            GameObject prefab = Resources.Load<GameObject>(prefabName);
            if (prefab == null)
            {
                Debug.LogError("PhotonNetwork: no prefab named " + prefabName + " in Resources");
                return null;
            }
            bool active = prefab.activeSelf;
            prefab.SetActive(false);
            GameObject clone = Object.Instantiate(prefab, position, rotation);
            prefab.SetActive(active);
            foreach (PhotonView view in clone.GetComponentsInChildren<PhotonView>(true))
            {
                view.viewId = (owner != null ? owner.ActorNumber : 0) * 1000 + ++Room.LastViewNr;
                view.owner = owner;
                view.incoming = null;
            }
            Room.Objects.Add(new KeyValuePair<GameObject, Player>(clone, owner));
            clone.SetActive(active);
            return clone;
        }

        internal static void DestroyObjectsOf(Player player)
        {
            for (int i = Room.Objects.Count - 1; i >= 0; i--)
            {
                if (Room.Objects[i].Value == player)
                {
                    if (Room.Objects[i].Key != null)
                    {
                        Object.Destroy(Room.Objects[i].Key);
                    }
                    Room.Objects.RemoveAt(i);
                }
            }
        }

        // Own views write; other views read what their owner sent since the last tick.
        private static void Serialize()
        {
            foreach (PhotonView view in Object.FindObjectsOfType<PhotonView>())
            {
                if (view == null || view.Synchronization == ViewSynchronization.Off)
                {
                    continue;
                }
                List<IPunObservable> observed = Observed(view);
                PhotonMessageInfo info = new PhotonMessageInfo { Sender = view.Controller };
                if (view.IsMine)
                {
                    // What the local client's own views write is dropped here rather than sent to
                    // other clients; remote views get data only from PhotonHost.RemoteStream.
                    List<object> values = new List<object>();
                    PhotonStream stream = new PhotonStream(true, values);
                    foreach (IPunObservable component in observed)
                    {
                        component.OnPhotonSerializeView(stream, info);
                    }
                }
                else if (view.incoming != null && view.incoming.Count > 0)
                {
                    List<object[]> packets = view.incoming;
                    view.incoming = null;
                    foreach (object[] packet in packets)
                    {
                        PhotonStream stream = new PhotonStream(false, new List<object>(packet));
                        foreach (IPunObservable component in observed)
                        {
                            component.OnPhotonSerializeView(stream, info);
                        }
                    }
                }
            }
        }

        private static List<IPunObservable> Observed(PhotonView view)
        {
            List<IPunObservable> list = new List<IPunObservable>();
            if (view.ObservedComponents != null && view.ObservedComponents.Count > 0)
            {
                foreach (Component component in view.ObservedComponents)
                {
                    if (component != null && component is IPunObservable)
                    {
                        list.Add((IPunObservable)component);
                    }
                }
                return list;
            }
            foreach (MonoBehaviour component in view.GetComponents<MonoBehaviour>())
            {
                if (component is IPunObservable)
                {
                    list.Add((IPunObservable)component);
                }
            }
            return list;
        }

        internal static void SendRpc(PhotonView view, string method, RpcTarget target, object[] args)
        {
            if (Room == null)
            {
                Debug.LogError("PhotonView.RPC " + method + ": not in a room");
                return;
            }
            // Only the local call is made: Others sends nothing, buffered targets are not kept for
            // players who join later, and the ViaServer targets run at once rather than after the
            // server echoes them back, unlike PUN, which also sends the call to the other clients
            // in the room.
            bool local = target == RpcTarget.All || target == RpcTarget.AllBuffered || target == RpcTarget.AllViaServer
                || target == RpcTarget.AllBufferedViaServer || (target == RpcTarget.MasterClient && Local.IsMasterClient);
            if (local)
            {
                InvokeRpc(view, method, args, Local);
            }
        }

        // Calls the [PunRPC] method of that name on every component of the view's object (enabled or not).
        internal static void InvokeRpc(PhotonView view, string method, object[] args, Player sender)
        {
            args = args ?? new object[0];
            bool found = false;
            foreach (MonoBehaviour component in view.GetComponents<MonoBehaviour>())
            {
                for (Type type = component.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
                {
                    MethodInfo match = null;
                    object[] callArgs = null;
                    foreach (MethodInfo m in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name == method && m.IsDefined(typeof(PunRPC), true))
                        {
                            callArgs = Arguments(m.GetParameters(), args, sender);
                            if (callArgs != null)
                            {
                                match = m;
                                break;
                            }
                        }
                    }
                    if (match != null)
                    {
                        found = true;
                        try
                        {
                            match.Invoke(component, callArgs);
                        }
                        catch (TargetInvocationException e)
                        {
                            Debug.LogError(e.InnerException.ToString());
                        }
                        break;
                    }
                }
            }
            if (!found)
            {
                Debug.LogError("PhotonView " + view.ViewID + ": no method " + method + " marked [PunRPC] takes these arguments");
            }
        }

        private static object[] Arguments(ParameterInfo[] parameters, object[] args, Player sender)
        {
            bool withInfo = parameters.Length == args.Length + 1 && parameters[args.Length].ParameterType == typeof(PhotonMessageInfo);
            if (parameters.Length != args.Length && !withInfo)
            {
                return null;
            }
            for (int i = 0; i < args.Length; i++)
            {
                Type type = parameters[i].ParameterType;
                if (args[i] == null ? type.IsValueType : !type.IsInstanceOfType(args[i]))
                {
                    return null;
                }
            }
            if (!withInfo)
            {
                return args;
            }
            object[] full = new object[parameters.Length];
            args.CopyTo(full, 0);
            full[args.Length] = new PhotonMessageInfo { Sender = sender };
            return full;
        }
    }
}
