/*
 * Holds two inspector values, drunkenPerSwig and numSwigs, with no logic.
 */
using UnityEngine;
using UnityEngine.UI;

public class DrinkInfo : MonoBehaviour
{
    public float drunkenPerSwig;
    public int numSwigs;    
}
