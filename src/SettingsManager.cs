using Second.Poo;
using TorriRio;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The settings panel. Each control is saved under the PlayerPrefs key its readers use, and every
/// change is applied at once. The panel may be inactive; LoadFromPlayerPrefs still works then.
/// </summary>
public class SettingsManager : MonoBehaviour
{
    public Slider sfxVolume;            // SettingsSFXSlider, read when a sound starts.
    public Slider mouseXSensitivity;    // MouseXSensitivity
    public Slider mouseYSensitivity;    // MouseYSensitivity
    public Slider bloom;                // PlayerDrinks.settingsBloomFactor of the local player.
    public Toggle pushToTalk;           // ChatGui.PushToTalk
    public Toggle fullscreen;           // SettingsToggleFullscreen
    public InputField windowedWidth;    // SettingsWindowedWidth
    public InputField windowedHeight;   // SettingsWindowedHeight
    public ChatGui chatGui;

    // Set while the controls are filled in, so their change events don't save half-loaded values.
    bool loading;

    void Awake()
    {
        sfxVolume.onValueChanged.AddListener(v => Save());
        mouseXSensitivity.onValueChanged.AddListener(v => Save());
        mouseYSensitivity.onValueChanged.AddListener(v => Save());
        bloom.onValueChanged.AddListener(v => Save());
        pushToTalk.onValueChanged.AddListener(v => Save());
        fullscreen.onValueChanged.AddListener(v => Save());
        windowedWidth.onEndEdit.AddListener(v => Save());
        windowedHeight.onEndEdit.AddListener(v => Save());
    }

    /// <summary>
    /// The defaults match the Launcher's for the screen keys. Saving right after loading writes
    /// the defaults, so readers without a default of their own (sounds at volume 0) get them too.
    /// </summary>
    public void LoadFromPlayerPrefs()
    {
        loading = true;
        sfxVolume.value = PlayerPrefs.GetFloat("SettingsSFXSlider", 1f);
        mouseXSensitivity.value = PlayerPrefs.GetFloat("MouseXSensitivity", 1f);
        mouseYSensitivity.value = PlayerPrefs.GetFloat("MouseYSensitivity", 1f);
        bloom.value = PlayerPrefs.GetFloat("SettingsBloomFactor", 1f);
        pushToTalk.isOn = PlayerPrefs.GetInt("SettingsPushToTalk", 0) == 1;
        fullscreen.isOn = PlayerPrefs.GetInt("SettingsToggleFullscreen", 1) == 1;
        windowedWidth.text = PlayerPrefs.GetInt("SettingsWindowedWidth", Screen.width).ToString();
        windowedHeight.text = PlayerPrefs.GetInt("SettingsWindowedHeight", Screen.height).ToString();
        loading = false;
        Save();
    }

    public void Save()
    {
        if (loading)
        {
            return;
        }

        PlayerPrefs.SetFloat("SettingsSFXSlider", sfxVolume.value);
        PlayerPrefs.SetFloat("MouseXSensitivity", mouseXSensitivity.value);
        PlayerPrefs.SetFloat("MouseYSensitivity", mouseYSensitivity.value);
        PlayerPrefs.SetFloat("SettingsBloomFactor", bloom.value);
        PlayerPrefs.SetInt("SettingsPushToTalk", pushToTalk.isOn ? 1 : 0);
        PlayerPrefs.SetInt("SettingsToggleFullscreen", fullscreen.isOn ? 1 : 0);
        int size;
        if (int.TryParse(windowedWidth.text, out size))
        {
            PlayerPrefs.SetInt("SettingsWindowedWidth", size);
        }
        if (int.TryParse(windowedHeight.text, out size))
        {
            PlayerPrefs.SetInt("SettingsWindowedHeight", size);
        }
        PlayerPrefs.Save();

        if (fullscreen.isOn)
        {
            Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, FullScreenMode.ExclusiveFullScreen);
        }
        else
        {
            Screen.SetResolution(PlayerPrefs.GetInt("SettingsWindowedWidth", Screen.width), PlayerPrefs.GetInt("SettingsWindowedHeight", Screen.height), FullScreenMode.Windowed);
        }

        // Only a real change is passed on: turning push-to-talk off also forces the mic mute on.
        if (chatGui.PushToTalk != pushToTalk.isOn)
        {
            chatGui.PushToTalk = pushToTalk.isOn;
        }

        // The local avatar may not be spawned yet; the next save or load reaches it.
        if (PlayerRemoteSetup.localPlayerInstance != null)
        {
            PlayerRemoteSetup.localPlayerInstance.GetComponent<PlayerDrinks>().settingsBloomFactor = bloom.value;
        }
    }
}
