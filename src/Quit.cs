using UnityEngine;

public class Quit : MonoBehaviour
{
	/// <summary>
	/// Public so that UI events can call it.
	/// </summary>
	public void QuitApplication()
	{
		Application.Quit();
	}
}
