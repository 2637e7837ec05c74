using System;
using CSCore.DSP;

namespace Assets.WasapiAudio.Scripts.Core
{
    /// <summary>
    /// Maps FFT bins onto a number of spectrum points spaced logarithmically between a minimum and
    /// a maximum frequency, as the ear hears pitch.
    /// </summary>
    public abstract class SpectrumBase
    {
        private readonly int _minFrequency;
        private readonly int _maxFrequency;

        private int _spectrumResolution = 32;

        // For each spectrum point, the first and last FFT bin it covers.
        private int[] _firstBin = new int[0];
        private int[] _lastBin = new int[0];

        protected SpectrumBase(int minFrequency, int maxFrequency)
        {
            if (minFrequency <= 0)
                throw new ArgumentOutOfRangeException("minFrequency");
            if (maxFrequency <= minFrequency)
                throw new ArgumentOutOfRangeException("maxFrequency");

            _minFrequency = minFrequency;
            _maxFrequency = maxFrequency;
        }

        /// <summary>
        /// The number of spectrum points.
        /// </summary>
        public int SpectrumResolution
        {
            get { return _spectrumResolution; }
            set
            {
                if (value <= 0)
                    throw new ArgumentOutOfRangeException("value");
                _spectrumResolution = value;
            }
        }

        public FftSize FftSize { get; set; }

        public ISpectrumProvider SpectrumProvider { get; set; }

        /// <summary>
        /// Works out which FFT bins each spectrum point covers. Point i spans the frequencies from
        /// min * (max/min)^(i/n) to min * (max/min)^((i+1)/n), and always at least one bin.
        /// </summary>
        protected void UpdateFrequencyMapping()
        {
            int count = SpectrumResolution;
            int maxBin = (int)FftSize / 2 - 1;
            double ratio = (double)_maxFrequency / _minFrequency;

            _firstBin = new int[count];
            _lastBin = new int[count];
            for (int i = 0; i < count; i++)
            {
                float from = (float)(_minFrequency * Math.Pow(ratio, (double)i / count));
                float to = (float)(_minFrequency * Math.Pow(ratio, (double)(i + 1) / count));
                int first = Math.Min(Math.Max(SpectrumProvider.GetFftBandIndex(from), 0), maxBin);
                int last = Math.Min(Math.Max(SpectrumProvider.GetFftBandIndex(to) - 1, first), maxBin);
                _firstBin[i] = first;
                _lastBin[i] = last;
            }
        }

        /// <summary>
        /// Gives each spectrum point the square root of its loudest bin times maxValue, capped at
        /// maxValue, so quiet sounds still show. Example: a bin of 0.25 with maxValue 1 gives 0.5.
        /// </summary>
        protected SpectrumPointData[] CalculateSpectrumPoints(double maxValue, float[] fftBuffer)
        {
            SpectrumPointData[] points = new SpectrumPointData[_firstBin.Length];
            for (int i = 0; i < points.Length; i++)
            {
                double loudest = 0;
                for (int bin = _firstBin[i]; bin <= _lastBin[i]; bin++)
                {
                    loudest = Math.Max(loudest, fftBuffer[bin]);
                }

                points[i] = new SpectrumPointData { Value = Math.Min(maxValue, Math.Sqrt(loudest) * maxValue) };
            }
            return points;
        }

        protected struct SpectrumPointData
        {
            public double Value;
        }
    }
}
