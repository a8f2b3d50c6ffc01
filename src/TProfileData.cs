/*
 * Holds the signed-in user's profile and mirrors it in PlayerPrefs under keys prefixed with the
 * user id, which is "Guest" when nobody is signed in. One instance lives across scenes. Initialize
 * must run first: it builds the achievement list, whose positions name the stored achievement
 * keys, then loads the last user and signs in to Google Play for a non-guest. StoreAchivement
 * queues steps under _StoreACV_ keys, and SaveStoredAchivementsToServer sends them on each
 * sign-in. UpdateAchivement saves locally and sends at once.
 */
using System.Collections.Generic;
using UnityEngine;

public class TProfileData : TBehaviour
{
    private static TProfileData _instance;
    public string LastLoggedinUser = "Guest";
    public List<TAchivement> Achivements = new List<TAchivement>();

    public int CareerScore;
    public int CareerKills;
    public int SilverCowries;
    public int GamesPlayed;
    public int GamesWon;

    public string LastLANServer;
    public string IsLANDisconnected;
    public List<string> test = new List<string>(); 

    public static TProfileData Instance
    {
        get
        {
            // This falls back to a scene search before any Awake has registered an instance. It
            // can still return null when none exists.
            if (_instance == null)
            {
                _instance = FindObjectOfType<TProfileData>();
            }
            return _instance;
        }
    }

    public void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
        else if (_instance != this)
        {
            // Kept across scene loads; a second copy that a reloaded scene brings is destroyed.
            Destroy(gameObject);
            return;
        }

        DontDestroyOnLoad(gameObject);
    }

    public void OnDestroy()
    {
        // Only the registered instance clears the field, so destroying a duplicate leaves the real
        // one in place.
        if (_instance == this)
        {
            _instance = null;
        }
        
    }

    public void Initialize()
    {
        // Templates come first because LoadLocalAchivments walks the list, and an empty list loads
        // nothing.
        CreateAchievementTeplates();
        LastLoggedinUser = PlayerPrefs.GetString("LastLoggedinUser", "Guest");
        Debug.Log("Last loggedin : " + LastLoggedinUser);
        LoadLocalData(LastLoggedinUser);
        if (LastLoggedinUser != "Guest")
        {
            GooglePlay.Login();
            Debug.Log("After auto sign in");
        }
        
    }

    public void CreateAchievementTeplates()
    {
        // List order gives the i in the _ACV_i and _StoreACV_i keys, so reordering or inserting
        // entries remaps saved progress.
        Achivements.Add(new TAchivement("ACHIEVEMENT_ID_FIRST_KILLER", "1", "FirstKiller", false));
        Achivements.Add(new TAchivement("ACHIEVEMENT_ID_TASTE_OF_WIN", "2", "TasteOfWin", false));
        Achivements.Add(new TAchivement("ACHIEVEMENT_ID_LAST_MINUTE_CURSE", "3", "LastMinuteCurse", false));
        Achivements.Add(new TAchivement("ACHIEVEMENT_ID_IMMORTAL", "4", "Immortal", false));
        Achivements.Add(new TAchivement("ACHIEVEMENT_ID_SPARE_NO_ONE", "5", "SpareNoOne", false));
        Achivements.Add(new TAchivement("ACHIEVEMENT_ID_CENTURY_KILLER", "6", "CenturyKiller", true));
        Achivements.Add(new TAchivement("ACHIEVEMENT_ID_SOLO_TEN", "7", "SoloTen", true));
        Achivements.Add(new TAchivement("ACHIEVEMENT_ID_FSOCIAL_TEN", "8", "FSocialTen", true));
        Achivements.Add(new TAchivement("ACHIEVEMENT_ID_2K_THUNDER", "9", "2KThunder", false));
        Achivements.Add(new TAchivement("ACHIEVEMENT_ID_100000_MILE", "10", "100000Mile", true));
    }

    public void LoadLocalData(string userid)
    {
        LoadLocalAchivments(userid);
        // These reads use LastLoggedinUser, not the userid argument, so callers must set
        // LastLoggedinUser first.
        CareerScore = PlayerPrefs.GetInt(LastLoggedinUser + "_CareerScore");
        CareerKills = PlayerPrefs.GetInt(LastLoggedinUser + "_CareerKills");
        // Missing keys read as 0, except silver cowries, which start at 10.
        SilverCowries = PlayerPrefs.GetInt(LastLoggedinUser + "_SilverCowries", 10);
        GamesPlayed = PlayerPrefs.GetInt(LastLoggedinUser + "_GamesPlayed");
        GamesWon = PlayerPrefs.GetInt(LastLoggedinUser + "_GamesWon");
        // LAN values sit under fixed keys that all users share.
        LastLANServer = PlayerPrefs.GetString("LastLANServer", "");
        IsLANDisconnected = PlayerPrefs.GetString("IsLANDisconnected", "False");
    }

    public void LoadLocalAchivments(string userid)
    {
        Debug.Log("Loading Local Achivements...");
        for (int i = 0; i < Achivements.Count; i++)
        {
            Achivements[i].Value = PlayerPrefs.GetInt(userid + "_ACV_" + i, 0);
        }
    }

    public void SaveLocalAchivements(string userid)
    {
        for (int i = 0; i < Achivements.Count; i++)
        {
            PlayerPrefs.SetInt(userid + "_ACV_" + i, Achivements[i].Value);
        }
    }

    public void SaveStoredAchivementsToServer()
    {
        for (int i = 0; i < Achivements.Count; i++)
        {
            // Each queued count is sent once and its key is zeroed, so a repeat call sends nothing
            // new.
            int storedvalues = PlayerPrefs.GetInt(LastLoggedinUser + "_StoreACV_" + i, 0);
            if (storedvalues > 0)
            {
                GooglePlay.UpdateAchivement(Achivements[i], storedvalues);
                PlayerPrefs.SetInt(LastLoggedinUser + "_StoreACV_" + i, 0);
            }
        }
    }

    public void SaveLANDetails()
    {
        PlayerPrefs.SetString("LastLANServer", LastLANServer);
        PlayerPrefs.SetString("IsLANDisconnected", IsLANDisconnected);
    }

    public void StoreAchivement(TAchivement achive, int steps)
    {
        // The achievement must be in Achivements, because its list index forms the key.
        var index = Achivements.IndexOf(achive);


        int storedvalues = PlayerPrefs.GetInt(LastLoggedinUser + "_StoreACV_" + index, 0);
        // Steps accumulate: storing 2 and then 3 leaves 5 queued.
        PlayerPrefs.SetInt(LastLoggedinUser + "_StoreACV_" + index, storedvalues + steps);
    }

    public bool UserExists(string userid)
    {
        // A user exists when a PlayerPrefs key equal to its id exists; CreateUser writes the
        // username under that key.
        if(PlayerPrefs.HasKey(userid))
        {
            
            return true;
        }

        return false;
    }

    public void CreateUser(string userid, string username)
    {
        if (!UserExists(userid))
        {

            PlayerPrefs.SetString(userid, username);
            PlayerPrefs.SetInt(userid + "_SilverCowries", 10); // starting bonus
        }
    }

    public void OnUserSignedIn(string userid, string username)
    {
        if (!UserExists(userid))
        {
            CreateUser(userid, username);
        }

        // What was kept while signed out is queued under the previous user, so it is sent before
        // the switch.
        SaveStoredAchivementsToServer();
        LastLoggedinUser = userid;
        PlayerPrefs.SetString("LastLoggedinUser", userid);
        LoadLocalData(LastLoggedinUser);
    }

    public void OnUserSignedOut()
    {
        LastLoggedinUser = "Guest";
        PlayerPrefs.SetString("LastLoggedinUser", "Guest");
        LoadLocalData(LastLoggedinUser);
    }

    public void UpdateAchivement(TAchivement achive, int val)
    {
        // Achievements at 100 or more are left alone. Below that, a val under 100 is added (40
        // plus 30 gives 70), and a val of exactly 100 sets 100 and counts as unlocked. A larger
        // val changes nothing locally. In every case below 100, the values are saved and val is
        // sent to Google Play.
        if (achive.Value < 100)
        {
            if (val < 100)
            {
                achive.Value += val;
                GameManager.InvokeAnalyticEvent("Achievement", "Incremented", achive.Name, achive.Value);
            }
            if (val == 100)
            {
                achive.Value = 100;
                GameManager.InvokeAnalyticEvent("Achievement", "Unlocked", achive.Name, val);

            }
            SaveLocalAchivements(LastLoggedinUser);
            GooglePlay.UpdateAchivement(achive, val);
        }
    }

    public void UpdateCareerScore(int score)
    {
        // The field and PlayerPrefs are each incremented, and the stored value is read fresh so
        // the increment adds to whatever is saved. Kills, games and cowries follow the same
        // pattern.
        CareerScore = CareerScore + score;
        var currscore = PlayerPrefs.GetInt(LastLoggedinUser + "_CareerScore", 0);
        PlayerPrefs.SetInt(LastLoggedinUser + "_CareerScore", currscore + score);
    }

    public void UpdateCareerKills(int kills)
    {
        CareerKills = CareerKills + kills;
        var currKills = PlayerPrefs.GetInt(LastLoggedinUser + "_CareerKills",0);
        PlayerPrefs.SetInt(LastLoggedinUser + "_CareerKills", currKills + kills);
    }

    public void UpdateGamesPlayed(int games)
    {
        GamesPlayed = GamesPlayed + games;
        var currPlayed = PlayerPrefs.GetInt(LastLoggedinUser + "_GamesPlayed", 0);
        PlayerPrefs.SetInt(LastLoggedinUser + "_GamesPlayed", currPlayed + games);
    }

    public void UpdateGamesWon(int wins)
    {
        GamesWon = GamesWon + wins;
        var currWon = PlayerPrefs.GetInt(LastLoggedinUser + "_GamesWon", 0);
        PlayerPrefs.SetInt(LastLoggedinUser + "_GamesWon", currWon + wins);

    }

    public void UpdateSilverCowries(int cowries)
    {
        SilverCowries = SilverCowries + cowries;
        // The default of 10 matches the starting balance that LoadLocalData assumes when the key
        // is missing.
        var currCowries = PlayerPrefs.GetInt(LastLoggedinUser + "_SilverCowries", 10);
        PlayerPrefs.SetInt(LastLoggedinUser + "_SilverCowries", currCowries + cowries);

    }

    #region Leaderboards
    public void UpdateLeaderBoard(string board, long value)
    {
        // The value goes straight to Google Play, and nothing is stored locally.
        GooglePlay.UpdateScoreBoard(board, value);
    }

    #endregion


}
