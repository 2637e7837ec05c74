// Stand-in for CSCore's BiQuad filters (CSCore.DSP, CSCore audio library): second-order filters with the audio-EQ-cookbook coefficients.
using System;

namespace CSCore.DSP
{
    public abstract class BiQuad
    {
        protected const double DefaultQ = 0.70710678118654757;

        private double b0;
        private double b1;
        private double b2;
        private double a1;
        private double a2;
        private double z1;
        private double z2;

        /// <summary>
        /// w0 is the centre or corner frequency in radians per sample; alpha = sin(w0) / (2 Q).
        /// </summary>
        protected double W0 { get; private set; }

        protected double Alpha { get; private set; }

        protected BiQuad(int sampleRate, double frequency, double q)
        {
            if (sampleRate <= 0)
            {
                throw new ArgumentOutOfRangeException("sampleRate");
            }
            if (frequency <= 0 || frequency >= sampleRate / 2.0)
            {
                throw new ArgumentOutOfRangeException("frequency", "The frequency must lie between 0 and half the sample rate.");
            }
            W0 = 2.0 * Math.PI * frequency / sampleRate;
            Alpha = Math.Sin(W0) / (2.0 * q);
        }

        /// <summary>
        /// Sets the coefficients of H(z) = (b0 + b1 z^-1 + b2 z^-2) / (a0 + a1 z^-1 + a2 z^-2).
        /// </summary>
        protected void SetCoefficients(double nb0, double nb1, double nb2, double na0, double na1, double na2)
        {
            b0 = nb0 / na0;
            b1 = nb1 / na0;
            b2 = nb2 / na0;
            a1 = na1 / na0;
            a2 = na2 / na0;
        }

        /// <summary>
        /// Filters one sample (transposed direct form II).
        /// </summary>
        public float Process(float input)
        {
            double output = b0 * input + z1;
            z1 = b1 * input - a1 * output + z2;
            z2 = b2 * input - a2 * output;
            return (float)output;
        }
    }

    public class LowpassFilter : BiQuad
    {
        public LowpassFilter(int sampleRate, double frequency)
            : base(sampleRate, frequency, DefaultQ)
        {
            double cos = Math.Cos(W0);
            SetCoefficients((1 - cos) / 2, 1 - cos, (1 - cos) / 2, 1 + Alpha, -2 * cos, 1 - Alpha);
        }
    }

    public class HighpassFilter : BiQuad
    {
        public HighpassFilter(int sampleRate, double frequency)
            : base(sampleRate, frequency, DefaultQ)
        {
            double cos = Math.Cos(W0);
            SetCoefficients((1 + cos) / 2, -(1 + cos), (1 + cos) / 2, 1 + Alpha, -2 * cos, 1 - Alpha);
        }
    }

    /// <summary>
    /// Band pass with 0 dB gain at the centre frequency.
    /// </summary>
    public class BandpassFilter : BiQuad
    {
        public BandpassFilter(int sampleRate, double frequency)
            : base(sampleRate, frequency, DefaultQ)
        {
            double cos = Math.Cos(W0);
            SetCoefficients(Alpha, 0, -Alpha, 1 + Alpha, -2 * cos, 1 - Alpha);
        }
    }
}
