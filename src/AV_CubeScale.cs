/*
 * Pulses four groups of transforms to music cues: each On* handler sets its group's scale to
 * maxScale, and Update shrinks every group back toward minScale and applies that uniform scale to
 * all its targets. The handlers rely on the beats array that Start builds.
 */
using UnityEngine;

[System.Serializable]
public class Beat
{
    public Transform[] target;
    public float scale { get; set; }
}

public class AV_CubeScale : MonoBehaviour
{
    public Beat kick;
    public Beat snare;
    public Beat hihat;
    public Beat energy;
    public float minScale = 1f;
    public float maxScale = 2f;
    public float speed = 0.1f;

    enum BeatType
    {
        Kick, Snare, HiHat, Energy
    }

    /// <summary>
    /// Filled in BeatType order, so the enum casts in the handlers pick the right group.
    /// </summary>
    Beat[] beats;
    void Start()
    {
        beats = new Beat[4];
        beats[0] = kick;
        beats[1] = snare;
        beats[2] = hihat;
        beats[3] = energy;

        foreach (Beat beat in beats)
        {
            beat.scale = minScale;
        }
    }

    void Update()
    {
        foreach (Beat beat in beats)
        {
            // Decay is linear in time, so with the defaults a pulse from 2 back to 1 at 0.1 per
            // second takes ten seconds. The scale may dip slightly below minScale for one frame
            // before it snaps back.
            if (beat.scale > minScale) beat.scale -= speed * Time.deltaTime;
            else beat.scale = minScale;
            foreach (Transform item in beat.target)
            {
                item.localScale = new Vector3(beat.scale, beat.scale, beat.scale);
            }
        }
    }

    public void OnKick()
    {
        beats[(int)BeatType.Kick].scale = maxScale;
    }

    public void OnSnare()
    {
        beats[(int)BeatType.Snare].scale = maxScale;
    }

    public void OnHiHat()
    {
        beats[(int)BeatType.HiHat].scale = maxScale;
    }

    public void OnEnergy()
    {
        beats[(int)BeatType.Energy].scale = maxScale;
    }
}
