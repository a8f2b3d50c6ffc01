// Stand-in for the Google Mobile Ads plug-in: a rewarded video that loads at once and pays out when
// shown. With ADS_NO_FILL=1 in the environment no video is available, as when the network has none.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class CustomNativeEventArgs : EventArgs
    {
    }

    public class Reward : EventArgs
    {
        public string Type { get; set; }
        public double Amount { get; set; }
    }

    public class RewardBasedVideoAd
    {
        static RewardBasedVideoAd instance;
        bool loaded;

        public static RewardBasedVideoAd Instance { get { return instance ?? (instance = new RewardBasedVideoAd()); } }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;

        public void LoadAd(AdRequest request, string adUnitId)
        {
            loaded = Environment.GetEnvironmentVariable("ADS_NO_FILL") != "1";
            if (loaded)
            {
                if (OnAdLoaded != null) OnAdLoaded(this, EventArgs.Empty);
            }
            else if (OnAdFailedToLoad != null) OnAdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = "No fill" });
        }

        public bool IsLoaded() { return loaded; }

        /// <summary>
        /// The reward and then the close event are raised at once, inside Show, while the plug-in
        /// raises them later, as the person watches and then dismisses the video.
        /// </summary>
        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            Debug.Log("Ads: rewarded video played");
            if (OnAdRewarded != null) OnAdRewarded(this, new Reward { Type = "pawn", Amount = 1 });
            if (OnAdClosed != null) OnAdClosed(this, EventArgs.Empty);
        }
    }
}
