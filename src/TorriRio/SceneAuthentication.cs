/*
 * Drives login as a chain of WebAPI coroutines in which each success callback starts the next
 * step. A random identifier is hashed and sent to obtain an API token, and the token is then
 * checked until the server confirms it. After that the user's data is fetched into
 * PlayerData.currentUser before the world chooser opens. The apiToken and currentTime fields carry
 * values between these steps, and the loading-screen percentage rises with each step. A success
 * callback returning false makes WebAPI repeat the same request; once retries run out, the
 * matching Bad callback shows a notification.
 */
using UnityEngine;
using UnityEngine.Networking;
using SimpleJSON;
using System.Security.Cryptography;
using System.Text;
using Photon.Pun;
using Photon.Realtime;

namespace TorriRio {
    public class SceneAuthentication : MonoBehaviour
    {
        /// <summary>
        /// Filled by OnRequestTokenOk and reused by the token check and the user-data request that
        /// follow.
        /// </summary>
        private string apiToken = "";
        /// <summary>
        /// The same timestamp goes with both the token request and the token check.
        /// </summary>
        private int currentTime;

        public GameObject loadingScreen;

        public void AuthenticateSceneID(){
            GetComponent<LoginUIScript>().SetLoading();
            loadingScreen.GetComponent<LoadingText>().SetLoadingScreen("Generating Client Token", true, 10);

            currentTime = WebAPI.CurrentTimeUtil();
            byte[] randomBytes = new byte[4];
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(randomBytes);
            }
            // Masking with int.MaxValue clears the sign bit, so the number is never negative.
            // Bytes FF FF FF FF read as -1 and become 2147483647.
            int randomNumber = System.BitConverter.ToInt32(randomBytes, 0) & int.MaxValue;
            string sceneIdentifier = ComputeSha256Hash(currentTime.ToString() + SystemInfo.deviceUniqueIdentifier + randomNumber.ToString());

            loadingScreen.GetComponent<LoadingText>().SetLoadingScreen("Request API token", true, 20);
            StartCoroutine(WebAPI.RequestToken(currentTime, sceneIdentifier, OnRequestTokenOk, OnRequestTokenBad));
        }

        public void AuthenticateB(){
            loadingScreen.GetComponent<LoadingText>().SetLoadingScreen("Checking API Token", true, 30);
            Application.OpenURL("https://www.api-host.example/api/auth.php?token=" + apiToken);
            // CheckToken starts at once. Each pending answer counts as a failed attempt, so the
            // check is repeated until the server reports success or the retries are used up.
            StartCoroutine(WebAPI.CheckToken(currentTime, apiToken, OnCheckTokenOk, OnCheckTokenBad));
        }

        /// <summary>
        /// Returning false, including for any non-zero result, makes WebAPI request the user data
        /// again. The loading screen already shows 100 before the result is checked.
        /// </summary>
        private bool OnGetUserDataOk(JSONNode node) {
            var result = node["result"].Value;
            loadingScreen.GetComponent<LoadingText>().SetLoadingScreen("User Data retrieved", true, 100);
            if (result != "0") {
                Debug.LogError(result + " : " + (string)node);
                return false;
            }
            var data = node["data"];
            JSONObject objData = data as JSONObject;
            if (objData == null) {
                Debug.LogError(result + " : " + "invalid data : " + (string)data);
                return false;
            }

            var accountDataNode = objData["accountData"];
            // accountData arrives as a JSON string inside the object, so its Value is parsed a
            // second time. Anything that does not parse to an object is rejected.
            accountDataNode = JSONObject.Parse(accountDataNode.Value);
            if (accountDataNode as JSONObject == null) {
                Debug.LogError(result + " : " + "invalid accountData : " + (string)accountDataNode);
                return false;
            }

            PlayerData.currentUser.apiToken = apiToken;
            PlayerData.currentUser.accountData = new AccountData(accountDataNode as JSONObject);

            // For the Welmevan role the method stops here. Private and shared data are not loaded,
            // and AfterLogin and SetChooseWorld are not called.
            if (PlayerData.currentUser.accountData.role == AccountData.Role.Welmevan) {
                GetComponent<LoginUIScript>().SetNotification("Halleeeee!!!");
                return true;
            }

            // If a section does not parse to an object, the as cast gives null and the
            // constructors fall back to an empty JSONObject. SharedData then uses the account user
            // name as display name when none is stored.
            PlayerData.currentUser.privateData = new PrivateData(JSONObject.Parse(objData["privateData"].Value) as JSONObject);
            PlayerData.currentUser.sharedData = new SharedData(PlayerData.currentUser.accountData.userName, JSONObject.Parse(objData["sharedData"]) as JSONObject);

            PhotonNetwork.NickName = PlayerData.currentUser.sharedData.displayName;

            GetComponent<LoginUIScript>().AfterLogin();
            GetComponent<LoginUIScript>().SetChooseWorld();

            return true;
        }

        private void OnGetUserDataBad() {
            GetComponent<LoginUIScript>().SetNotification("GetUserData failed, check your internet");
        }

        /// <summary>
        /// Reads PhotonNetwork.AuthValues, which OnCheckTokenOk creates just before calling this,
        /// so it must not run earlier.
        /// </summary>
        public void PostAuthenticate() {
            loadingScreen.GetComponent<LoadingText>().SetLoadingScreen("Retrieving user data", true, 90);
            StartCoroutine(WebAPI.UserData(PhotonNetwork.AuthValues.UserId, apiToken, OnGetUserDataOk, OnGetUserDataBad));
        }

        /// <summary>
        /// On a non-zero result the false return makes WebAPI send the same token request again, up
        /// to its retry limit.
        /// </summary>
        private bool OnRequestTokenOk(JSONNode node) {
	        var result = node["result"].Value;
	        var data = node["data"].Value;

	        if (result == "0") { // Success!
                Debug.Log("Data Received");
                apiToken = data;
                loadingScreen.GetComponent<LoadingText>().SetLoadingScreen("API Token received", true, 25);
                AuthenticateB();
                return true;
            }

            Debug.LogError(result + " : " + data);
            return false;
        }

        private void OnRequestTokenBad() {
            GetComponent<LoginUIScript>().SetNotification("Connection Error, check your internet");
        }

        private void OnCheckTokenBad() {
            GetComponent<LoginUIScript>().SetNotification("Connection Error, check your internet");
        }

        /// <summary>
        /// Produces 64 lowercase hex characters from the 32 hash bytes, two per byte; a byte of 10
        /// becomes 0a.
        /// </summary>
        private static string ComputeSha256Hash(string rawData)
        {
            using (SHA256 sha256Hash = SHA256.Create())
            {
                // ComputeHash - returns byte array
                byte[] bytes = sha256Hash.ComputeHash(Encoding.UTF8.GetBytes(rawData));

                // Convert byte array to a string
                StringBuilder builder = new StringBuilder();
                for (int i = 0; i < bytes.Length; i++)
                {
                    builder.Append(bytes[i].ToString("x2"));
                }
                return builder.ToString();
            }
        }

        private bool OnCheckTokenOk(JSONNode node) {
	        var result = node["result"].Value;

            if (result == "0") { // Success!
                var username = node["username"].Value;
                var userid = node["id"].Value;

                // The ID saved here also becomes the Photon user ID, which PostAuthenticate and
                // PlayerData.Submit read later.
                PlayerPrefs.SetString("username", username);
                PlayerPrefs.SetString("userID", userid);

                Debug.Log("sceneID Success: " + result + " " + username + " " + userid);

                loadingScreen.GetComponent<LoadingText>().SetLoadingScreen("SceneID verification Succesfull, welcome " + username + "!", true, 80);

                PhotonNetwork.AuthValues = new AuthenticationValues();
                PhotonNetwork.AuthValues.UserId = userid;

                PostAuthenticate();
                return true;
            } else if (result == "1") { // Pending
                var data = node["data"].Value;
                
                Debug.Log("sceneID Pending: " + result + " : " + data);
                loadingScreen.GetComponent<LoadingText>().SetLoadingScreen("SceneID verification pending", true, 40);
                // Returning false makes WebAPI ask again after its retry delay. With the defaults
                // that allows at most 10 attempts, two seconds apart, before OnCheckTokenBad runs.
                return false;
            }

            var data_ = node["data"].Value;
            Debug.LogError("ERRRORROROR: " + result + " : " + data_);

            // Other results also return false, so they are retried as well, even though the
            // loading screen already reads failed.
            loadingScreen.GetComponent<LoadingText>().SetLoadingScreen("SceneID verification failed", true, 100);

            return false;
        }
    }
}
