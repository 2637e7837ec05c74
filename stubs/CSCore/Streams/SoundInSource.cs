// Stand-in for CSCore's SoundInSource (CSCore.Streams, CSCore audio library): reads what the capture has delivered so far.
using CSCore.SoundIn;

namespace CSCore.Streams
{
    public class SoundInSource : ISampleSource
    {
        private readonly WasapiLoopbackCapture capture;

        public SoundInSource(WasapiLoopbackCapture capture)
        {
            this.capture = capture;
        }

        public WaveFormat WaveFormat
        {
            get { return capture.WaveFormat; }
        }

        /// <summary>
        /// Returns 0 when nothing new has been captured.
        /// </summary>
        public int Read(float[] buffer, int offset, int count)
        {
            return capture.ReadCaptured(buffer, offset, count);
        }
    }
}
