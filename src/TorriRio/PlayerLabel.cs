/*
 * Shows a name label on a player avatar. A remote avatar gets its Photon owner's nickname and the
 * local avatar gets an empty label. Each frame the label copies the main camera's rotation so the
 * text faces the view.
 */
using Photon.Pun;
using TMPro;
using UnityEngine;

namespace TorriRio
{
    public class PlayerLabel : Player_MonoBehaviour
    {
        [SerializeField]
        private GameObject label;

        private void Start()
        {
            if (label == null)
            {
                Debug.LogError("PlayerLabel: GameObject is null");
                enabled = false;
                return;
            }
            if (isLocalPlayer)
            {
                SetName("");
                return;
            }
            // If the owner is missing, the label keeps whatever text it already had.
            if (photonView.Owner == null)
            {
                Debug.LogError("Player's photonView.Owner returned null!");
                return;
            }
            SetName(photonView.Owner.NickName);
        }

        private void Update()
        {
            if (label == null)
                return;
            // Copying the camera rotation, rather than turning toward the camera, keeps every
            // label parallel to the screen.
            label.transform.rotation = Camera.main.transform.rotation;
        }

        public void SetName(string name)
        {
            label.GetComponent<TextMeshPro>().text = name;
        }
    }
}
