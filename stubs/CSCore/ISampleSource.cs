// Stand-in for CSCore's ISampleSource (CSCore audio library): a source of float samples, channels interleaved.
namespace CSCore
{
    public interface ISampleSource
    {
        WaveFormat WaveFormat { get; }

        /// <summary>
        /// Reads up to count samples into buffer at offset; returns how many were read.
        /// </summary>
        int Read(float[] buffer, int offset, int count);
    }
}
