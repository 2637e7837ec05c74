/*
 * Sets the absolute rotation to time × speed degrees around axis.
 */
using UnityEngine;

public class RotateOverTime : MonoBehaviour
{
	public Vector3 axis;

	public float speed;

	private void Update()
	{
		base.transform.rotation = Quaternion.AngleAxis(Time.time * speed, axis);
	}
}
