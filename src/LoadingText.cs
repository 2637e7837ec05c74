/*
 * Drives a loading screen's message and optional progress slider; the one-argument overload hides
 * the slider. Awake, OnEnable and OnDisable all blank the text and hide the slider, so a reopened
 * screen starts empty.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class LoadingText : MonoBehaviour
{

    public TextMeshProUGUI text;
    public Slider bar;

    public void SetLoadingScreen(string message)
    {
        SetLoadingScreen(message, false, 0f);
    }

    public void SetLoadingScreen(string message, bool showLoadingBar, float percentage)
    {
        text.text = message;
        if (showLoadingBar)
        {
            bar.gameObject.SetActive(true);
            // The percentage goes straight into the slider, so its meaningful range is the
            // slider's own minimum to maximum.
            bar.value = percentage;
        }
        else
        {
            bar.gameObject.SetActive(false);
        }
    }

    void Awake()
    {
        ResetText();
    }

    void OnDisable()
    {
        ResetText();
    }

    void OnEnable()
    {
        ResetText();
    }

    private void ResetText()
    {
        text.text = "";
        bar.value = 0;
        bar.gameObject.SetActive(false);
    }
    
}
