namespace Com.Google.Android.Gms.Games.Stats
{
	/// <summary>
	/// <para><c> com.google.android.gms.games.stats.Stats </c></para>
	/// <para>The main entry point of the Stats API.</para>
	/// </summary>
	/// <java-name>
	/// com/google/android/gms/games/stats/Stats
	/// </java-name>
	public interface Stats
	{

		/// <java-name>
		/// loadPlayerStats
		/// </java-name>
		global::Com.Google.Android.Gms.Common.Api.PendingResult<global::Com.Google.Android.Gms.Games.Stats.Stats_LoadPlayerStatsResultObject> loadPlayerStats(global::Com.Google.Android.Gms.Common.Api.GoogleApiClient googleApiClient, bool forceReload);
	}
	/// <summary>
	/// <para><c> com.google.android.gms.games.stats.Stats$LoadPlayerStatsResult </c></para>
	/// </summary>
	/// <java-name>
	/// com/google/android/gms/games/stats/Stats$LoadPlayerStatsResult
	/// </java-name>
	public interface Stats_LoadPlayerStatsResult : global::Com.Google.Android.Gms.Common.Api.Result
	{

		/// <java-name>
		/// getPlayerStats
		/// </java-name>
		global::Com.Google.Android.Gms.Games.Stats.PlayerStats getPlayerStats();
	}
}
