/*
 * Lets the local player spawn a random bottle from this bar's prefabs by pressing E while inside
 * its trigger with the chat panel closed. Each bar registers itself in the static instances list
 * for its lifetime. The PlayerDrinks lookup is deferred to the first key press.
 */
using System.Collections.Generic;
using UnityEngine;

public class BarInstance : MonoBehaviour
{
    // serialized for unity editor
    [SerializeField] protected GameObject[] beerBottlePrefabs;

    // static
    [HideInInspector] public static List<BarInstance> instances = new List<BarInstance>();

    // protected
    protected TorriRio.PlayerDrinks localPlayerDrunk;
    /// <summary>
    /// Set only by the local player's collider, so other players entering the trigger do not enable
    /// it.
    /// </summary>
    protected bool active = false; //true if player in trigger

    // awake
    void Awake()
    {
        instances.Add(this);

        if (beerBottlePrefabs.Length == 0)
            Debug.Log("Warning: " + this + " has no beer bottle prefabs and is automatically disabled.");
    }

    // destroy
    void OnDestroy()
    {
        instances.Remove(this);
    }

    // initialization
    protected void Init()
    {
        localPlayerDrunk = TTStayinAlive.LocalPlayerInstance.GetComponent<TorriRio.PlayerDrinks>();
    }

    void OnTriggerEnter(Collider obj)
    {
        if (obj.gameObject == TTStayinAlive.LocalPlayerInstance)
            active = true;
    }

    void OnTriggerExit(Collider obj)
    {
        if (obj.gameObject == TTStayinAlive.LocalPlayerInstance)
            active = false;
    }

    protected virtual void Update()
    {
        if (active && beerBottlePrefabs.Length != 0)
        {
            if (TTCameraLogic.IsChatPanelActive() == false && Input.GetKeyDown(KeyCode.E))
            {
                // Unity's bool conversion treats a destroyed component as false, so Init also
                // reruns if the cached one is gone.
                if (!localPlayerDrunk)
                    Init();

                localPlayerDrunk.SpawnBeer(beerBottlePrefabs[Random.Range(0, beerBottlePrefabs.Length)]);
            }
        }
    }

}
