// Stand-in for Photon PUN 2's PhotonView, callbacks base classes, stream and RPC types (Photon PUN 2): plain in-process views.
using System;
using System.Collections.Generic;
using Photon.Realtime;
using StandIn;
using UnityEngine;

namespace Photon.Pun
{
    public enum RpcTarget
    {
        All,
        Others,
        MasterClient,
        AllBuffered,
        OthersBuffered,
        AllViaServer,
        AllBufferedViaServer
    }

    public enum ViewSynchronization
    {
        Off,
        ReliableDeltaCompressed,
        Unreliable,
        UnreliableOnChange
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class PunRPC : Attribute
    {
    }

    public interface IPunObservable
    {
        void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info);
    }

    public struct PhotonMessageInfo
    {
        public Player Sender;
    }

    public sealed class PhotonStream
    {
        private readonly List<object> values;
        private int readIndex;

        internal PhotonStream(bool writing, List<object> values)
        {
            IsWriting = writing;
            this.values = values;
        }

        public bool IsWriting { get; private set; }

        public void SendNext(object obj)
        {
            values.Add(obj);
        }

        // Reading past the end gives null, as when nothing more was sent.
        public object ReceiveNext()
        {
            return readIndex < values.Count ? values[readIndex++] : null;
        }
    }

    public class PhotonView : MonoBehaviour
    {
        // Components whose OnPhotonSerializeView runs; when empty, the IPunObservable components on this object.
        public List<Component> ObservedComponents = new List<Component>();
        public ViewSynchronization Synchronization = ViewSynchronization.UnreliableOnChange;

        // Set by the server when the view is instantiated over the network.
        internal int viewId;
        internal Player owner;
        internal List<object[]> incoming;

        public int ViewID
        {
            get { return viewId; }
        }

        // Null for room and scene objects.
        public Player Owner
        {
            get { return owner; }
        }

        // The owner, or the master client for room and scene objects.
        public Player Controller
        {
            get { return owner ?? PhotonServer.MasterClient; }
        }

        public bool IsMine
        {
            get { return Controller != null && Controller.IsLocal; }
        }

        public void RPC(string methodName, RpcTarget target, params object[] parameters)
        {
            PhotonServer.SendRpc(this, methodName, target, parameters);
        }

        // Granted at once.
        public void RequestOwnership()
        {
            if (PhotonNetwork.InRoom)
            {
                owner = PhotonNetwork.LocalPlayer;
            }
        }
    }

    public class MonoBehaviourPun : MonoBehaviour
    {
        public PhotonView photonView
        {
            get { return GetComponentInParent<PhotonView>(); }
        }
    }

    // Every enabled one receives the callbacks (the server looks them up each time).
    public class MonoBehaviourPunCallbacks : MonoBehaviourPun
    {
        public virtual void OnConnected()
        {
        }

        public virtual void OnConnectedToMaster()
        {
        }

        public virtual void OnDisconnected(DisconnectCause cause)
        {
        }

        public virtual void OnCreatedRoom()
        {
        }

        public virtual void OnCreateRoomFailed(short returnCode, string message)
        {
        }

        public virtual void OnJoinedRoom()
        {
        }

        public virtual void OnJoinRoomFailed(short returnCode, string message)
        {
        }

        public virtual void OnJoinRandomFailed(short returnCode, string message)
        {
        }

        public virtual void OnLeftRoom()
        {
        }

        public virtual void OnPlayerEnteredRoom(Player newPlayer)
        {
        }

        public virtual void OnPlayerLeftRoom(Player otherPlayer)
        {
        }
    }
}
