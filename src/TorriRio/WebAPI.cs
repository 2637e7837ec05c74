/*
 * Wraps the game's web API calls in Unity coroutines and holds the client-side copy of the
 * signed-in player's data. Each public request method builds a WWWForm and hands it to
 * GenericWebCall, which sends it and parses the JSON reply. The caller's success callback then
 * decides whether to stop or retry, and the failure callback runs only after every attempt has
 * failed. PlayerData.currentUser keeps the token and three data sections. Each section wraps a raw
 * JSONObject that is read through typed properties and sent back as text by SetUserData.
 */
using UnityEngine;
using UnityEngine.Networking;
using Photon.Pun;

using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using System.Security.Cryptography;
using System;

namespace TorriRio {
    public static class WebAPI {
        /// <summary>
        /// Return true to accept the response and end the call; false asks for another attempt.
        /// </summary>
        public delegate bool SuccessCallback(JSONNode data);
        public delegate void FailedCallback();

        private const int DEFAULT_RETRIES = 10;
        private const int RETRY_DELAY_SECONDS = 2;

        /// <summary>
        /// Each attempt creates and disposes its own request: a GET when post is null, otherwise a
        /// POST of the same form. A network or HTTP error, an empty body, a null parse result or a
        /// false from good all lead to a wait of retryDelaySeconds and another try. The wait also
        /// follows the last attempt, so with the defaults bad runs after ten attempts and twenty
        /// seconds of waiting. With retries at zero or below, bad is called at once.
        /// </summary>
        static IEnumerator GenericWebCall(string phpFileName, SuccessCallback good, FailedCallback bad, WWWForm post = null, int retries = DEFAULT_RETRIES, int retryDelaySeconds = RETRY_DELAY_SECONDS) {
            for (int i = 0; i < retries; ++i) {
				using (UnityWebRequest www = (post == null ? UnityWebRequest.Get("https://www.api-host.example/api/" + phpFileName + ".php") : UnityWebRequest.Post("https://www.api-host.example/api/" + phpFileName + ".php", post))) {
					yield return www.SendWebRequest();

					if (www.isNetworkError || www.isHttpError || www.downloadHandler.text == "") {
                        Debug.Log("Error during webrequest: " + www.error);
					} else {
                        var headerNode = JSON.Parse(www.downloadHandler.text);
                        if (headerNode != null) {
                            if (good(headerNode)) {
                                yield break;
                            }
                        } else {
                            Debug.LogError("For some reason JSON shit was nullllll");
                        }
					}
               	}

				// The count is zero-based, so the first failure logs retry 0 out of 10.
				Debug.Log("retry " + i.ToString() + " out of " + retries.ToString());
                yield return new WaitForSeconds (retryDelaySeconds);
			}
			bad();
            yield break;
        }

        /// <summary>
        /// Whole seconds since the Unix epoch in UTC. The cast drops the fraction, so 12.9 seconds
        /// become 12.
        /// </summary>
        public static int CurrentTimeUtil() {
            System.DateTime epochStart = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
            return (int)(System.DateTime.UtcNow - epochStart).TotalSeconds;
        }

        /// <summary>
        /// The form is filled when this method runs. Because GenericWebCall is an iterator, no
        /// request is sent until the returned enumerator is started as a coroutine.
        /// </summary>
        public static IEnumerator RequestToken(int beginRequestTimestamp, string payload, SuccessCallback good, FailedCallback bad) {
            WWWForm form = new WWWForm();
            form.AddField("c", beginRequestTimestamp);
            form.AddField("p", payload);
            return GenericWebCall("requestToken", good, bad, form);
        }

        /// <summary>
        /// Uses the same field names as RequestToken, with the token in place of the hashed
        /// identifier.
        /// </summary>
        public static IEnumerator CheckToken(int beginRequestTimestamp, string apiToken, SuccessCallback good, FailedCallback bad) {
            WWWForm form = new WWWForm();
            form.AddField("c", beginRequestTimestamp);
            form.AddField("p", apiToken);
            return GenericWebCall("checkToken", good, bad, form);
        }

        public static IEnumerator UserData(string userId, string apiToken, SuccessCallback good, FailedCallback bad) {
            WWWForm form = new WWWForm();
            form.AddField("id", userId);
            form.AddField("token", apiToken);
            return GenericWebCall("getUserData", good, bad, form);
        }

        /// <summary>
        /// Sends only the user ID, without a token.
        /// </summary>
        public static IEnumerator SharedUserData(string userId, SuccessCallback good, FailedCallback bad) {
            WWWForm form = new WWWForm();
            form.AddField("id", userId);
            return GenericWebCall("getSharedData", good, bad, form);
        }

        /// <summary>
        /// The three sections are serialized into the form when this is called, so later edits to
        /// the data do not change what is sent. The shared section is also written to the log.
        /// </summary>
        public static IEnumerator SetUserData(string userId, string apiToken, ref PlayerData data, SuccessCallback good, FailedCallback bad) {
            WWWForm form = new WWWForm();
            form.AddField("id", userId);
            form.AddField("token", apiToken);
            form.AddField("accountData", data.accountData.ToJson().ToString());
            form.AddField("privateData", data.privateData.ToJson().ToString());
            Debug.Log(data.sharedData.ToJson().ToString());
            form.AddField("sharedData", data.sharedData.ToJson().ToString());
            return GenericWebCall("setUserData", good, bad, form);
        }



        /// <summary>
        /// Accepts any parsed reply, so a call using it stops retrying as soon as a JSON body
        /// arrives.
        /// </summary>
        public static bool DefaultGood(JSONNode node) { return true; }
        public static void DefaultBad() { Debug.LogError("WebAPI: Unexpected error"); }
    }

    /// <summary>
    /// Because this is a struct, assigning PlayerData.currentUser.apiToken changes the static value
    /// itself. Copying currentUser into a local copies apiToken but still shares the three section
    /// objects, which are classes.
    /// </summary>
    public struct PlayerData
    {
        static public PlayerData currentUser;

        public string apiToken;
        public AccountData accountData;
        public PrivateData privateData;
        public SharedData sharedData;

        /// <summary>
        /// Sends the current sections with the Photon user ID, so PhotonNetwork.AuthValues must
        /// already be set. Failures after all retries are only logged by DefaultBad.
        /// </summary>
        public IEnumerator Submit() {
            return WebAPI.SetUserData(PhotonNetwork.AuthValues.UserId, apiToken, ref this, WebAPI.DefaultGood, WebAPI.DefaultBad);
        }
    }

    public class AccountData {

        public enum Role {
            Invalid = 0,
            User = 1,
            Mod = 2,
            Welmevan = 3,
            Ralnotor = 4
        }
        JSONObject raw;

        public string userName => raw["un"].Value;
        public Role role {
            get {
                // The role string is matched case-sensitively against four lowercase names. A
                // missing or unknown value, such as User with a capital, yields Invalid.
                switch (raw["role"].Value) {
                    case "user":
                        return Role.User;
                    case "mod":
                        return Role.Mod;
                    case "ralnotor":
                        return Role.Ralnotor;
                    case "welmevan":
                        return Role.Welmevan;
                }
                return Role.Invalid;
            }
        }

        /// <summary>
        /// A null argument is replaced by an empty JSONObject, so the properties never read through
        /// null. PrivateData and SharedData do the same.
        /// </summary>
        public AccountData(JSONObject raw = null) {
            this.raw = raw == null ? new JSONObject() : raw;
        }

        /// <summary>
        /// Returns the wrapped object itself, not a copy, so changes made through it change this
        /// data too.
        /// </summary>
        public JSONObject ToJson() {
            return this.raw;
        }
    }

    public class PrivateData {
        JSONObject raw;

        public PrivateData(JSONObject raw = null) {
            this.raw = raw == null ? new JSONObject() : raw;
        }

        public JSONObject ToJson() {
            return this.raw;
        }
    }

    /// <summary>
    /// Each property reads one key and falls back to its own default when the key is absent. The
    /// default is not written back, so it reaches the server only after the property is set.
    /// </summary>
    public class SharedData {
        JSONObject raw;

        public string displayName {
            get {
                return raw.GetValueOrDefault("displayName", new JSONString("")).Value;
            }
            set {
                raw["displayName"] = value;
            }
        }
        public float bodyType {
            get {
                return raw.GetValueOrDefault("bodyType", new JSONNumber(0.5f)).AsFloat;
            }
            set {
                raw["bodyType"] = value;
            }
        }
        public float foodLover {
            get {
                return raw.GetValueOrDefault("foodLover", new JSONNumber(0.45f)).AsFloat;
            }
            set {
                raw["foodLover"] = value;
            }
        }
        public float experience {
            get {
                return raw.GetValueOrDefault("experience", new JSONNumber(0.6f)).AsFloat;
            }
            set {
                raw["experience"] = value;
            }
        }
        public float unicorn {
            get {
                return raw.GetValueOrDefault("unicorn", new JSONNumber(0.25f)).AsFloat;
            }
            set {
                raw["unicorn"] = value;
            }
        }
        public float scenePoints {
            get {
                return raw.GetValueOrDefault("scenePoints", new JSONNumber(0.5f)).AsFloat;
            }
            set {
                raw["scenePoints"] = value;
            }
        }
        public float shirtLength {
            get {
                return raw.GetValueOrDefault("shirtLength", new JSONNumber(0.25f)).AsFloat;
            }
            set {
                raw["shirtLength"] = value;
            }
        }
        /// <summary>
        /// A colour is kept as three separate keys. Alpha is not stored, and the three-argument
        /// Color always has alpha 1. A missing shirtColorG, for example, gives a green of 0.5.
        /// </summary>
        public Color shirtColor {
            get {
                return new Color(
                raw.GetValueOrDefault("shirtColorR", new JSONNumber(0.5f)).AsFloat,
                raw.GetValueOrDefault("shirtColorG", new JSONNumber(0.5f)).AsFloat,
                raw.GetValueOrDefault("shirtColorB", new JSONNumber(0.5f)).AsFloat);
            }
            set {
                raw["shirtColorR"] = value.r;
                raw["shirtColorG"] = value.g;
                raw["shirtColorB"] = value.b;
            }
        }
        
        public Color hairColor {
            get {
                return new Color(
                raw.GetValueOrDefault("hairColorR", new JSONNumber(0.5f)).AsFloat,
                raw.GetValueOrDefault("hairColorG", new JSONNumber(0.5f)).AsFloat,
                raw.GetValueOrDefault("hairColorB", new JSONNumber(0.5f)).AsFloat);
            }
            set {
                raw["hairColorR"] = value.r;
                raw["hairColorG"] = value.g;
                raw["hairColorB"] = value.b;
            }
        }
        /// <summary>
        /// Integer properties use the same fallback pattern; hairStyle and partyPants default to 1,
        /// shirtLogo and facialHair to 0.
        /// </summary>
        public int hairStyle {
            get {
                return raw.GetValueOrDefault("hairStyle", new JSONNumber(1)).AsInt;
            }
            set {
                raw["hairStyle"] = value;
            }
        }


        public int shirtLogo {
            get {
                return raw.GetValueOrDefault("shirtLogo", new JSONNumber(0)).AsInt;
            }
            set {
                raw["shirtLogo"] = value;
            }
        }
        
        public int partyPants {
            get {
                return raw.GetValueOrDefault("partyPants", new JSONNumber(1)).AsInt;
            }
            set {
                raw["partyPants"] = value;
            }
        }
        
        public int facialHair {
            get {
                return raw.GetValueOrDefault("facialHair", new JSONNumber(0)).AsInt;
            }
            set {
                raw["facialHair"] = value;
            }
        }

        /// <summary>
        /// An empty display name is replaced with sceneIDName through the setter. That stores it in
        /// raw, so the next SetUserData sends it.
        /// </summary>
        public SharedData(string sceneIDName, JSONObject raw = null) {
            this.raw = raw == null ? new JSONObject() : raw;
            if (displayName == "") {
                displayName = sceneIDName;
            }
        }

        public JSONObject ToJson() {
            return this.raw;
        }
    }

}
