/*
 * A clickable channel entry: SetChannel stores a channel name and shows it on the child Text, and
 * a click asks the scene's ChatGui to show that channel.
 */
using Photon.Chat;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Second.Poo
{
    public class ChannelSelector : MonoBehaviour, IPointerClickHandler
    {
        public string Channel;    // set in inspector

        public void SetChannel(string channel)
        {
            Channel = channel;
            GetComponentInChildren<Text>().text = Channel;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            FindObjectOfType<ChatGui>().ShowChannel(Channel);
        }
    }
}
