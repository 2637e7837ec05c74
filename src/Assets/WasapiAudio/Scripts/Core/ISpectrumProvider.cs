namespace Assets.WasapiAudio.Scripts.Core
{
    /// <summary>
    /// Source of FFT data for a spectrum.
    /// </summary>
    public interface ISpectrumProvider
    {
        /// <summary>
        /// Fills the buffer with the latest FFT data; false when this context already got it.
        /// </summary>
        bool GetFftData(float[] fftBuffer, object context);

        /// <summary>
        /// Returns the FFT bin that holds the given frequency.
        /// </summary>
        int GetFftBandIndex(float frequency);
    }
}
