using System.Collections.Generic;
using UnityEngine;

public class BarManager : MonoBehaviour
{
    // static
    public static List<GameObject> knownBeerBottles = new List<GameObject>();
    public static GameObject myBeerBottle = null; //can't be deleted

    // props
    public int maxRigidBodies = 50;

    // Update is called once per frame
    void Update()
    {
        int indexMy = -1;
        if (knownBeerBottles.Count > maxRigidBodies)
        {
            if (myBeerBottle != null)
                indexMy = knownBeerBottles.IndexOf(myBeerBottle);

            // Walks from the back, where the oldest bottles sit, removing until no more than
            // maxRigidBodies remain. The local player's bottle is passed over.
            for (int i = knownBeerBottles.Count - 1; i >= 0; i--)
            {
                if(i != indexMy)
                {
                    if (knownBeerBottles.Count <= maxRigidBodies)
                        break;

                    knownBeerBottles.RemoveAt(i);
                }
            }
        }
    }
}
