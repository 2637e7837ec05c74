// Stand-in for CSCore's ToMono extension (CSCore audio library): mixes the channels of a sample source down to one.
using System;

namespace CSCore
{
    public static class FluentExtensions
    {
        public static ISampleSource ToMono(this ISampleSource input)
        {
            return input.WaveFormat.Channels == 1 ? input : new MonoSource(input);
        }

        private sealed class MonoSource : ISampleSource
        {
            private readonly ISampleSource source;
            private readonly int channels;
            private float[] frames = new float[0];

            public MonoSource(ISampleSource source)
            {
                this.source = source;
                channels = source.WaveFormat.Channels;
                WaveFormat = new WaveFormat(source.WaveFormat.SampleRate, 1);
            }

            public WaveFormat WaveFormat { get; private set; }

            public int Read(float[] buffer, int offset, int count)
            {
                if (frames.Length < count * channels)
                {
                    frames = new float[count * channels];
                }
                int frameCount = source.Read(frames, 0, count * channels) / channels;
                for (int i = 0; i < frameCount; i++)
                {
                    float sum = 0f;
                    for (int c = 0; c < channels; c++)
                    {
                        sum += frames[i * channels + c];
                    }
                    buffer[offset + i] = sum / channels;
                }
                return frameCount;
            }
        }
    }
}
