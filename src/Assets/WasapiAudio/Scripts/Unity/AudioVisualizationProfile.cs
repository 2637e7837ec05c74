using System;
using UnityEngine;
using CSCore.CoreAudioAPI;

namespace Assets.WasapiAudio.Scripts.Unity
{
    /// <summary>
    /// Defines a visualization profile.
    /// </summary>
    /// <seealso cref="UnityEngine.ScriptableObject" />
    [CreateAssetMenu(fileName = "Audio Visualization Profile", menuName = "Audio/Audio Visualization Profile", order = 1)]
    public class AudioVisualizationProfile : ScriptableObject
    {

        // Controls the smoothing process  between the samples.
        [Range(1, 50)]
        public int AudioSmoothingIterations = 5;


        /// <summary>
        /// The minimum value the audio data can impact the visualization, between <c>0</c> and <c>1</c>
        /// </summary>
        public AnimationCurve ScaleCurve;
        /// <summary>
        /// No range is enforced on MinScale or MaxScale.
        /// </summary>
        public float MinScale;


        /// <summary>
        /// The maximum value the audio data can impact the visualization, between <c>0</c> and <c>1</c>
        /// </summary>
        [Range(1f, 2f)]
        public float MinMaxThreshold = 1.2f;
        public float MaxScale = 1f;
    }
}
