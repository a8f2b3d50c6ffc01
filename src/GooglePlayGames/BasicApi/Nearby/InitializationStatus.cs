/*
 * Result of Nearby setup; Success is 0 and the default, and the nonzero values name kinds of
 * failure.
 */
namespace GooglePlayGames.BasicApi.Nearby
{
    /// <summary>
    /// Result from Nearby initialization method.
    /// </summary>
    public enum InitializationStatus
    {
        Success = 0,                    // Nearby initialization succeeded
        VersionUpdateRequired = 1,      // Need to update the Nearby SDK
        InternalError = 2               // Stub not supported on this platform
    }
}
