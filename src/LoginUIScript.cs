using TMPro;
using TorriRio;
using UnityEngine;

/// <summary>
/// The launcher's panels: loading, the sign-in button and the world choice (with the avatar window)
/// are shown one at a time; the notification text stays up until the next loading starts.
/// </summary>
public class LoginUIScript : MonoBehaviour
{
    public GameObject loading;      // Holds the LoadingText that the launcher scripts update.
    public GameObject signIn;       // The sign-in button; its click starts SceneAuthentication.AuthenticateSceneID.
    public GameObject chooseWorld;  // The world buttons, which call Launcher.Connect, and the avatar window.
    public PlayerCustomizationWidget avatarWindow;
    public TextMeshProUGUI notification;

    [Tooltip("After a reset, sign in again instead of going straight to the world choice")]
    public bool useSceneID = true;

    void ShowPanel(GameObject panel)
    {
        loading.SetActive(panel == loading);
        signIn.SetActive(panel == signIn);
        chooseWorld.SetActive(panel == chooseWorld);
    }

    public void SetLoading()
    {
        // Leaving the world choice after login keeps the avatar window's edits, so
        // Launcher.Connect submits them.
        if (chooseWorld.activeSelf && PlayerData.currentUser.sharedData != null)
        {
            PlayerData.currentUser.sharedData = avatarWindow.Get();
        }
        notification.gameObject.SetActive(false);
        ShowPanel(loading);
    }

    public void SetNotification(string message)
    {
        notification.text = message;
        notification.gameObject.SetActive(true);
        loading.SetActive(false);
    }

    public void SetLogintoSceneID()
    {
        ShowPanel(signIn);
    }

    public void SetChooseWorld()
    {
        ShowPanel(chooseWorld);
    }

    /// <summary>
    /// Shows the signed-in user's look in the avatar window.
    /// </summary>
    public void AfterLogin()
    {
        avatarWindow.Set(PlayerData.currentUser.sharedData, PlayerData.currentUser.accountData.userName);
    }
}
