/*
 * Supplies game settings either from Inspector values or from a web endpoint and copies them into
 * PlayerPrefs. In remote mode, Start shows loading progress through LoginUIScript and LoadingText,
 * then runs a coroutine. The coroutine posts an empty form, parses the JSON reply with SimpleJSON
 * and, once the required keys are present, overwrites the serialized fields and calls
 * UseLocalSettings to store them under the same keys as local mode. Slide and boozedrome entries
 * are stored as full URLs built from server-supplied names. A failed attempt waits retryInterval
 * seconds and tries again. After the last attempt fails, the login UI shows a connection error.
 */
using SimpleJSON;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

public class ServerSettings : MonoBehaviour
{

    public GameObject loadingScreen;
     
    /// <summary>
    /// Becomes true only inside UseLocalSettings, so it stays false if every remote attempt fails.
    /// </summary>
    [HideInInspector] public bool ServerSettingsFinished;

    [SerializeField] [Tooltip("As opposed to getting them from the server/database")] public bool useLocalSettingsInstead;

    [SerializeField] public string minimalVersion;
    [SerializeField] public string region;
    [SerializeField] public string level;
    [SerializeField] public int maxNrOfPlayers;
    [SerializeField] public string messageOfTheDay;
    /// <summary>
    /// Stored as 0 or 1 rather than a bool, matching the PlayerPrefs.SetInt call.
    /// </summary>
    [SerializeField] public int streamEnabled;
    [SerializeField] public int slideCount;

    /// <summary>
    /// The loop runs attempts 0 through retries, so 10 means up to 11 requests with 10 waits
    /// between them.
    /// </summary>
    public int retries = 10;        //Number of retries for network
    public int retryInterval = 2;   //Interval between each retry in seconds

    public void Start()
    {
        ServerSettingsFinished = false;

        if (useLocalSettingsInstead)
        {
            Debug.Log("Use local settings instead of web settings");
            UseLocalSettings();
        }
        else
        {
            //fist set the loading screen before loging in
            this.gameObject.GetComponent<LoginUIScript>().SetLoading();
            // Shows initial progress at 20 before the first request.
            loadingScreen.GetComponent<LoadingText>().SetLoadingScreen("Loading server settings", true, 20f);

            StartCoroutine(GetSettingsFromDatabase());
        }
    }

    void UseLocalSettings()
    {
        // Writes whatever the fields hold at call time; the remote path overwrites the fields
        // first, so both paths fill the same keys.
        PlayerPrefs.SetString("minimalVersion", minimalVersion);
        PlayerPrefs.SetString("region", region);
        PlayerPrefs.SetString("level", level);
        PlayerPrefs.SetInt("maxNrOfPlayers", maxNrOfPlayers);
        PlayerPrefs.SetString("messageOfTheDay", messageOfTheDay);
        PlayerPrefs.SetInt("streamEnabled", streamEnabled);
        PlayerPrefs.SetInt("slideCount", slideCount);
        ServerSettingsFinished = true;
    }

    IEnumerator GetSettingsFromDatabase()
    {
        for (int attempt = 0; attempt <= retries; attempt++)
        {
            WWWForm form = new WWWForm();
            // A new request is built each attempt, and using disposes it at the end of the
            // attempt, including when the loop breaks.
            using (UnityWebRequest www = UnityWebRequest.Post("https://www.gameserver.example/api/getSettings.php", form))
            {
                yield return www.SendWebRequest();

                // HTTP error status codes count as failures here too, and the loop falls through
                // to the retry wait.
                if (www.isNetworkError || www.isHttpError)
                {
                    Debug.LogError("Error while retrieving server settings: " + www.error);
                }
                else
                {
                    JSONNode settings;
                    settings = JSON.Parse(www.downloadHandler.text);


                    Debug.Log(settings);

                    // Only these three keys are required; SimpleJSON makes a missing key compare
                    // equal to null. Optional keys left out keep their Inspector values.
                    if (settings["version"] != null && settings["region"] != null && settings["maxNrOfPlayers"] != null)
                    {
                        minimalVersion = settings["version"];
                        region = settings["region"];
                        // JSONNode converts implicitly to int here, so a non-numeric value does
                        // not stop the assignment.
                        maxNrOfPlayers = settings["maxNrOfPlayers"];

                        if (settings["messageOfTheDay"] != null)
                        {
                            messageOfTheDay = settings["messageOfTheDay"];
                        }

                        if (settings["slideCount"] != null)
                        {
                            slideCount = settings["slideCount"];
                        }

                        if (settings["streamEnabled"] != null)
                        {
                            // Only the exact string "1" enables streaming; any other present value
                            // disables it.
                            streamEnabled = settings["streamEnabled"] == "1" ? 1 : 0;
                        }

                        // Uses the server's slideCount if one was given, otherwise the Inspector
                        // value; for example, 3 writes slide_0 to slide_2. A missing slide is only
                        // logged, and its earlier PlayerPrefs entry is kept.
                        for (int i = 0; i < slideCount; i++)
                        {
                            if (settings["slide_" + i] != null)
                            {
                                PlayerPrefs.SetString("slide_" + i, "https://www.gameserver.example/gameclient/clientdata/beamslides/" + settings["slide_" + i]);
                            }
                            else
                            {
                                Debug.Log("Kon niet alle slides ophalen");
                            }
                        }

                        if (settings["boozedrome"] != null)
                        {
                            PlayerPrefs.SetString("boozedrome", "https://www.gameserver.example/gameclient/clientdata/boozedrome/" + settings["boozedrome"]);
                        }

                        UseLocalSettings();
                        // Progress is set to 100 and the login moves on only after a successful
                        // parse.
                        loadingScreen.GetComponent<LoadingText>().SetLoadingScreen("Loading server settings", true, 100f);
                        this.gameObject.GetComponent<LoginUIScript>().SetLogintoSceneID();
                        // Breaking here skips the retry wait and the error notification below.
                        break; //stop with the loop
                    }
                    else
                    {
                        Debug.LogError("Could not load settings from server");
                    }
                }
            }

            //were not done so wait some seconds
            if (attempt < retries)
            {
                // Progress shows 30 plus the attempt index, for example 32 after the third
                // failure.
                loadingScreen.GetComponent<LoadingText>().SetLoadingScreen("Loading server settings", true, 30 + attempt);
                yield return new WaitForSeconds(retryInterval);
            }

            //Add some text to the login that indicates that the server could not be reached
            if (attempt == retries)
            {
                // Reached only when the final attempt failed, since success breaks out earlier; no
                // wait follows it.
                this.gameObject.GetComponent<LoginUIScript>().SetNotification("Connection Error, check your internet");
                break;
            }
        }
    }
}
