/*
 * A single BarManager, added to the first bar that calls Create, trims the static bottle list
 * every frame down to maxRigidBodies entries without removing myBeerBottle.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TorriRio
{
    public class BarManager : MonoBehaviour
    {
        public static BarManager singleton { get; private set; } = null;

        public static void Create(GameObject bar)
        {
            if (singleton != null)
                return;

            singleton = bar.AddComponent<BarManager>();
        }

        public int maxRigidBodies = 50;
        public static List<GameObject> knownBeerBottles = new List<GameObject>();
        public static GameObject myBeerBottle = null;

        void Update()
        {
            int myBottleIdx = -1;

            if (knownBeerBottles.Count > maxRigidBodies)
            {
                if (myBeerBottle != null)
                    myBottleIdx = knownBeerBottles.IndexOf(myBeerBottle);

                // Trims from the back, the oldest end, while above the cap, skipping this player's
                // own bottle.
                for (int i = knownBeerBottles.Count - 1; i >= 0; --i)
                {
                    // myBottleIdx stays valid because removal runs from the highest index down.
                    // For example, with 52 entries, a cap of 50 and the own bottle at 51: index 51
                    // is skipped, 50 and 49 are removed, and the loop stops at 48 with 50 entries
                    // left.
                    if (i == myBottleIdx)
                        continue;

                    if (knownBeerBottles.Count <= maxRigidBodies)
                        break;

                    knownBeerBottles.RemoveAt(i);
                }
            }
        }
    }
}
