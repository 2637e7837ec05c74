// Stand-in for Photon Chat (Photon.Chat): an in-process chat server; callbacks reach the listener at its next Service().
using System;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using Photon.Realtime;
using StandIn;

namespace Photon.Chat
{
    public enum ChatState
    {
        Uninitialized,
        ConnectingToFrontEnd,
        ConnectedToFrontEnd,
        Disconnected
    }

    public static class ChatUserStatus
    {
        public const int Offline = 0;
        public const int Online = 2;
    }

    public interface IChatClientListener
    {
        void DebugReturn(DebugLevel level, string message);
        void OnDisconnected();
        void OnConnected();
        void OnChatStateChange(ChatState state);
        void OnGetMessages(string channelName, string[] senders, object[] messages);
        void OnPrivateMessage(string sender, object message, string channelName);
        void OnSubscribed(string[] channels, bool[] results);
        void OnUnsubscribed(string[] channels);
        void OnStatusUpdate(string user, int status, bool gotMessage, object message);
        void OnUserSubscribed(string channel, string user);
        void OnUserUnsubscribed(string channel, string user);
    }

    public class ChatChannel
    {
        // The project's chat lines are "user id" + Separator + "display name" + Separator + "text".
        internal const string Separator = "ワイフ";

        public readonly string Name;
        public readonly List<string> Senders = new List<string>();
        public readonly List<object> Messages = new List<object>();

        public ChatChannel(string name)
        {
            Name = name;
        }

        /// <summary>
        /// msgId is ignored and both lists grow without limit, while Photon's channel records the
        /// last message id and can trim old messages to its MessageLimit.
        /// </summary>
        public void Add(string sender, object message, int msgId)
        {
            Senders.Add(sender);
            Messages.Add(message);
        }

        // One "name: text" line per message. A line in the project's three-part form shows its name and
        // text and is left out when its user id is in mutedIds (other lines: sender and message, left
        // out when the sender is muted). This is the filtering the chat window relies on.
        public string ToStringMessages(HashSet<string> mutedIds = null)
        {
            List<string> lines = new List<string>();
            for (int i = 0; i < Messages.Count; i++)
            {
                string text = Messages[i] == null ? "" : Messages[i].ToString();
                string[] parts = text.Split(new string[] { Separator }, 3, StringSplitOptions.None);
                string id = parts.Length == 3 ? parts[0] : Senders[i];
                if (mutedIds != null && mutedIds.Contains(id))
                {
                    continue;
                }
                lines.Add(parts.Length == 3 ? parts[1] + ": " + parts[2] : Senders[i] + ": " + text);
            }
            return string.Join("\n", lines);
        }
    }

    public class ChatClient
    {
        internal static readonly List<ChatClient> Server = new List<ChatClient>();

        private readonly IChatClientListener listener;
        private readonly Dictionary<string, ChatChannel> channels = new Dictionary<string, ChatChannel>();
        private List<Action> pending = new List<Action>();
        private ChatState state = ChatState.Uninitialized;

        static ChatClient()
        {
            EngineHost.Resetting += () => Server.Clear();
        }

        public ChatClient(IChatClientListener listener)
        {
            this.listener = listener;
        }

        // The chat user id; it is the sender of what this client publishes.
        internal string UserId { get; private set; }

        public bool Connect(string appId, string appVersion, AuthenticationValues authValues)
        {
            UserId = authValues != null ? authValues.UserId : null;
            state = ChatState.ConnectingToFrontEnd;
            if (!Server.Contains(this))
            {
                Server.Add(this);
            }
            pending.Add(() =>
            {
                state = ChatState.ConnectedToFrontEnd;
                listener.OnChatStateChange(state);
                listener.OnConnected();
            });
            return true;
        }

        public void Service()
        {
            List<Action> now = pending;
            pending = new List<Action>();
            foreach (Action action in now)
            {
                action();
            }
        }

        /// <summary>
        /// messagesFromHistory is ignored: a new channel starts empty and earlier messages are
        /// never delivered, where Photon's server sends up to that many past messages. Every
        /// channel is reported as subscribed.
        /// </summary>
        public bool Subscribe(string[] channelNames, int messagesFromHistory)
        {
            if (state != ChatState.ConnectedToFrontEnd)
            {
                return false;
            }
            pending.Add(() =>
            {
                bool[] results = new bool[channelNames.Length];
                for (int i = 0; i < channelNames.Length; i++)
                {
                    if (!channels.ContainsKey(channelNames[i]))
                    {
                        channels[channelNames[i]] = new ChatChannel(channelNames[i]);
                    }
                    results[i] = true;
                }
                listener.OnSubscribed(channelNames, results);
            });
            return true;
        }

        // Every subscriber of the channel, the sender too, gets the message at its next Service().
        public bool PublishMessage(string channelName, object message, bool forwardAsWebhook = false)
        {
            if (state != ChatState.ConnectedToFrontEnd || channelName == null || !channels.ContainsKey(channelName))
            {
                return false;
            }
            Deliver(channelName, UserId, message);
            return true;
        }

        internal static void Deliver(string channelName, string sender, object message)
        {
            foreach (ChatClient client in Server)
            {
                ChatClient receiver = client;
                if (receiver.channels.ContainsKey(channelName))
                {
                    receiver.pending.Add(() =>
                    {
                        receiver.channels[channelName].Add(sender, message, 0);
                        receiver.listener.OnGetMessages(channelName, new string[] { sender }, new object[] { message });
                    });
                }
            }
        }

        /// <summary>
        /// The status is ignored and no other client is told of it, since OnStatusUpdate is never
        /// called in this stub; only the connection state decides the result.
        /// </summary>
        public bool SetOnlineStatus(int status)
        {
            return state == ChatState.ConnectedToFrontEnd;
        }

        public bool TryGetChannel(string channelName, out ChatChannel channel)
        {
            channel = null;
            return channelName != null && channels.TryGetValue(channelName, out channel);
        }

        public void Disconnect()
        {
            Server.Remove(this);
            state = ChatState.Disconnected;
            pending.Add(() => listener.OnDisconnected());
        }
    }
}
