/*
 * Runs the lobby page, where the player picks single-player or LAN play and starts a match. Update
 * rebuilds button visibility every frame from the current LAN role and copies occupied LAN slots
 * into the matching player panels. Choosing LAN creates a host. Joining switches to a client and
 * shows the server list, and closing that list goes back to hosting. Starting checks player
 * counts: single player needs two active colours including a human, while LAN broadcasts the start
 * only when there is more than one slot.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LobbyPage : GameUI {
    public Button startButton;
    public Button changeNameButton;
    public Button joinGameButton;
    public Dropdown GameSelection;
    public GameUI serverSearchListWindow;
    public System.Collections.Generic.List<PlayerUI> playerUIs = new System.Collections.Generic.List<PlayerUI>();

    protected TLANManager LAN { get { return TLANManager.Instance; } }
    protected TGameManager GameManager { get { return TGameManager.Instance; } }
    /// <summary>
    /// Visibility is reset to the offline defaults every frame and then adjusted by role. A server
    /// can rename and join, and a client-only peer can rename but cannot start.
    /// </summary>
    private void Update()
    {
        startButton.gameObject.SetActive(true);
        changeNameButton.gameObject.SetActive(false);
        joinGameButton.gameObject.SetActive(false);
        if (LAN != null)
        {
            if (LAN.IsServer || LAN.IsClientOnly)
            {
                if (LAN.IsServer)
                {
                    changeNameButton.gameObject.SetActive(true);
                    joinGameButton.gameObject.SetActive(true);
                }
                if (LAN.IsClientOnly)
                {
                    startButton.gameObject.SetActive(false);
                    changeNameButton.gameObject.SetActive(true);


                }
                // Slot i drives playerUIs[i], so the panel list must be at least as long as
                // LAN.Slots. An empty slot is marked as waiting only while the dropdown is set to
                // LAN.
                for (int i = 0; i < LAN.Slots.Count; i++)
                {
                    if (LAN.Slots[i].PType == PlayerType.None)
                    {
                        if (GameSelection.value == 1)
                        {
                            playerUIs[i].SetAsWaiting();
                        }
                    }
                    else
                    {
                        playerUIs[i].SetAsHuman(LAN.Slots[i].NickName);
                    }
                }
            }
        }


    }

    public void OnGameSelection()
    {
        // Dropdown index 0 is single player and 1 is LAN, and picking single player also drops any
        // LAN connection. Any other index changes nothing but still plays the sound.
        switch (GameSelection.value)
        {
            case 0:
                GameSettings.SelectedMode = GameMode.SinglePlayer;
                DisconnectLAN();
                SetupForSinglePlayer();
                break;
            case 1:
                GameSettings.SelectedMode = GameMode.LAN;
                SetupForLAN();
                break;
        }
        GameManager.sfxPlayer.Play("GameSelection");
    }

    /// <summary>
    /// Brings the dropdown and player panels back in line with the saved mode each time the page
    /// opens.
    /// </summary>
    public override void Show(bool transition = true)
    {
        base.Show(transition);
        switch (GameSettings.SelectedMode)
        {
            case GameMode.SinglePlayer:
                GameSelection.value = 0;
                SetupForSinglePlayer();
                break;
            case GameMode.LAN:
                GameSelection.value = 1;
                SetupForLAN();
                break;
        }

    }

    private void SetupForSinglePlayer()
    {
        foreach (var pui in playerUIs)
        {
            pui.SetUpForSinglePlayer();
        }
    }

    private void SetupForLAN()
    {
        if (LAN != null)
        {
            // A host is created whenever LAN is chosen. Panels get the activate button only when
            // this peer is the server.
            LAN.CreateHost();
            foreach (var pui in playerUIs)
            {
                if (LAN.IsServer)
                {
                    pui.showActivateButton = true;
                }
                else if (LAN.IsClientOnly)
                {
                    pui.showActivateButton = false;
                }
                pui.SetupForLAN();
            }
        }
    }


    public void OnStartGame()
    {
        switch (GameSettings.SelectedMode)
        {
            case GameMode.SinglePlayer:
                StartGameForSinglePlayer();
                break;
            case GameMode.LAN:
                // With 2 slots the start is broadcast, while with 1 slot the player sees a toast
                // instead.
                if (LAN.NumOfPlayerSlots > 1)
                {
                    LAN.Functions.BroadCastStartGame();
                }
                else
                {
                    TToast.Instance.Show("Minimum 2 Players required!");
                }
                break;
        }
    }
    public void OnBackButton()
    {
        DisconnectLAN();
    }

    /// <summary>
    /// Disconnects only when acting as server or client. With no LAN manager, or no connection, it
    /// does nothing.
    /// </summary>
    public void DisconnectLAN()
    {
        if (LAN != null)
        {
            if (LAN.IsServer || LAN.IsClientOnly)
            {
                LAN.Disconnect();
            }
        }
    }

    private void StartGameForSinglePlayer()
    {
        // Each colour counts as human, AI or, for any other type, None. None players do not count
        // toward the two-player minimum.
        int nonePlayers = 0;
        int humanPlayers = 0;
        int AIPlayers = 0;

        if (GameSettings.Red.Type == PlayerType.Human)
        {
            humanPlayers++;
        }
        else if (GameSettings.Red.Type == PlayerType.AI)
        {
            AIPlayers++;
        }
        else
        {
            nonePlayers++;
        }

        if (GameSettings.Blue.Type == PlayerType.Human)
        {
            humanPlayers++;
        }
        else if (GameSettings.Blue.Type == PlayerType.AI)
        {
            AIPlayers++;
        }
        else
        {
            nonePlayers++;
        }

        if (GameSettings.Green.Type == PlayerType.Human)
        {
            humanPlayers++;
        }
        else if (GameSettings.Green.Type == PlayerType.AI)
        {
            AIPlayers++;
        }
        else
        {
            nonePlayers++;
        }

        if (GameSettings.Yellow.Type == PlayerType.Human)
        {
            humanPlayers++;
        }
        else if (GameSettings.Yellow.Type == PlayerType.AI)
        {
            AIPlayers++;
        }
        else
        {
            nonePlayers++;
        }        
        // For example, Red Human, Blue AI, and Green and Yellow None give one human and one AI.
        // That total of 2 passes both checks and loads the game scene. Four AI players pass the
        // count but fail the human check.
        if ((humanPlayers + AIPlayers) > 1)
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

    public void OnChangeButton()
    {
        //Show input windw and call "ChangeName" callback
        MenuManager.Instance.inputDialog.Show("Enter new name:", LAN.NickName, OnChangeNameOk);
    }

    public void OnChangeNameOk(string name)
    {
        LAN.ChangeName(name);
    }

    public void OnJoinGameButton()
    {
        LAN.CreateClient();
        serverSearchListWindow.Show();
    }

    /// <summary>
    /// Tearing down the client and creating a host again restores the hosting state that
    /// SetupForLAN set up.
    /// </summary>
    public void OnCloseServerListWindow()
    {
        LAN.Disconnect();
        LAN.CreateHost();
        serverSearchListWindow.Hide();
    }

    /// <summary>
    /// The list is hidden first, and the chosen address is converted to IPv4 form before
    /// connecting.
    /// </summary>
    public void OnServerSelected(string ip)
    {
        serverSearchListWindow.Hide();
        LAN.ConnectToRemoteServer(TLANManager.GetIP4FormatAddress(ip), 25000);
    }
}
