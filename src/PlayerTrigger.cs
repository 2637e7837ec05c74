/*
 * Tracks whether the local player object is inside this trigger; enter and exit events from other
 * colliders are ignored.
 */
using TorriRio;
using UnityEngine;

public class PlayerTrigger : MonoBehaviour
{
	public bool playerInsideTrigger;

	private void OnTriggerEnter(Collider other)
	{
		if (other.gameObject == PlayerRemoteSetup.localPlayerInstance)
		{
			playerInsideTrigger = true;
		}
	}

	private void OnTriggerExit(Collider other)
	{
		if (other.gameObject == PlayerRemoteSetup.localPlayerInstance)
		{
			playerInsideTrigger = false;
		}
	}
}
