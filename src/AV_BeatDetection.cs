/*
 * Turns a per-frame audio spectrum into beat events and energy levels. Every Update,
 * AV_BeatDetection takes the spectrum and passes it to each AV_BeatDetection_Beat. Each detector's
 * band is first clamped to the spectrum size. The detector then scores how far the band rises over
 * its threshold, and a score above sensitivity fires its UnityEvent, gated by a timeout.
 * Afterwards the whole spectrum is averaged into a current energy, and a running mean is kept in a
 * ring buffer. When the object is selected, gizmos draw the spectrum, each detector's band, score
 * and beat indicator, and two energy meters.
 */
using System;
using System.Linq;
using Assets.WasapiAudio.Scripts.Unity;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// One frequency band watched for beats; its state carries over between Calculate calls, so it
/// expects one spectrum per frame in order.
/// </summary>
[Serializable]
public class AV_BeatDetection_Beat
{
    /// <summary>
    /// Each spectrum value only counts above 1 - threshold, so 0.7 gives a cutoff of 0.3; the gizmo
    /// band box is also threshold * debugHeight tall.
    /// </summary>
    [Range(0, 1)] public float threshold = 0.7f;
    /// <summary>
    /// The clamped band score must exceed this for a beat; gizmos draw it as a line at sensitivity
    /// * threshold * debugHeight below the top.
    /// </summary>
    [Range(0, 1)] public float sensitivity = 0.44f;
    /// <summary>
    /// First spectrum index of the band; Update runs Clamp before every Calculate, so out-of-range
    /// inspector values are pulled back.
    /// </summary>
    public int bandStart = 1;
    public int bandWidth = 5;

    /// <summary>
    /// Still sets OnBeat but skips onBeatEvent, and turns this detector's gizmos grey.
    /// </summary>
    [Header("Settings")] public bool ignore;
    /// <summary>
    /// Seconds of below-sensitivity time needed after a beat before another can fire; the countdown
    /// only runs on frames under sensitivity.
    /// </summary>
    public float timeout = 0.15f;

    public DetectionType detectionType;

    [Header("Event")] 
    public OnBeatEvent onBeatEvent;

    /// <summary>
    /// With a positive timeout, true only on the Calculate call that fires a beat; DrawGizmos also
    /// clears it when it advances its animation.
    /// </summary>
    public bool OnBeat { get; private set; }

    /// <summary>
    /// Band score from the last Calculate, clamped to 0..1 and drawn by the gizmos.
    /// </summary>
    private float overTheLimit;
    /// <summary>
    /// Stays set while the score remains above sensitivity, so one crossing yields one beat.
    /// </summary>
    private bool inBeat;
    /// <summary>
    /// Which of the four indicator squares is filled, cycling 0 to 3.
    /// </summary>
    int gizmoBeatAnimation;


    float _beatTimeout;

    /// <summary>
    /// Scores the band, then applies the edge and countdown logic; it relies on Clamp having run so
    /// bandStart + bandWidth stays inside spectrum.
    /// </summary>
    public void Calculate(float[] spectrum)
    {
        overTheLimit = 0;

        for (int i = bandStart; i < bandStart + bandWidth; i++)
        {
            // Example: with threshold 0.7, a value of 0.5 adds 0.2 and a value of 0.25 adds
            // nothing.
            overTheLimit += Mathf.Max(0, spectrum[i] - (1 - threshold));
        }

        switch (detectionType)
        {
            // average 
            case DetectionType.average:
                // Example: five bins adding 0.2, 0.1, 0, 0 and 0.2 sum to 0.5, giving 0.1.
                overTheLimit /= bandWidth;
                break;

            // power avg
            case DetectionType.power:
                overTheLimit /= bandWidth;
                // Squaring shrinks any mean below 1, so 0.1 becomes 0.01.
                overTheLimit = Mathf.Pow(overTheLimit, 2);
                break;

            // log10 avg
            case DetectionType.log10:
                overTheLimit /= bandWidth;
                // Log10 is above zero only when the mean exceeds 1; any smaller mean, including 0
                // (negative infinity), ends up 0 after the clamp below.
                overTheLimit = Mathf.Log10(overTheLimit);
                break;

            // sum
            case DetectionType.sum:
                // The raw sum can exceed 1 before the clamp: 0.5 stays 0.5, while 1.4 becomes 1.
                break;
        }

        overTheLimit = Mathf.Clamp(overTheLimit, 0, 1);

        // A rise above sensitivity fires only if the countdown has run out and this is not a
        // continuation of the same beat.
        if (overTheLimit > sensitivity)
        {
            if (_beatTimeout <= 0)
            {
                if (!inBeat)
                {
                    OnBeat = true;

                    if (!ignore)
                    {
                        onBeatEvent.Invoke();
                    }
                }

                inBeat = true;
                // Restarting the countdown means later frames that stay above sensitivity take the
                // else branch below, dropping OnBeat back to false.
                _beatTimeout = timeout;
            }
            else
            {
                OnBeat = false;
            }
        }
        else
        {
            // Example: a timeout of 0.15 at 60 fps needs about nine frames below sensitivity
            // before a new beat can fire.
            _beatTimeout -= Time.deltaTime;

            OnBeat = false;
            inBeat = false;
        }
    }

    /// <summary>
    /// Order matters: bandStart is moved into range first, then shifted left so the band fits, then
    /// the width is bounded. Example: size 64, start 62, width 5 gives start 59, covering bins 59
    /// to 63.
    /// </summary>
    public void Clamp(int spectrumSize)
    {
        if (bandStart < 0)
        {
            bandStart = 0;
        }

        if (bandStart >= spectrumSize)
        {
            bandStart = spectrumSize - 1;
        }

        if (bandStart + bandWidth > spectrumSize)
        {
            // If the width exceeds the size, start becomes 0 here and the checks below cut the
            // width to the size.
            bandStart = Math.Max(0, spectrumSize - bandWidth);
        }

        if (bandWidth < 1)
        {
            bandWidth = 1;
        }

        if (bandWidth > spectrumSize)
        {
            bandWidth = spectrumSize;
        }
    }

    /// <summary>
    /// Draws this detector's indicator, band box, sensitivity line and score bar. It clears OnBeat,
    /// so the drawing consumes beats.
    /// </summary>
    public void DrawGizmos(Transform transform, int spectrumSize, float debugHeight, float debugWidth, int index)
    {
        // Width of one spectrum bin across debugWidth, matching the green bars drawn by
        // AV_BeatDetection.
        float barOffset = debugWidth / spectrumSize;

        Gizmos.matrix = transform.localToWorldMatrix;

        // beat animation
        if (OnBeat)
        {
            // Each beat moves the filled square one step round the corners (top-right,
            // bottom-right, bottom-left, top-left), wrapping after 3.
            gizmoBeatAnimation++;
            if (gizmoBeatAnimation > 3)
                gizmoBeatAnimation = 0;

            OnBeat = false;
        }

        Color gizmoColor;
        // Colours repeat every three detectors: yellow, cyan, magenta; index also shifts the
        // indicator down by 0.4 per detector.
        switch (index % 3)
        {
            case 0:
                gizmoColor = Color.yellow;
                break;
            case 1:
                gizmoColor = Color.cyan;
                break;
            case 2:
                gizmoColor = Color.magenta;
                break;
            default:
                gizmoColor = Color.white;
                break;
        }

        if(ignore)
            gizmoColor = Color.grey;

        Gizmos.color = gizmoColor;

        float beat = index * .4f;
        float height = 0.12f;

      
        if (gizmoBeatAnimation == 0) Gizmos.DrawCube(new Vector3(transform.localPosition.x - 0.2f, transform.localPosition.y + debugHeight - 0.1f - beat, transform.localPosition.z), new Vector3(height - .02f, height - .02f));
        else if (gizmoBeatAnimation == 1) Gizmos.DrawCube(new Vector3(transform.localPosition.x - 0.2f, transform.localPosition.y + debugHeight - 0.12f - height - beat, transform.localPosition.z), new Vector3(height - .02f, height - .02f));
        else if (gizmoBeatAnimation == 2) Gizmos.DrawCube(new Vector3(transform.localPosition.x - 0.22f - height, transform.localPosition.y + debugHeight - 0.12f - height - beat, transform.localPosition.z), new Vector3(height - .02f, height - .02f));
        else if (gizmoBeatAnimation == 3) Gizmos.DrawCube(new Vector3(transform.localPosition.x - 0.22f - height, transform.localPosition.y + debugHeight - 0.1f - beat, transform.localPosition.z), new Vector3(height - .02f, height - .02f));
        
        Gizmos.color = ignore ? Color.grey : Color.white;
        Gizmos.DrawWireCube(new Vector3(transform.localPosition.x - 0.2f, transform.localPosition.y + debugHeight - 0.1f - beat, transform.localPosition.z), new Vector3(height, height)); 
        Gizmos.DrawWireCube(new Vector3(transform.localPosition.x - 0.2f, transform.localPosition.y + debugHeight - 0.12f - height - beat, transform.localPosition.z), new Vector3(height, height)); 
        Gizmos.DrawWireCube(new Vector3(transform.localPosition.x - 0.22f - height, transform.localPosition.y + debugHeight - 0.12f - height - beat, transform.localPosition.z), new Vector3(height, height)); 
        Gizmos.DrawWireCube(new Vector3(transform.localPosition.x - 0.22f - height, transform.localPosition.y + debugHeight - 0.1f - beat, transform.localPosition.z), new Vector3(height, height)); 

        // timeout
        if (_beatTimeout > 0)
        {
            // A red fill over the band shows that the post-beat countdown is still running.
            Gizmos.color = ignore ? Color.grey : Color.red;

            Gizmos.DrawCube(
                new Vector3(
                    transform.localPosition.x + barOffset * bandStart + bandWidth * barOffset * 0.5f -
                    0.5f * barOffset,
                    transform.localPosition.y + debugHeight - threshold * debugHeight * 0.5f,
                    transform.localPosition.z),
                new Vector3(barOffset * bandWidth, threshold * debugHeight));
        }

        Gizmos.color = Color.grey;

        // Horizontally the outline covers bins bandStart to bandStart + bandWidth - 1, because
        // bars are centred on barOffset * i. Vertically it hangs threshold * debugHeight down from
        // the top.
        Gizmos.DrawWireCube(
            new Vector3(
                transform.localPosition.x + barOffset * bandStart + bandWidth * barOffset * 0.5f - 0.5f * barOffset,
                transform.localPosition.y + debugHeight - threshold * debugHeight * 0.5f,
                transform.localPosition.z),
            new Vector3(barOffset * bandWidth, threshold * debugHeight));

        Gizmos.color = gizmoColor;

        // A zero-height box serves as a line at the sensitivity level inside the band outline.
        Gizmos.DrawWireCube(
            new Vector3(
                transform.localPosition.x + barOffset * bandStart + bandWidth * barOffset * 0.5f - 0.5f * barOffset,
                transform.localPosition.y + debugHeight - sensitivity * threshold * debugHeight,
                transform.localPosition.z),
            new Vector3(barOffset * bandWidth, 0));

        // The bar grows down from the top edge to overTheLimit * threshold * debugHeight, so it
        // reaches the sensitivity line exactly when the score equals sensitivity.
        float boxHeight = overTheLimit * 0.5f * threshold * debugHeight;

        Gizmos.DrawCube(
            new Vector3(
                transform.localPosition.x + barOffset * bandStart + bandWidth * barOffset * 0.5f -
                0.5f * barOffset,
                transform.localPosition.y + debugHeight - boxHeight,
                transform.localPosition.z),
            new Vector3(barOffset * bandWidth, boxHeight * 2));
    }

    /// <summary>
    /// How the summed excess over the cutoff becomes the score: raw sum, band mean, squared mean,
    /// or log10 of the mean.
    /// </summary>
    public enum DetectionType
    {
        sum,
        average,
        power,
        log10
    }

    /// <summary>
    /// Serializable subclass so the parameterless event can be wired up in the inspector.
    /// </summary>
    [System.Serializable]
    public class OnBeatEvent : UnityEvent
    {
    }
}

/// <summary>
/// Feeds the base class's spectrum to every detector and keeps the overall energy readings.
/// </summary>
public class AV_BeatDetection : AudioVisualizationEffect
{
    public float EnergyCurrent { get; private set; }
    public float EnergyAverage { get; private set; }

    /// <summary>
    /// Ring buffer of recent EnergyCurrent values; energyIndex is the next slot to write.
    /// </summary>
    private float[] energy;
    private int energyIndex;

    [Header("Energy")]
    public float energyMultiplier = 1;

    /// <summary>
    /// Read once in Start to size energy, and also used as the wrap point in CalculateEnergy, so
    /// the two must agree.
    /// </summary>
    public int energyBufferSize = 1024;

    [Header("Beat Detection")]
    public AV_BeatDetection_Beat[] beatDetection;

    private float[] spectrum;

    [Header("Debug")]
    public float debugWidth = 1;

    public float debugHeight = 1;

    private void Start()
    {
        // spectrum is replaced by GetSpectrumData every Update; this only gives it a value before
        // the first Update.
        spectrum = new float[SpectrumSize];
        energy = new float[energyBufferSize];
    }

    private void Update()
    {
        spectrum = GetSpectrumData();

        foreach (AV_BeatDetection_Beat beat in beatDetection)
        {
            // Clamping every frame keeps inspector edits to a band within SpectrumSize before
            // Calculate indexes the spectrum.
            beat.Clamp(SpectrumSize);
            beat.Calculate(spectrum);
        }

        CalculateEnergy();
    }

    private void CalculateEnergy()
    {
        float eng = 0;
        for (int i = 0; i < SpectrumSize; i++)
        {
            eng += spectrum[i];
        }

        // Mean bin value times energyMultiplier, capped at 1 from above only.
        EnergyCurrent = Mathf.Min(1, (eng / SpectrumSize) * energyMultiplier);

        energy[energyIndex++] = EnergyCurrent;

        if (energyIndex >= energyBufferSize)
        {
            energyIndex = 0;
        }

        // Averages the whole buffer, including slots not yet written: 256 frames at 0.4 in a
        // 1024-slot buffer give 0.1.
        EnergyAverage = energy.Average();
    }

    /// <summary>
    /// When selected, draws a white frame of debugWidth by debugHeight, green spectrum bars, each
    /// detector's gizmos, and two meters to the right: current energy at debugWidth + 0.3 and
    /// average energy at debugWidth + 0.1.
    /// </summary>
    private void OnDrawGizmosSelected()
    {
        float barOffset = debugWidth / SpectrumSize;

        Gizmos.matrix = transform.localToWorldMatrix;

        Gizmos.color = Color.white;
        Gizmos.DrawWireCube(
            new Vector3(transform.localPosition.x + .5f*debugWidth - .5f*barOffset,
                transform.localPosition.y + .5f * debugHeight, transform.localPosition.z),
            new Vector3(debugWidth, debugHeight));

        Gizmos.color = Color.green;

        // spectrum stays null in the editor until Start runs, so the bars are skipped then.
        for (int i = 0; spectrum != null && i < SpectrumSize; i++)
        {
            float height = spectrum[i] * debugHeight;

            Gizmos.DrawCube(
                new Vector3(transform.localPosition.x + barOffset * i, transform.localPosition.y + height * .5f,
                    transform.localPosition.z),
                new Vector3(barOffset, height));
        }

        int index = 0;
        foreach (AV_BeatDetection_Beat beat in beatDetection)
        {
            beat.DrawGizmos(transform, SpectrumSize, debugHeight, debugWidth, index);
            index += 1;
        }

        Gizmos.color = Color.white;
        Gizmos.DrawWireCube(
            new Vector3(transform.localPosition.x + debugWidth + .3f,
                transform.localPosition.y + debugHeight * 0.5f, transform.localPosition.z),
            new Vector3(0.1f, debugHeight));

        float boxHeight = EnergyCurrent * debugHeight;

        Gizmos.color = Color.yellow;

        Gizmos.DrawCube(
            new Vector3(transform.localPosition.x + debugWidth + .3f, transform.localPosition.y + boxHeight * 0.5f,
                transform.localPosition.z),
            new Vector3(0.08f, boxHeight));

        Gizmos.color = Color.white;
        Gizmos.DrawWireCube(
            new Vector3(transform.localPosition.x + debugWidth + .1f,
                transform.localPosition.y + debugHeight * 0.5f, transform.localPosition.z),
            new Vector3(0.1f, debugHeight));

        boxHeight = EnergyAverage * debugHeight;

        Gizmos.color = Color.yellow;

        Gizmos.DrawCube(
            new Vector3(transform.localPosition.x + debugWidth + .1f, transform.localPosition.y + boxHeight * 0.5f,
                transform.localPosition.z),
            new Vector3(0.08f, boxHeight));
    }
}
