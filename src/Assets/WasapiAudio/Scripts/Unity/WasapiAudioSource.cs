using System;
using Assets.WasapiAudio.Scripts.Core;
using CSCore;
using CSCore.DSP;
using CSCore.SoundIn;
using CSCore.Streams;
using UnityEngine;

namespace Assets.WasapiAudio.Scripts.Unity
{
    /// <summary>
    /// Captures what the computer plays (WASAPI loopback), runs it through the filters, and turns
    /// it into SpectrumSize bars that AudioVisualizationEffects read.
    /// </summary>
    public class WasapiAudioSource : MonoBehaviour
    {
        private const FftSize CaptureFftSize = FftSize.Fft4096;

        // The loudest recent bar halves every PeakHalfLife seconds, but never falls below MinPeak,
        // so silence is not blown up to full bars.
        private const float PeakHalfLife = 2f;
        private const float MinPeak = 0.05f;

        /// <summary>
        /// The number of bars.
        /// </summary>
        public int SpectrumSize = 32;

        public int MinFrequency = 20;

        public int MaxFrequency = 20000;

        /// <summary>
        /// Applied in order before the FFT.
        /// </summary>
        public WasapiAudioFilter[] Filters = new WasapiAudioFilter[0];

        public AudioVisualizationProfile Profile;

        private WasapiLoopbackCapture _capture;
        private ISampleSource _source;
        private BasicSpectrumProvider _spectrumProvider;
        private LineSpectrum _lineSpectrum;
        private float[] _readBuffer;
        private float[] _spectrumData;
        private float _peak = MinPeak;

        private void Awake()
        {
            if (Profile == null)
            {
                Profile = ScriptableObject.CreateInstance<AudioVisualizationProfile>();
            }

            _spectrumData = new float[SpectrumSize];
            for (int i = 0; i < SpectrumSize; i++)
            {
                _spectrumData[i] = Profile.MinScale;
            }

            _capture = new WasapiLoopbackCapture();
            _capture.Initialize();

            // One channel from here on, so each filter keeps the state of a single signal.
            ISampleSource source = new SoundInSource(_capture).ToMono();
            int sampleRate = source.WaveFormat.SampleRate;
            foreach (WasapiAudioFilter filter in Filters)
            {
                source = new BiQuadFilterSource(source) { Filter = CreateFilter(filter, sampleRate) };
            }
            _source = source;

            _spectrumProvider = new BasicSpectrumProvider(1, sampleRate, CaptureFftSize);
            _lineSpectrum = new LineSpectrum(CaptureFftSize, MinFrequency, MaxFrequency)
            {
                SpectrumProvider = _spectrumProvider,
                BarCount = SpectrumSize
            };
            _readBuffer = new float[sampleRate / 10];

            _capture.Start();
            Debug.Log("WasapiAudio: capturing " + _capture.Device.FriendlyName + " at " + sampleRate + " Hz");
        }

        private void Update()
        {
            int read;
            while ((read = _source.Read(_readBuffer, 0, _readBuffer.Length)) > 0)
            {
                _spectrumProvider.Add(_readBuffer, read);
            }

            float[] bars = _lineSpectrum.GetSpectrumData(1.0);
            if (bars != null)
            {
                ApplyProfile(bars);
            }
        }

        private void OnDestroy()
        {
            if (_capture != null)
            {
                _capture.Dispose();
                _capture = null;
            }
        }

        /// <summary>
        /// The current bars, SpectrumSize values between the profile's MinScale and MaxScale.
        /// </summary>
        public float[] GetSpectrumData()
        {
            return _spectrumData;
        }

        /// <summary>
        /// Levels the bars against the loudest recent bar: a bar at 1/MinMaxThreshold of it or more
        /// is full. Then the ScaleCurve (when it has keys) shapes the level, which is spread over
        /// MinScale..MaxScale. A bar rises at once and falls by 1/AudioSmoothingIterations of the
        /// gap per update.
        /// </summary>
        private void ApplyProfile(float[] bars)
        {
            float loudest = 0f;
            foreach (float bar in bars)
            {
                loudest = Mathf.Max(loudest, bar);
            }
            float decayed = _peak * Mathf.Pow(0.5f, Time.deltaTime / PeakHalfLife);
            _peak = Mathf.Max(MinPeak, Mathf.Max(loudest, decayed));

            int iterations = Math.Max(1, Profile.AudioSmoothingIterations);
            for (int i = 0; i < _spectrumData.Length; i++)
            {
                float level = Mathf.Clamp01(bars[i] / _peak * Profile.MinMaxThreshold);
                if (Profile.ScaleCurve != null && Profile.ScaleCurve.keys.Length > 0)
                {
                    level = Profile.ScaleCurve.Evaluate(level);
                }

                float value = Mathf.Lerp(Profile.MinScale, Profile.MaxScale, level);
                if (value >= _spectrumData[i])
                {
                    _spectrumData[i] = value;
                }
                else
                {
                    _spectrumData[i] -= (_spectrumData[i] - value) / iterations;
                }
            }
        }

        private static BiQuad CreateFilter(WasapiAudioFilter filter, int sampleRate)
        {
            switch (filter.Type)
            {
                case WasapiAudioFilterType.LowPass:
                    return new LowpassFilter(sampleRate, filter.Frequency);
                case WasapiAudioFilterType.HighPass:
                    return new HighpassFilter(sampleRate, filter.Frequency);
                case WasapiAudioFilterType.BandPass:
                    return new BandpassFilter(sampleRate, filter.Frequency);
                default:
                    throw new ArgumentOutOfRangeException("filter", "Unknown filter type " + filter.Type);
            }
        }
    }
}
