/*
 * Switches tabs by showing chatTab and chatText together for chat and hiding both for settings.
 */
using UnityEngine;

public class ChatSettings : MonoBehaviour
{
    public GameObject chatTab;
    public GameObject chatText;
    
    public void SetChatTab()
    {
        chatTab.SetActive(true);
        chatText.SetActive(true);
    }

    public void SetSettingsTab()
    {
        chatTab.SetActive(false);
        chatText.SetActive(false);
    }
}
