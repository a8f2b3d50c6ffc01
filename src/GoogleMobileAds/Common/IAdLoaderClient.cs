namespace GoogleMobileAds.Common
{
    using System;
    using GoogleMobileAds.Api;

    /// <summary>
    /// Interface for AdLoader event handling.
    /// </summary>
    public interface IAdLoaderClient
    {
        /// <summary>
        /// Invoked when a request for an ad fails.
        /// </summary>
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        /// <summary>
        /// Invoked when a custom native template ad is loaded.
        /// </summary>
        event EventHandler<CustomNativeEventArgs> OnCustomNativeTemplateAdLoaded;

        /// <summary>
        /// Load an ad using AdLoader.
        /// </summary>
        void LoadAd(AdRequest request);
    }
}
