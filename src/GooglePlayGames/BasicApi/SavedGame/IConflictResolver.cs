namespace GooglePlayGames.BasicApi.SavedGame
{
    /// <summary>
    /// Handle conflict resolution between saved games.
    /// </summary>
    public interface IConflictResolver
    {
        /// <summary>
        /// Choose the specified metadata.
        /// </summary>
        /// <param name="chosenMetadata">Chosen metadata.</param>
        void ChooseMetadata(ISavedGameMetadata chosenMetadata);

        /// <summary>
        /// Resolve the conflict and re-commit.
        /// </summary>
        /// <param name="chosenMetadata">Chosen metadata.</param>
        /// <param name="metadataUpdate">Updated metadata.</param>
        /// <param name="updatedData">Updated data.</param>
        void ResolveConflict(ISavedGameMetadata chosenMetadata,
                             SavedGameMetadataUpdate metadataUpdate,
                             byte[] updatedData);
    }
}
