/*
 * Sends moderator commands over Photon. Each public method reads one UI text field and, if the
 * check passes, calls the matching RPC on the local player's PhotonView for all clients.
 */
using Photon.Pun;
using TorriRio;
using UnityEngine;
using UnityEngine.UI;

public class RPCController : MonoBehaviour
{
	public Text inputAnnouncement;

	public Text inputUpdateAccountData;

	public Text inputDisconnect;

	public Text inputDisconnectAll;

	private void Start()
	{
		if (inputAnnouncement == null || inputUpdateAccountData == null || inputDisconnect == null || inputDisconnectAll == null)
		{
			// Only logs the problem; startup carries on with the null fields.
			Debug.LogError("RPCController has null references in editor");
		}
	}

	public void RPC_Send_Announcement()
	{
		Debug.Log("RPC Send: " + inputAnnouncement.text);
		if (inputAnnouncement.text != "")
		{
			// RpcTarget.All runs the RPC on every client, including the sender.
			PlayerRemoteSetup.localPlayerPhotonView.RPC("RPC_Announcement", RpcTarget.All, inputAnnouncement.text);
		}
	}

	public void RPC_Send_Disconnect()
	{
		if (inputDisconnect.text != "")
		{
			PlayerRemoteSetup.localPlayerPhotonView.RPC("RPC_Disconnect", RpcTarget.All, inputDisconnect.text);
		}
	}

	public void RPC_Send_DisconnectAll()
	{
		// Disconnecting everyone needs this field to match one exact confirmation phrase, not just
		// be non-empty.
		if (inputDisconnectAll.text == "YOLO")
		{
			PlayerRemoteSetup.localPlayerPhotonView.RPC("RPC_DisconnectAll", RpcTarget.All);
		}
	}

	public void RPC_Send_UpdateAccountData()
	{
		if (inputUpdateAccountData.text != "")
		{
			PlayerRemoteSetup.localPlayerPhotonView.RPC("RPC_UpdateAccountData", RpcTarget.All, inputUpdateAccountData.text);
		}
	}
}
