/*
 * Declares enums shared by the Play Games clients for leaderboards, the saved-data source, video
 * capture and popup gravity, plus the delegate called when an invitation arrives. Nearly all
 * members carry explicit numbers, so their integer values do not depend on the order they are
 * declared in.
 */
namespace GooglePlayGames.BasicApi
{
    #region Announce InvitationReceived emuns and deletgates
    // these constructs are shared by both iOS, Android and all clients.
    public delegate void InvitationReceivedDelegate(
        GooglePlayGames.BasicApi.Multiplayer.Invitation invitation,
        bool shouldAutoAccept);
    #endregion

    #region For Leaderboards and Achievements

    public enum LeaderboardStart
    {
        TopScores = 1,
        PlayerCentered = 2,
    }

    public enum LeaderboardTimeSpan {
        Daily = 1,
        Weekly = 2,
        AllTime = 3,
    }

    public enum LeaderboardCollection {
        Public = 1,
        Social = 2,
    }

    #endregion

    #region For Data Access (Saved games)

    public enum DataSource {
        /// <summary>
        /// ReadCacheOrNetwork is 0, so a DataSource that is never set holds this value.
        /// </summary>
        ReadCacheOrNetwork = 0,
        ReadNetworkOnly = 1
    }

    #endregion

    #region For Screen Capture
    public enum VideoCaptureMode {
        Unknown = -1,
        File = 0,
        Stream = 1,
    }

    public enum VideoQualityLevel {
        Unknown = -1,
        SD = 0,
        HD = 1,
        XHD = 2,
        FullHD = 3,
    }

    public enum VideoCaptureOverlayState
    {
        Unknown = -1,
        Shown = 1,
        Started = 2,
        Stopped = 3,
        /// <summary>
        /// Dismissed has no explicit value, so it takes 4, the number after Stopped.
        /// </summary>
        Dismissed
    }
    #endregion

    #region For Gravity
    /**
    NOTE: These values are copied form Android Gravity class. This is done
    to avoid the need to have native mediator to obtain this value via reflection
    and simplify the call.
    */
    public enum Gravity
    {
        /// <summary>
        /// These values are bit patterns, so they can be combined; for example TOP |
        /// CENTER_HORIZONTAL is 0x31.
        /// </summary>
        TOP = 0x30,
        BOTTOM = 0x50,
        LEFT = 0x03,
        RIGHT = 0x05,
        CENTER_HORIZONTAL = 0x01
    }
    #endregion
}
