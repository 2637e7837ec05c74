/*
 * Pressing E at this bar spawns a random bottle for the local player and starts a timed pepper
 * schnapps effect. The schnappsActive flag blocks another press until the effect ends.
 */
using Photon.Pun;
using TorriRio;
using System;
using System.Collections.Generic;
using UnityEngine;

public class Dubmarine : BarInstance
{    
    public float schnappsTime = 10f;
    public float strafPotency = 0.1f;

    bool schnappsActive;

    protected override void Update()
    {
        // active, beerBottlePrefabs, localPlayerDrunk and Init come from BarInstance.
        if (!active || beerBottlePrefabs.Length==0)
        {
            return;
        }

        bool isPlayerChatting = TTCameraLogic.IsChatPanelActive();

        if (!schnappsActive && !isPlayerChatting && Input.GetKeyDown(KeyCode.E))
        {
            if (localPlayerDrunk == null) //if the localplayer died this will be null
            {
                Init();
            }
            // The int Range excludes its maximum, so any prefab index can be chosen.
            localPlayerDrunk.SpawnBeer(beerBottlePrefabs[UnityEngine.Random.Range(0, beerBottlePrefabs.Length)]);

            StartCoroutine(PepperSchnapps());
        }
    }

    System.Collections.IEnumerator PepperSchnapps()
    {
        schnappsActive = true;
        Announcement.announcement = "PePpeRsChNaPps...";
        PlayerDrinks drank = TTStayinAlive.LocalPlayerInstance.GetComponent<PlayerDrinks>();
        drank.Drink();
        yield return new WaitForSeconds(schnappsTime);
        // Subtracts (1 - d) * strafPotency * 1.2: d of 0.5 with potency 0.1 drops to 0.44.
        drank.drunkenness -= Mathf.Clamp01(1 - drank.drunkenness) * strafPotency * 1.2f;
        drank.drunkenness = Mathf.Clamp01(drank.drunkenness);
        
        Announcement.announcement = "Again! Again! Again!...";
        schnappsActive = false;
    }


}
