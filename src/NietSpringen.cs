/*
 * The first collision posts a fixed announcement, then further collisions are ignored for 15
 * seconds while Update counts the timeout down below zero.
 */
using Photon.Pun;
using UnityEngine;

public class NietSpringen : MonoBehaviour
{
    /// <summary>
    /// A negative value means ready, so starting at -1 lets the first collision announce at once.
    /// </summary>
    private float timeout = -1f;
    private void Update()
    {
        if (timeout >= 0)
            timeout -= Time.deltaTime;
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (timeout < 0)
        {
            TorriRio.Announcement.announcement = "Don't do it, we love you <3";
            timeout = 15f;
        }
    }
}
