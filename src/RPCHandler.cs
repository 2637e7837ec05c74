/*
 * Receives moderator RPCs on every client: it shows announcements, disconnects players and
 * refreshes account data. Disconnect and update commands act only when the name matches the local
 * Photon nickname or user id. A disconnect unlocks the cursor and loads scene 0. An update fetches
 * account data again from WebAPI with the stored API token.
 */
using Photon.Pun;
using SimpleJSON;
using TorriRio;
using UnityEngine;
using UnityEngine.SceneManagement;

public class RPCHandler : Player_LocalMonoBehaviour
{
	[PunRPC]
	private void RPC_Announcement(string message)
	{
		Debug.Log("RPC_Announcement: " + message);
		Announcement.announcement = message;
	}

	[PunRPC]
	private void RPC_Disconnect(string username)
	{
		Debug.Log("RPC_Disconnect: " + username);
		if (username == PhotonNetwork.LocalPlayer.NickName || username == PhotonNetwork.AuthValues.UserId)
		{
			PhotonNetwork.Disconnect();
			Cursor.lockState = CursorLockMode.None;
			SceneManager.LoadScene(0);
		}
	}

	[PunRPC]
	private void RPC_DisconnectAll()
	{
		Debug.Log("RPC_DisconnectAll()");
		PhotonNetwork.Disconnect();
		Cursor.lockState = CursorLockMode.None;
		SceneManager.LoadScene(0);
	}

	[PunRPC]
	private void RPC_UpdateAccountData(string username)
	{
		Debug.Log("RPC_UpdateAccountData: " + username);
		if (username == PhotonNetwork.LocalPlayer.NickName || username == PhotonNetwork.AuthValues.UserId)
		{
			StartCoroutine(WebAPI.UserData(PhotonNetwork.AuthValues.UserId, PlayerData.currentUser.apiToken, OnUpdateAccountOK, OnUpdateAccountBad));
		}
	}

	/// <summary>
	/// Checks the response step by step: result must be "0", data must be an object, and its
	/// accountData must parse to an object; any failure logs and returns false. A Welmevan role
	/// disconnects and loads scene 0 without updating private or shared data. Otherwise both are
	/// rebuilt from their embedded JSON strings, and the Photon nickname becomes the display name.
	/// </summary>
	private bool OnUpdateAccountOK(JSONNode node)
	{
		string value = node["result"].Value;
		if (value != "0")
		{
			Debug.LogError(value + " : " + (string)node);
			return false;
		}
		JSONNode data = node["data"];
		if (data as JSONObject == null)
		{
			Debug.LogError(value + " : invalid data : " + (string)data);
			return false;
		}
		JSONNode accountData = data["accountData"];
		// accountData arrives as a JSON string, so its text is parsed a second time.
		accountData = JSONNode.Parse(accountData.Value);
		if (accountData as JSONObject == null)
		{
			Debug.LogError(value + " : invalid accountData : " + (string)accountData);
			return false;
		}
		PlayerData.currentUser.accountData = new AccountData(accountData as JSONObject);
		if (PlayerData.currentUser.accountData.role == AccountData.Role.Welmevan)
		{
			PhotonNetwork.Disconnect();
			Cursor.lockState = CursorLockMode.None;
			SceneManager.LoadScene(0);
			return true;
		}
		PlayerData.currentUser.privateData = new PrivateData(JSONNode.Parse(data["privateData"].Value) as JSONObject);
		PlayerData.currentUser.sharedData = new SharedData(PlayerData.currentUser.accountData.userName, JSONNode.Parse((string)data["sharedData"]) as JSONObject);
		PhotonNetwork.NickName = PlayerData.currentUser.sharedData.displayName;
		Debug.Log("Userdata succesfully updated");
		return true;
	}

	private void OnUpdateAccountBad()
	{
		Debug.LogError("Could not update account data through RPC, check connection");
	}
}
