/*
 * Each time the statistics panel is enabled, fills its labels from saved data: the okkie count
 * from SecretOkkieSniper and the best times for four time trials, read from PlayerPrefs in
 * seconds. A stored time of zero or less shows "no time set", and so does a missing key, which
 * reads as 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuStatistics : MonoBehaviour
{

    [SerializeField] private Text okkies;
    [SerializeField] private Text timetrial;
    [SerializeField] private Text timetrial2;
    [SerializeField] private Text timetrial3;
    [SerializeField] private Text timetrial4;
    void OnEnable()
    {
        // Shows found over total, for example "Okkies Found: 3/20".
        okkies.text = "Okkies Found: " + SecretOkkieSniper.OkkiesFound() + "/" + SecretOkkieSniper.TotalOkkies();

        float time = PlayerPrefs.GetFloat("Time trial");
        System.TimeSpan TStime = System.TimeSpan.FromSeconds(time);
        if (time > 0)
        {
            // Minutes come from the whole total, so times past an hour keep counting minutes: 83.5
            // seconds shows as 1:23.500 and 3725 seconds as 62:05.000.
            timetrial.text = "Dirt Track: " + (int)TStime.TotalMinutes + ":" + TStime.Seconds.ToString("D2") + "." +
                             TStime.Milliseconds.ToString("D3");
        }
        else
        {
            timetrial.text = "Dirt Track: no time set";
        }
        
        // The other three tracks repeat the same pattern, each with its own PlayerPrefs key and
        // label.
        float time2 = PlayerPrefs.GetFloat("TT Assen");
        System.TimeSpan TStime2 = System.TimeSpan.FromSeconds(time2);
        if (time2 > 0)
        {
            timetrial2.text = "TT Assen: " + (int)TStime2.TotalMinutes + ":" + TStime2.Seconds.ToString("D2") + "." +
                              TStime2.Milliseconds.ToString("D3");
        }
        else
        {
            timetrial2.text = "TT Assen: no time set";
        }

        float time3 = PlayerPrefs.GetFloat("Budleigh Rally");
        System.TimeSpan TStime3 = System.TimeSpan.FromSeconds(time3);
        if (time3 > 0)
        {
            timetrial3.text = "Budleigh Rally: " + (int)TStime3.TotalMinutes + ":" + TStime3.Seconds.ToString("D2") + "." +
                              TStime3.Milliseconds.ToString("D3");
        }
        else
        {
            timetrial3.text = "Budleigh Rally: no time set";
        }

        float time4 = PlayerPrefs.GetFloat("Devon Derby");
        System.TimeSpan TStime4 = System.TimeSpan.FromSeconds(time4);
        if (time4 > 0)
        {
            timetrial4.text = "Devon Derby: " + (int)TStime4.TotalMinutes + ":" + TStime4.Seconds.ToString("D2") + "." +
                              TStime4.Milliseconds.ToString("D3");
        }
        else
        {
            timetrial4.text = "Devon Derby: no time set";
        }
    }

}
