/*
 * Result of the saved-game picker; negative values are errors, numbered apart from
 * SavedGameRequestStatus, where InternalError is -2, not -1.
 */
namespace GooglePlayGames.BasicApi.SavedGame
{
    /// <summary>
    /// Select UI status.
    /// </summary>
    public enum SelectUIStatus
    {
        SavedGameSelected = 1,
        UserClosedUI = 2,
        InternalError = -1,
        TimeoutError = -2,
        AuthenticationError = -3,
        BadInputError = -4
    }
}
