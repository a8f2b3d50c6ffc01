/*
 * Runs the turn cycle of a LAN match on the server and on each client, and forwards local actions
 * over the network. Start either asks the server for game info (client only) or starts play after
 * two seconds (server). Update then dispatches on Stage to the base wait handlers. A local throw
 * or pawn pick goes to the server as a request from a client, or is broadcast by the server. While
 * a server throw is in flight, FixedUpdate keeps broadcasting cowry sync. After a move,
 * AfterUpdate arms a one-shot request for fresh game info that fires once the stage reaches
 * MoveEnd.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections;

public class LANGame : TGame {

    /// <summary>
    /// Only the server sets this, from Throw until ThrowEnded, and it drives the cowry broadcast on
    /// each physics step.
    /// </summary>
    private bool syncCowries;
    /// <summary>
    /// AfterUpdate arms this while a move is running, and Update clears it when it sends the game
    /// info request.
    /// </summary>
    private bool waitForUpdate;

	// Use this for initialization
	void Start ()
    {
        Mode = GameMode.LAN;
        Initialize();
        if (LAN.IsClientOnly)
        {
            // A client-only instance takes cowry state from the server instead of running it
            // locally, then asks for the current game info.
            CowryMan.SyncFromServer(true);
            LAN.Functions.SendGameInfoRequest();

        }
        else if (LAN.IsServer)
        {
            StartCoroutine("HoldStartGame");
        }

	}
	
	// Update is called once per frame
	void Update ()
    {
        if (Stage == GameCycle.WaitForThrow)
        {
            WaitForThrow();
        }
        else if (Stage == GameCycle.WaitForThrowEnd)
        {
            WaitForThrowEnd();
        }
        else if (Stage == GameCycle.WaitForSelection)
        {
            WaitForSelection();
        }
        else if (Stage == GameCycle.WaitForMoveEnd)
        {
            WaitForMoveEnd();
        }

        // This fires once for each armed move, because the flag is cleared before sending and
        // later frames at MoveEnd send nothing more.
        if (waitForUpdate && Stage == GameCycle.MoveEnd)
        {
            waitForUpdate = false;
            LAN.Functions.SendGameInfoRequest();
        }
	}

    void FixedUpdate()
    {
        if (syncCowries)
        {
            LAN.Functions.BroadcastSyncCowries();
        }
    }

    #region Server Side Networking Only
    IEnumerator HoldStartGame()
    {
        yield return new WaitForSeconds(2);
        //start game
        StartGame();
    }
    #endregion

    public override void SpawnPlayers()
    {
        // Each of the four slots maps to a fixed colour, path, cowry anchor and index (0 Red, 1
        // Green, 2 Blue, 3 Yellow). Slots that already hold a player or are set to None are
        // skipped, so a repeated call only adds the missing players.
        if (LAN.Slots[0].Player == null && LAN.Slots[0].PType != PlayerType.None)
        {
            bool remote = false;
            // A slot whose IP differs from this machine's LAN address is spawned as remote. Pawn
            // clicks ignore remote players, and so do this class's send calls.
            if (TLANManager.GetLANIpAddress() != LAN.Slots[0].IP)
            {
                remote = true;
            }
            var player = Spawn(new PlayerSelections(LAN.Slots[0].PType, PlayerColor.Red, LAN.Slots[0].NickName)
                  , GameObject.Find("__RedPath__").GetComponent<PlayerPath>(), 0
                  , GameObject.Find("__CowryLocRed__").transform, remote);
            player.LANIP = LAN.Slots[0].IP;
             LAN.Slots[0].Player = player;
        }
        if (LAN.Slots[1].Player == null && LAN.Slots[1].PType != PlayerType.None)
        {
            bool remote = false;
            if (TLANManager.GetLANIpAddress() != LAN.Slots[1].IP)
            {
                remote = true;
            }
            var player = Spawn(new PlayerSelections(LAN.Slots[1].PType, PlayerColor.Green, LAN.Slots[1].NickName)
                  , GameObject.Find("__GreenPath__").GetComponent<PlayerPath>(), 1
                  , GameObject.Find("__CowryLocGreen__").transform, remote);
            player.LANIP = LAN.Slots[1].IP;
            LAN.Slots[1].Player = player;
        }
        if (LAN.Slots[2].Player == null && LAN.Slots[2].PType != PlayerType.None)
        {
            bool remote = false;
            if (TLANManager.GetLANIpAddress() != LAN.Slots[2].IP)
            {
                remote = true;
            }
            var player = Spawn(new PlayerSelections(LAN.Slots[2].PType, PlayerColor.Blue, LAN.Slots[2].NickName)
                  , GameObject.Find("__BluePath__").GetComponent<PlayerPath>(), 2
                  , GameObject.Find("__CowryLocBlue__").transform, remote);
            player.LANIP = LAN.Slots[2].IP;
            LAN.Slots[2].Player = player;
        }
        if (LAN.Slots[3].Player == null && LAN.Slots[3].PType != PlayerType.None)
        {
            bool remote = false;
            if (TLANManager.GetLANIpAddress() != LAN.Slots[3].IP)
            {
                remote = true;
            }
            var player = Spawn(new PlayerSelections(LAN.Slots[3].PType, PlayerColor.Yellow, LAN.Slots[3].NickName)
                  , GameObject.Find("__YellowPath__").GetComponent<PlayerPath>(), 3
                  , GameObject.Find("__CowryLocYellow__").transform, remote);
            player.LANIP = LAN.Slots[3].IP;
            LAN.Slots[3].Player = player;
        }
    }

    public override void DataUpdate()
    {
        // Only the server pushes gameplay info to every connection and goes on to LoopPoint. On a
        // client, the call only sets the stage.
        Stage = GameCycle.DataUpdate;
        if (LAN.IsServer)
        {
            foreach (NetworkConnection conn in NetworkServer.connections)
            {
                LAN.Functions.TargetSendGamePlayInfo(conn);
            }

            LoopPoint();
        }

        
    }

    public override void LoopPoint()
    {
        base.LoopPoint();
    
    }

    public override void Throw()
    {
        base.Throw();
        if (LAN.IsServer)
        {
            // The server keeps broadcasting cowry state every FixedUpdate until ThrowEnded clears
            // this.
            syncCowries = true;
        }

        // Only the machine that owns the current player sends. A client-only instance asks the
        // server to throw, and the server announces the throw.
        if (!WhosTurn.IsRemotePlayer)
        {
            if (LAN.IsClientOnly)
            {
                LAN.Functions.SendThrowRequest();
            }

            if (LAN.IsServer)
            {
                LAN.Functions.SendThrow();
            }
        }
        
        
    }

    public override void ThrowEnded(int result)
    {
        base.ThrowEnded(result);
        // This is true only on the server during a throw, so only the server broadcasts the
        // result. Clearing it afterwards stops the FixedUpdate sync.
        if (syncCowries)
        {
            LAN.Functions.BroadCastTriggerThrowEnd(result);
        }

        if (LAN.IsServer)
        {
            syncCowries = false;
        }
    }


    public override void PawnSelected(Pawn pawn)
    {
        base.PawnSelected(pawn);

        // This mirrors Throw: the owning client requests the selection and the server broadcasts
        // it. Selections by remote players are not sent again.
        if (!WhosTurn.IsRemotePlayer)
        {
            if (LAN.IsServer)
            {
                LAN.Functions.BroadcastPawnSelected(pawn);
            }

            if (LAN.IsClientOnly)
            {
                LAN.Functions.SendPawnSelectRequest(pawn);
            }
        }  
    }

    void OnPlayerDisconnected(NetworkPlayer player)
    {
    }

    public override void  AfterUpdate()
    {
        base.AfterUpdate();
        // Arms the post-move game info request that Update picks up.
        if (this.Stage == GameCycle.WaitForMoveEnd)
        {
            waitForUpdate = true;
        }
    }

    public override void  EndGame()
    {
       base.EndGame();
       
       // The LAN session is closed after the base end-of-game handling.
       LAN.Disconnect();
    }
}
