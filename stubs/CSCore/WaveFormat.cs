// Stand-in for CSCore's WaveFormat (CSCore audio library): sample rate and channel count.
namespace CSCore
{
    public class WaveFormat
    {
        public int SampleRate { get; private set; }

        public int Channels { get; private set; }

        public WaveFormat(int sampleRate, int channels)
        {
            SampleRate = sampleRate;
            Channels = channels;
        }
    }
}
