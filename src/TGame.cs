/*
 * Runs a turn-based board game in which up to four coloured players each move a fixed number of
 * pawns along their own path, driven by cowry throws. Initialize spawns the players, StartGame
 * begins, and control then passes through a chain of stage methods: LoopPoint hands the turn on,
 * CommandPlayerToPlay waits for a throw, ThrowEnded grants points after a short delay, AskToSelect
 * and PawnSelected move pawns, and TurnEnd either replays the same player or loops back through
 * DataUpdate. Stage records where in that chain the game is, and State records whether play is
 * ongoing, on hold or completed. Several steps do nothing once State is Completed. The ID and
 * serialization methods write players, pawns and progress as '|'-separated records so a game can
 * be restored and resumed from its saved Stage.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
using System.Collections;

public class TGame : TBehaviour 
{
	#region Game Events

    /// <summary>
    /// OnPassToNextPlayer carries the player who has just been given the turn; OnThrowEnd carries
    /// the cowry result and the player who threw.
    /// </summary>
    public static System.Action<TPlayer> OnPassToNextPlayer;
    public static System.Action<int,TPlayer> OnThrowEnd;
    public static System.Action OnAskToSelect;
    public static System.Action OnMoveEnd;
    public static System.Action<Pawn> OnPawnSelected;
    public static System.Action OnTurnEnd;

	#endregion

    [HideInInspector]
    public TPlayer WhosTurn;
    /// <summary>
    /// Spawn sets this to the first local human it creates; StartGame reads its colour to choose
    /// the camera angle.
    /// </summary>
    [HideInInspector]
    public TPlayer PCP; // Primary Controlled Player

    /// <summary>
    /// Holds every spawned player in spawn order, including finished ones; PlayingPlayers below
    /// loses players as they finish.
    /// </summary>
    public List<TPlayer> Players = new List<TPlayer>();
    public bool IncludeAI = true;
    public CowryManager CowryMan;

    public HudManager HudMan;
    public TCamera GameCamera;

    public GameMode Mode;
    /// <summary>
    /// The most recent step of the turn cycle that was entered; AfterUpdate reads it to decide
    /// where to resume after a restore.
    /// </summary>
    public GameCycle Stage;

    /// <summary>
    /// Added to the elapsed time in EndGame, so play time from before a restore counts towards the
    /// total.
    /// </summary>
    public float SavedTime;
    public float StartTime;
    public float EndTime;

    /// <summary>
    /// The next rank to hand out. It starts at 1 and is incremented by PlayerFinished and by
    /// EndGame.
    /// </summary>
    protected int rank = 1;
    /// <summary>
    /// Read by CheckKillAchivements to decide whether the first-kill achievement applies, and
    /// carried through serialization.
    /// </summary>
    [HideInInspector] public bool IsFirstKill = true;
    #region PlayingPlayers
    /// <summary>
    /// Becomes true once any player has finished, either in LoopPoint or when a finisher is
    /// restored in AfterUpdate.
    /// </summary>
    public bool CanEnd { get; protected set; }
    
    public List<TPlayer> PlayingPlayers = new List<TPlayer>();
    #endregion

    #region Properties

    public int LastCowryResult { get { return CowryMan.LastResult; }}
    public int Rank { get { return rank; }}
    public GameState State { get{ return l_state; }}

    #endregion

    #region Variables

    protected GameState l_state;

    protected static TGame _instance;
    public static TGame Instance
    {
        get { return _instance; }
    }

    #endregion

    #region Monobehaviours

	/// <summary>
	/// The first instance to wake claims the singleton; any later instance leaves the existing
	/// reference in place.
	/// </summary>
	protected void Awake()
	{
		if (Instance == null)
		{
			_instance = this;
		}
	}

	/// <summary>
	/// Clears the singleton only if it points to this instance, so destroying a second copy does
	/// not unset the first.
	/// </summary>
	protected void OnDestroy()
	{
		if (Instance == this)
		{
			_instance = null;
		}
	}

	#endregion

	#region Methodes

	/// <summary>
	/// Must run before StartGame. It expects scene objects named "Main Camera" and "HudManager",
	/// and it initializes the HUD before SpawnPlayers because Spawn calls HudMan.InitPlayerHuds. It
	/// finishes in ReadyToStart.
	/// </summary>
	public void Initialize()
    {
        Debug.Log("Initializing Game..."+GetType().Name);
        CowryMan = gameObject.AddComponent<CowryManager>();
        CowryMan.Initialize();
        GameCamera = GameObject.Find("Main Camera").GetComponent<TCamera>();
        HudMan = GameObject.Find("HudManager").GetComponent<HudManager>();
        HudMan.Initialize();
        SpawnPlayers();
        l_state = GameState.ReadyToStart;
        Stage = GameCycle.LoopPoint;
    }

    /// <summary>
    /// Spawns in the fixed order Red, Green, Blue, Yellow with shade indices 0 to 3 and skips
    /// colours set to None. This order sets the turn order and decides which human becomes primary.
    /// </summary>
    public virtual void SpawnPlayers()
    {
        if (GameSettings.Red.Type != PlayerType.None) Spawn(GameSettings.Red, GameObject.Find("__RedPath__").GetComponent<PlayerPath>(), 0, GameObject.Find("__CowryLocRed__").transform, false);
        if (GameSettings.Green.Type != PlayerType.None) Spawn(GameSettings.Green, GameObject.Find("__GreenPath__").GetComponent<PlayerPath>(), 1, GameObject.Find("__CowryLocGreen__").transform, false);
        if (GameSettings.Blue.Type != PlayerType.None) Spawn(GameSettings.Blue, GameObject.Find("__BluePath__").GetComponent<PlayerPath>(), 2, GameObject.Find("__CowryLocBlue__").transform, false);
        if (GameSettings.Yellow.Type != PlayerType.None) Spawn(GameSettings.Yellow, GameObject.Find("__YellowPath__").GetComponent<PlayerPath>(), 3, GameObject.Find("__CowryLocYellow__").transform, false);
    }

    /// <summary>
    /// Builds a player GameObject with its settings and pawns. Every pawn starts in the Zone at
    /// path point 0 and is registered in that zone's pawn list. The player is added to both Players
    /// and PlayingPlayers.
    /// </summary>
    public TPlayer Spawn(PlayerSelections selection, PlayerPath path, int shadeIndex, Transform throwpos, bool remotplayer)
    {
		var playerObject = new GameObject(selection.Name);
        TPlayer tp = playerObject.AddComponent<TPlayer>();
        tp.Type = selection.Type;
        tp.Path = path;
        tp.PColor = selection.PColor;
        tp.Name = selection.Name;
        tp.ThrowLocation = throwpos;
        tp.IsRemotePlayer = remotplayer;
        // Only the first non-remote human reaches this branch; primarySet then stops any later
        // human from also being marked primary.
        if (!primarySet && tp.Type == PlayerType.Human && !remotplayer)
        {
            tp.IsPrimaryPlayer = true;
            primarySet = true;
            PCP = tp;
        }

        Players.Add(tp);
        PlayingPlayers.Add(tp);

        for (int i = 0; i < GameSettings.NUM_PAWNS_PER_PLAYER; i++)
        {
            // The pawn prefab is picked from TAssetMarket by the selection's PawnModel index.
            GameObject pawnObject = Instantiate<GameObject>(TAssetMarket.Instance.PawnModels[selection.PawnModel]);
            tp.Pawns.Add(pawnObject.GetComponent<Pawn>());
            pawnObject.GetComponent<Pawn>().SetShade(shadeIndex);
            pawnObject.transform.parent = playerObject.transform;
            pawnObject.GetComponent<Pawn>().Player = tp;
            
            pawnObject.GetComponent<Pawn>().LocationZone = path.Points[0].GetComponent<Zone>();
            path.Points[0].GetComponent<Zone>().Pawns.Add(pawnObject.GetComponent<Pawn>());
        }

        // Reset runs after all pawns are attached, and only then is the player's HUD built.
        tp.Reset();
        HudMan.InitPlayerHuds(tp);
        return tp;
    }

	#endregion

	#region GamePlay

    public bool primarySet = false;
    
    /// <summary>
    /// Marks the DataUpdate stage and then re-enters LoopPoint, which overwrites Stage with
    /// LoopPoint unless the game is Completed.
    /// </summary>
    public virtual void DataUpdate()
    {
        Stage = GameCycle.DataUpdate;
        LoopPoint();
    }

	/// <summary>
	/// PCP must have been set by Spawn before this runs. Example: with four players, WhosTurn
	/// starts at index 3; SetTurnPlayer computes 3 + 1 = 4, which is not below 4, so it wraps to
	/// index 0 and Red moves first.
	/// </summary>
	public void StartGame()
    {
        Stage = GameCycle.StartGame;
        l_state = GameState.OnGoing;
        WhosTurn = Players[Players.Count - 1];
        GameManager.InvokeAnalyticEvent("GamePlay", "GameStarted", Mode.ToString(), Players.Count);
        StartTime = Time.timeSinceLevelLoad;
        LoopPoint();
        // The camera's starting yaw depends on the primary player's colour, turning the board
        // towards that player.
        if (PCP.PColor == PlayerColor.Red)           GameCamera.initialX = 0;
        else if (PCP.PColor == PlayerColor.Green)	 GameCamera.initialX = -90;
        else if (PCP.PColor == PlayerColor.Blue)	 GameCamera.initialX = 180;
        else if (PCP.PColor == PlayerColor.Yellow)   GameCamera.initialX = 90;
    }

    /// <summary>
    /// If the current player has finished, this records the finish and then either holds for the
    /// HUD (more than one player left) or ends the game. Otherwise the turn passes on. With one
    /// player or fewer left, EndGame runs in both branches.
    /// </summary>
    public virtual void LoopPoint()
    {
        if (l_state != GameState.Completed)
        {
            Stage = GameCycle.LoopPoint;
            if (WhosTurn.IsFineshed)
            {
                CanEnd = true;
                PlayerFinished(WhosTurn);
                if (PlayingPlayers.Count > 1)
                    AskToContinue();
                else
                    EndGame();
            }
            else{
                if (PlayingPlayers.Count > 1)
                    SetTurnPlayer();
                else
                    EndGame();
            }
        }
    }

    public void SetTurnPlayer()
    {
        Stage = GameCycle.SetTurnPlayer;
        // Round-robin over PlayingPlayers. If WhosTurn was just removed as a finisher, IndexOf
        // returns -1, so the turn goes to index 0.
        int i = PlayingPlayers.IndexOf(WhosTurn) + 1;
        if (i >= PlayingPlayers.Count) i = 0;
        
        WhosTurn = PlayingPlayers[i];

        if (OnPassToNextPlayer != null) OnPassToNextPlayer(WhosTurn);
        CommandPlayerToPlay();
    }

    /// <summary>
    /// Play is issued before WaitForThrow. If Play leads straight to Throw, the player is already
    /// in Throwing when WaitForThrow checks, and the stage moves on to WaitForThrowEnd.
    /// </summary>
    public void CommandPlayerToPlay()
    {
        Stage = GameCycle.AskToPlay;
        WhosTurn.Play();
        WaitForThrow();
    }
    
    /// <summary>
    /// If the player is not yet Throwing, Stage stays at WaitForThrow until a throw happens and
    /// ThrowEnded is called.
    /// </summary>
    public void WaitForThrow()
    {
        Stage = GameCycle.WaitForThrow;
        if (WhosTurn.State == PlayerState.Throwing)
            WaitForThrowEnd();
    }

    public void WaitForThrowEnd()
    {
        Stage = GameCycle.WaitForThrowEnd;
    }
    
    /// <summary>
    /// Listeners hear the result at once, but the turn logic waits in HoldThrowEnd.
    /// </summary>
    public virtual void ThrowEnded(int result)
    {
        OnThrowEnd(result, WhosTurn);
        StartCoroutine("HoldThrowEnd", result);
    }

    /// <summary>
    /// After 0.9 seconds, a throw with at least one movable pawn stores the result as points, and a
    /// special result also adds an extra turn. A throw with no movable pawn idles the player and
    /// ends the turn.
    /// </summary>
    IEnumerator HoldThrowEnd(int result)
    {
        yield return new WaitForSeconds(0.9f);
        Stage = GameCycle.ThrowEnd;
        if (WhosTurn.ListMovablePawns().Count > 0)
        {
            if (GameSettings.SpecialResult.Contains(result))
            {
                WhosTurn.Turns++;
            }
            WhosTurn.ResultPoints = result;
            WhosTurn.LongWaiting = 0;
            AskToSelect();
        }
        else
        {
            WhosTurn.State = PlayerState.Idle;
            WhosTurn.LongWaiting++;
            
            // LongWaiting counts throws in a row with no movable pawn. Example: on the 3rd and 6th
            // such throws, 3 % 3 and 6 % 3 are 0, so a local human who still has unreleased pawns
            // sees the unlucky window.
            if (WhosTurn.LongWaiting % 3 == 0 && WhosTurn.Type == PlayerType.Human && !WhosTurn.IsRemotePlayer && WhosTurn.GetUnreleasedPawns().Count > 0)
                HudMan.ShowUnluckyWindow(WhosTurn);
            TurnEnd();
        }
    }

    /// <summary>
    /// Stage becomes WaitForSelection before the player is asked to choose, and a restore in that
    /// stage calls AskToSelect again.
    /// </summary>
    public void AskToSelect()
    {
        Stage = GameCycle.AskToSelect;
        WaitForSelection();
        WhosTurn.SelectPawnToMove();
        if (OnAskToSelect != null) OnAskToSelect();
    }

    public void WaitForSelection()
    {
        Stage = GameCycle.WaitForSelection;
    }

    /// <summary>
    /// After MovePawn, WaitForMoveEnd goes on to MoveEnd at once only if the player is already
    /// Idle. Otherwise MoveEnd has to be called when the move finishes.
    /// </summary>
    public virtual void PawnSelected(Pawn pawn)
    {
        OnPawnSelected(pawn);
        WhosTurn.MovePawn(pawn);
        WaitForMoveEnd();
    }

    public void WaitForMoveEnd()
    {
        Stage = GameCycle.WaitForMoveEnd;
        if (WhosTurn.State == PlayerState.Idle)
            MoveEnd();
    }

    /// <summary>
    /// While the player's ResultPoints stays above zero, the same player is asked to select again;
    /// at zero the turn ends.
    /// </summary>
    public void MoveEnd()
    {
        if (l_state != GameState.Completed)
        {
            Stage = GameCycle.MoveEnd;
            if (WhosTurn.ResultPoints > 0)
            {
                AskToSelect();
            }
            else{
                TurnEnd();
            }    
        }
    }

    /// <summary>
    /// Extra turns left (from special throws or kills) let an unfinished player throw again.
    /// Otherwise the per-turn kill count and points are cleared and the loop moves on. OnTurnEnd
    /// fires only after that call chain returns, so listeners run after the next Play has been
    /// issued.
    /// </summary>
    public virtual void TurnEnd()
    {
        if (l_state != GameState.Completed)
        {
            Stage = GameCycle.TurnEnd;
            
            if (WhosTurn.Turns > 0 && !WhosTurn.IsFineshed)
            {
                CommandPlayerToPlay();
            }
            else
            {
                WhosTurn.turnKills = 0;
                WhosTurn.ResultPoints = 0;
                DataUpdate();
            }

            if (OnTurnEnd != null) OnTurnEnd();
        }
    }

    /// <summary>
    /// Players still in PlayingPlayers are ranked by score, highest first, continuing from the
    /// ranks already given out. Example: after ranks 1 and 2 go to finishers, rank is 3, and the
    /// remaining two get 3 and 4. Completed then stops LoopPoint, MoveEnd and TurnEnd from acting.
    /// </summary>
    public virtual void EndGame()
    {
        l_state = GameState.Ended;
        float timeEnded = Time.timeSinceLevelLoad;        
        float totalTime = (timeEnded - StartTime)+SavedTime;

        if (PlayingPlayers.Count > 0)
        {
            var byScore = PlayingPlayers.OrderByDescending(player => player.score).ToList();
            foreach (var p in byScore)
            {
                p.Rank = rank;
                rank++;
            }
        }

        HudMan.EndGame();
        l_state = GameState.Completed;
        GameManager.InvokeAnalyticEvent("GamePlay", "GameCompleted", Mode.ToString(), Convert.ToInt64(totalTime));
    }

    /// <summary>
    /// Works as a toggle. The first call (from LoopPoint) puts the game on Hold and shows the
    /// finished player on the HUD; a call made while on Hold resumes play and passes the turn.
    /// </summary>
    public void AskToContinue()
    {
        Stage = GameCycle.AskPlayerToContinue; 
        if (State != GameState.Hold)
        {
            l_state = GameState.Hold;
            HudMan.OnPlayerFinished(WhosTurn);
        }
        else
        {
            l_state = GameState.OnGoing;
            SetTurnPlayer();
        }
    }

    /// <summary>
    /// Uses up one stored extra turn, if there is one, and sets the Throwing state that
    /// WaitForThrow checks.
    /// </summary>
    public virtual void Throw()
    {
        Game.CowryMan.Throw(WhosTurn.ThrowLocation);
        if (WhosTurn.Turns > 0) WhosTurn.Turns--;
        WhosTurn.State = PlayerState.Throwing;
    }

    /// <summary>
    /// The killer gains an extra turn and turnKills × 50 points, so kills within one turn grow in
    /// value. Example: two kills in one turn add 50 and then 100, for 150. Achievements are checked
    /// before victim.Reset, while the victim's LocationPathIndex is still the one read there.
    /// </summary>
    public void KillPawn(Pawn killer, Pawn victim)
    {
        killer.Player.IsKilled = true;
        killer.Player.Turns += 1;
        killer.Player.turnKills += 1;
        killer.Player.score += killer.Player.turnKills * 50;
        if (!killer.Player.KilledPawns.Contains(victim)) killer.Player.KilledPawns.Add(victim);
        victim.Player.GotKilled = true;
        Game.HudMan.ExtraTurnHud.Show();
        CheckKillAchivements(killer, victim);
        victim.Reset();
    }

    /// <summary>
    /// The bonus is computed after rank is incremented. Example with four players: the first
    /// finisher gets rank 1, rank becomes 2, and the bonus is (4 − 2) × 100 + 100 = 300; the second
    /// gets 200 and the third gets 100.
    /// </summary>
    public void PlayerFinished(TPlayer tp)
    {
        PlayingPlayers.Remove(tp);
        tp.Rank = rank;
        rank++;
        tp.score += ((Players.Count-rank) * 100)+100;

        if (tp.Type == PlayerType.Human && tp.IsPrimaryPlayer)
        {
            // LoopPoint calls this with WhosTurn as tp, so both refer to the same player there.
            UpdateProfileData(WhosTurn);
        }
    }

    /// <summary>
    /// Always records a game played, the career score and the high score. Achievements tied to
    /// winning apply only at rank 1. The all-kills check compares against every opponent pawn:
    /// (Players.Count − 1) × NUM_PAWNS_PER_PLAYER.
    /// </summary>
    public void UpdateProfileData(TPlayer tp)
    {
        Profile.UpdateGamesPlayed(1);
        Profile.UpdateCareerScore(Convert.ToInt32(tp.score));
        Profile.UpdateLeaderBoard("HighScore", Convert.ToInt64(tp.score));
        
        if (tp.Rank == 1)
        {
            Profile.UpdateGamesWon(1);
            Profile.UpdateAchivement(Profile.Achivements[1], 100);

            if (Mode == GameMode.SinglePlayer)
                Profile.UpdateAchivement(Profile.Achivements[6],1);
            else
                Profile.UpdateAchivement(Profile.Achivements[7], 1);
            
            if (!tp.GotKilled)
                Profile.UpdateAchivement(Profile.Achivements[3], 100);
            if (tp.KilledPawns.Count == (Players.Count - 1) * GameSettings.NUM_PAWNS_PER_PLAYER)
                Profile.UpdateAchivement(Profile.Achivements[4], 100);
        }

        if (tp.score > 2000)
        {
            Profile.UpdateAchivement(Profile.Achivements[8], 1);
        }

        // Progress is score / 10, truncated by the int conversion. Example: a score of 1530 adds
        // 153.
        Profile.UpdateAchivement(Profile.Achivements[9], Convert.ToInt32(tp.score/10));
    }

    /// <summary>
    /// Counts only kills by the local primary human. The achievement at index 2 additionally needs
    /// the victim to be at path index 48.
    /// </summary>
    public void CheckKillAchivements(Pawn killer, Pawn Victim)
    {
        if (killer.Player.Type == PlayerType.Human && killer.Player.IsPrimaryPlayer && !killer.Player.IsRemotePlayer)
        {
            Profile.UpdateCareerKills(1);
            if (IsFirstKill)
                Profile.UpdateAchivement(Profile.Achivements[0], 100);
            Profile.UpdateAchivement(Profile.Achivements[5],1);
            if (Victim.LocationPathIndex == 48)
                Profile.UpdateAchivement(Profile.Achivements[2],100);
        }
    }
    #endregion
	
	/// <summary>
	/// Writes Color|ID| pairs in Players order, for example "Red|5|Green|7|". SetPlayerIDsInfo
	/// reads this format back.
	/// </summary>
	public string GetPlayerIDsInfo()
    {
        string s = string.Empty;
        foreach (TPlayer p in Game.Players)
        {
            s += p.PColor + "|" + p.ID + "|";
        }
        return s;
    }

    /// <summary>
    /// Pairs are read two fields at a time, so an odd trailing field is ignored. A repeated colour
    /// keeps its last ID, and players whose colour is absent keep their ID. A non-numeric ID makes
    /// Convert.ToInt32 throw.
    /// </summary>
    public void SetPlayerIDsInfo(string data)
    {
        data = data.Trim('|');
        Dictionary<string, int> idsByColor = new Dictionary<string, int>();
        string[] fields = data.Split('|');
        for (int i = 0; i + 1 < fields.Length;i+=2)
        {
            idsByColor[fields[i]] = Convert.ToInt32(fields[i+1]);
        }
        foreach (TPlayer p in Game.Players)
        {
            int id;
            if (idsByColor.TryGetValue(p.PColor.ToString(), out id))
                p.ChangeID(id);
        }
    }
	
	/// <summary>
	/// Writes Color|pawnIndex|ID| triples. The index is the pawn's position in its player's Pawns
	/// list.
	/// </summary>
	public string GetPawnIDsInfo()
    {
        string s = string.Empty;
        foreach (TPlayer p in Game.Players)
        {
            foreach (var pawn in p.Pawns)
            {
                s += p.PColor + "|" + p.Pawns.IndexOf(pawn) + "|" + pawn.ID + "|";
            }
        }
        return s;
    }

    /// <summary>
    /// Triples are grouped by colour and then by index string. The index is matched against
    /// i.ToString() on each player's pawn list, so unmatched pawns keep their IDs.
    /// </summary>
    public void SetPawnIDsInfo(string data)
    {
        data = data.Trim('|');
        Dictionary<string, Dictionary<string,int>> pawnIdsByColor = new Dictionary<string, Dictionary<string, int>>();
        string[] fields = data.Split('|');
        for (int i = 0; i + 2 < fields.Length; i+=3)
        {
            if (!pawnIdsByColor.ContainsKey(fields[i])){
                pawnIdsByColor.Add(fields[i], new Dictionary<string, int>());
            }
            pawnIdsByColor[fields[i]][fields[i + 1]] = Convert.ToInt32(fields[i + 2]);
        }
        foreach (TPlayer p in Game.Players)
        {
            Dictionary<string, int> pawnIds;
            if (!pawnIdsByColor.TryGetValue(p.PColor.ToString(), out pawnIds)) continue;
            for (int i = 0; i < p.Pawns.Count;i++ )
            {
                int id;
                if (pawnIds.TryGetValue(i.ToString(), out id))
                    p.Pawns[i].ChangeID(id);
            }
        }
    }
    

    /// <summary>
    /// The format is one TGame record, then for each player one TPlayer record followed by one Pawn
    /// record per pawn, each wrapped in &lt; and &gt;. Killed pawn IDs are comma-separated, or
    /// "null" if there are none. Fields must stay in the order DeserializeGamePlayInfo reads them.
    /// </summary>
    public string GetSerializedGamePlayInfo()
    {
        string s = string.Empty;
        s += "<TGame|";
        if (Game.WhosTurn != null)
        {
            s += Game.WhosTurn.ID + "|";
        }
        else s += "null|";
        s += Game.Rank + "|";
        s += Game.Stage + "|";
        s += Game.IsFirstKill + "|";
        s += Game.LastCowryResult + "|";
        s += Game.State + "|";

        s += ">";
        foreach (TPlayer player in Game.Players)
        {
            s += "<TPlayer|";
            s += player.ID + "|";
            s += player.IsKilled  + "|";
            s += player.IsFineshed + "|";
            s += player.State + "|";
            s += player.GotKilled + "|";
            s += player.Rank + "|";
            s += player.score + "|";
            
            if (player.KilledPawns.Count > 0)
            {
                foreach (Pawn p in player.KilledPawns)
                {
                    s += p.ID + ",";
                }
            }else s += "null";
            
            s += ">";
            foreach (Pawn p in player.Pawns)
            {
                s += "<Pawn|";
                s += p.ID + "|";
                s += p.IsRealeased + "|";
                s += p.IsCompleted + "|";
                s += p.LocationPathIndex + "|";
                s += p.LocationZone.index + "|";
                s += p.transform.position.x + "|";
                s += p.transform.position.y + "|";
                s += p.transform.position.z + "|";
                s += ">";
            }
        }

        print(s);
        return s;
    }

    /// <summary>
    /// Characters are collected between '&lt;' and '&gt;' into records. Every zone is emptied
    /// first, so each restored pawn is added only to its saved zone, and a pawn whose record is
    /// skipped is left in no zone.
    /// </summary>
    public void DeserializeGamePlayInfo(string data)
    {
        print("Recieved >>");
        print(data);

        string record = string.Empty;
        List<string> records = new List<string>();
        foreach (char c in data)
        {
            
            if (c == '<')
            {
                record = string.Empty;
            }
            else if (c == '>')
            {
                records.Add(record);
            }
            else{
                record += c;
            }
        }

        //Clear Zones
        Zone[] zones = FindObjectsOfType(typeof(Zone)) as Zone[];
        foreach (Zone z in zones)
        {
            z.Pawns.Clear();
        }

        for (int i = 0; i < records.Count;i++ )
        {
            string s = records[i].Trim('|');
            string[] info = s.Split('|');
            // Records with too few fields or unknown enum names are skipped. An unknown
            // turn-player ID leaves WhosTurn unchanged.
            if (info[0] == "TGame" && info.Length >= 7
                && Enum.IsDefined(typeof(GameCycle), info[3])
                && Enum.IsDefined(typeof(GameState), info[6]))
            {
                if (info[1] != "null")
                {
                    TPlayer turnPlayer = TPlayer.GetByID(Convert.ToInt32(info[1]));
                    if (turnPlayer != null)
                        Game.WhosTurn = turnPlayer;
                }
                rank = Convert.ToInt32(info[2]);
                Stage = (GameCycle)Enum.Parse(typeof(GameCycle), info[3]);
                IsFirstKill = Convert.ToBoolean(info[4]);
                CowryMan.LastResult = Convert.ToInt32(info[5]);
                l_state = (GameState)Enum.Parse(typeof(GameState), info[6]);

            }

            // Players not found by ID are skipped. KilledPawns is replaced only when the saved
            // list is not "null", and unknown pawn IDs in it are dropped.
            if (info[0] == "TPlayer" && info.Length >= 9
                && Enum.IsDefined(typeof(PlayerState), info[4]))
            {
                TPlayer p = TPlayer.GetByID(Convert.ToInt32(info[1]));
                if (p == null) continue;

                p.IsKilled = Convert.ToBoolean(info[2]);
                p.IsFineshed = Convert.ToBoolean(info[3]);
                p.State = (PlayerState)Enum.Parse(typeof(PlayerState), info[4]);
                p.GotKilled = Convert.ToBoolean(info[5]);
                p.Rank = Convert.ToInt32(info[6]);
                p.score = Convert.ToSingle(info[7]);

                if (info[8] != "null")
                {
                    info[8] = info[8].Trim(',');
                    string[] ids = info[8].Split(',');
                    p.KilledPawns.Clear();
                    foreach (var id in ids)
                    {
                        Pawn killed = Pawn.GetByID(Convert.ToInt32(id));
                        if (killed != null)
                            p.KilledPawns.Add(killed);
                    }
                }
            }

            // Both the pawn and its saved zone must resolve by ID, or the record is skipped.
            if (info[0] == "Pawn" && info.Length >= 9)
            {
                Pawn p = Pawn.GetByID(Convert.ToInt32(info[1]));
                Zone z = Zone.GetByID(Convert.ToInt32(info[5]));
                if (p == null || z == null) continue;
                p.IsRealeased = Convert.ToBoolean(info[2]);
                p.IsCompleted = Convert.ToBoolean(info[3]);
                p.LocationPathIndex = Convert.ToInt32(info[4]);
                p.LocationZone = z;
                z.Pawns.Add(p);
                Vector3 vec = new Vector3(Convert.ToSingle(info[6]),
                        Convert.ToSingle(info[7]),
                        Convert.ToSingle(info[8]));
				p.transform.position = vec;
            }
        }
        AfterUpdate();
    }
    
    /// <summary>
    /// After a restore, this starts HoldStartGame by name if the game had not started yet. It then
    /// resumes from the saved Stage: DataUpdate re-enters LoopPoint, WaitForThrow reissues Play,
    /// and WaitForSelection asks again. Any other stage resumes nothing here.
    /// </summary>
    public virtual void AfterUpdate()
    {
        if (State == GameState.ReadyToStart)
        {
            StartCoroutine("HoldStartGame");
        }

        // Restored finishers are taken out of PlayingPlayers before the turn is passed on, since
        // PlayerFinished is not run again for them.
        foreach (var tp in Players)
        {
            if (tp.IsFineshed && PlayingPlayers.Contains(tp))
            {
                PlayingPlayers.Remove(tp);
                // As in LoopPoint, once anyone has finished, the game may be ended and the end
                // button is shown.
                HudMan.EndGameButton.SetActive(true);
                CanEnd = true;
            }
        }
        if (Stage == GameCycle.DataUpdate)
        {
            LoopPoint();
        }
        else if (Stage == GameCycle.WaitForThrow)
        {
            CommandPlayerToPlay();
        }else if (Stage == GameCycle.WaitForSelection)
        {
            AskToSelect();
        }
    }
}
