/*
 * Turns every Light under this object on or off according to dayNightCycle.timeOfDay and the
 * ranges in enableDuringHours. state remembers the last switch (-1 unknown, 0 off, 1 on), so the
 * lights are only touched when the state changes. With no dayNightCycle assigned, the lights stay
 * on and a warning is logged every frame.
 */
using UnityEngine;

public class NightLight : MonoBehaviour
{

    [SerializeField] private TorriRio.DayNightCycle dayNightCycle;
    
    [SerializeField] private Vector2[] enableDuringHours = new Vector2[0];

    private Light[] lights;

    private int state = -1;

    private void Start()
    {
        // The light list is taken once in Start, so lights added later are not switched.
        lights = GetComponentsInChildren<Light>();
    }

    void On()
    {
        if(state == 1)
            return;
        
        state = 1;
        foreach (Light l in lights)
        {
            l.enabled = true;
        }
    }
    
    void Off()
    {
        if(state == 0)
            return;
        
        state = 0;
        foreach (Light l in lights)
        {
            l.enabled = false;
        }
    }
    
    void Update()
    {
        if (!dayNightCycle)
        {
            Debug.LogWarning("NightLight missingh dayNightCicle, lights will not turn off.");
            On();
            return;
        }
        
        foreach (Vector2 element in enableDuringHours)
        {
            // A range matches when the time is after x or before y, which suits ranges that cross
            // midnight: (19, 7) is on at 22 and at 3, and off at 12. Each element overrides the
            // one before it, so only the last range decides the state.
            if (dayNightCycle.timeOfDay > element.x || dayNightCycle.timeOfDay < element.y)
            {
                On();
            }
            
            else
            {
                Off();
            }
        }
    }
}
