/*
 * Keeps one shared holder for the menu panels that lasts across scenes. It switches the help,
 * credits, settings and rating panels on request and writes slider changes back into GameSettings.
 * Instance searches the scene until Awake registers the first copy. Awake then loads the stored
 * volumes into the sliders before the object is kept across scene loads.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class CommonUIManager : TBehaviour
{
    private static CommonUIManager _instance;
    public static CommonUIManager Instance
    {
        get
        {
            // Until an Awake has run, the getter searches the scene. It can still return null when
            // no copy is loaded.
            if (_instance == null)
            {
                _instance = FindObjectOfType<CommonUIManager>();
            }

            return _instance;
        }
    }

    public GameObject HelpPage;
    public GameObject CreditPage;
    public GameObject SettingsWindow;
    public Slider MusicSlider;
    public Slider SFXSlider;
    public GameObject RatingWindow;

    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
        else if (_instance != this)
        {
            // A reloaded scene brings a second copy; the kept one stays the only one.
            Destroy(gameObject);
            return;
        }
        // The sliders start from the stored settings, so both must be assigned in the inspector.
        MusicSlider.value = GameSettings.MusicVolume;
        SFXSlider.value = GameSettings.SFXVolume;
        DontDestroyOnLoad(gameObject);
    }

    public void ShowHelpPage(bool value)
    {
        // Each Show method skips a panel that is not assigned instead of failing.
        if (HelpPage != null)
            HelpPage.SetActive(value);
    }

    public void ShowCreditPage(bool value)
    {
        if (CreditPage != null)
            CreditPage.SetActive(value);
    }

    public void ShowSettingsWindow(bool value)
    {
        if (SettingsWindow != null)
            SettingsWindow.SetActive(value);
    }

    public void ShowRatingWindow(bool value)
    {
        if (RatingWindow != null)
            RatingWindow.SetActive(value);
    }

    public void OnRateGame()
    {
        // Android opens the store app's link to the listing; every other platform opens the web
        // page of the same listing.
        if(Application.platform == RuntimePlatform.Android)
        {
            Application.OpenURL("market://details?id=com.eltaren.indianludo");
        }
        else
        {
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.eltaren.indianludo");
        }
    }

    public void OnMusicVolumeChange(Slider slider)
    {
        // This reads the slider passed by the UI event, not MusicSlider, so any slider wired to
        // this handler sets the music volume.
        GameSettings.MusicVolume = slider.value;
    }

    public void OnSFXVolumeChange(Slider slider)
    {
        GameSettings.SFXVolume = slider.value;
    }
}
