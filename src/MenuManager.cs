/*
 * Controls pages and windows for a menu scene built from GameUI components. Awake maps every
 * listed page and window by uiName, shows the first page and ties the Music source to the
 * music-volume setting. ShowPage keeps one current page, hiding the old one before showing the
 * new. Windows are shown and hidden by name on top of that page. Escape opens ExitWindow, and the
 * remaining handlers route buttons to saved games, sign-in, social sharing, shared help, credit
 * and settings UI, and the store page.
 */
using UnityEngine;
using System.Collections.Generic;

public class MenuManager : TBehaviour
{
    public Sprite HumanIcon;
    public Sprite AiIcon;
    public List<GameUI> pages = new List<GameUI>();
    public List<GameUI> windows = new List<GameUI>();
    public InputDialog inputDialog;
    public List<AudioClip> Sounds = new List<AudioClip>();
    public AudioSource Music;
    private GameUI currentPage;

    private Dictionary<string, GameUI> pagesIndexer = new Dictionary<string, GameUI>();
    private Dictionary<string, GameUI> windowsIndexer = new Dictionary<string, GameUI>();

    /// <summary>
    /// The first MenuManager to wake becomes Instance, and later ones do not replace it. OnDestroy
    /// clears the field only while it still points at this object.
    /// </summary>
    private static MenuManager _instance;
    public static MenuManager Instance
    {
        get
        {
            return _instance;
        }
    }

    private void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
        pagesIndexer.Clear();
        foreach (GameUI ui in pages)
        {
            // Dictionary.Add throws on a repeated key, so every page, and likewise every window
            // below, needs a distinct uiName.
            pagesIndexer.Add(ui.uiName, ui);
        }
        if (pages.Count > 0)
        {
            // Runs before windowsIndexer is filled, so only pages may be touched at this point.
            ShowPage(pages[0].uiName);
        }

        windowsIndexer.Clear();
        foreach (GameUI ui in windows)
        {
            windowsIndexer.Add(ui.uiName, ui);
        }

        // Removed in OnDestroy, so the static event does not keep calling a destroyed manager.
        GameSettings.MusicVolumeChanged += OnMusicVolumeChange;
        if (Music != null)
        {
            // Applies the stored volume at start, since the event only reports later changes.
            Music.volume = GameSettings.MusicVolume;
        }
    }

    private void Update()
    {
        // Fires on each Escape press, even when the exit window is already open.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            ShowWindow("ExitWindow");
        }
    }

    private void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
        GameSettings.MusicVolumeChanged -= OnMusicVolumeChange;
    }
    public void ShowPage(string pageName)
    {
        // Unknown page names are ignored without any message.
        if (pagesIndexer.ContainsKey(pageName))
        {
            // The current page is hidden only when another page is requested, so asking again for
            // the page on screen leaves it shown.
            if (currentPage != null && currentPage != pagesIndexer[pageName])
            {
                currentPage.Hide(true);
            }
            if (currentPage != pagesIndexer[pageName])
            {
                // The page is activated before Show so its show logic runs on an active object.
                pagesIndexer[pageName].gameObject.SetActive(true);
                pagesIndexer[pageName].Show(true);
                currentPage = pagesIndexer[pageName];
            }
        }
    }

    public void ShowWindow(string windowName)
    {
        if (windowsIndexer.ContainsKey(windowName))
        {
            windowsIndexer[windowName].Show(true);
        }
    }

    public void HideWindow(string windowName)
    {
        if (windowsIndexer.ContainsKey(windowName))
        {
            windowsIndexer[windowName].Hide(true);
        }
    }

    public void OnPlayButton()
    {
        // With a saved game the player is asked first, and otherwise the lobby opens directly.
        if (TSaveGame.HasSavedGame)
        {
            ShowWindow("SavedGamePrompt");
        }
        else
        {
            ShowPage("LobbyPage");
        }
    }

    public void OnLoadSavedGame()
    {
        HideWindow("SavedGamePrompt");
        GameManager.LoadSavedGame();
    }

    public void OnAchievements()
    {
        GooglePlay.ShowAchivementsUI();
    }

    public void OnLeaderBoards()
    {
        GooglePlay.ShowLeaderBoardUI();
    }

    public void OnGooglePlayServices(string windowName)
    {

        // A null GooglePlay gets a toast instead of any window.
        if (GooglePlay != null)
        {

            if (GooglePlay.IsAuthonticated())
            {
                ShowWindow(windowName);
            }
            else
            {
                ShowWindow("SignInPrompt");
            }
        }
        else
        {
            TToast.Instance.Show("Google Play service is not available!");
        }
    }

    public void OnSignin()
    {
        GooglePlay.Login();
    }

    public void OnsignOut()
    {
        GooglePlay.LogOut();
    }

    public void OnFacebookServices(string windowName)
    {
        if (FBbook != null)
        {
            ShowWindow(windowName);
        }
        else
        {
            TToast.Instance.Show("Facebook service is not available!");
        }
    }

    public void OnLikeAppPage()
    {
        FBbook.LikeAppPage();
    }

    public void OnShareGame()
    {
        FBbook.ShareGame();
    }

    public void OnInvitePeople()
    {
        FBbook.InvitePeople();
    }

    public void OnAnyButtonClick()
    {
        // Plays the click through the shared sfx player rather than a local AudioSource.
        GameManager.sfxPlayer.Play(GameConstants.ButtonClick01, 0f, 1f);
    }

    public void OnHelpPage(bool value)
    {
        CommonUIManager.Instance.ShowHelpPage(value);
    }
    public void OnCreditPage(bool value)
    {
        CommonUIManager.Instance.ShowCreditPage(value);
    }

    public void OnSettingsButton(bool value)
    {
        CommonUIManager.Instance.ShowSettingsWindow(value);
    }

    public void OnMusicVolumeChange(float value)
    {
        if (Music != null)
        {
            Music.volume = value;
        }
    }

    public void OnInterfaceDownload()
    {
        // On Android the market scheme opens the store app, while other platforms open the web
        // page of the same listing.
        if (Application.platform == RuntimePlatform.Android)
        {
            Application.OpenURL("market://details?id=com.eltaren.Interface");
        }
        else
        {
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.eltaren.Interface");
        }
    }

    public void ExitApplication()
    {
        Application.Quit();
    }
}
