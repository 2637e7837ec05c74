using System.Collections.Generic;
using System.Linq;
using CSCore.DSP;

namespace Assets.WasapiAudio.Scripts.Core
{

    /// <summary>
    /// Bar spectrum built from FFT data between the given minimum and maximum frequency.
    /// </summary>
    internal class LineSpectrum : SpectrumBase
    {

        /// <summary>
        /// Another name for SpectrumResolution, the number of bars.
        /// </summary>
        public int BarCount
        {
            get { return SpectrumResolution; }
            set { SpectrumResolution = value; }
        }

        public LineSpectrum(FftSize fftSize, int minFrequency, int maxFrequency)
            : base(minFrequency, maxFrequency)
        {
            FftSize = fftSize;
        }


        /// <summary>
        ///  Returns an array with the data needed to generate a line graph, or null if no new FFT data is available.
        /// </summary>
        /// <param name="maxValue">Max value the returned data should be.</param>
        public float[] GetSpectrumData(double maxValue)
        {
            // One float per FFT bin, sized by the int value of FftSize.
            float[] fftBuffer = new float[(int)FftSize];

            // Rebuilt on every call, so changes to BarCount or FftSize take effect on the next
            // read.
            UpdateFrequencyMapping();

            // Passing this as the context means each instance gets each FFT block once. A second
            // call before new samples returns null.
            if (SpectrumProvider.GetFftData(fftBuffer, this))
            {
                SpectrumPointData[] spectrumPoints = CalculateSpectrumPoints(maxValue, fftBuffer);
                var spectrumData = new List<float>();

                spectrumPoints.ToList().ForEach(point =>
                {
                    spectrumData.Add((float)point.Value);
                });

                return spectrumData.ToArray();
            }

            return null;
        }
    }
}
