/*
 * Opens and closes the Esc menu, keeping the Esc bit of PlayerStateInfo.activeMenus matched to the
 * menu object's active state. The ToggleMenu button flips it; holding Alt with F4 opens it if
 * closed and asks the menu handler for its quit prompt. Start closes it first.
 */
using UnityEngine;
using TorriRio;

public class UIControls : MonoBehaviour
{
 
    public GameObject menu;
    [SerializeField] private MenuHandler menuHandler;

    // Start is called before the first frame update
    void Start()
    {
        CloseMenu();
    }


    void AltF4(){
        // GetKey reads held keys, so the quit prompt is requested every frame both stay down.
        if (Input.GetKey(KeyCode.F4)){
            if (Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt)){
                if (!menu.activeSelf) {
                    OpenMenu();
                }
                menuHandler.ShowQuit();
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetButtonDown("ToggleMenu"))
        {
            if (menu.activeSelf)
            {
                CloseMenu();
            }
            else
            {
                OpenMenu();
            }
        }
        AltF4();
    }


    public void CloseMenu()
    {
        PlayerStateInfo.activeMenus &= ~TorriRio.PlayerStateInfo.Menus.Esc;
        menu.SetActive(false);
    }
    public void OpenMenu()
    {
        PlayerStateInfo.activeMenus |= PlayerStateInfo.Menus.Esc;
        menu.SetActive(true);
    }

}
