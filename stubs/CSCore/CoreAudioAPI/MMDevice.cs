// Stand-in for CSCore's MMDevice (CSCore.CoreAudioAPI, CSCore audio library): the audio endpoint being captured, by name.
namespace CSCore.CoreAudioAPI
{
    public class MMDevice
    {
        public string FriendlyName { get; private set; }

        internal MMDevice(string friendlyName)
        {
            FriendlyName = friendlyName;
        }
    }
}
