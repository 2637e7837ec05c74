using UnityEngine;

public class BeerBottleManager : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Newest goes to the front, so BarManager trims from the back, oldest first.
        TorriRio.BarManager.knownBeerBottles.Insert(0, gameObject);
    }
}
