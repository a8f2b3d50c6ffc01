/*
 * Wraps the Facebook SDK for sign-in, app invites, link sharing and opening the app's page. Login
 * takes a string naming an action to run after a successful sign-in. That is how InvitePeople and
 * ShareGame resume themselves when the user was not logged in. A successful invite or share is
 * recognised by an id in the returned JSON; it is logged to Analytics and rewards two silver
 * cowries through Profile. The static Instance is set by the first Awake and cleared only when
 * that object is destroyed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Facebook.Unity;
using Facebook.MiniJSON;

public class TFacebook : TBehaviour
{
	private static TFacebook _instance = null;
	public static TFacebook Instance
	{
		get { return _instance; }
	}

	private void Awake()
	{
		// A second instance keeps running but never replaces the first one in Instance.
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
		if (!FB.IsInitialized)
		{
			// FB.Init completes asynchronously; OnInitCompleted then logs an app activation.
			FB.Init(OnInitCompleted, OnHideUnity);
			Debug.Log("TFacebook Init called ");
		}
		else
		{
			// Already initialized, signal an app activation App Event
			FB.ActivateApp();
		}
	}

	public void OnInitCompleted()
	{
		FB.ActivateApp();
		Debug.Log("TFacebook::OnFacebookInitialized >> Facebook Init successful!");
	}

	public void OnHideUnity(bool isGameShown)
	{

	}

	public void Login(string returnBack)
	{
		if(!FB.IsInitialized)
		{
			Initialize();
		}

		if (!FB.IsLoggedIn)
		{
			Debug.Log("Trying to login..");

			List<string> permslist = new List<string>();
			permslist.Add("public_profile");

 			FB.LogInWithReadPermissions(permslist, (ILoginResult result)=> 
			{
				AccessToken accessToken = AccessToken.CurrentAccessToken;

				// A cancelled login has no error and no access token.
				if(result.Error == null && accessToken != null)
				{
					Analytics.LogSocial("Facebook", "SignIn", string.Empty);

					Debug.Log("FacebookManager::Login >> Login Success! ID: " + accessToken.UserId);

					// Only the values ShareGame and InvitePeople trigger a follow-up; any other
					// string just signs in.
					if (returnBack == "ShareGame") ShareGame();
					if(returnBack == "InvitePeople")	InvitePeople();

				}
				else
				{
					Debug.Log("FacebookManager::Login >> Login Failed! Error: " + result.Error);
				}
			});
		}
		else
		{
			// When already logged in, only the user ID is logged; the returnBack action is not run
			// here.
			AccessToken accessToken = AccessToken.CurrentAccessToken;
			Debug.Log("FacebookManager::Login >> User already loggedin! ID: " + accessToken.UserId);
		}
	}

	public void LikeAppPage()
	{
        // The presence of the Facebook Android app package decides whether the page opens in that
        // app or in the browser.
        if (checkPackageAppIsPresent ("com.facebook.katana")) {
			Application.OpenURL("fb://page/000000000000000");
        } else {
			Application.OpenURL("https://www.facebook.com/000000000000000");
        }

		Analytics.LogSocial("Facebook", "LikePage", string.Empty);
	}

	public void InvitePeople()
	{
        if (!FB.IsLoggedIn)
        {
            Login("InvitePeople");
        }
        else
        {
            FB.AppRequest(
				message: "Hey Indian Ludo 3D is awesome game! Check it out.",
				filters:null,
				excludeIds:null,
	            maxRecipients: null,
                data: "",
                title: "Play Indian Ludo 3D!",
                callback: (IAppRequestResult result) => {
                    Debug.Log("FacebookManager::InvitePeople >> " + result);
                    if (result.Error == null)
                    {
                        // Convert the result string to a dictionary object
                        var dict = Json.Deserialize(result.RawResult) as Dictionary<string, object>;
                        // The reward needs both a parsed dictionary and an id key, so an
                        // error-free result without an id pays nothing.
                        if (dict != null && dict.ContainsKey("id"))
                        {
                            Analytics.LogSocial("Facebook", "InvitePeople", string.Empty);

                            // Add cowries as a reward for inviting friends
                            Profile.UpdateSilverCowries(2);
                        }
                    }
                });
         }

	}

	public void ShareGame()
	{
		// When not logged in, sharing waits for Login to call ShareGame again after success; a
		// failed or cancelled login drops it.
		if(!FB.IsLoggedIn)
		{
			Login("ShareGame");
		}
		else
		{
			// This is call the share dialog.
			FB.ShareLink(
				new Uri("https://play.google.com/store/apps/details?id=com.example.indianludo"), 
				"Indian Ludo 3D", 
				"I just love this game. So much addictive. You all should play it.",
				null, 
                (IShareResult result) => {
                    Debug.Log(result.ToString()); 

                    if (result.Error == null)
                    {
						Debug.Log (result.ToString ());
                        // Convert the result string to a dictionary object
                        var dict = Json.Deserialize(result.RawResult) as Dictionary<string, object>;
                        if (dict != null && dict.ContainsKey("id"))
                        {
                            Analytics.LogSocial("Facebook", "ShareGame", string.Empty);

                            // Add cowries as a rewards for share game
                            Profile.UpdateSilverCowries(2);
                        }
                    }
                });
		}
	}

    private bool checkPackageAppIsPresent(string package)
    {
        // Queries the Android PackageManager through JNI, walking the installed package list and
        // comparing each package name with the given one exactly.
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject packageManager = currentActivity.Call<AndroidJavaObject>("getPackageManager");
        AndroidJavaObject installedPackages = packageManager.Call<AndroidJavaObject>("getInstalledPackages", 0);
        int packageCount = installedPackages.Call<int>("size");
        for (int i = 0; i < packageCount; i++)
        {
            var packageInfo = installedPackages.Call<AndroidJavaObject>("get", i);
            string packageName = packageInfo.Get<string>("packageName");
            if(packageName.CompareTo(package) == 0)
                return true;
        }
        return false;
    }
}
