/*
 * Every colorChangeSpeed seconds, sets the Light's colour to a random entry of colors, so larger
 * values change it more slowly.
 */
using UnityEngine;

public class partySpeakerLight : MonoBehaviour
{
    float timer;
    public float colorChangeSpeed = 1;

    public Color[] colors;

    void Update()
    {
        if (colors != null)
        {
            timer += Time.deltaTime;

            if (timer > colorChangeSpeed)
            {
                timer = 0;
                GetComponent<Light>().color = colors[Random.Range(0, colors.Length)];
            }
        }
    }
}
