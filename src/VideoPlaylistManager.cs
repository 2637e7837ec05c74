/*
 * Plays videos from a JSON playlist through a media player, chosen with three chained dropdowns
 * for category, name and quality. The playlist maps each category to names, each with a Qualities
 * object of quality-to-URL pairs, beside a MetaData entry holding defaults, a preferred quality
 * order and a hash. Each dropdown update refills the lists below it and the chain ends in
 * PlaySetVideo. The classic Twitch category instead fetches stream formats by web request in a
 * coroutine, and a playlist update posts the stored hash to a web service and saves any newer
 * playlist to disk.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using TMPro;
using UMP;
using SimpleJSON;
using TorriRio;

using Debug = UnityEngine.Debug;

public class VideoPlaylistManager : MonoBehaviour
{

    [Header("General")]
    public string ProjectName = "revision";

    public TextAsset PlaylistJsonFile;
    public UniversalMediaPlayer MediaPlayer;

    [Header("UI")]
    public TMP_Dropdown categoryDropDown;
    public TMP_Dropdown nameDropDown;
    public TMP_Dropdown qualityDropDown;

    public Slider scrubSlider;


    public GameObject fullScreenVideo;

    /// <summary>
    /// Shared parsed playlist that every Get helper reads; reloaded from disk or the asset if it is
    /// null when needed.
    /// </summary>
    JSONNode PlaylistJson;

    /// <summary>
    /// Set in Start before the first load; both loading and saving use this relative path.
    /// </summary>
    private string savePath;

    private bool fullScreenIsOn;

    /// <summary>
    /// Format id to stream URL for the current classic Twitch stream, filled by the lookup
    /// coroutine and read by PlaySetVideo.
    /// </summary>
    private Dictionary<string, string> classicStreams = new Dictionary<string, string>();
    /// <summary>
    /// Handle to the running lookup so a newer selection or refresh can stop it before starting
    /// another.
    /// </summary>
    private Coroutine classicLookup;



    void Start()
    {
        // Must be set before LoadFromJsonFile, which checks this path for a saved playlist.
        savePath = "MelsaVo_Data/Resources/playlist.json";
        LoadFromJsonFile();
        RefreshUI();
    }

    void Update()
    {
        if (Input.GetButtonDown("RefreshStream")) { RefreshStream(); }
        // FullScreenPlayer flips full screen, while Cancel below only turns it off; the flag
        // changes even if no full-screen object is assigned.
        if (Input.GetButtonDown("FullScreenPlayer")) 
        { 
            if (fullScreenIsOn){
                if (fullScreenVideo != null){
                    fullScreenVideo.SetActive(false);
                }
                fullScreenIsOn = false;
            } else {
                if (fullScreenVideo != null){
                    fullScreenVideo.SetActive(true);
                }
                fullScreenIsOn = true;
            }
        }
        if (Input.GetButtonDown("Cancel"))
        {
            if (fullScreenIsOn){
                if (fullScreenVideo != null){
                    fullScreenVideo.SetActive(false);
                }
                fullScreenIsOn = false;
            }
         }
    }


    // Update UI Elements to have the correct video names and information
    void RefreshUI()
    {
        UpdateVideoCategories();
    }

    public void UpdateVideoCategories()
    {
        // Playback stops and every dropdown is locked while the lists are rebuilt, and a list is
        // only reenabled once it has entries.
        MediaPlayer.Stop();

        categoryDropDown.interactable = false;
        nameDropDown.interactable = false;
        qualityDropDown.interactable = false;

        categoryDropDown.ClearOptions();
        nameDropDown.ClearOptions();
        qualityDropDown.ClearOptions();

        string[] categories = GetVideoCategories();
        if (categories.Length > 0)
        {
            categoryDropDown.interactable = true;
            foreach (string entry in categories)
            {
                TMP_Dropdown.OptionData option = new TMP_Dropdown.OptionData() { text = entry };
                // The default category is moved to the front so selecting index 0 picks it: with
                // categories A, B, C and default B the list becomes B, A, C.
                if (GetMetaData()["DefaultCategory"] == entry)
                {
                    categoryDropDown.options.Insert(0, option);
                }
                else
                {
                    categoryDropDown.options.Add(option);
                }
            }
            categoryDropDown.value = 0;
            categoryDropDown.RefreshShownValue();
            // Rebuilding the categories always cascades into the names, and from there into the
            // qualities and playback.
            UpdateNameDropdown();
        }
        else {
            // With no categories, the name and quality lists stay cleared and locked and nothing
            // plays.
            Debug.LogWarning("UpdateVideoCategories(): No categories found");
        }

    }
    public void UpdateNameDropdown()
    {
        MediaPlayer.Stop();

        nameDropDown.interactable = false;
        qualityDropDown.interactable = false;

        // Reads the selected option's text, so the category list must already hold options.
        string category = categoryDropDown.options[categoryDropDown.value].text;
        string[] video_names = GetVideoNames(category);

        nameDropDown.ClearOptions();
        qualityDropDown.ClearOptions();

        // With no names in the category, the quality list stays empty and nothing plays.
        if (video_names.Length > 0)
        {
            nameDropDown.interactable = true;
            foreach (string entry in video_names)
            {
                TMP_Dropdown.OptionData option = new TMP_Dropdown.OptionData() { text = entry };
                if (GetMetaData()["DefaultName"] == entry)
                {
                    nameDropDown.options.Insert(0, option);
                }
                else
                {
                    nameDropDown.options.Add(option);
                }
            }
            nameDropDown.value = 0;
            nameDropDown.RefreshShownValue();

            UpdateQualityDropdown();
        }
    }

    public void UpdateQualityDropdown()
    {
        MediaPlayer.Stop();
        // Stops an earlier classic lookup so its late reply cannot refill the quality list for the
        // new selection.
        if (classicLookup != null) { StopCoroutine(classicLookup); }

        qualityDropDown.interactable = false;

        string category = categoryDropDown.options[categoryDropDown.value].text;
        string video_name = nameDropDown.options[nameDropDown.value].text;

        // The classic category has no stored qualities; the coroutine fills the quality list and
        // starts playback itself.
        if (category == "TwitchStreams (classic)")
        {

            classicLookup = StartCoroutine(GetTwitchStreamsClassic(video_name));
            return;
        }

        string[] video_qualities = GetVideoQualities(category, video_name);

        qualityDropDown.ClearOptions();
        if (video_qualities.Length > 0)
        {
            qualityDropDown.interactable = true;
            // Preferred qualities come first in QualityList order, then the rest in playlist
            // order: with QualityList 1080p, 720p and a video offering 480p and 720p, the list is
            // 720p, 480p.
            string[] pref_qualities = _jsonToStringArray(GetMetaData()["QualityList"]);
            foreach (string entry in pref_qualities)
            {
                // Array.Find returns null for a string array with no match, so a non-null result
                // means the video has this quality.
                if (Array.Find(video_qualities, element => element.Equals(entry)) != null)
                {
                    qualityDropDown.options.Add(new TMP_Dropdown.OptionData() { text = entry });
                }
            }
            foreach (string entry in video_qualities)
            {
                if (Array.Find(pref_qualities, element => element.Equals(entry)) == null)
                {
                    qualityDropDown.options.Add(new TMP_Dropdown.OptionData() { text = entry });
                }
            }

            qualityDropDown.value = 0;
            qualityDropDown.RefreshShownValue();

            // Index 0 is selected above, so playback starts with the first listed quality.
            PlaySetVideo();
        }
        else { Debug.LogWarning("UpdateQualityDropdown(): No qualities found"); }
    }

    IEnumerator GetTwitchStreamsClassic(string username)
    {
        // this is just here so we can use youtube dl for twitch streams without the need for setting it up in the website 

        classicStreams.Clear();
        // Both are emptied at once so a failed lookup leaves no formats from the previous stream
        // to choose.
        qualityDropDown.ClearOptions();

        string serverURI = "https://video-info.example/api/info?url=https://www.twitch.tv/";
        string formatURI = "&format=best&flatten=true";

        // Up to five attempts are made, 0.5 seconds apart, each one a fresh request for the same
        // user.
        int i = 0;
        while (i < 5){
            using (UnityWebRequest www = UnityWebRequest.Get(serverURI + username + formatURI))
            {

                yield return www.SendWebRequest();
                if (www.isNetworkError || www.isHttpError) {
                    Debug.LogWarning("Twitch URL could not be retrieved: " + www.error);
                } else {
                    JSONNode requestData = JSON.Parse(www.downloadHandler.text);

                    // A reply counts as usable only if its first video has at least one format.
                    if (requestData == null || requestData["videos"][0]["formats"][0] == null)
                    {
                        Debug.LogError("requestData was null or held no formats");
                    } else {
                        // Formats are read until the first missing index, capped at 50.
                        for (int j = 0; requestData["videos"][0]["formats"][j] != null && j < 50; j++)
                        {
                            string key = (string)requestData["videos"][0]["formats"][j]["format_id"];
                            string value = (string)requestData["videos"][0]["formats"][j]["url"];
                            // A repeated format id keeps its first URL.
                            if (classicStreams.ContainsKey(key))
                            {
                                Debug.LogWarning("I found a duplicate string in the json");
                                continue;
                            }
                            classicStreams.Add(key, value);
                        }

                        qualityDropDown.interactable = true;
                        // Format ids are listed in reverse of the dictionary's enumeration order,
                        // and index 0 is then selected and played.
                        foreach (KeyValuePair<string, string> entry in classicStreams.Reverse())
                        {
                            qualityDropDown.options.Add(new TMP_Dropdown.OptionData() { text = entry.Key });
                        }
                        qualityDropDown.value = 0;
                        qualityDropDown.RefreshShownValue();

                        PlaySetVideo();

                        // Ending here skips the retries and the offline announcement below.
                        yield break;
                    }

                }
            }

            // Reached only after a failed attempt, since success leaves the coroutine.
            yield return new WaitForSeconds(0.5f);
            i++;
        }

        // Reached only after every attempt fails, from a network error, unparsable data or no formats.
        Announcement.announcement = username + " could not be played, and is probably offline";

    }


    public void PlaySetVideo()
    {

        // All three dropdowns need a selection here, or indexing options fails.
        string category = categoryDropDown.options[categoryDropDown.value].text;
        string video_name = nameDropDown.options[nameDropDown.value].text;
        string video_quality = qualityDropDown.options[qualityDropDown.value].text;

        string video_url = "";
        if (category == "TwitchStreams (classic)")
        {
            // The URL comes from the lookup results keyed by the selected format id, not from the
            // playlist.
            video_url = classicStreams[video_quality];
        }
        else
        {
            video_url = GetVideoURL(category, video_name, video_quality);
        }

        // GetVideoURL returns an empty string for any missing level, so a bad selection only logs
        // and leaves the player as it was.
        if (video_url == null || video_url == "")
        {
            Debug.Log("Video playlist manager. heel fijn een bug.");
            return;
        }


        MediaPlayer.Stop();
        MediaPlayer.Path = video_url;
        MediaPlayer.Play();
    }


    void LoadFromJsonFile()
    {
        // A saved playlist on disk takes precedence over the bundled asset, so a downloaded update
        // is used on later runs.
        if (File.Exists(savePath))
        {
            using (StreamReader dick = new StreamReader(savePath))
            {
                PlaylistJson = JSON.Parse(dick.ReadToEnd());
            }
        }
        else {
            PlaylistJson = JSON.Parse(PlaylistJsonFile.text);
        }
    }

    public void UpdatePlaylistData() {
        StartCoroutine(_UpdatePlaylistData());
    }
    /// <summary>
    /// For classic streams a fresh lookup fetches new URLs; for other categories the current
    /// selection is simply played again.
    /// </summary>
    public void RefreshStream()
    {
        if (categoryDropDown.options[categoryDropDown.value].text == "TwitchStreams (classic)")
        {
            if (classicLookup != null) { StopCoroutine(classicLookup); }
            classicLookup = StartCoroutine(GetTwitchStreamsClassic(nameDropDown.options[nameDropDown.value].text));
        } else {
            PlaySetVideo();
        }
    }

    IEnumerator _UpdatePlaylistData()
    {
        Debug.Log("Updating video library");

        // The stored hash is sent to the service; when the cast yields null, -1 is sent instead.
        string hash = (string)GetPlaylistData()["MetaData"]["hash"];
        if (hash == null)
        {
            hash = "-1";
        }
        WWWForm form = new WWWForm();
        form.AddField("name", ProjectName);
        form.AddField("hash", hash);


        UnityWebRequest www = UnityWebRequest.Post("https://www.playlist-api.example/api/getTwitchStreams.php", form);
        
        www.downloadHandler = new DownloadHandlerBuffer();
        yield return www.SendWebRequest();
        
        if (www.isNetworkError || www.isHttpError) {
            Debug.Log("PlaylistManager: Error in getting data from database");
            Debug.Log(www.error);
        } else {

            JSONNode request = JSON.Parse(www.downloadHandler.text);
            if (request["result"] != null && request["data"] != null) {
                Debug.Log("getTwitchStreams: " + (string)request["result"] + " - " + (string)request["data"]);
            } else {
                Debug.LogError("getTwitchStreams could not retrieve result and data");
            }


            // Result 0 means new data arrived, with the playlist as a JSON string inside data; 1
            // means the stored hash is current; anything else is a failure.
            if (request["result"] == 0) {
                Announcement.announcement = "Video library succesfully updated";
                PlaylistJson = JSON.Parse((string)request["data"]);
                // The new playlist is written indented by 4 to the save path, then the dropdowns
                // are rebuilt from it.
                File.WriteAllText(savePath, PlaylistJson.ToString(4));
                UpdateVideoCategories();
            }

            else if (request["result"] == 1) {
                Announcement.announcement = "Video library is still up to date";
                // its already up to date
                Debug.Log("PlaylistManager: " + (string)request["data"]);
            } else {
                Announcement.announcement = "Could not update video library";
                Debug.LogError("Could not retrieve stream data" + (string)request["data"]);
            }
        }
        // The request is not wrapped in using, so it is disposed here after either branch.
        www.Dispose();
    }

    JSONNode GetMetaData()
    {
        return GetPlaylistData()["MetaData"];
    }
    JSONNode GetPlaylistData()
    {
        // A null playlist gets one reload attempt; if it stays null, null is returned after
        // logging.
        if (this.PlaylistJson == null) { LoadFromJsonFile(); }
        if (this.PlaylistJson == null){ 
            Debug.LogError("PlaylistManager: bug something ffed up.");
        }
        return this.PlaylistJson;
    }


    /// <summary>
    /// Checks each level in turn and returns an empty string at the first missing key, which
    /// PlaySetVideo treats as nothing to play.
    /// </summary>
    string GetVideoURL(string category, string name, string quality)
    {
        JSONNode data = GetPlaylistData();
        if (data == null)
        {
            Debug.LogError("Playlistmanager: Bug. data is null");
            return "";
        }
        if (!data.HasKey(category))
        {
            Debug.LogError("Playlistmanager: Bug cant find category");
            return "";

        }
        if (!data[category].HasKey(name))
        {
            Debug.LogError("Playlistmanager: Bug cant find name");
            return "";

        }
        if (!data[category][name]["Qualities"].HasKey(quality))
        {
            Debug.LogError("Playlistmanager: Bug cant find quality");
            return "";
        }
        return (string)GetPlaylistData()[category][name]["Qualities"][quality];
    }


    string[] GetVideoNames(string category)
    {
        return _JsonItterator(GetPlaylistData()[category], null);
    }

    string[] GetVideoCategories()
    {
        // MetaData sits beside the categories at the top level, so it is skipped when listing
        // them.
        string[] ignore = { "MetaData" };
        return _JsonItterator(GetPlaylistData(), ignore);
    }

    string[] GetVideoQualities(string category, string name)
    {
        // Quality names are the keys of the Qualities object under the chosen video.
        return _JsonItterator(GetPlaylistData()[category][name]["Qualities"], null); ;
    }




    /// <summary>
    /// Collects the keys of an object node in the node's own order, dropping any listed in ignores.
    /// </summary>
    string[] _JsonItterator(JSONNode root, string[] ignores = null)
    {
        List<string> video_names = new List<string>();
        foreach (string key in root.Keys)
        {
            if (ignores == null || Array.Find(ignores, element => element.Equals(key)) == null)
            {
                video_names.Add(key);
            }
        }
        return video_names.ToArray();
    }
    /// <summary>
    /// Turns the values of a node, such as the QualityList array, into an array of strings.
    /// </summary>
    string[] _jsonToStringArray(JSONNode root)
    {
        List<string> values = new List<string>();
        foreach (JSONNode n in root.Values)
        {
            string v = (string)n;
            values.Add(v.ToString());
        }
        return values.ToArray();
    }
}
