/*
 * Persistent manager that initializes the API, profile and LAN services once, reacts to scene
 * loads and creates the game component for the chosen mode. The first instance registers for
 * sceneLoaded. The Initializers scene moves on to the menu after one second, and the menu scene
 * drops any LAN session. The game scene gets a fresh Game object holding a single-player or LAN
 * game. Saved games are restored by rebuilding the four player types before the game scene loads.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class TGameManager : MonoBehaviour
{
    //Classes
    private static TGameManager _instance;

    public Action<string, string, string, long> GameAnalyticEvent;
    public TAPIManager API;
    public TProfileData Profile;
    public TLANManager LAN;
    public SFXPlayer sfxPlayer;

    bool Initialized;
    public static TGameManager Instance
    {
        get
        {
            return _instance;
        }
    }

    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
            SceneManager.sceneLoaded += OnSceneLoaded;
            Initialize();
        }

        DontDestroyOnLoad(gameObject);
    }

    void Initialize()
    {
        // The services start in this order before the ready flag is set. OnSceneLoaded checks that
        // flag before it builds a game.
        API.Initialize();
        Profile.Initialize();
        LAN.Initialize();
        GameSettings.Is_GameManager_Initialized = true;
        Initialized = true;
    }

    public TGame InitializeGame<T>() where T : TGame
    {
        // Any earlier Game object is destroyed first. Unity's Destroy takes effect at the end of
        // the frame, so the old object can exist briefly beside the new one.
        if (GameObject.Find("Game") != null) Destroy(GameObject.Find("Game"));
        var gameObj = new GameObject("Game");
        return gameObj.AddComponent<T>();
    }

    void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        Debug.Log("Level loaded! " + scene.name);
        if (scene.name == GameConstants.Initializers)
        {
            StartCoroutine(DelayLoadMenu());
        }
        else if (scene.name == GameConstants.MenuSceneName)
        {
            // Returning to the menu ends a hosted or joined LAN session and empties the seats.
            if (LAN.IsServer || LAN.IsClientOnly)
            {
                LAN.Disconnect();
                LAN.IsGameStarted = false;
                LAN.ResetSlots();
            }
        }
        if (Initialized)
        {
            if (scene.name == GameConstants.GameSceneName)
            {
                if (GameSettings.SelectedMode == GameMode.SinglePlayer)
                {
                    InitializeGame<SinglePlayerGame>();
                }
                else if (GameSettings.SelectedMode == GameMode.LAN)
                {
                    InitializeGame<LANGame>();
                }
            }
        }
        else
        {
            Debug.Log("TGameManager is not initialized");
        }
    }

    IEnumerator DelayLoadMenu()
    {
        yield return new WaitForSeconds(1f);
        SceneManager.LoadScene(GameConstants.MenuSceneName);
    }

    public void InvokeAnalyticEvent(string name, string step, string action = "", long value = 0)
    {
        if (GameAnalyticEvent != null)
            GameAnalyticEvent(name, step, action, value);
    }

    public void LoadSavedGame()
    {
        if (!TSaveGame.HasSavedGame)
            return;
        TSaveGame.LoadGame();
        if (TSaveGame.LoadedGame == null)
            return;
        if (TSaveGame.ValidateLoadedGame())
        {
            // playerSelections holds four PlayerType names separated by '|', in Red, Green, Blue,
            // Yellow order. Parsing ignores case, so "ai|human|none|ai" gives AI, Human, None, AI.
            string[] selections = TSaveGame.LoadedGame.playerSelections.Split('|');
            GameSettings.Red.Type = (PlayerType)Enum.Parse(typeof(PlayerType), selections[0], true);
            GameSettings.Green.Type = (PlayerType)Enum.Parse(typeof(PlayerType), selections[1], true);
            GameSettings.Blue.Type = (PlayerType)Enum.Parse(typeof(PlayerType), selections[2], true);
            GameSettings.Yellow.Type = (PlayerType)Enum.Parse(typeof(PlayerType), selections[3], true);
            SceneManager.LoadScene(GameConstants.GameSceneName);
        }
        else
        {
            // A saved game that fails validation is cleared, so it is not offered again.
            TToast.Instance.Show("Cant load game! It was saved with different version.");
            TSaveGame.ClearSavedGame();
        }
    }
}
