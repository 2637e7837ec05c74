using UnityEngine;
using TMPro;

/// <summary>
/// Shows the average frame rate over each sample window, not per frame.
/// </summary>
public class fpsCounter : MonoBehaviour {

	public float updateRate = 10.0f;             // Update frequency
	public TextMeshProUGUI _fpsText;
	
	int frameCount = 0;                         // Amount of frames per second
	float dt = 0.0f;                            // Time between recounts
	float fps = 0.0f;                           // Stores framecount of last second
	
	void Update()
	{
		// Count framess per second
		frameCount++;
		dt += Time.deltaTime;
		
		// If refresh rate has exceeded set rate, due to refreshrate of counter
		// Refreshrate of counter is set with updateRate.
        // Like: 10f = 10 times per second
		// Note that fps = frames / (time between refresh)
		if (dt > 1.0 / updateRate)
		{
            // Update fps value
			fps = frameCount / dt;
            
            // Reset
			frameCount = 0;
			dt = 0.0f;
		}
		
        // Display text label
		_fpsText.text = ((int)fps).ToString() + " FPS";
	}

}
