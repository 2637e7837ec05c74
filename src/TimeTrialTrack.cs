/*
 * Times a run through an ordered list of checkpoints and announces progress. Awake gives each
 * checkpoint its index, hitting index 0 restarts the run, and each next index in sequence advances
 * currentRunCursor. Reaching the last index finishes the run and compares it with a best time kept
 * in PlayerPrefs under trialName, while out-of-order hits are ignored.
 */
using System;
using UnityEngine;

public class TimeTrialTrack : MonoBehaviour
{
    [SerializeField] private TimeTrialCheckpoint[] checkpointsInOrder = new TimeTrialCheckpoint[0];
    [SerializeField] private string trialName = "Time trial";

    /// <summary>
    /// -1 means no run is in progress, so only index 0 (the start) does anything.
    /// </summary>
    private int currentRunCursor = -1;
    private float currentRunTime = 0;

    private void Awake()
    {
        for (int i = 0; i < checkpointsInOrder.Length; i++)
        {
            checkpointsInOrder[i].SetOwner(this, i);
        }
    }

    /// <summary>
    /// A stored 0, the default when no key exists, counts as no best yet. Times print as
    /// minutes:seconds.milliseconds; for example, 75.5 s prints as 1:15.500.
    /// </summary>
    private void OnCompleteTrack(float seconds)
    {
        float oldSeconds = PlayerPrefs.GetFloat(trialName, 0);

        TimeSpan TS = TimeSpan.FromSeconds(seconds);
        TimeSpan OldTS = TimeSpan.FromSeconds(oldSeconds);
        if(oldSeconds == 0 || seconds < oldSeconds)
        {
            TorriRio.Announcement.announcement =
                "New Personal Best for '" + trialName + "' ! " + "\n" + ((int)TS.TotalMinutes).ToString() + ":" + TS.Seconds.ToString("D2") + "." + TS.Milliseconds.ToString("D3");
            PlayerPrefs.SetFloat(trialName, seconds);
        }
        else
        {
            TorriRio.Announcement.announcement =
                "Completed '" + trialName + "' in " + ((int)TS.TotalMinutes).ToString() + ":" + TS.Seconds.ToString("D2") + "." + TS.Milliseconds.ToString("D3") + "\n" + " Personal best: " + ((int)OldTS.TotalMinutes).ToString() + ":" + OldTS.Seconds.ToString("D2") + "." + OldTS.Milliseconds.ToString("D3");

            if (PlayerPrefs.GetFloat(trialName, 9999.9f) == 9999.9f)
            {
                PlayerPrefs.SetFloat(trialName, seconds);
            }
        }
    }

    void Update()
    {
        // The timer always runs and is reset only when checkpoint 0 is hit.
        currentRunTime += Time.deltaTime;
    }

    public void OnPlayerHitCheckpoint(int index)
    {
        if (index == 0)
        {
            TorriRio.Announcement.announcement = trialName + " started!";
            currentRunTime = 0;
            currentRunCursor = 0;
            return;
        }
        else if (index == currentRunCursor + 1)
        {
            currentRunCursor++;
            // With a single checkpoint, index 0 always takes the restart branch, so such a track
            // never completes.
            if (index == checkpointsInOrder.Length - 1)
            {
                currentRunCursor = -1;
                OnCompleteTrack(currentRunTime);
                return;
            }
            TimeSpan TS = TimeSpan.FromSeconds(currentRunTime);


            TorriRio.Announcement.announcement =
                "Checkpoint!" + "\n" + ((int)TS.TotalMinutes).ToString() + ":" + TS.Seconds.ToString("D2") + "." + TS.Milliseconds.ToString("D3");
        }
    }
}
