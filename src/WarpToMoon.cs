/*
 * When the local player or the local player's car collider enters this trigger, moves the entering
 * collider's object to WarpLocation's position.
 */
using UnityEngine;

public class WarpToMoon : MonoBehaviour
{

    [SerializeField] private GameObject WarpLocation;
    
    void OnTriggerEnter(Collider c)
    {
        if (c.gameObject == TorriRio.PlayerRemoteSetup.localPlayerInstance || c == PlayerGTA.LocalPlayerCarCollider())
        {
            //force the player to the moon
            c.gameObject.transform.position = WarpLocation.transform.position;
        }
    }
}
