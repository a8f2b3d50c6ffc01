using System;



namespace GooglePlayGames
{
    // Defines the delegate that processes the progress callbacks when performing
    // incremental upload
    internal delegate void ReportProgress
        (String id, double progress, System.Action<bool> callback);
}
