/*
 * Toggles a light with a configurable key, F by default, on the locally owned player only. While
 * the player is in car mode the light is forced off every frame, and toggling is blocked while a
 * menu is open.
 */
using Photon.Pun;
using UnityEngine;

namespace TorriRio
{
    public class PlayerFlashlight : MonoBehaviour
    {
        [SerializeField] private KeyCode key = KeyCode.F;
        [SerializeField] private Light lightSource;
        [SerializeField] private PhotonView photonView;
        [SerializeField] private PlayerGTA playerGta;

        private void Start()
        {
            // Disabling the component stops Update on avatars owned by other clients.
            if (!photonView.IsMine)
            {
                enabled = false;
            }
        }

        void Update()
        {
            if (playerGta.GetPlayerMode() == PlayerGTA.PlayerMode.Car)
            {
                lightSource.enabled = false;
            }
            else if (!PlayerStateInfo.isInMenu && Input.GetKeyDown(key)) 
            {
                lightSource.enabled = !lightSource.enabled;
            }
        }
    }
}
