using UnityEngine;

namespace Assets.WasapiAudio.Scripts.Unity
{
    /// <summary>
    /// Base class for effects that show the spectrum of a WasapiAudioSource.
    /// </summary>
    public abstract class AudioVisualizationEffect : MonoBehaviour
    {
        /// <summary>
        /// The capture whose spectrum this effect reads.
        /// </summary>
        public WasapiAudioSource WasapiAudioSource;

        /// <summary>
        /// The number of entries in the spectrum data.
        /// </summary>
        public int SpectrumSize
        {
            get { return WasapiAudioSource.SpectrumSize; }
        }

        /// <summary>
        /// Returns the current spectrum, SpectrumSize values between the profile's MinScale and
        /// MaxScale.
        /// </summary>
        public float[] GetSpectrumData()
        {
            return WasapiAudioSource.GetSpectrumData();
        }
    }
}
