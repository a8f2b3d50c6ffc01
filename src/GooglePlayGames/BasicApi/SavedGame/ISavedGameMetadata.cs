/*
 * A read-only view of one saved game's metadata, with getters only: the open flag, filename,
 * description, cover image address, total play time and last change time. Changes to it are not
 * made here but sent as a separate metadata update when the saved-game client commits.
 */
using System;



namespace GooglePlayGames.BasicApi.SavedGame
{
	/// <summary>
	/// Metadata associated with each saved game.
	/// </summary>
	public interface ISavedGameMetadata
	{
		/// <summary>
		/// Gets a value indicating whether the saved game metadata is currently open. Once
		/// open it will remain available until the game ends.
		/// </summary>
		/// <value><c>true</c> if this instance is open; otherwise, <c>false</c>.</value>
		bool IsOpen
		{
			get;
		}

		/// <summary>
		/// Gets the filename.
		/// </summary>
		/// <value>The filename.</value>
		string Filename
		{
			// Saved-game client methods require this name to pass FilenameUtil.IsValidFilename.
			get;
		}

		/// <summary>
		/// Gets the description.
		/// </summary>
		/// <value>The description.</value>
		string Description
		{
			get;
		}

		/// <summary>
		/// Gets the cover image UR.
		/// </summary>
		/// <value>The cover image UR.</value>
		string CoverImageURL
		{
			get;
		}

		/// <summary>
		/// Gets the total time played.
		/// </summary>
		/// <value>The total time played.</value>
		TimeSpan TotalTimePlayed
		{
			get;
		}

		/// <summary>
		/// Gets the last modified timestamp.
		/// </summary>
		/// <value>The last modified timestamp.</value>
		DateTime LastModifiedTimestamp
		{
			get;
		}
	}
}
