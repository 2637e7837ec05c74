/*
 * On start, shows modButton only when the current user has account data with the Mod role, and
 * hides it otherwise, including when accountData is null.
 */
using UnityEngine;

public class ModeratorButtons : MonoBehaviour
{
    public GameObject modButton;
    
    void Start()
    {
        if (TorriRio.PlayerData.currentUser.accountData != null &&
            TorriRio.PlayerData.currentUser.accountData.role == TorriRio.AccountData.Role.Mod)
        {
            modButton.SetActive(true);
        }
        
        else
        {
            modButton.SetActive(false);
        }
    }
}
