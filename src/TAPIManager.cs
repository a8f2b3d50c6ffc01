using UnityEngine;

/// <summary>
/// Persistent holder of the service wrappers. TGameManager initialises it before the profile, so
/// the services are ready when the profile signs a known user in.
/// </summary>
public class TAPIManager : MonoBehaviour
{
    private static TAPIManager _instance;

    public TFacebook FBook;
    public TGooglePlay GooglePlay;
    public TAdmob AdmobAds;
    public TAnalytics Analytics;

    public static TAPIManager Instance
    {
        get
        {
            // Falls back to a scene search, since TGameManager may initialise the services before
            // this object's Awake has run.
            if (_instance == null)
            {
                _instance = FindObjectOfType<TAPIManager>();
            }
            return _instance;
        }
    }

    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }

        DontDestroyOnLoad(gameObject);
    }

    public void Initialize()
    {
        FBook.Initialize();
        GooglePlay.Initialize();
        AdmobAds.Initialize();
        Analytics.Initialize();
        GameSettings.Is_API_Initialized = true;
    }
}
