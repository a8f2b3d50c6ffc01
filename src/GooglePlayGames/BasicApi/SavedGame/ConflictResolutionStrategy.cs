using System;




namespace GooglePlayGames.BasicApi.SavedGame
{
	/// <summary>
	/// Strategies for conflict resolution
	/// </summary>
	public enum ConflictResolutionStrategy
	{
		/// <summary>
		/// Resolve the conflict using the saved game with the longest recorded playtime
		/// </summary>
		UseLongestPlaytime = 0,

		/// <summary>
		/// Resolve the conflict using the base version of the game.
		/// </summary>
		UseOriginal = 1,

		/// <summary>
		/// Resolve the conflict using the version of the game that has unmerged changes. 
		/// </summary>
		UseUnmerged = 2,

		/// <summary>
		/// Do not resolve the conflict automatically. Instead supply a callback to
		/// resolve the conflict manually
		/// </summary>
		UseManual = 3,

		/// <summary>
		/// Resolve the conflict using the last known good version of the game. This assumes that we have been
		/// tracking the 'base' states of the game over time.
		/// <para>
		/// NOTE: This method is not implemented on Android. It will throw an InvalidOperationException
		/// if used.
		/// </para>
		/// </summary>
		UseLastKnownGood = 4,

		/// <summary>
		/// Resolve the conflict using the version of the game saved most recently by time stamp.
		/// <para>
		/// NOTE: This method is not implemented on Android. It will throw an InvalidOperationException
		/// if used.
		/// </para>
		/// </summary>
		UseMostRecentlySaved = 5
	}
}
