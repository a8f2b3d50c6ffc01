namespace GooglePlayGames.BasicApi.Events
{
    using System;
    using System.Collections.Generic;
    using GooglePlayGames.BasicApi;


    /// <summary>
    /// The main interface to the Events API.
    /// </summary>
    public interface IEventsClient
    {
        /// <summary>
        /// Fetches all events visible to the current user.
        /// </summary>
        /// <param name="source">The source to fetch events from.</param>
        /// <param name="callback">The callback that is called with loaded events.</param>
        void FetchAllEvents(DataSource source, Action<ResponseStatus, List<IEvent>> callback);


        /// <summary>
        /// Getches data for a specific event.
        /// </summary>
        /// <param name="source">The source to fetch the event from.</param>
        /// <param name="eventId">The id of the event to load.</param>
        /// <param name="callback">The callback that is called with the event data.</param>
        void FetchEvent(DataSource source, string eventId, Action<ResponseStatus, IEvent> callback);


        /// <summary>
        /// Increments the event the specified number of steps.
        /// </summary>
        /// <param name="eventId">The id of the event to increment.</param>
        /// <param name="stepsToIncrement">The amount the event should be incremented.</param>
        void IncrementEvent(string eventId, uint stepsToIncrement);
    }
}
