/*
 * A trigger that reports its index to its track when the local player's car collider enters it;
 * hits are ignored until SetOwner has run.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class TimeTrialCheckpoint : MonoBehaviour
{
    private TimeTrialTrack track;
    private int id;

    public void SetOwner(TimeTrialTrack track, int index)
    {
        this.track = track;
        id = index;
    }

    void OnTriggerEnter(Collider collider)
    {
        if(track != null && collider!= null && collider == PlayerGTA.LocalPlayerCarCollider())
        {
            track.OnPlayerHitCheckpoint(id);
        }
    }
}
