// Stand-in for the Vivox SDK's VivoxUnity types (Vivox voice): plain channels and participants with their events.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using UnityEngine;

namespace VivoxUnity
{
    public enum LoginState
    {
        LoggedOut,
        LoggingIn,
        LoggedIn,
        LoggingOut
    }

    public enum ConnectionState
    {
        Disconnected,
        Connecting,
        Connected,
        Disconnecting
    }

    public enum ChannelType
    {
        NonPositional,
        Positional,
        Echo
    }

    public enum AudioFadeModel
    {
        None,
        InverseByDistance,
        LinearByDistance,
        ExponentialByDistance
    }

    public class Channel3DProperties
    {
        public Channel3DProperties(int audibleDistance, int conversationalDistance, float audioFadeIntensityByDistance, AudioFadeModel audioFadeModel)
        {
            AudibleDistance = audibleDistance;
            ConversationalDistance = conversationalDistance;
            AudioFadeIntensityByDistance = audioFadeIntensityByDistance;
            AudioFadeModel = audioFadeModel;
        }

        public int AudibleDistance { get; private set; }
        public int ConversationalDistance { get; private set; }
        public float AudioFadeIntensityByDistance { get; private set; }
        public AudioFadeModel AudioFadeModel { get; private set; }
    }

    public class ChannelId
    {
        internal ChannelId(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    public class AccountId
    {
        internal AccountId(string displayName)
        {
            DisplayName = displayName;
        }

        public string DisplayName { get; private set; }
    }

    public class KeyEventArg<T> : EventArgs
    {
        public KeyEventArg(T key)
        {
            Key = key;
        }

        public T Key { get; private set; }
    }

    public interface IReadOnlyDictionary<TKey, TValue> : IEnumerable<TValue>
    {
        TValue this[TKey key] { get; }
        event EventHandler<KeyEventArg<TKey>> AfterKeyAdded;
    }

    public interface IParticipant : INotifyPropertyChanged
    {
        string ParticipantId { get; }
        bool IsSelf { get; }
        bool LocalMute { get; set; }
        bool SpeechDetected { get; }
        AccountId Account { get; }
    }

    public interface IChannelSession
    {
        ConnectionState AudioState { get; }
        IReadOnlyDictionary<string, IParticipant> Participants { get; }
        void BeginSetAudioConnected(bool value, bool switchTransmission, AsyncCallback callback);
        void Set3DPosition(Vector3 speakerPos, Vector3 listenerPos, Vector3 listenerAtOrient, Vector3 listenerUpOrient);
    }

    public interface IAudioDevices
    {
        bool Muted { get; set; }
    }

    // Keyed values in insertion order; enumerates the values, as Vivox's dictionaries do.
    internal class KeyedValues<TKey, TValue> : IReadOnlyDictionary<TKey, TValue>
    {
        private readonly List<TKey> keys = new List<TKey>();
        private readonly Dictionary<TKey, TValue> values = new Dictionary<TKey, TValue>();

        public event EventHandler<KeyEventArg<TKey>> AfterKeyAdded;

        public TValue this[TKey key]
        {
            get { return values[key]; }
        }

        public bool ContainsKey(TKey key)
        {
            return values.ContainsKey(key);
        }

        public void Add(TKey key, TValue value)
        {
            keys.Add(key);
            values[key] = value;
            if (AfterKeyAdded != null)
            {
                AfterKeyAdded(this, new KeyEventArg<TKey>(key));
            }
        }

        public void Remove(TKey key)
        {
            keys.Remove(key);
            values.Remove(key);
        }

        public void Clear()
        {
            keys.Clear();
            values.Clear();
        }

        public IEnumerator<TValue> GetEnumerator()
        {
            List<TValue> list = new List<TValue>();
            foreach (TKey key in keys)
            {
                list.Add(values[key]);
            }
            return list.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    internal class Participant : IParticipant
    {
        private bool speechDetected;

        internal Participant(string id, string displayName, bool isSelf)
        {
            ParticipantId = id;
            Account = new AccountId(displayName);
            IsSelf = isSelf;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string ParticipantId { get; private set; }
        public bool IsSelf { get; private set; }
        private bool localMute;

        public AccountId Account { get; private set; }

        // What the listener hears changes, so the stand-in says so.
        public bool LocalMute
        {
            get { return localMute; }
            set
            {
                if (localMute != value)
                {
                    StandIn.HostOutput.Log("Vivox: " + Account.DisplayName + (value ? " muted for this client" : " audible for this client"));
                }
                localMute = value;
            }
        }

        public bool SpeechDetected
        {
            get { return speechDetected; }
            internal set
            {
                if (speechDetected == value)
                {
                    return;
                }
                speechDetected = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("SpeechDetected"));
                }
            }
        }
    }

    internal class VoiceChannel : IChannelSession
    {
        internal readonly KeyedValues<string, IParticipant> participants = new KeyedValues<string, IParticipant>();

        internal VoiceChannel(string name, ChannelType type, Channel3DProperties properties)
        {
            Channel = new ChannelId(name);
            Type = type;
            Properties = properties;
            AudioState = ConnectionState.Connecting;
        }

        public ChannelId Channel { get; private set; }
        public ChannelType Type { get; private set; }
        public Channel3DProperties Properties { get; private set; }
        public ConnectionState AudioState { get; internal set; }
        public Vector3? SpeakerPosition { get; private set; }

        public IReadOnlyDictionary<string, IParticipant> Participants
        {
            get { return participants; }
        }

        /// <summary>
        /// switchTransmission is ignored here, and the callback gets null on a later frame, where
        /// the SDK would pass it an IAsyncResult.
        /// </summary>
        public void BeginSetAudioConnected(bool value, bool switchTransmission, AsyncCallback callback)
        {
            VivoxVoiceManager.Instance.Later(() =>
            {
                AudioState = value ? ConnectionState.Connected : ConnectionState.Disconnected;
                if (callback != null)
                {
                    callback(null);
                }
            }, false);
        }

        /// <summary>
        /// Only the speaker position is kept, for VoiceHost.Position to read back; the listener
        /// position and orientation are ignored, and nothing changes what is heard, while Vivox
        /// uses these values to place voices in a positional channel.
        /// </summary>
        public void Set3DPosition(Vector3 speakerPos, Vector3 listenerPos, Vector3 listenerAtOrient, Vector3 listenerUpOrient)
        {
            SpeakerPosition = speakerPos;
        }
    }

    internal class AudioDevices : IAudioDevices
    {
        private bool muted;

        // Whether the microphone transmits changes what others hear, so the stand-in says so.
        public bool Muted
        {
            get { return muted; }
            set
            {
                if (muted != value)
                {
                    StandIn.HostOutput.Log(value ? "Vivox: microphone muted" : "Vivox: microphone open");
                }
                muted = value;
            }
        }
    }
}
