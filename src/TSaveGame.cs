/*
 * Saves and restores one game to a single JSON file in the persistent data folder. SaveGame packs
 * a version tag, the four player types and TGame's serialized state into SaveData. LoadGame reads
 * it back into LoadedGame, and ValidateLoadedGame accepts it only when its version equals Version.
 * Read, write and delete failures are logged rather than thrown.
 */
using System;
using UnityEngine;
using System.IO;

public static class TSaveGame
{
    public static string SavedFilePath
    {
        get
        {
            return Application.persistentDataPath + "/SavedGame.txt";
        }
    }

    public static bool HasSavedGame
    {
        get
        {
            return File.Exists(SavedFilePath);
        }
    }

    /// <summary>
    /// Changing this makes ValidateLoadedGame reject files saved with the old value.
    /// </summary>
    public const string Version = "1";

    public static SaveData LoadedGame { get; set; }

    public static void SaveGame()
    {
        TGame game = TGame.Instance;
        // With no TGame instance nothing is written, and an existing file stays untouched.
        if (game != null)
        {
            var save = new SaveData();
            save.version = Version;
            // Types are joined in Red, Green, Blue, Yellow order; the defaults give
            // Human|AI|AI|AI.
            save.playerSelections = GameSettings.Red.Type.ToString() + "|" +
                                 GameSettings.Green.Type.ToString() + "|" +
                                 GameSettings.Blue.Type.ToString() + "|" +
                                 GameSettings.Yellow.Type.ToString(); //serialized

            save.PlayerIDs = game.GetPlayerIDsInfo();
            save.PawnIDs = game.GetPawnIDsInfo();//serialized
            save.GameData = game.GetSerializedGamePlayInfo(); //serialized
            string serializedGamedata = JsonUtility.ToJson(save);

            try
            {
                File.WriteAllText(SavedFilePath, serializedGamedata);
            }
            catch (Exception e)
            {
                Debug.Log("Unable to save game!");
                Debug.Log(e.Message);
            }
        }
    }

    public static void LoadGame()
    {
        //pull options from file
        string fileData;

        // A missing file or a failed read leaves LoadedGame as it was, which may be a previous
        // game.
        if (File.Exists(SavedFilePath))
        {
            try
            {
                 fileData = File.ReadAllText(SavedFilePath);
                 LoadedGame = JsonUtility.FromJson<SaveData>(fileData);
            }
            catch (Exception e)
            {
                Debug.Log("Unable to load saved game!");
                Debug.Log(e.Message);
            }
           
        }
    }

    public static void ClearSavedGame()
    {
        LoadedGame = null;
        try
        {
            // File.Delete does not throw when the file is missing, so clearing with no saved file
            // only nulls LoadedGame.
            File.Delete(SavedFilePath);
        }
        catch (Exception e)
        {
            Debug.Log("Unable to delete saved game!");
            Debug.Log(e.Message);
        }
    }

    public static bool ValidateLoadedGame()
    {
        if (LoadedGame != null && LoadedGame.version == Version)
        {
            return true;
        }                    
    
        return false;
    }
}

public class SaveData
{
    public string version = string.Empty;
    public string playerSelections = string.Empty;
    public string PlayerIDs = string.Empty;
    public string PawnIDs = string.Empty;
    public string GameData = string.Empty;
}
