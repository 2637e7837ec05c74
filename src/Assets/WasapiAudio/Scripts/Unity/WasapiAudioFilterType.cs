namespace Assets.WasapiAudio.Scripts.Unity
{
    /// <summary>
    /// The kind of BiQuad filter a WasapiAudioFilter applies at its Frequency.
    /// </summary>
    public enum WasapiAudioFilterType
    {
        LowPass,
        HighPass,
        BandPass
    }
}
