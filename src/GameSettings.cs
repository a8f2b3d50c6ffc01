/*
 * Holds global, static game settings: audio volumes, per-color player setup, counts, timeouts,
 * play speed and initialization flags. Setting MusicVolume or SFXVolume stores the value and then
 * raises the matching event, so listeners such as SFXPlayer apply it at once. GetPlayerName maps a
 * color to the Name of its PlayerSelections entry.
 */
using UnityEngine;
using System.Collections.Generic;

public static class GameSettings
{
    /// <summary>
    /// Static event fields keep their subscribers referenced, so listeners must unsubscribe when
    /// they are destroyed.
    /// </summary>
    public static System.Action<float> MusicVolumeChanged;
    public static System.Action<float> SFXVolumeChanged;

    public static float MusicVolume
    {
        get { return _musicVolume; }
        set {
            _musicVolume = value;
            if (MusicVolumeChanged != null)
                MusicVolumeChanged(value);
        }
    }

    public static float SFXVolume
    {
        get { return _sfxVolume; }
        set {
            _sfxVolume = value;
            if (SFXVolumeChanged != null)
                SFXVolumeChanged(value);
        }
    }

    public static PlayerColor SelectedColor = PlayerColor.Red;
    public static List<PlayerColor> AvailableColors = new List<PlayerColor>();

    public static PlayerSelections Red = new PlayerSelections(PlayerType.Human, PlayerColor.Red, "Red Player");
    public static PlayerSelections Green = new PlayerSelections(PlayerType.AI, PlayerColor.Green, "Green Player");
    public static PlayerSelections Blue = new PlayerSelections(PlayerType.AI, PlayerColor.Blue, "Blue Player");
    public static PlayerSelections Yellow = new PlayerSelections(PlayerType.AI, PlayerColor.Yellow, "Violet Player");  

    public static int NUM_PAWNS_PER_PLAYER = 4;
    public static int NUM_COWRIES = 4;

    public static float PlayTimeOut = 10.0f;
    /// <summary>
    /// Seconds of scaled game time a throw may run before CowryManager ends it, even if cowries
    /// still move.
    /// </summary>
    public static float ThrowTimeOut = 5.0f;
    public static List<int> SpecialResult = new List<int> { 4, 8 };

    public static bool Is_API_Initialized = false;
    public static bool Is_GameManager_Initialized= false;

    public static bool Is_AssetManagerInitialized = false;

    public static GameMode SelectedMode;

    /// <summary>
    /// Time.timeScale applied while cowries are in flight; CowryManager restores 1 when the throw
    /// ends.
    /// </summary>
    public static float GamePlaySpeed = 2.0f;

    public static string GetPlayerName(PlayerColor color)
    {
        // A color outside the four cases returns this empty string.
        string name = string.Empty;
        switch (color)
        {
            case PlayerColor.Red:
                name = Red.Name;
                break;

            case PlayerColor.Green:
                name = Green.Name;
                break;

            case PlayerColor.Blue:
                name = Blue.Name;
                break;

            case PlayerColor.Yellow:
                name = Yellow.Name;
                break;
        }

        return name;
    }

    private static float _musicVolume = 0.2f;
    private static float _sfxVolume = 1.0f;
}
