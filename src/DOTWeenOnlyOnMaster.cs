/*
 * Each frame enables the DOTweenPath only on the master client, so the path follows a master
 * switch within a frame.
 */
using DG.Tweening;
using Photon.Pun;
using UnityEngine;

public class DOTWeenOnlyOnMaster : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        if (PhotonNetwork.IsMasterClient)
        {
            GetComponent<DOTweenPath>().enabled = true;
        }
        else
        {
            GetComponent<DOTweenPath>().enabled = false;
        }
    }
}
