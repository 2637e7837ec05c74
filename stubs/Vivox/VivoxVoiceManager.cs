// Stand-in for the Vivox sample's VivoxVoiceManager (Vivox voice): plain login, channels and participants; changes land on a later frame.
using System;
using System.Collections.Generic;
using StandIn;
using VivoxUnity;

public class VivoxVoiceManager
{
    public enum ChatCapability
    {
        TextOnly,
        AudioOnly,
        TextAndAudio
    }

    private static VivoxVoiceManager instance;

    private readonly LaterQueue later = new LaterQueue();
    private readonly KeyedValues<string, IChannelSession> channels = new KeyedValues<string, IChannelSession>();
    // Remote participants the host added: id -> display name; they are in every channel joined.
    internal readonly Dictionary<string, string> remotes = new Dictionary<string, string>();
    private string selfId;
    private string selfName;

    static VivoxVoiceManager()
    {
        EngineHost.OnUpdate += () =>
        {
            if (instance != null)
            {
                instance.later.Run();
            }
        };
        EngineHost.Resetting += () => instance = null;
    }

    private VivoxVoiceManager()
    {
        AudioInputDevices = new AudioDevices();
    }

    public static VivoxVoiceManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new VivoxVoiceManager();
            }
            return instance;
        }
    }

    public event Action OnUserLoggedInEvent;
    public event Action OnUserLoggedOutEvent;
    public event Action<string, ChannelId, IParticipant> OnParticipantAddedEvent;

    public LoginState LoginState { get; private set; }

    public IAudioDevices AudioInputDevices { get; private set; }

    // Empty while logged out.
    public VivoxUnity.IReadOnlyDictionary<string, IChannelSession> ActiveChannels
    {
        get { return channels; }
    }

    internal void Later(Action action, bool host)
    {
        later.Add(action, host);
    }

    public void Initialize()
    {
    }

    public void Login(string displayName, string userId)
    {
        if (LoginState == LoginState.LoggedIn || LoginState == LoginState.LoggingIn)
        {
            return;
        }
        LoginState = LoginState.LoggingIn;
        selfId = userId;
        selfName = displayName;
        Later(() =>
        {
            LoginState = LoginState.LoggedIn;
            if (OnUserLoggedInEvent != null)
            {
                OnUserLoggedInEvent();
            }
        }, false);
    }

    public void Logout()
    {
        if (LoginState == LoginState.LoggedOut)
        {
            return;
        }
        LoginState = LoginState.LoggingOut;
        Later(() =>
        {
            channels.Clear();
            LoginState = LoginState.LoggedOut;
            if (OnUserLoggedOutEvent != null)
            {
                OnUserLoggedOutEvent();
            }
        }, false);
    }

    // The channel is active at once; audio connects and the participants (self first) arrive on a later frame.
    public void JoinChannel(string channelName, ChannelType channelType, ChatCapability chatCapability, bool switchTransmission = true, Channel3DProperties properties = null)
    {
        if (LoginState != LoginState.LoggedIn || channels.ContainsKey(channelName))
        {
            return;
        }
        VoiceChannel voice = new VoiceChannel(channelName, channelType, properties);
        channels.Add(channelName, voice);
        Later(() =>
        {
            voice.AudioState = ConnectionState.Connected;
            AddParticipant(voice, selfId, selfName, true);
            foreach (KeyValuePair<string, string> remote in remotes)
            {
                AddParticipant(voice, remote.Key, remote.Value, false);
            }
        }, false);
    }

    internal void AddParticipant(VoiceChannel voice, string userId, string displayName, bool isSelf)
    {
        string id = GetParticipantStringId(userId, displayName);
        if (!channels.ContainsKey(voice.Channel.Name) || voice.participants.ContainsKey(id))
        {
            return;
        }
        Participant participant = new Participant(id, displayName, isSelf);
        voice.participants.Add(id, participant);
        if (OnParticipantAddedEvent != null)
        {
            OnParticipantAddedEvent(displayName, voice.Channel, participant);
        }
    }

    public void DisconnectAllChannels()
    {
        channels.Clear();
    }

    public string GetParticipantStringId(string userId, string displayName)
    {
        return userId;
    }

    // The participant with that user id in any active channel, or null.
    public IParticipant GetParticipant(string userId, string displayName)
    {
        string id = GetParticipantStringId(userId, displayName);
        foreach (IChannelSession channel in channels)
        {
            VoiceChannel voice = (VoiceChannel)channel;
            if (voice.participants.ContainsKey(id))
            {
                return voice.participants[id];
            }
        }
        return null;
    }
}
