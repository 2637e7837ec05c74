/*
 * Animates its transform each frame by rotating, moving in a circle, or pulsing scale, chosen by
 * animation, with speed as the rate.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonAnimator : MonoBehaviour
{
	public ButtonAnimation animation;
	public float speed = 100;

	private Vector3 startPos;

    // Start is called before the first frame update
    void Start()
    {
	    startPos = transform.position;
    }

    // Update is called once per frame
    void Update()
    {
	    switch (animation)						
	    {
		    case ButtonAnimation.Rotate:
			    // speed is degrees per second about the Z axis.
			    transform.Rotate(Vector3.forward * Time.deltaTime * speed);
			    break;
		    
		    case ButtonAnimation.SineShift:
			    // Circles with radius 50 around a centre 25 units left of and below startPos, at
			    // speed radians per second.
			    transform.position = startPos + new Vector3((-.5f + Mathf.Sin(Time.time * speed)) * 50, (-.5f + Mathf.Cos(Time.time * speed)) * 50, 0);
			    break;
		    
		    case ButtonAnimation.Zoom:

			    // Uniform scale swings between 0.6 and 1.2.
			    float t = .9f + Mathf.Sin(Time.time * speed) * .3f;
			    
			    transform.localScale = new Vector3(t, t, t);
			    break;
	    }
    }

    public enum ButtonAnimation
    {
	    Rotate,
	    SineShift,
	    Zoom
    }
}
