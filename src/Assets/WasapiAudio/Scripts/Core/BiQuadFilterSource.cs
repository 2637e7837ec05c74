/*
 * Wraps a sample source and runs each read sample through an optional biquad filter in place. The
 * filter setter and Read share one lock, so the filter cannot be swapped midway through a buffer.
 */
using CSCore;
using CSCore.DSP;

namespace Assets.WasapiAudio.Scripts.Core
{
    public class BiQuadFilterSource : SampleAggregatorBase
    {
        private readonly object _lockObject = new object();
        private BiQuad _biquad;

        public BiQuad Filter
        {
            get { return _biquad; }
            set
            {
                lock (_lockObject)
                {
                    _biquad = value;
                }
            }
        }

        public BiQuadFilterSource(ISampleSource source)
            : base(source)
        {
        }

        public override int Read(float[] buffer, int offset, int count)
        {
            // Only the samples actually read, starting at offset, are filtered.
            int read = base.Read(buffer, offset, count);

            lock (_lockObject)
            {
                // With no filter set, samples pass through unchanged.
                if (Filter != null)
                {
                    for (int i = 0; i < read; i++)
                    {
                        buffer[i + offset] = Filter.Process(buffer[i + offset]);
                    }
                }
            }

            return read;
        }
    }
}
