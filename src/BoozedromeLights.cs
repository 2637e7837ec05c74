/*
 * Runs disco lights only at night, meaning the tagged DayNightCycle's timeOfDay is above 20 or
 * below 6. At night a strobe flashes and three lights ramp in staggered sawtooth waves.
 */
using UnityEngine;
using TorriRio;

public class BoozedromeLights : MonoBehaviour
{

    public Light Color1;
    public Light Color2;
    public Light Color3;
    public Light Strobe;
    public float intensity = 5f;
    public float rate = 10f;
    public float strobeLength = 0.1f;

    private GameObject dayNightCycle;
    private float counter; 
    bool night;

    void Start()
    {
        night = IsNight();
        SetLights(night);    
    }

    // Update is called once per frame
    void Update()
    {
        // Update never calls IsNight while this is null, so the tag lookup only happens from
        // Start.
        if (dayNightCycle == null)
        {
            night = true;
            return;
        }

        if (night && !IsNight())
        {
            SetLights(false);
            night = false;
        }
        if (!night && IsNight())
        {
            SetLights(true);
            night = true;
        }

        if (night)
        {
            counter += Time.deltaTime;

            // The strobe is on for the first strobeLength seconds of every 0.3333 s; 0.1 means on
            // 0.1 s, off about 0.23 s.
            if (counter % 0.3333 < strobeLength)
            {
                Strobe.intensity = 10;
            }
            else
            {
                Strobe.intensity = 0;
            }

            // Sawtooth from 0 to intensity, repeating every intensity/rate seconds (0.5 s for 5
            // and 10). At counter 0 the three lights start at 0, 3.3 and 1.6.
            Color1.intensity = (counter * rate) % intensity;
            Color2.intensity = ((counter + 0.33f) * rate) % intensity;
            Color3.intensity = ((counter + 0.66f) * rate) % intensity;
        }

    }
    void SetLights(bool enabled)
    {
        Color1.enabled = enabled;
        Color2.enabled = enabled;
        Color3.enabled = enabled;
        Strobe.enabled = enabled;
    }
    /// <summary>
    /// The call that first finds the tagged object still returns false; night is only detected on a
    /// later call.
    /// </summary>
    bool IsNight()
    {
        if (dayNightCycle == null)
        {
            dayNightCycle = GameObject.FindGameObjectWithTag("DayNightCycle");
        }
        else
        {
            if (dayNightCycle.GetComponent<DayNightCycle>().timeOfDay > 20 || dayNightCycle.GetComponent<DayNightCycle>().timeOfDay < 6 )
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        return false;
    }
}
