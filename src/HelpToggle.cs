/*
 * Each press of the "ToggleHelp" input button flips helpPanel's own active flag.
 */
using UnityEngine;

public class HelpToggle : MonoBehaviour
{
    public GameObject helpPanel;

    void Start()
    {
        
    }

    void Update()
    {
        if(Input.GetButtonDown("ToggleHelp"))
            helpPanel.SetActive(!helpPanel.activeSelf);
    }
}
