using UnityEngine;

namespace Assets.WasapiAudio.Scripts.Unity
{
/// <summary>
/// Draws one green bar per spectrum entry in the Scene view.
/// </summary>
public class AudioVizDebugGizmo : AudioVisualizationEffect
{

  
    public float BarWidth = 0.1f;

  
    public float Scale = 1;


    public float Power = 1;

    // Use this for initialization
    public void Start()
    {
     
    }

  

    public void OnDrawGizmos()
    {
        // Retrieve the current spectrum data
        float[] data = GetSpectrumData();

    

        // Draw a bar for each entry of the spectrum data.
        for (int i = 0; i < SpectrumSize; ++i)
        {
            // Get the data of this bar
            float scale = Mathf.Pow(data[i] * Scale, Power);
            // Bar i sits BarWidth * i along x and is centred at half its height, so its base stays
            // at y 0, e.g. BarWidth 0.1 and i 3 give x 0.3.
            Vector3 barPosition = new Vector3(this.BarWidth * i, scale/2, 0);

            Gizmos.color = Color.green;
            // Draw the visualization part.
            Gizmos.DrawCube(
                Vector3.Scale(barPosition + transform.position, transform.localScale),
                Vector3.Scale(new Vector3(BarWidth, scale, 0.2f), transform.localScale)
                );
          

            Gizmos.color = Color.red;

        }
    }
}
}
