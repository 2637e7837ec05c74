// Stand-in for CSCore's SampleAggregatorBase (CSCore audio library): a sample source that reads through another.
using System;

namespace CSCore
{
    public class SampleAggregatorBase : ISampleSource
    {
        public ISampleSource BaseSource { get; private set; }

        public SampleAggregatorBase(ISampleSource source)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }
            BaseSource = source;
        }

        public virtual WaveFormat WaveFormat
        {
            get { return BaseSource.WaveFormat; }
        }

        public virtual int Read(float[] buffer, int offset, int count)
        {
            return BaseSource.Read(buffer, offset, count);
        }
    }
}
