/*
 * Passes this object's destruction on to the assigned PlayerRemoteSetup's OnDestroy.
 */
using TorriRio;
using UnityEngine;

public class PlayerRemoteSetupOnDestroy : MonoBehaviour
{
	[SerializeField]
	private PlayerRemoteSetup pfff;

	private void OnDestroy()
	{
		if (pfff != null)
		{
			pfff.OnDestroy();
		}
	}
}
