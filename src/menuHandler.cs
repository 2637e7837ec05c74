/*
 * Switches between seven menu panels: every Show method first hides all panels through disableAll,
 * then activates one, so at most one panel is visible. Start and OnEnable hide everything, so the
 * menu opens with no panel shown.
 */
using UnityEngine;

public class MenuHandler : MonoBehaviour
{

    public GameObject Map;
    public GameObject Stats;
    public GameObject Settings;
    public GameObject Stream;
    public GameObject Help;
    public GameObject Mod;
    public GameObject Quit;
    
    void Start()
    {
        disableAll();
    }

    void OnEnable() {
        disableAll();
    }

    //menu button handlers
    public void ShowMap() {
        disableAll();
        Map.SetActive(true);
    }

    public void ShowStats() {
        disableAll();
        Stats.SetActive(true);
    }

    public void ShowSettings() {
        disableAll();
        Settings.SetActive(true);
    }

    public void ShowHelp() {
        disableAll();
        Help.SetActive(true);
    }

    public void ShowMod() {
        // Only the Mod role can open this panel; others see no change. Unlike ModeratorButtons,
        // this does not check accountData for null.
        if (TorriRio.PlayerData.currentUser.accountData.role == TorriRio.AccountData.Role.Mod)
        {
            disableAll();
            Mod.SetActive(true);
        }
    }

    public void ShowStream()
    {
        disableAll();
        Stream.SetActive(true);
    }

    public void ShowQuit() {
        disableAll();
        Quit.SetActive(true);
    }

    /// <summary>
    /// Every panel field must be listed here; a panel left out could stay open alongside another.
    /// </summary>
    private void disableAll() {
        Map.SetActive(false);
        Stats.SetActive(false);
        Settings.SetActive(false);
        Help.SetActive(false);
        Mod.SetActive(false);
        Stream.SetActive(false);
        Quit.SetActive(false);
    }
}
