/*
 * Turns itself off whenever it is enabled; where is a serialized string.
 */
using UnityEngine;

public class SaveMesh : MonoBehaviour
{
	public string where;

	private void OnEnable()
	{
		base.enabled = false;
	}
}
