/*
 * Plays the attached particle system when the local player is standing in this trigger and presses
 * E while no menu is open.
 */
using UnityEngine;

public class onESpawnParticle : MonoBehaviour
{
    private bool active;

    void Start()
    {
        
    }

    void OnTriggerEnter(Collider e)
    {
        // Only a collider on the player instance's own GameObject matches; a collider on one of
        // its children does not.
        if (e.gameObject == TorriRio.PlayerRemoteSetup.localPlayerInstance)
        {
            active = true;
        }
    }

    void OnTriggerExit(Collider e)
    {
        if (e.gameObject == TorriRio.PlayerRemoteSetup.localPlayerInstance)
        {
            active = false;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (TorriRio.PlayerStateInfo.isInMenu == false)
        {
            if (active && Input.GetKeyDown(KeyCode.E))
            {
                transform.GetComponent<ParticleSystem>().Play();
            }
        }
    }
}
