using UnityEngine;
using DG.Tweening;

public class TriggerSFX : MonoBehaviour
{
    [SerializeField] private AudioSource Sfx;
    [SerializeField] private bool StopOnLeave;
    
    void OnTriggerEnter(Collider c)
    {
        // Reacts only to the local player or the local player's car collider, not remote players.
        if (c.gameObject == TorriRio.PlayerRemoteSetup.localPlayerInstance || c == PlayerGTA.LocalPlayerCarCollider())
        {
            // Stops a fade-out still running and restores the volume it lowered.
            Sfx.DOKill();
            Sfx.volume = .9f;
            Sfx.Play();
        }
    }

    void OnTriggerExit(Collider c)
    {
        if (c.gameObject == TorriRio.PlayerRemoteSetup.localPlayerInstance || c == PlayerGTA.LocalPlayerCarCollider())
        {
            if (StopOnLeave)
            {
                // Fades out over 2 seconds, then stops. A re-entry during the fade stops the fade.
                Sfx.DOFade(0f, 2f).OnComplete(() => { Sfx.Stop(); });
            }
        }
    }
}
