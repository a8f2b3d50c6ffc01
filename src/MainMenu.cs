/*
 * Drives a panel-based menu. OpenPage runs MenuTransition, which plays the current panel's clip in
 * reverse, hides that panel, then shows and plays the target panel forward. It then pushes the old
 * index onto history and makes the target current. BackTransition undoes one step by returning to
 * the last history entry and popping it, and it first disconnects LAN when leaving page 3. Both
 * coroutines end in OnPageAnimationCompleted, which redraws the four colour player-mode sprites
 * when page 2 is reached. A sceneLoaded hook reopens page 3 while a network peer is active.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using System;

public class MainMenu : TBehaviour
{
    /// <summary>
    /// Indexed by page number: OpenPage is called with 1 to 5, and page 0 is the start page where
    /// Back is hidden. A panel's Animation, if present, must hold a clip named after the panel's
    /// GameObject, because both transitions look the clip up by Panels[i].name.
    /// </summary>
    public List<RectTransform> Panels;
    public GameObject LogWindow;
    public Text LogText;
    public GameObject SignInPrompt;
    public GameObject Back;
    public Text SCowrieText;
    /// <summary>
    /// Index into Panels of the panel on screen. It starts at 0, and it changes only when a
    /// transition finishes.
    /// </summary>
    private int currentPage = 0;
    /// <summary>
    /// Both sprite lists are indexed by player type: 0 Human, 1 AI, 2 None, as used in
    /// ChangePlayerMode and setPlayerMode. Each needs at least three entries.
    /// </summary>
    public List<Sprite> PlayerModeIcons = new List<Sprite>();
    public List<Sprite> PlayerModeText = new List<Sprite>();

    /// <summary>
    /// Stack of earlier page indexes. MenuTransition pushes the page being left, and BackTransition
    /// reads and pops the last one.
    /// </summary>
    public List<int> history = new List<int>();
    public List<AudioClip> Sounds = new List<AudioClip>();

    /// <summary>
    /// Four fields, one per address part, joined with dots by OnJoinLANGame.
    /// </summary>
    public List<InputField> ipgroup = new List<InputField>();
    public InputField LANNickName;

    private void Awake()
    {
        // Removed again in OnDestroy, so a destroyed menu gets no callbacks from later scene
        // loads.
        SceneManager.sceneLoaded += OnSceneLoaded;
    }
    private void OnDestroy()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    private void Update()
    {
        // The silver cowrie count is written every frame, but only while the start page is current
        // and a Profile exists.
        if (currentPage == 0 && Profile != null)
        {
            SCowrieText.text = Profile.SilverCowries.ToString();
        }
    }
	/// <summary>
	/// MENU SCENE
	/// </summary>
	public void OnPlayButtonClick()
    {
        OpenPage(1);
    }

    public void OnSinglePlayerClick()
    {
        OpenPage(2);
        GameSettings.SelectedMode = GameMode.SinglePlayer;
    }

    public void OnLANGameClick()
    {
        // An empty address from TLANManager counts as no LAN connection. In that case only a toast
        // is shown and the page does not change.
        if (TLANManager.GetLANIpAddress() != String.Empty)
        {
            OpenPage(3);
            GameSettings.SelectedMode = GameMode.LAN;
            // Opening the LAN page also starts hosting at once.
            LAN.CreateHost();
        }
        else
        {
            TToast.Instance.Show("Your are not connected to LAN");
        }
    }

    public void OnOnlineGameClick()
    {
        
    }

    public void OnBackClick()
    {
        StartCoroutine("BackTransition");
    }

    IEnumerator BackTransition()
    {
        // Leaving the LAN page closes the connection. IgnoreDisconnectionCallBack is set before
        // Disconnect, so the flag is already in place when the disconnection happens.
        if (currentPage == 3)
        {
            LAN.IgnoreDisconnectionCallBack = true;
            LAN.Disconnect();
        }
        // With empty history nothing is animated or popped. Only the Back button state is set and
        // the completion step runs.
        if (history.Count > 0)
        {
            if (Panels[currentPage].GetComponent<Animation>() != null)
            {
                // Speed -1 with time set to the clip's length plays the clip backward, so the
                // panel's entrance clip also serves as its exit.
                Panels[currentPage].GetComponent<Animation>()[Panels[currentPage].name].speed = -1;
                Panels[currentPage].GetComponent<Animation>()[Panels[currentPage].name].time = Panels[currentPage].GetComponent<Animation>()[Panels[currentPage].name].length;
                Panels[currentPage].GetComponent<Animation>().Play();
                // The panel is deactivated only after the reversed clip has had its full length to
                // play.
                yield return new WaitForSeconds(Panels[currentPage].GetComponent<Animation>()[Panels[currentPage].name].length);
            }
            
            Panels[currentPage].gameObject.SetActive(false);
            // The panel shown is the index stored last in history. For example, after 0 -> 1 -> 3
            // the history is [0, 1], so Back shows Panels[1].
            Panels[history[history.Count - 1]].gameObject.SetActive(true);
            if (Panels[history[history.Count - 1]].GetComponent<Animation>() != null)
            {
                Panels[history[history.Count - 1]].GetComponent<Animation>()[Panels[history[history.Count - 1]].name].speed = 1;
                Panels[history[history.Count - 1]].GetComponent<Animation>()[Panels[history[history.Count - 1]].name].time = 0;
                Panels[history[history.Count - 1]].GetComponent<Animation>().Play();
                yield return new WaitForSeconds(Panels[history[history.Count - 1]].GetComponent<Animation>()[Panels[history[history.Count - 1]].name].length);
            }
            // currentPage is set from history before the pop, so it always matches the panel
            // just shown.
            currentPage = history[history.Count - 1];
            history.RemoveAt(history.Count - 1);
        }
        // Back is visible on every page except the start page.
        if (currentPage == 0)
            Back.SetActive(false);
        else
            Back.SetActive(true);

        OnPageAnimationCompleted();
    }

    public void OpenPage(int page)
    {
        StartCoroutine("MenuTransition", page);
    }

    /// <summary>
    /// Example: from page 0, OpenPage(1) hides Panels[0] and shows Panels[1]. History then becomes
    /// [0] and currentPage 1, and a later Back returns to page 0 with history [].
    /// </summary>
    IEnumerator MenuTransition(int page)
    {
        if (Panels[currentPage].GetComponent<Animation>() != null)
        {
            Panels[currentPage].GetComponent<Animation>()[Panels[currentPage].name].speed = -1;
            Panels[currentPage].GetComponent<Animation>()[Panels[currentPage].name].time = Panels[currentPage].GetComponent<Animation>()[Panels[currentPage].name].length;
            Panels[currentPage].GetComponent<Animation>().Play();
            yield return new WaitForSeconds(Panels[currentPage].GetComponent<Animation>()[Panels[currentPage].name].length);
        }
        Panels[currentPage].gameObject.SetActive(false);
        
        Panels[page].gameObject.SetActive(true);
        if (Panels[page].GetComponent<Animation>() != null)
        {
            Panels[page].GetComponent<Animation>()[Panels[page].name].speed = 1;
            Panels[page].GetComponent<Animation>()[Panels[page].name].time = 0;
            Panels[page].GetComponent<Animation>().Play();
            yield return new WaitForSeconds(Panels[page].GetComponent<Animation>()[Panels[page].name].length);
        }

        // History and currentPage change only after both clips have run, so during the transition
        // currentPage still names the outgoing panel.
        history.Add(currentPage);
        currentPage = page;
        if (page == 0)
            Back.SetActive(false);
        else
            Back.SetActive(true);

        OnPageAnimationCompleted();
    }

    /// <summary>
    /// Runs at the end of both transitions. Arriving at page 2 redraws the mode sprites from
    /// GameSettings so they match earlier choices.
    /// </summary>
    private void OnPageAnimationCompleted()
    {
        if (currentPage == 2)//Single player mode page
        {
            UpdatePlayerModes();
        }
    }


    /// <summary>
    /// Counts the four colours as Human, AI or None. Example: Red Human, Blue AI and the rest None
    /// gives 1 + 1 = 2, which passes both checks and loads the game scene. Two AI players alone
    /// pass the count but fail the human check.
    /// </summary>
    public void  OnStartGame()
    {
        int humanPlayers = 0;
        int nonePlayers = 0;
        int aiPlayers = 0;

        if (GameSettings.Red.Type == PlayerType.Human)
            humanPlayers++;
        else if (GameSettings.Red.Type == PlayerType.AI)
            aiPlayers++;
        else
            nonePlayers++;

        if (GameSettings.Blue.Type == PlayerType.Human)
            humanPlayers++;
        else if (GameSettings.Blue.Type == PlayerType.AI)
            aiPlayers++;
        else
            nonePlayers++;

        if (GameSettings.Green.Type == PlayerType.Human)
            humanPlayers++;
        else if (GameSettings.Green.Type == PlayerType.AI)
            aiPlayers++;
        else
            nonePlayers++;

        if (GameSettings.Yellow.Type == PlayerType.Human)
            humanPlayers++;
        else if (GameSettings.Yellow.Type == PlayerType.AI)
            aiPlayers++;
        else
            nonePlayers++;

        if ((humanPlayers + aiPlayers) > 1)
        {
            if (humanPlayers > 0)
            {
                SceneManager.LoadScene(GameConstants.GameSceneName);
            }
            else
            {
                TToast.Instance.Show("At least 1 human player required!");
            }
        }
        else
        {
            TToast.Instance.Show("Minimum 2 players required!");
        }
    }


    /// <summary>
    /// The colour is chosen from the clicked image's name, and any name other than _Red, _Green or
    /// _Blue falls to Yellow. The text image is the _textimg child found under the same parent.
    /// </summary>
    public void OnSelectPlayerMode(Image img)
    {
        PlayerSelections p;
        if (img.name == "_Red")
        {
            p = GameSettings.Red;
        }
        else if (img.name == "_Green")
        {
            p = GameSettings.Green;
        }
        else if (img.name == "_Blue")
        {
            p = GameSettings.Blue;
        }
        else
        {
            p = GameSettings.Yellow;
        }
        ChangePlayerMode(p, img, img.transform.parent.Find("_textimg").GetComponentInChildren<Image>());
    }

    /// <summary>
    /// Cycles Human to AI to None and back to Human, setting both sprites to the indexes of the new
    /// type.
    /// </summary>
    public void ChangePlayerMode(PlayerSelections p, Image img, Image txtimg)
    {
        if (p.Type == PlayerType.Human)
        {
            p.Type = PlayerType.AI;
            img.sprite = PlayerModeIcons[1];
            txtimg.sprite = PlayerModeText[1];
        }
        else if (p.Type == PlayerType.AI)
        {
            p.Type = PlayerType.None;
            img.sprite = PlayerModeIcons[2];
            txtimg.sprite = PlayerModeText[2];
        }
        else
        {
            p.Type = PlayerType.Human;
            img.sprite = PlayerModeIcons[0];
            txtimg.sprite = PlayerModeText[0];
        }
    }

    /// <summary>
    /// Draws the stored type without changing it, using the same index mapping as ChangePlayerMode.
    /// </summary>
    public void setPlayerMode(PlayerSelections p, Image img, Image txtimg)
    {

        if (p.Type == PlayerType.Human)
        {
            img.sprite = PlayerModeIcons[0];
            txtimg.sprite = PlayerModeText[0];
        }
        else if (p.Type == PlayerType.AI)
        {
            img.sprite = PlayerModeIcons[1];
            txtimg.sprite = PlayerModeText[1];
        }
        else
        {
            img.sprite = PlayerModeIcons[2];
            txtimg.sprite = PlayerModeText[2];
        }
    }
    public void UpdatePlayerModes()
    {
			// Images are found by full hierarchy path on each call. GameObject.Find only returns
			// active objects, so this works once the single player panel has been activated.
			setPlayerMode(GameSettings.Red, GameObject.Find("Canvas/SinglePlayerPanel/Red/_Red").GetComponent<Image>(), GameObject.Find("Canvas/SinglePlayerPanel/Red/_textimg").GetComponent<Image>());
			setPlayerMode(GameSettings.Green, GameObject.Find("Canvas/SinglePlayerPanel/Green/_Green").GetComponent<Image>(), GameObject.Find("Canvas/SinglePlayerPanel/Green/_textimg").GetComponent<Image>());
			setPlayerMode(GameSettings.Blue, GameObject.Find("Canvas/SinglePlayerPanel/Blue/_Blue").GetComponent<Image>(), GameObject.Find("Canvas/SinglePlayerPanel/Blue/_textimg").GetComponent<Image>());
			setPlayerMode(GameSettings.Yellow, GameObject.Find("Canvas/SinglePlayerPanel/Yellow/_Yellow").GetComponent<Image>(), GameObject.Find("Canvas/SinglePlayerPanel/Yellow/_textimg").GetComponent<Image>());

    }


    public void OnCreditsPage()
    {

        OpenPage(4);
    }

    public void OnHelpPage()
    {
        OpenPage(5);
    }

    public void OpenWindow(GameObject window)
    {
        StartCoroutine("AnimateWindow", window);
    }

    /// <summary>
    /// Toggles the window. An active window plays its WindowDrop clip backward and is then hidden.
    /// An inactive one is activated first so its clip can play forward.
    /// </summary>
    IEnumerator AnimateWindow(GameObject window)
    {
        if (window.activeSelf)
        {
            if (window.GetComponent<Animation>() != null)
            {
                window.GetComponent<Animation>()["WindowDrop"].speed = -1;
                window.GetComponent<Animation>()["WindowDrop"].time = window.GetComponent<Animation>()["WindowDrop"].length;
                window.GetComponent<Animation>().Play();
				yield return new WaitForSeconds(window.GetComponent<Animation>()["WindowDrop"].length);
			}
			window.SetActive (false);
        }
        else
        {
            window.SetActive(true);
            if (window.GetComponent<Animation>() != null)
            {
                window.GetComponent<Animation>()["WindowDrop"].speed = 1;
                window.GetComponent<Animation>()["WindowDrop"].time = 0;
                window.GetComponent<Animation>().Play();
                yield return new WaitForSeconds(
                    window.GetComponent<Animation>()["WindowDrop"].length);
            }
        }
    }

	public void OnAchievements()
	{
		GooglePlay.ShowAchivementsUI ();
	}
	
	public void OnLeaderBoards()
	{
		GooglePlay.ShowLeaderBoardUI ();
	}
	
    /// <summary>
    /// Opens the given window only when signed in, and otherwise the sign-in prompt.
    /// </summary>
    public void OnGooglePlayServices(GameObject window)
    {
        if (GooglePlay.IsAuthonticated())
        {
            OpenWindow(window);
		}
		else
		{
			OpenWindow (SignInPrompt);
		}
    }

	public void OnSignin()
	{
		GooglePlay.Login ();
        SignInPrompt.SetActive(false);
	}

	public void OnsignOut()
	{
        SignInPrompt.SetActive(false);
        GooglePlay.LogOut ();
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
        // Needs an AudioSource on this GameObject. It plays the first clip of Sounds after 0.1
        // seconds.
        GetComponent<AudioSource>().clip = Sounds[0];
        GetComponent<AudioSource>().PlayDelayed(0.1f);
    }

    /// <summary>
    /// LAN SCENE
    /// </summary>
    public void OnJoinLANGame()
    {
        // Example: fields 192, 168, 1 and 5 give 192.168.1.5. The parts are joined as typed, and
        // the port is always 25000.
        string ip = ipgroup[0].text + "." + ipgroup[1].text + "." + ipgroup[2].text + "." + ipgroup[3].text;
        
            LAN.ConnectToRemoteServer(ip, 25000);
        
    }

    public void OnCreateLANGame()
    {
        LAN.CreateHost();
    }

    void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        // When a scene loads while this instance is a server or client, the LAN page is opened.
        if (Network.peerType == NetworkPeerType.Server || Network.peerType == NetworkPeerType.Client)
        {
            OpenPage(3);
        }
    }
}
