using System.Linq;

namespace GooglePlayGames.BasicApi.SavedGame
{
    /// <summary>
    /// Status for operations when opening saved games.
    /// </summary>
    public enum SavedGameRequestStatus
    {
        /// <summary>
        /// The saved game request was successful.
        /// </summary>
        Success = 1,

        /// <summary>
        /// The resolution was not found. When using <see cref="ConflictResolutionStrategy.UseManual"/>,
        /// after a timeout the callback will get this result.
        /// </summary>
        TimeoutError = -1,

        /// <summary>
        /// Some other error happened. 
        /// </summary>
        InternalError = -2,

        /// <summary>
        /// A saved game API was called without the user being authenticated. The player needs
        /// to sign in first for this to work.
        /// </summary>
        AuthenticationError = -3,

        /// <summary>
        /// Starting from plugin v0.9.9 this error will no longer happen on Android.
        /// </summary>
        BadInputError = -4
    }
}
