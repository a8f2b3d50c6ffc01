namespace GooglePlayGames.BasicApi.Multiplayer
{
    /// <summary>
    /// Called with a turn based match and whether it should be launched right away.
    /// </summary>
    public delegate void MatchDelegate(TurnBasedMatch match, bool shouldAutoLaunch);
}
