/*
 * Lets the local player grab a beer. The local player entering or leaving the trigger toggles
 * active, and while active, pressing E outside menus plays the opening sound and spawns a random
 * prefab through PlayerDrinks. The first bar to wake creates the shared BarManager.
 */
using UnityEngine;

namespace TorriRio
{
    public class BarInstance : MonoBehaviour
    {
        [SerializeField] protected GameObject[] beerBottlePrefabs;

        protected PlayerDrinks localPlayerDrunk;
        protected bool active;

        void Awake()
        {
            if (BarManager.singleton == null)
            {
                BarManager.Create(gameObject);
            }

            // Only a log; the empty-array check at the top of Update is what keeps the bar idle.
            if (beerBottlePrefabs.Length == 0)
            {
                Debug.Log("Warning: " + this + " has no beer bottle prefabs and is automatically disabled.");
            }
        }

        protected void Init()
        {
            // Fetched on the first key press, so the local player must exist by then.
            localPlayerDrunk = PlayerRemoteSetup.localPlayerInstance.GetComponent<PlayerDrinks>();
        }

        void OnTriggerEnter(Collider obj)
        {
            if (obj.gameObject == PlayerRemoteSetup.localPlayerInstance)
            {
                active = true;
            }
        }

        void OnTriggerExit(Collider obj)
        {
            if (obj.gameObject == PlayerRemoteSetup.localPlayerInstance)
            {
                active = false;
            }
        }

        protected virtual void Update()
        {
            if (!active || beerBottlePrefabs.Length == 0)
            {
                return;
            }

            if (!PlayerStateInfo.isInMenu && Input.GetKeyDown(KeyCode.E))
            {
                if (!localPlayerDrunk)
                    Init();

                if (beerOpen != null)
                {
                    beerOpen.volume = PlayerPrefs.GetFloat("SettingsSFXSlider");
                    beerOpen.Play();
                }

                // Random.Range with ints excludes the upper bound, so with 3 prefabs the index is
                // 0, 1 or 2.
                localPlayerDrunk.SpawnBeer(beerBottlePrefabs[Random.Range(0, beerBottlePrefabs.Length)]);
            }
        }

        public AudioSource beerOpen;
    }
}
