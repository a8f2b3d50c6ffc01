/*
 * Drives the in-game HUD as a scene singleton. While enabled it listens to static game, settings
 * and reward events, and otherwise it reacts to button handlers and calls from game code. Turn
 * changes highlight the matching player HUD, and the pawn-selection prompt appears only for a
 * local human. Finished players, the end of the game and LAN disconnects each bring up their own
 * panel. Freeing a pawn for a stuck player runs through shared state: ShowUnluckyWindow records
 * the player, then either the silver-cowrie handler or the reward-video path releases that
 * player's first unreleased pawn, which the server broadcasts in LAN play and a client sends as a
 * request.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class HudManager : TBehaviour
{    
    /// <summary>
    /// Indexed by colour in the order Red, Green, Blue, Yellow, the same order as PlayerHuds. A
    /// yellow finisher reads index 3 in OnPlayerFinished.
    /// </summary>
    public List<Sprite> Colors = new List<Sprite>();

    public GameObject PlayerFinishedPanel;
    public GameObject GameFinishedPanel;
    public Image FinishedPlayerImage;
    public Text FinishedPlayerText;

    public ExtraTurn ExtraTurnHud;
    public WhosTurn WhosTurnHud;
    /// <summary>
    /// InitPlayerHuds fills one entry per player, choosing the entry by colour (Red 0, Green 1,
    /// Blue 2, Yellow 3).
    /// </summary>
    public List<TPlayerHUD> PlayerHuds = new List<TPlayerHUD>();
    public GameObject EndGameButton;
    public GameObject SigninPrompt;

    public GameObject UnluckyWindow;
    public Text UnluckyWindowBalance;
    public GameObject HelpImages;
    
    public ThrowButton ThrowUI;
    public GameObject Killcam;
    public GameObject Maincam;
    public GameObject SafeScreen;
    public GameObject ExitWindow;
    public GameObject ServerDisconnectedWindow;

    public Sprite HumanIcon;
    public Sprite AIIcon;

    public LiberationCelebration liberation;
    public MatchBoard matchBoard;
  
    public GameObject SelectAPawnObject;
    public AudioSource Music;
    public GameObject EmojiWindow;
    public GameObject ChatButton;

    /// <summary>
    /// Holds the player who gets the pawn once a reward video completes. It is set only when a
    /// video is actually shown and is cleared after the reward is applied.
    /// </summary>
    TPlayer rewardPlayer;
    private static HudManager _instance;
    public static HudManager Instance
    {
        get { return _instance; }
    }
    /// <summary>
    /// The first HudManager to wake becomes the instance, and later ones leave it unchanged.
    /// </summary>
    private void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
    }
   
    /// <summary>
    /// Unity also reports the Android back button as Escape.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            ShowExitWindow(true);
        }
    }

    /// <summary>
    /// These events are static, so each subscription here is paired with a removal in OnDisable.
    /// Without it, a disabled or destroyed HUD would keep receiving calls.
    /// </summary>
    private void OnEnable()
    {
        TGame.OnPassToNextPlayer += SetActivePlayer;
        

        TGame.OnAskToSelect += OnAskToSelect;
        TGame.OnPawnSelected += OnPawnSelected;
        GameSettings.MusicVolumeChanged += OnMusicVolumeChange;
        AdMob.Rewarded += OnPawnReleseReward;
    }
    private void OnDisable()
    {
        TGame.OnPassToNextPlayer -= SetActivePlayer;
       

        TGame.OnAskToSelect -= OnAskToSelect;
        TGame.OnPawnSelected -= OnPawnSelected;
        GameSettings.MusicVolumeChanged -= OnMusicVolumeChange;
        AdMob.Rewarded -= OnPawnReleseReward;
    }
    /// <summary>
    /// Clears the instance only when it is this object, so destroying a second HudManager does not
    /// drop the live one.
    /// </summary>
    protected void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }

    }
    /// <summary>
    /// Applies the saved music volume and shows the chat button only when the game runs over LAN,
    /// either as server or as client.
    /// </summary>
    public void Initialize()
    {
        Music.volume = GameSettings.MusicVolume;
        if (LAN.IsServer || LAN.IsClientOnly)
        {           
            ChatButton.SetActive(true);            
        }
        else
        {
            ChatButton.SetActive(false);
        }
    }

    /// <summary>
    /// Leaving a networked game disconnects and resets the started flag and the slots before the
    /// menu scene loads.
    /// </summary>
    public void OnMenu()
    {
        if (LAN.IsServer || LAN.IsClientOnly)
        {
            LAN.Disconnect();
            LAN.IsGameStarted = false;
            LAN.ResetSlots();
        }
        SceneManager.LoadScene(GameConstants.MenuSceneName);
    }
    public void OnReplay()
    {
        SceneManager.LoadScene(GameConstants.GameSceneName);
    }
    public void OnThrowButton()
    {
        Game.WhosTurn.Throw();

        ThrowUI.Hide();
    }
    public void OnPassButton()
    {
        Game.SetTurnPlayer();
    }
    public void OnPlayerFinished(TPlayer tp)
    {
        PlayerFinishedPanel.SetActive(true);
        // Maps the player's colour to its sprite; for example, Blue uses Colors[2]. A colour
        // outside these four leaves the previous sprite in place.
        if (tp.PColor == PlayerColor.Red)
        {
            FinishedPlayerImage.sprite = Colors[0];
        }
        else if(tp.PColor == PlayerColor.Green)
        {
            FinishedPlayerImage.sprite = Colors[1];
        }
        else if (tp.PColor == PlayerColor.Blue)
        {
            FinishedPlayerImage.sprite = Colors[2];
        }
        else if (tp.PColor == PlayerColor.Yellow)
        {
            FinishedPlayerImage.sprite = Colors[3];
        }
        FinishedPlayerText.text = tp.Name + " finished game!";
    }
    /// <summary>
    /// Passes the turn on after hiding the panel, so the remaining players carry on, and shows the
    /// end-game button from here on.
    /// </summary>
    public void OnContinueGame()
    {
        PlayerFinishedPanel.SetActive(false);
        EndGameButton.SetActive(true);
        Game.SetTurnPlayer();
        
    }
    public void OnEndGame()
    {        
        Game.EndGame();
    }

    /// <summary>
    /// Turns off the gameplay camera and controls and hides every player HUD before showing the
    /// match board and the final panel.
    /// </summary>
    public void EndGame()
    {
        PlayerFinishedPanel.SetActive(false);
        Maincam.SetActive(false);
        ThrowUI.gameObject.SetActive(false);
        WhosTurnHud.gameObject.SetActive(false);
        ExtraTurnHud.gameObject.SetActive(false);

        foreach (var hud in PlayerHuds)
        {
            hud.Hide();
        }

        matchBoard.Show();

        GameFinishedPanel.SetActive(true);
    }

    /// <summary>
    /// Activates and fills the HUD whose index matches the player's colour; for example, a Green
    /// player fills PlayerHuds[1]. HUDs for colours with no player stay as they were.
    /// </summary>
    public void InitPlayerHuds(TPlayer tp)
    {
        if(tp.PColor == PlayerColor.Red)
        {
            PlayerHuds[0].gameObject.SetActive(true);
            PlayerHuds[0].Show();
            PlayerHuds[0].NameText.text = tp.Name;
            PlayerHuds[0].player = tp;
        }
        if (tp.PColor == PlayerColor.Green)
        {
            PlayerHuds[1].gameObject.SetActive(true);
            PlayerHuds[1].Show();
            PlayerHuds[1].NameText.text = tp.Name;
            PlayerHuds[1].player = tp;
        }
        if (tp.PColor == PlayerColor.Blue)
        {
            PlayerHuds[2].gameObject.SetActive(true);
            PlayerHuds[2].Show();
            PlayerHuds[2].NameText.text = tp.Name;
            PlayerHuds[2].player = tp;
        }
        if (tp.PColor == PlayerColor.Yellow)
        {
            PlayerHuds[3].gameObject.SetActive(true);
            PlayerHuds[3].Show();
            PlayerHuds[3].NameText.text = tp.Name;
            PlayerHuds[3].player = tp;
        }
    }

    public void OnCloseSigninPrompt()
    {
        SigninPrompt.SetActive(false);
    }

    /// <summary>
    /// Limits the sign-in prompt to one showing per HudManager. Closing the prompt does not reset
    /// the flag.
    /// </summary>
    bool isSignInPromptShowed;
    public void ShowSigninPrompt()
    {
        if (!isSignInPromptShowed)
        {
            SigninPrompt.SetActive(true);
            isSignInPromptShowed = true;
        }
    }
    public void OnSignIn()
    {
        GooglePlay.Login();
        SigninPrompt.SetActive(false);
    }
   
    /// <summary>
    /// Must run before OnReleasePawnWithSC or OnShowRewardVideo, since both act on the player
    /// stored here. The balance shown is read once, when the window opens.
    /// </summary>
    public void ShowUnluckyWindow(TPlayer tp)
    {
        UnluckyWindow.SetActive(true);
        UnluckyWindowBalance.text = Profile.SilverCowries.ToString();
        unluckyPlayer = tp;
    }
    TPlayer unluckyPlayer;
    public void OnReleasePawnWithSC()
    {
        GameManager.InvokeAnalyticEvent("GamePlay", "ReleasedPawnWithSC");
        // Releasing costs 2 silver cowries, so the balance must cover that price. The window
        // closes only when it does.
        if (Profile.SilverCowries >= 2)
        {
            Profile.UpdateSilverCowries(-2);
            // Only the first unreleased pawn is freed. In LAN play the server broadcasts its ID,
            // while a client-only peer sends the ID to the server as a request.
            List<Pawn> unreleasedPawns = unluckyPlayer.GetUnreleasedPawns();
            if(unreleasedPawns.Count > 0)
            {
                unreleasedPawns[0].IsRealeased = true;
                if(Game.Mode == GameMode.LAN)
                {
                    if (LAN.IsServer)
                    {
                        LAN.Functions.BroadCastReleasePawnWithSC(unreleasedPawns[0].ID);
                    }
                    if (LAN.IsClientOnly)
                    {
                        LAN.Functions.SendPawnReleaseWithSCRequest(unreleasedPawns[0].ID);
                    }
                }
            }

            
            UnluckyWindow.SetActive(false);
        }
    }
    public void OnCloseUnluckyWindow()
    {
        UnluckyWindow.SetActive(false);
    }

    public void OnCloseHelpImages(bool show)
    {
        CommonUIManager.Instance.ShowHelpPage(show);
    }

    public void OnSettingsButton(bool value)
    {
        CommonUIManager.Instance.ShowSettingsWindow(value);
    }
    public void OnMusicVolumeChange(float value)
    {
        Music.volume = value;
    }
    public void ShowExitWindow(bool show)
    {
        ExitWindow.SetActive(show);
    }
    public void AppreciateUs()
    {
        CommonUIManager.Instance.ShowRatingWindow(true);
    }

    public void ShowserverDisconnectedWindow(bool show)
    {
        ServerDisconnectedWindow.SetActive(show);
    }
    public void ContinueWithAI()
    {
        LAN.ConvertToserver();
        ServerDisconnectedWindow.SetActive(false);
    }
    public void ReconnectToServer()
    {
        LAN.ConnectToRemoteServer(LAN.ServerIP, 25000);
    }
    public void ExitApplication()
    {
        Application.Quit();
    }

    /// <summary>
    /// Highlights each HUD whose assigned player is the new turn player and turns the highlight off
    /// on the rest.
    /// </summary>
    public void SetActivePlayer(TPlayer player)
    {        
        foreach(var hud in PlayerHuds)
        {
            hud.TurnActive(player == hud.player);
        }
    }

    public void OnShowRewardVideo()
    {
        UnluckyWindow.SetActive(false);
        // The window closes whether or not a video is ready. Without a video the player gets a
        // toast and no reward is left pending.
        if (AdMob.IsRewardViedioLoaded)
        {
            // Copying unluckyPlayer here means a later ShowUnluckyWindow call cannot change who
            // receives this reward.
            rewardPlayer = unluckyPlayer;
            AdMob.ShowRewardBasedVideo();
        }
        else
        {
            TToast.Instance.Show("Unable to download Reward video!");
        }
    }
    
    public void OnPawnReleseReward()
    {
        // Null means no reward was requested from this HUD, or it was already granted, so a reward
        // event that arrives anyway does nothing.
        if(rewardPlayer != null)
        {
            // Follows the same release path as OnReleasePawnWithSC, but goes through ReleasePawn
            // on the player, with the same LAN broadcast or request.
            List<Pawn> unreleasedPawns = rewardPlayer.GetUnreleasedPawns();
            if (unreleasedPawns.Count > 0)
            {
                rewardPlayer.ReleasePawn(unreleasedPawns[0]);
                if (Game.Mode == GameMode.LAN)
                {
                    if (LAN.IsServer)
                    {
                        LAN.Functions.BroadCastReleasePawnWithSC(unreleasedPawns[0].ID);
                    }
                    if (LAN.IsClientOnly)
                    {
                        LAN.Functions.SendPawnReleaseWithSCRequest(unreleasedPawns[0].ID);
                    }
                }
            }
            // Cleared after use, so a second reward event for the same video releases nothing
            // more.
            rewardPlayer = null;
        }
    }

    public void ShowEmojiWindow(bool value)
    {
        EmojiWindow.SetActive(value);
    }

    /// <summary>
    /// The server shows the emoji locally and broadcasts it, while a client-only peer only sends a
    /// request and shows nothing here. Either way the sender ID is that of Game.PCP.
    /// </summary>
    public void OnEmojiClick(int index)
    {
        if (LAN.IsServer)
        {
            ShowEmoji(index, Game.PCP.ID);
            LAN.Functions.BroadcastChatMessage(index, Game.PCP.ID);

        }
        if (LAN.IsClientOnly)
        {
            LAN.Functions.SendChatMessageRequest(index, Game.PCP.ID);
        }
        EmojiWindow.SetActive(false);
    }

    /// <summary>
    /// Finds the HUD whose player has the given ID. HUDs without a player are skipped, and an index
    /// past the end of the emoji list shows nothing.
    /// </summary>
    public void ShowEmoji(int index, int playerID)
    {
        foreach(var hud in PlayerHuds)
        {
            if(hud.player != null)
            if (hud.player.ID == playerID)
            {
                if(TAssetMarket.Instance.Emojis.Count > index)
                hud.ShowEmoji(TAssetMarket.Instance.Emojis[index]);
            }
        }
    }
    public void OnThrowWithResult(int result)
    {
    }
    /// <summary>
    /// AI turns and remote players' turns leave the prompt hidden.
    /// </summary>
    public void OnAskToSelect()
    {
        if(Game.WhosTurn.Type == PlayerType.Human && !Game.WhosTurn.IsRemotePlayer)
        SelectAPawnObject.SetActive(true);
    }
    public void OnPawnSelected(Pawn pawn)
    {
        SelectAPawnObject.SetActive(false);
    }

}
