/*
 * Wraps Google Play Games sign-in, sign-out, achievements and the high-score leaderboard through
 * Unity's Social API. Initialize must run before Login so that Social.Active is the Play Games
 * platform, which LogOut and incremental achievements cast it to. Sign-in and sign-out are passed
 * on to Profile. Achievement updates made while signed out go to Profile, and a sign-in prompt is
 * shown.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;

using GooglePlayGames;
using GooglePlayGames.BasicApi;

using UnityEngine.UI;

public class TGooglePlay : TBehaviour
{
    private static TGooglePlay _instance = null;

    public static TGooglePlay Instance
    {
        get { return _instance; }
    }

    private void Awake()
    {
        // Instance keeps the first object whose Awake runs; later ones are not tracked.
        if (_instance == null)
        {
            _instance = this;
        }
    }

    private void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }

    public void Initialize()
    {
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().Build();
        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.DebugLogEnabled = true;
        // Activate the Google Play Games platform
        PlayGamesPlatform.Activate();
        Debug.Log("TGooglePlay Initialized!");
    }

    public void Login()
    {
        Debug.Log("before sign in");
        // The callback runs once authentication succeeds or fails; only success passes the Play
        // Games id and user name to Profile.
        Social.localUser.Authenticate((bool success) =>
            {
                if (success)
                {
					Analytics.LogSocial("Google", "SignIn", string.Empty);

                    Debug.Log("Login success!");
					Profile.OnUserSignedIn(Social.localUser.id, Social.localUser.userName);
                }
                else
                {
                    Debug.Log("Login Failed!");
                }
            });
    }

    public void LogOut()
    {
        if (Social.localUser.authenticated)
        {
			((PlayGamesPlatform)Social.Active).SignOut();
			Profile.OnUserSignedOut();
        }
    }

    public void ShowAchivementsUI()
    {
        if (Social.localUser.authenticated)
        {
            Social.ShowAchievementsUI();
        }
    }

    public void ShowLeaderBoardUI()
    {
        if (Social.localUser.authenticated)
        {
            Social.ShowLeaderboardUI();
        }
    }

    public void UpdateAchivement(TAchivement achive, int val)
    {
        if (Social.localUser.authenticated)
        {
            // Incremental achievements add val steps; others are reported as fully unlocked, so
            // val is ignored for them.
            if (achive.IsIncremental)
            {
                ((PlayGamesPlatform)Social.Active).IncrementAchievement(achive.ServerID, val, OnAchivementUpdated);
            }
            else
            {
                Social.Active.ReportProgress(achive.ServerID, 100.0, OnAchivementUpdated);
            }
        }
        else
        {
            // When signed out, the achievement and its value are handed to Profile and the HUD
            // asks the user to sign in.
            Profile.StoreAchivement(achive, val);
            Game.HudMan.ShowSigninPrompt();
        }
    }

    public bool IsAuthonticated()
    {
        return Social.localUser.authenticated;
    }

    public void UpdateScoreBoard(string board, long val)
    {
		// Only the board name HighScore reports a score; any other name is ignored.
		if (board == "HighScore")
		{
			Social.Active.ReportScore(val, "YOUR_LEADERBOARD_ID", OnLeaderBoardUpdated);
		}
    }

    public void UpdateScore()
	{

    }

	private void OnAchivementUpdated(bool result)
    {
		Debug.Log (result.ToString ());
    }

    private void OnLeaderBoardUpdated(bool result)
	{
		Debug.Log (result.ToString ());
    }
}
