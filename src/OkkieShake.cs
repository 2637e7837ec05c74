/*
 * Shakes the main camera for 0.15 seconds, with up to 0.4 units of random x and y offset, whenever
 * okkie.markTime is positive. The shaking flag stops shakes from overlapping, so a new shake
 * starts only after the last one has restored the camera.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class OkkieShake : MonoBehaviour
{
    [SerializeField] private Okkie okkie;
    private bool shaking;
    
    private IEnumerator Bzzzzzzt(float duration, float magnitude)
    {
        shaking = true;
        // The starting local position is restored when the shake ends; its z is kept throughout.
        Vector3 originalPos = Camera.main.transform.localPosition;

        float elapsed = 0.0f;
        while (elapsed < duration)
        {
            float x = Random.Range(-1f, 1f) * magnitude;
            float y = Random.Range(-1f, 1f) * magnitude;
            // The offsets replace x and y rather than being added to them, so the shake is centred
            // on local (0, 0), not on the saved position.
            Camera.main.transform.localPosition = new Vector3(x, y, originalPos.z);
            elapsed += Time.deltaTime;
            yield return null; //wait until next frame
        }
        
        Camera.main.transform.localPosition = originalPos;
        shaking = false;
    }
    
    void Update()
    {
        // While markTime is positive, a new shake starts as soon as the last one has ended.
        if (okkie.markTime > 0f && !shaking)
        {
            StartCoroutine(Bzzzzzzt(0.15f,0.4f));
        }
    }
}
