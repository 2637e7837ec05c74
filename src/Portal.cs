/*
 * Teleports the local player while inside this trigger to the same relative position under
 * destination. It also turns the player's camera yaw and model by 90 degrees.
 */
using UnityEngine;

public class Portal : MonoBehaviour
{
	public Transform destination;

	private void OnTriggerStay(Collider c)
	{
		if (c.gameObject == TTStayinAlive.LocalPlayerInstance)
		{
			c.transform.position = destination.TransformPoint(base.transform.InverseTransformPoint(c.transform.position));
			TTPlayerLogic playerLogic = c.gameObject.GetComponent<TTPlayerLogic>();
			playerLogic.cameraYaw.rotation *= Quaternion.AngleAxis(90f, Vector3.up);
			playerLogic.modelTransform.rotation *= Quaternion.AngleAxis(90f, Vector3.up);
		}
	}

	private void Update()
	{
	}
}
