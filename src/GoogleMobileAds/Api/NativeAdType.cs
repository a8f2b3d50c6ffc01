namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Types of native ads.
    /// </summary>
    public enum NativeAdType
    {
        /// <summary>
        /// A custom native ad (received through App Event).
        /// </summary>
        CustomTemplate
    }
}
