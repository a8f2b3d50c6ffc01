using System;
using System.Collections.Generic;
namespace GooglePlayGames.BasicApi.SavedGame
{
	/// <summary>
	/// Called for each round of conflict resolution with the resolver and both versions of the saved game.
	/// </summary>
	public delegate void ConflictCallback(IConflictResolver resolver,
		ISavedGameMetadata original,
		byte[] originalData,
		ISavedGameMetadata unmerged,
		byte[] unmergedData);

	/// <summary>
	/// Saved game client related methods.
	/// </summary>
	public interface ISavedGameClient
	{
		/// <summary>
		/// Opens the saved game with the given file name, making it available for reads and writes. If the save
		/// currently has unresolved conflicts, the callback
		/// will be called with the status <see cref="SavedGameRequestStatus.InternalError"/>.
		/// <para>
		/// This method differs from
		/// <see cref="OpenWithManualConflictResolution"/>
		/// in that all conflict resolution is done automatically by the system. If you need finer control
		/// and are willing to provide custom code, you may want to use
		/// <see cref="OpenWithManualConflictResolution"/> instead.
		/// </para>
		/// </summary>
		/// <param name="filename">Filename. Must comply with
		/// <see cref="FilenameUtil.IsValidFilename(string)"/>.
		/// </param>
		/// <param name="source">The source to use when fetching the current saved game information.</param>
		/// <param name="resolutionStrategy">The strategy to employ when attempting to resolve conflicts.</param>
		/// <param name="callback">Callback to call when the operation is complete. This parameter is required.</param>
		void OpenWithAutomaticConflictResolution(string filename,
			DataSource source,
			ConflictResolutionStrategy resolutionStrategy,
			Action<SavedGameRequestStatus, ISavedGameMetadata> callback);

		/// <summary>
		/// Opens the saved game with the given file name, making it available for reads and writes. If the save
		/// currently has unresolved conflicts, they are resolved by calling the conflict callback. If no resolution
		/// is complete in 90 seconds, the completed callback is be called with the status
		/// <see cref="SavedGameRequestStatus.InternalError"/>.
		/// <para>
		/// This method differs from
		/// <see cref="OpenWithAutomaticConflictResolution"/>
		/// in that finer grain control is provided. If you do not need it, consider using
		/// <see cref="OpenWithAutomaticConflictResolution"/> instead.
		/// </para>
		/// </summary>
		/// <param name="filename">Filename. Must comply with
		/// <see cref="FilenameUtil.IsValidFilename(string)"/>.
		/// </param>
		/// <param name="source">The source to use when fetching the current saved game information.</param>
		/// <param name="prefetchDataOnConflict">If set to <c>true</c> any binary data associated with the
		/// conflict callback will be pre-fetched. This allows for faster conflict resolution at the cost
		/// of higher memory pressure and consuming potentially unnecessary network bandwidth.</param>
		/// <param name="conflictCallback">Callback to call for each round of conflict resolution.
		/// This argument is required.</param>
		/// <param name="completedCallback">Callback to call when the savedgame is completely opened,
		/// either because it was successfully opened or there was an error.  This argument is required.</param>
		void OpenWithManualConflictResolution(string filename,
			DataSource source,
			bool prefetchDataOnConflict,
			ConflictCallback conflictCallback,
			Action<SavedGameRequestStatus, ISavedGameMetadata> completedCallback);

		/// <summary>
		/// Reads the binary data for a specific snapshot.
		/// </summary>
		/// <param name="metadata">Metadata associated with the snapshot.</param>
		/// <param name="completedCallback">The callback to call when the data is loaded.</param>
		void ReadBinaryData(ISavedGameMetadata metadata,
			Action<SavedGameRequestStatus, byte[]> completedCallback);

		/// <summary>
		/// Shows the saved game UI allowing the user to select a snapshot. Note that the UI is still showing
		/// at the exit of this function.
		/// </summary>
		/// <param name="uiTitle">Title of the UI window.</param>
		/// <param name="maxDisplayedSavedGames">The maximum number of saved games to display in the UI.</param>
		/// <param name="showCreateSaveUI">Whether the saved game selection UI should present affordances
		/// allowing the user to create a new saved game.</param>
		/// <param name="showDeleteSaveUI">Whether the saved game seleciton UI should present affordances
		/// allowing the user to delete an existing saved game.</param>
		/// <param name="callback">Called when the UI is dismissed.</param>
		void ShowSelectSavedGameUI(string uiTitle,
			uint maxDisplayedSavedGames,
			bool showCreateSaveUI,
			bool showDeleteSaveUI,
			Action<SelectUIStatus, ISavedGameMetadata> callback);
		
		/// <summary>
		/// Commits any changes to the metadata and new snapshot image. Note that the new data should reflect
		/// any modifications for the <see cref="updateForMetadata"/>, e.g. the total length of time played
		/// should be cumulative.
		/// </summary>
		/// <param name="metadata">Metadata associated with the saved game.</param>
		/// <param name="updateForMetadata">Changes to the metadata since the last time it was committed.</param>
		/// <param name="updatedBinaryData">Any byte array data associated with this snapshot. This not may 
		/// be <c>null</c>.</param>
		/// <param name="callback">Called when the commit operation completes.</param>
		void CommitUpdate(ISavedGameMetadata metadata,
			SavedGameMetadataUpdate updateForMetadata,
			byte[] updatedBinaryData,
			Action<SavedGameRequestStatus, ISavedGameMetadata> callback);

		/// <summary>
		/// Fetches all saved games for the player.
		/// </summary>
		/// <param name="source">The source to pull metadata from.</param>
		/// <param name="callback">Called when the fetch completes.</param>
		void FetchAllSavedGames(DataSource source,
			Action<SavedGameRequestStatus, List<ISavedGameMetadata>> callback);

		/// <summary>
		/// Delete the specific saved game metadata and contents.
		/// <para>
		/// NOTE: This method is not implemented on Android ans will do nothing if called.
		/// </para>
		/// </summary>
		/// <param name="metadata">The metadata for the saved game.</param>
		void Delete(ISavedGameMetadata metadata);
	}
}
