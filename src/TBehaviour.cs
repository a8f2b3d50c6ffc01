/*
 * Base class that gives components shortcut properties to the game's singletons. Each getter reads
 * the Instance property on every access and caches nothing, so it returns whatever is current,
 * possibly null. The social, ads and analytics shortcuts all go through TAPIManager.Instance.
 */
using UnityEngine;

public class TBehaviour : MonoBehaviour
{
    

    public TBehaviour()
    {

    }

    public TGameManager GameManager
    {
        get
        {
            return TGameManager.Instance;
        }
    }

    protected TLANManager LAN
    {
        get
        {
            return TLANManager.Instance;
        }
    }

    protected TGame Game
    {
        get
        {
            return TGame.Instance;
        }
    }

    protected TAPIManager API
    {
        get
        {
            return TAPIManager.Instance;
        }
    }

    protected TFacebook FBbook
    {
        get
        {
            return API.FBook;
        }
    }

    protected TGooglePlay GooglePlay
    {
        get
        {
            return API.GooglePlay;
        }
    }

    protected TAdmob AdMob
    {
        get
        {
            return API.AdmobAds;
        }
    }

    protected TProfileData Profile
    {
        get
        {
            return TProfileData.Instance;
        }
    }

    protected TAnalytics Analytics
    {
        get
        {
            return API.Analytics;
        }
    }

}
