namespace GooglePlayGames.BasicApi.Nearby
{
    /// <summary>
    /// Related to message detections
    /// Currently not supported on Android, all methods are NOPS
    /// Use iOS Sample for sample code
    /// </summary>
    public interface IDiscoveryListener
    {
        /// <summary>
        /// Called when [endpoint found].
        /// </summary>
        /// <param name="discoveredEndpoint">Discovered endpoint.</param>
        /// NOP on Android
        void OnEndpointFound(EndpointDetails discoveredEndpoint);

        /// <summary>
        /// Called when [endpoint lost].
        /// </summary>
        /// <param name="lostEndpointId">Lost endpoint identifier.</param>
        /// NOP on Android
        void OnEndpointLost(string lostEndpointId);
    }
}
