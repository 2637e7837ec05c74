using UnityEngine;

public class AlpacaButton : MonoBehaviour
{
    /// <summary>
    /// Shows the button while the alpacas are out and hides it while they are away.
    /// </summary>
    public void Set(bool visible)
    {
        gameObject.SetActive(visible);
    }
}
