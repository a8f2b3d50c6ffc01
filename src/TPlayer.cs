/*
 * Drives one player's turn in a board game played with cowries: starting a throw, listing which
 * pawns the last result lets move, letting a local human or the built-in AI pick one, and walking
 * that pawn along the player's path one zone per idle animation cycle. Players register in a
 * static ID lookup on Awake. Pawnselected hands the choice to Game.PawnSelected. MovePawn sets
 * State to Traveling, so Update advances the pawn until EndTravel resolves kills, end-zone
 * completion and score.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TPlayer : TBehaviour
{

    #region "Events"

    /// <summary>
    /// Static, so one subscriber hears score changes for every player; it fires on each assignment
    /// to score, even when the value is unchanged.
    /// </summary>
    public static Action<TPlayer, float> ScoreUpdated;

    #endregion

    #region "Member"

    public int ID;
    /// <summary>
    /// Shared by all players; Awake takes the next free value, while ChangeID can place players on
    /// any key.
    /// </summary>
    private static int NextID = 0;
    public PlayerType Type;
    public PlayerColor PColor;
    public PlayerPath Path;
    public bool IsRemotePlayer;
    public bool IsPrimaryPlayer;
    public Transform ThrowLocation;
    public List<Pawn> Pawns = new List<Pawn>();
    public bool IsKilled;
    public List<Pawn> KilledPawns = new List<Pawn>();
    public bool IsFineshed;
    public int Turns;
    public PlayerState State;
    public int turnKills;
    public bool GotKilled;
    public string Name = string.Empty;
    public int Rank;
    /// <summary>
    /// Steps still to spend this turn: releasing a pawn costs one and each hop in Travel costs one,
    /// and AIThink measures kill and danger distances with it.
    /// </summary>
    public int ResultPoints;
    private float _score = 0f;
    public int LongWaiting;
    public string LANIP;

    #endregion

    #region "Properties"

    public float score
    {
        get
        {
            return _score;
        }
        set
        {
            _score = value;
            if (ScoreUpdated != null)
                ScoreUpdated(this, _score);
        }
    }

    public int completedPawns
    {
        get
        {
            int completed = 0;
            foreach (Pawn p in Pawns)
            {
                if (p.IsCompleted) completed++;
            }
            return completed;
        }
    }

    public bool IsMyTurn
    {
        get
        {
            if (Game.WhosTurn == this)
                return true;

            return false;
        }

    }

    #endregion

    #region "Collection"
    private static Dictionary<int, TPlayer> __Collection = new Dictionary<int, TPlayer>();

    public static TPlayer GetByID(int id)
    {
        if (__Collection.ContainsKey(id)) return __Collection[id];
        return null;
    }
    #endregion

    private void Awake()
    {
        // IDs that ChangeID has already given out are skipped, so Add always finds a free key.
        while (__Collection.ContainsKey(NextID)) NextID += 1;
        ID = NextID;
        NextID += 1;
        __Collection.Add(ID, this);
    }

    /// <summary>
    /// The old ID entry is dropped when it still maps to this player, so a player is listed under
    /// one key.
    /// </summary>
    public void ChangeID(int id)
    {
        if (GetByID(ID) == this) __Collection.Remove(ID);
        ID = id;
        if (__Collection.ContainsKey(id))
            __Collection[id] = this;
        else
            __Collection.Add(id, this);
    }

    // Update is called once per frame
    private void Update()
    {
        switch (State)
        {
            case PlayerState.Traveling:
                {
                    Travel();
                    return;
                }
        }
    }

    /// <summary>
    /// Removes whatever entry sits under the current ID, so after ChangeID it is the new key that
    /// is dropped.
    /// </summary>
    void OnDestroy()
    {
        __Collection.Remove(ID);
    }

    /// <summary>
    /// Remote players do nothing here. A local human gets the throw UI, and any other type throws
    /// by itself after the 0.75 second HoldForThrow delay.
    /// </summary>
    public void Play()
    {
        if (IsRemotePlayer) return;

        if (Type == PlayerType.Human && !IsRemotePlayer)
        {
            Game.HudMan.ThrowUI.Show();
            return;
        }

        // The string has to match the coroutine's method name; renaming HoldForThrow without
        // changing it stops the automatic throw.
        StartCoroutine("HoldForThrow");
    }

    IEnumerator HoldForThrow()
    {
        yield return new WaitForSeconds(0.75f);
        Throw();
    }

    public void Throw()
    {
        if (IsMyTurn)
            Game.Throw();
    }

    /// <summary>
    /// Recomputes movablePawns first, because Pawnselected and AIThink both read that cached list.
    /// A remote human gets neither pointers nor an AI choice here.
    /// </summary>
    public void SelectPawnToMove()
    {
        State = PlayerState.Thinking;
        ListMovablePawns();
        if (Type == PlayerType.Human && !IsRemotePlayer)
        {
            ActivatePointers(movablePawns, true);
            return;
        }

        if (Type == PlayerType.AI)
        {
            Pawnselected(AIThink());
        }
    }

    /// <summary>
    /// Ignored unless it is this player's turn and p is in the list from the last ListMovablePawns
    /// call, so clicks on other pawns or out of turn do nothing.
    /// </summary>
    public void Pawnselected(Pawn p)
    {
        if (IsMyTurn && movablePawns.Contains(p))
        {
            if (Type == PlayerType.Human && !IsRemotePlayer)
            {
                ActivatePointers(movablePawns, false);
            }
            Game.PawnSelected(p);
        }
    }



    /// <summary>
    /// A released pawn walks ResultPoints zones forward along Path; an unreleased one is released
    /// instead, which moves it only to the zone at path index 1.
    /// </summary>
    public void MovePawn(Pawn p)
    {
        if (p.IsRealeased)
        {
            StartTravel(p, Path.Points[p.LocationPathIndex + ResultPoints].GetComponent<Zone>());
        }
        else
            ReleasePawn(p);
    }


    public void Reset()
    {
        foreach (Pawn p in Pawns)
            p.Reset();
    }

    private List<Pawn> movablePawns = new List<Pawn>();
    /// <summary>
    /// A released, unfinished pawn can move when the zone LastCowryResult steps ahead exists on the
    /// path and is either safe or holds none of this player's pawns. An unreleased pawn can move
    /// only when the result is in GameSettings.SpecialResult. Example: at index 5 with a result of
    /// 3 on a 10-point path, zone 8 is checked.
    /// </summary>
    public List<Pawn> ListMovablePawns()
    {
        List<Pawn> movable = new List<Pawn>();
        foreach (Pawn p in Pawns)
        {
            if (p.IsRealeased)
            {
                if (!p.IsCompleted)
                {
                    if (p.LocationPathIndex + Game.LastCowryResult < Path.Points.Count)
                    {
                        Zone z = Path.Points[p.LocationPathIndex + Game.LastCowryResult].GetComponent<Zone>();
                        if (z.IsSafeZone)
                        {
                            movable.Add(p);
                            continue;
                        }
                        else
                        {
                            if (!HasOwnPawnOn(z))
                                movable.Add(p);
                            continue;
                        }
                    }
                }
            }
            else
            {
                if ((GameSettings.SpecialResult.Contains(Game.LastCowryResult)))
                {
                    movable.Add(p);
                }
            }
        }

        movablePawns = movable;
        return movable;
    }

    public void ReleasePawn(Pawn p)
    {
        p.IsRealeased = true;
        ResultPoints -= 1;
        StartTravel(p, Path.Points[1].GetComponent<Zone>());
    }

    private Pawn travelingPawn;
    private Zone travelZone;
    private List<Transform> travelpoints = new List<Transform>();
    /// <summary>
    /// Queues every path point after the pawn's current index up to and including the target's
    /// index; for example, start 2 and target 5 queue points 3, 4 and 5. A target earlier on the
    /// path, or not on it, queues nothing, and Travel then ends the move on the next idle frame.
    /// </summary>
    public void StartTravel(Pawn pawn, Zone zone)
    {
        travelingPawn = pawn;
        travelZone = zone;

        travelpoints.Clear();
        int start = pawn.LocationPathIndex;
        int end = Path.Points.IndexOf(zone.transform);
        for (int i = start + 1; i <= end; i++)
            travelpoints.Add(Path.Points[i]);

        // Snaps the pawn to its current zone's centre, undoing any ReArrngePawns offset before
        // hopping starts.
        pawn.transform.position = pawn.LocationZone.transform.position;
        pawn.Shadow.SetActive(true);

        State = PlayerState.Traveling;
    }

    /// <summary>
    /// Runs every frame while Traveling but acts only when animator layer 0 is in Idle, so each hop
    /// waits for the previous Jump or Kill animation to return to Idle.
    /// </summary>
    public void Travel()
    {
        Animator animator = travelingPawn.GetComponent<Animator>();
        if (animator.GetCurrentAnimatorStateInfo(0).IsName("Idle"))
        {
            if (travelpoints.Count > 0)
            {
                travelingPawn.Shadow.SetActive(true);
                travelingPawn.transform.LookAt(travelpoints[0].position);

                // Only the final hop can kill. Landing on a non-safe zone that already holds a
                // pawn plays Kill and Dead and switches to the killcam, placed at the victim's
                // pose and pushed 2 units along its forward axis.
                if (travelpoints.Count == 1 && !travelZone.IsSafeZone && travelZone.Pawns.Count > 0)
                {
                    animator.SetTrigger("Kill");
                    travelZone.Pawns[0].GetComponent<Animator>().SetTrigger("Dead");
                    Game.HudMan.Maincam.SetActive(false);
                    var killcam = Game.HudMan.Killcam;
                    killcam.transform.position = travelZone.Pawns[0].transform.position;
                    killcam.transform.rotation = travelZone.Pawns[0].transform.rotation;
                    killcam.transform.position = killcam.transform.position + killcam.transform.forward * 2f;
                    killcam.SetActive(true);
                    Game.HudMan.SafeScreen.SetActive(true);
                }
                else
                {
                    animator.SetTrigger("Jump");
                }

                // Charged per hop, so a walk of three zones lowers ResultPoints by three.
                ResultPoints -= 1;

                travelpoints.RemoveAt(0);

            }
            else
            {
                EndTravel(travelingPawn, travelZone);
            }
        }
    }

    private void EndTravel(Pawn pawn, Zone zone)
    {
        pawn.Shadow.SetActive(false);
        pawn.UpdateLocation(zone);

        // The killcam view from Travel is undone before Game.KillPawn, which gets the zone's pawn
        // at index 0 as victim once the zone's list holds more than one pawn after UpdateLocation.
        if (!zone.IsSafeZone)
        {
            if (zone.Pawns.Count > 1)
            {
                var killcam = Game.HudMan.Killcam;
                killcam.SetActive(false);
                Game.HudMan.Maincam.SetActive(true);
                Game.HudMan.SafeScreen.SetActive(false);

                Game.KillPawn(pawn, zone.Pawns[0]);
            }
        }


        zone.ReArrngePawns();

        // Reaching the end zone adds 200 score, which raises ScoreUpdated, and lifts the pawn to a
        // random height of 100 to 500. State stays Presentation until the liberation animation
        // calls OnPawnLiberationCompleted.
        if (zone.IsEndZone)
        {
            score += 200f;
            pawn.IsCompleted = true;
            pawn.transform.position = new Vector3(0, UnityEngine.Random.Range(100f, 500f), 0);
            if (completedPawns >= GameSettings.NUM_PAWNS_PER_PLAYER)
            {
                IsFineshed = true;
            }

            State = PlayerState.Presentation;
            HudManager.Instance.liberation.Play(OnPawnLiberationCompleted);
        }
        else
        {
            State = PlayerState.Idle;
        }
    }

    public void OnPawnLiberationCompleted()
    {
        State = PlayerState.Idle;
    }

    private bool HasOwnPawnOn(Zone zone)
    {
        foreach (Pawn p in Pawns)
        {
            if (p.LocationZone.index == zone.index)
            {
                return true;
            }
        }

        return false;
    }

    public List<Pawn> GetUnreleasedPawns()
    {
        List<Pawn> unreleased = new List<Pawn>();
        foreach (Pawn p in Pawns)
        {
            if (!p.IsRealeased)
                unreleased.Add(p);
        }
        return unreleased;
    }

    public void ActivatePointers(List<Pawn> pawns, bool state)
    {
        foreach (Pawn p in pawns)
            p.Pointer.SetActive(state);
    }

    /// <summary>
    /// Assumes movablePawns is not empty, and scores released pawns only. Each score starts from
    /// the pawn's path index. It gains 80 for a kill ResultPoints ahead and 40 more if
    /// LastCowryResult is in SpecialResult. It gains the current zone's danger when that zone is
    /// unsafe, and 30 for a safe landing LastCowryResult ahead. It loses the danger of the zone
    /// ResultPoints ahead. Example: index 10 with a kill and a special result totals 130 before the
    /// danger terms.
    /// </summary>
    public Pawn AIThink()
    {
        Pawn selected = movablePawns[0];
        string info = Name + ">>\n---------------------\n";
        foreach (Pawn p in movablePawns)
        {
            info += "\nID: " + p.ID.ToString() + " ";
            p.SelectionPoints = p.LocationPathIndex;
            info += "Distance = " + p.LocationPathIndex.ToString();

            if (p.IsRealeased)
            {
                if(GetDirectKill(p, ResultPoints) != null)
                {
                    p.SelectionPoints += 80;
                    info += "DirectKill = 80 ";

                    if (GameSettings.SpecialResult.Contains(Game.LastCowryResult))
                    {
                        p.SelectionPoints += 40;
                        info += "DirectKill With ExtraTurn = 40 ";
                    }
                }

                if (!p.LocationZone.IsSafeZone)
                {
                    int checkpoint = p.LocationPathIndex;
                    if (checkpoint < p.Player.Path.Points.Count-1)
                    {
                        Zone z = p.Player.Path.Points[checkpoint].GetComponent<Zone>();
                        int danger = CalcFirstLevelDanger(p, z);
                        p.SelectionPoints += danger;
                        info += " Danger: " + danger.ToString();
                    }
                }

                int neckpoint = p.LocationPathIndex+ Game.LastCowryResult;
                if (neckpoint < p.Player.Path.Points.Count-1)
                {
                    Zone nz = p.Player.Path.Points[neckpoint].GetComponent<Zone>();
                    if (nz.IsSafeZone)
                    {
                        p.SelectionPoints += 30;
                        info += "SafeZone: 30 ";
                    }
                }

                // Check level two danger ...
                neckpoint = p.LocationPathIndex + ResultPoints;
                if (neckpoint < p.Player.Path.Points.Count-1)
                {
                    Zone nz = p.Player.Path.Points[neckpoint].GetComponent<Zone>();

                    if (!nz.IsSafeZone)
                    {
                        int nzDanger = CalcFirstLevelDanger(p, nz);
                        p.SelectionPoints -= nzDanger;
                        info += " After Danger: " + nzDanger.ToString();
                    }
                }

                info += " Total : " + p.SelectionPoints.ToString();
                if (selected.SelectionPoints < p.SelectionPoints)
                {
                    selected = p;
                    continue;
                }

                // Random.Range with int bounds excludes the upper bound, so r is 0 or 1 and a tie
                // replaces the current pick half the time.
                if (selected.SelectionPoints == p.SelectionPoints)
                {
                    int r = UnityEngine.Random.Range(0, 2);
                    if (r == 1) selected = p;
                    continue;
                }

            }
        }

        info += "\nSelected : " + selected.ID.ToString();

        // With a special result and a best score under 18, the first unreleased movable pawn is
        // returned instead, and the debug text is not printed.
        if (GameSettings.SpecialResult.Contains(Game.LastCowryResult) && selected.SelectionPoints < 18)
        {
            foreach (Pawn p in movablePawns)
            {
                if (!p.IsRealeased)
                    return p;
            }
        }

        print(info);
        return selected;
    }

    /// <summary>
    /// Looks distance steps ahead on the pawn's own path. The last path point is never checked, and
    /// only a non-safe zone whose first pawn belongs to another player counts.
    /// </summary>
    public Pawn GetDirectKill(Pawn pawn, int distance)
    {
        int checkpoint = pawn.LocationPathIndex + distance;
        if (checkpoint < pawn.Player.Path.Points.Count - 1)
        {
            Zone z = pawn.Player.Path.Points[checkpoint].GetComponent<Zone>();
            if (!z.IsSafeZone && z.Pawns.Count > 0 && z.Pawns[0].Player != pawn.Player)
            {
                return z.Pawns[0];
            }
        }
        return null;
    }

    /// <summary>
    /// Adds 30 for each distance, from 1 to NUM_COWRIES plus NUM_COWRIES times 2, at which a
    /// released enemy pawn reaches dest on its own path. checkedOrigin is reset per player, so two
    /// pawns of one player both 3 away add 30, while pawns of two different players add 60.
    /// </summary>
    public int CalcFirstLevelDanger(Pawn pawn, Zone dest)
    {
        int danger = 0;

        foreach (TPlayer p in Game.PlayingPlayers)
        {
            if (p != pawn.Player)
            {
                var checkedOrigin = new List<int>();
                foreach (Pawn enemyPawn in p.Pawns)
                {
                    if (enemyPawn.IsRealeased)
                    {
                        for (int i = 1; i <= GameSettings.NUM_COWRIES; i++)
                        {
                            if (!checkedOrigin.Contains(i) && enemyPawn.LocationPathIndex + i == enemyPawn.Player.Path.Points.IndexOf(dest.transform))
                            {
                                checkedOrigin.Add(i);
                                danger += 30;
                            }
                        }
                        int maxResult = GameSettings.NUM_COWRIES * 2;
                        if (!checkedOrigin.Contains(maxResult) && enemyPawn.LocationPathIndex + maxResult == enemyPawn.Player.Path.Points.IndexOf(dest.transform))
                        {
                            checkedOrigin.Add(maxResult);
                            danger += 30;
                        }
                    }
                }
            }
        }

        return danger;
    }

    public int CalculateFirstLevelDangerAM()
    {
        return 0;
    }

}
