/*
 * On the master client, network-instantiates the partySpeaker scene object at this transform
 * unless an object named partySpeaker or partySpeaker(Clone) already exists. Other clients keep
 * checking every frame and act only if they become master.
 */
using UnityEngine;
using Photon.Pun;

public class partySpeakerPhoton : MonoBehaviourPunCallbacks
{
    bool isSpawned;
    // Update is called once per frame
    void Update()
    {

        if (isSpawned == false)
        {
            if (PhotonNetwork.IsMasterClient)
            {
                if (GameObject.Find("partySpeaker") == null && GameObject.Find("partySpeaker(Clone)") == null)
                {
                    PhotonNetwork.InstantiateSceneObject("partySpeaker", transform.position, transform.rotation, 0);
                }
                // Set even when a speaker was already found, so the master checks only once.
                isSpawned = true;
            }
        }
    }
}
