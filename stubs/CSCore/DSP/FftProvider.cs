// Stand-in for CSCore's FftProvider (CSCore.DSP, CSCore audio library): keeps the latest samples and gives their magnitude spectrum, the FFT done by the FftSharp package.
using System;
using System.Numerics;

namespace CSCore.DSP
{
    public class FftProvider
    {
        private readonly int channels;
        private readonly float[] history;
        private readonly double[] window;
        private int writeIndex;
        private bool newData;

        public FftSize FftSize { get; private set; }

        public FftProvider(int channels, FftSize fftSize)
        {
            if (channels < 1)
            {
                throw new ArgumentOutOfRangeException("channels");
            }
            this.channels = channels;
            FftSize = fftSize;
            history = new float[(int)fftSize];
            window = new FftSharp.Windows.Hanning().Create((int)fftSize);
        }

        /// <summary>
        /// Adds count interleaved samples; the channels of each frame are averaged into one sample.
        /// </summary>
        public virtual void Add(float[] samples, int count)
        {
            for (int i = 0; i + channels <= count; i += channels)
            {
                float sum = 0f;
                for (int c = 0; c < channels; c++)
                {
                    sum += samples[i + c];
                }
                Push(sum / channels);
            }
        }

        public virtual void Add(float left, float right)
        {
            Push((left + right) / 2f);
        }

        private void Push(float sample)
        {
            history[writeIndex] = sample;
            writeIndex = (writeIndex + 1) % history.Length;
            newData = true;
        }

        /// <summary>
        /// Fills the buffer with the magnitude of each FFT bin of the latest FftSize samples (Hann
        /// window), scaled so that a sine of amplitude A reads about A in its bin. Returns whether
        /// samples were added since the last call.
        /// </summary>
        public bool GetFftData(float[] fftResultBuffer)
        {
            int size = history.Length;
            Complex[] data = new Complex[size];
            for (int i = 0; i < size; i++)
            {
                data[i] = new Complex(history[(writeIndex + i) % size] * window[i], 0.0);
            }
            FftSharp.FFT.Forward(data);

            int bins = Math.Min(size, fftResultBuffer.Length);
            for (int i = 0; i < bins; i++)
            {
                fftResultBuffer[i] = (float)(data[i].Magnitude * 4.0 / size);
            }

            bool result = newData;
            newData = false;
            return result;
        }
    }
}
