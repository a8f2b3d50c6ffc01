namespace GooglePlayGames.BasicApi.Nearby
{
    /// <summary>
    /// Each <see cref="INearbyConnection" /> has one
    /// <see cref="IDiscoveryListener" /> and one <see cref="IMessageListener" />.
    /// Currently not supported on Android, all methods are NOPS
    /// Use iOS Sample for sample code
    /// </summary>
    public interface IMessageListener
    {
        
        /// <summary>
        /// Called when [message received].
        /// </summary>
        /// <param name="remoteEndpointId">Remote endpoint identifier.</param>
        /// <param name="data">Data.</param>
        /// <param name="isReliableMessage">If set to <c>true</c> is reliable message.</param>
        /// NOP on Android
        void OnMessageReceived(string remoteEndpointId, byte[] data,
            bool isReliableMessage);

        /// <summary>
        /// Called when [remote endpoint disconnected].
        /// </summary>
        /// <param name="remoteEndpointId">Remote endpoint identifier.</param>
        /// NOP on Android
        void OnRemoteEndpointDisconnected(string remoteEndpointId);
    }
}
