namespace Assets.WasapiAudio.Scripts.Unity
{
    /// <summary>
    /// Base class for AudioVisualizationEffects that react on a specific spectrum band.
    /// </summary>
    /// <seealso cref="Assets.WasapiAudio.Scripts.Unity.AudioVisualizationEffect" />
    public abstract class AudioVisualizationSpectrumBandEffect : AudioVisualizationEffect
    {
        /// <summary>
        /// The spectrum band that should be used. This is a <c>zero-based</c> index.
        /// </summary>
        public int SpectrumBand;
          /// <summary>
        /// Returns the data of the specified spectrum band.
        /// </summary>
        protected float GetSpectrumBandData()

        {
            // SpectrumBand must lie within the returned spectrum data; an index outside it throws
            // IndexOutOfRangeException.
            return GetSpectrumData()[SpectrumBand];
        }
    }

}
