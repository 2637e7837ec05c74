/*
 * Every frame, hides the alpaca object and switches its button off during two daily windows of the
 * local clock, or whenever ForceHide is set, and shows both at all other times. Nothing is cached,
 * so the state is worked out again on each frame.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class AlpacaBouncers : MonoBehaviour
{
    [SerializeField] private GameObject Alpacas;
    [SerializeField] private AlpacaButton btn;
    [SerializeField] public bool ForceHide;
    
    /// <summary>
    /// Comparisons are strict, so each hidden window runs from just after 11:29:59 (or 23:29:59)
    /// until just before 11:55:01 (or 23:55:01).
    /// </summary>
    private static readonly TimeSpan morningstart = new TimeSpan(11, 29, 59);
    private static readonly TimeSpan morningend = new TimeSpan(11, 55, 1);
    private static readonly TimeSpan eveningstart = new TimeSpan(23, 29, 59);
    private static readonly TimeSpan eveningend = new TimeSpan(23, 55, 1);

    // Update is called once per frame
    void Update()
    {
        var TimeRightNow = DateTime.Now.TimeOfDay;

        //hide alpacas
        if ((TimeRightNow > morningstart && TimeRightNow < morningend) || (TimeRightNow > eveningstart && TimeRightNow < eveningend) || ForceHide)
        {
            Alpacas.SetActive(false);
            btn.Set(false);
        }
        else
        {
            Alpacas.SetActive(true);
            btn.Set(true);
        }
    }
}
