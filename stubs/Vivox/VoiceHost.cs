// Stand-in host API for the Vivox stand-in (not a Vivox type): other users in the voice channels.
using System.Collections.Generic;
using UnityEngine;
using VivoxUnity;

namespace StandIn
{
    public static class VoiceHost
    {
        // A remote user joins every voice channel (now and later joined), with the next tick.
        public static void AddParticipant(string userId, string displayName)
        {
            VivoxVoiceManager manager = VivoxVoiceManager.Instance;
            manager.remotes[userId] = displayName;
            manager.Later(() =>
            {
                foreach (IChannelSession channel in manager.ActiveChannels)
                {
                    manager.AddParticipant((VoiceChannel)channel, userId, displayName, false);
                }
            }, true);
        }

        // Sets SpeechDetected of that user's participants (the own one too), with the next tick.
        public static void SetSpeaking(string userId, bool on)
        {
            VivoxVoiceManager manager = VivoxVoiceManager.Instance;
            manager.Later(() =>
            {
                foreach (Participant participant in Participants(manager, userId))
                {
                    participant.SpeechDetected = on;
                }
            }, true);
        }

        public static void RemoveParticipant(string userId)
        {
            VivoxVoiceManager manager = VivoxVoiceManager.Instance;
            manager.remotes.Remove(userId);
            manager.Later(() =>
            {
                foreach (IChannelSession channel in manager.ActiveChannels)
                {
                    ((VoiceChannel)channel).participants.Remove(manager.GetParticipantStringId(userId, null));
                }
            }, true);
        }

        // The speaker position last given to Set3DPosition on that channel (null when never set or not joined).
        public static Vector3? Position(string channelName)
        {
            foreach (IChannelSession channel in VivoxVoiceManager.Instance.ActiveChannels)
            {
                VoiceChannel voice = (VoiceChannel)channel;
                if (voice.Channel.Name == channelName)
                {
                    return voice.SpeakerPosition;
                }
            }
            return null;
        }

        private static List<Participant> Participants(VivoxVoiceManager manager, string userId)
        {
            List<Participant> list = new List<Participant>();
            string id = manager.GetParticipantStringId(userId, null);
            foreach (IChannelSession channel in manager.ActiveChannels)
            {
                VoiceChannel voice = (VoiceChannel)channel;
                if (voice.participants.ContainsKey(id))
                {
                    list.Add((Participant)voice.participants[id]);
                }
            }
            return list;
        }
    }
}
