/*
 * Computes FFT data over added samples and lets each caller context read it once per batch: a read
 * records the context, and adding samples clears the records. GetFftBandIndex maps a frequency to
 * a bin.
 */
using System;
using System.Collections.Generic;
using CSCore.DSP;
 
namespace Assets.WasapiAudio.Scripts.Core
{
    public class BasicSpectrumProvider : FftProvider, ISpectrumProvider
    {
        private readonly int _sampleRate;

        private readonly List<object> _contexts = new List<object>();

        public BasicSpectrumProvider(int channels, int sampleRate, FftSize fftSize)
            : base(channels, fftSize)
        {
            if (sampleRate <= 0)
                throw new ArgumentOutOfRangeException("sampleRate");

            _sampleRate = sampleRate;
        }

        /// <summary>
        /// Returns the FFT index of an assumed spectrum frequency.
        /// </summary>
        /// <param name="frequency">The frequency.</param>
        /// <returns>Index of the FFT bin.</returns>
        public int GetFftBandIndex(float frequency)
        {
            int fftSize = (int) FftSize;
            // Half the sample rate tops the bin range. Example: at 48000 Hz with FftSize 1024,
            // 1000 Hz gives 1000 / 24000 * 512 = 21.3, truncated to bin 21.
            double f = _sampleRate / 2.0;
            // ReSharper disable once PossibleLossOfFraction
            return (int) ((frequency / f) * (fftSize / 2));
        }

        public bool GetFftData(float[] fftResultBuffer, object context)
        {
            // A repeat read by the same context returns false and leaves the buffer untouched.
            if (_contexts.Contains(context))
                return false;
            _contexts.Add(context);

            // ReSharper disable once RedundantBaseQualifier
            base.GetFftData(fftResultBuffer);
            return true;
        }

        public override void Add(float[] samples, int count)
        {
            base.Add(samples, count);

            // An empty add keeps the records, so no reader gets a repeat read without new samples.
            if (count > 0)
                _contexts.Clear();
        }

        public override void Add(float left, float right)
        {
            base.Add(left, right);

            _contexts.Clear();
        }
    }
}
