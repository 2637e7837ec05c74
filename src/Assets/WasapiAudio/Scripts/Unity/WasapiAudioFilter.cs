/*
 * Serializable pairing of a filter type with a frequency value.
 */
using System;

namespace Assets.WasapiAudio.Scripts.Unity
{
    [Serializable]
    public class WasapiAudioFilter
    {
        public WasapiAudioFilterType Type;

        public int Frequency;
    }
}
