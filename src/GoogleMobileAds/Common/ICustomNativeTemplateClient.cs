namespace GoogleMobileAds.Common
{
    using System.Collections.Generic;

    /// <summary>
    /// Common interface for custom native templates.
    /// </summary>
    public interface ICustomNativeTemplateClient
    {
        /// <summary>
        /// Gets the template id assigned to this custom native ad.
        /// </summary>
        /// <returns>The template id.</returns>
        string GetTemplateId();

        /// <summary>
        /// Get the image data in a byte array. This makes a copy of the image data.
        /// User needs to call DestroyImage when given opportunity to clean up the instance of the.
        /// image data in C# heap.
        /// </summary>
        /// <returns>The image data as a byte array.</returns>
        /// <param name="key">Key.</param>
        byte[] GetImageByteArray(string key);

        /// <summary>
        /// Gets the assets available in this native ad. The ad can have up to 25 assets.
        /// </summary>
        /// <returns>A list of strings representing the available asset names.</returns>
        List<string> GetAvailableAssetNames();

        /// <summary>
        /// Gets the text value of the named asset.
        /// </summary>
        /// <returns>The text value of the named asset.</returns>
        /// <param name="key">The asset key.</param>
        string GetText(string key);

        /// <summary>
        /// Indicates that the user clicked on a named asset. This allows the application
        /// to asynchronously load the destination content associated with the asset if necessary,
        /// and will take the user to the destination once it is ready.
        /// </summary>
        /// <param name="assetName">Asset name.</param>
        void PerformClick(string assetName);

        /// <summary>
        /// Records impression for the ad.
        /// </summary>
        void RecordImpression();
    }
}
