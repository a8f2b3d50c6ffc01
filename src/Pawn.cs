/*
 * A board piece that registers itself in a static ID-to-pawn table on Awake and leaves it on
 * OnDestroy, so other code can find a pawn by ID with GetByID; ChangeID re-keys it. It tracks its
 * zone and its index on its player's path, and it moves between zones through UpdateLocation.
 * Clicks count only when they come from the local human player whose state is Thinking. SetShade
 * tints the model per pawn.
 */
using System.Collections.Generic;
using UnityEngine;

public class Pawn : TBehaviour
{

    public static int NextID = 0;
    private static Dictionary<int, Pawn> __Collection = new Dictionary<int, Pawn>();

    public int ID;
    public bool IsRealeased;
    public bool IsCompleted;
    public Zone LocationZone;
    public int LocationPathIndex;
    public int ShadingIndex;
    public TPlayer Player;
    public GameObject Model;
    public GameObject Pointer;
    public GameObject Shadow;

    public int KillablePoints;
    public int DangerPoints;
    public int AfterMoveDangerPoints;
    public int SelectionPoints;
    

    public AudioClip JumpSound;

    public List<Color> Tints = new List<Color>();
    public List<Texture2D> Textures = new List<Texture2D>();


    #region Statics

    public static Pawn GetByID(int id)
    {
        // Returns null for an unknown id instead of throwing.
        if (__Collection.ContainsKey(id))
        {
            return __Collection[id];
        }
        else return null;
    }

    public static void ClearCollection()
    {
        __Collection.Clear();
    }

    #endregion


    /// <summary>
    /// Overwrites an existing entry for that id, and drops the old id when it still maps to this
    /// pawn.
    /// </summary>
    public void ChangeID(int id)
    {
        if (GetByID(ID) == this) __Collection.Remove(ID);
        ID = id;
        if (__Collection.ContainsKey(id))
        {
            __Collection[id] = this;
        }
        else
        {
            __Collection.Add(id, this);
            
        }
    }

    void Awake()
    {
        // Ids that ChangeID has already given out are skipped, so Add always finds a free key.
        while (__Collection.ContainsKey(NextID)) NextID++;
        // NextID is static and is not reset by ClearCollection, so ids keep rising across games.
        ID = NextID;
        NextID++;

        __Collection.Add(ID, this);
        
    }

    void OnDestroy()
    {
        // Removes by the current ID; ChangeID has already dropped any old one.
        __Collection.Remove(ID);
    }



    public void SetShade(int index)
    {
        ShadingIndex = index;
        Renderer rend = Model.GetComponent<Renderer>();
        MaterialPropertyBlock propertyBlock = new MaterialPropertyBlock();
        rend.GetPropertyBlock(propertyBlock);

        // A property block tints only this renderer and leaves the shared material alone. The
        // index must lie within Tints.
        propertyBlock.SetColor("_Color", Tints[index]);

        rend.SetPropertyBlock(propertyBlock);
 
    }

    void OnMouseDown()
    {
        if(Player.Type == PlayerType.Human && !Player.IsRemotePlayer)
        {
            if (Player.State == PlayerState.Thinking)
            {
                Player.Pawnselected(this);
            }
        }
    }


    public void UpdateLocation(Zone zone)
    {
        transform.position = zone.transform.position;
        // LocationZone must already be set, because the pawn leaves the old zone before joining
        // the new one.
        LocationZone.Pawns.Remove(this);
        LocationZone = zone;
        zone.Pawns.Add(this);
        // IndexOf yields -1 when the zone is not one of this player's path points.
        LocationPathIndex = Player.Path.Points.IndexOf(zone.transform);
        zone.ReArrngePawns();
    }


    public void Reset()
    {
        // Path point 0 serves as the start zone and must carry a Zone component.
        UpdateLocation(Player.Path.Points[0].GetComponent<Zone>());
        IsRealeased = false;
    }

    #region Animation Callbacks

    public void OnJumpEnd()
    {
        GameManager.sfxPlayer.Play(GameConstants.PawnJumpSoundName, pitch: 2);
    }

    public void OnKillKick()
    {
        GameManager.sfxPlayer.Play(GameConstants.PawnKillKickSoundName);
    }

    public void OnDead()
    {
        GameManager.sfxPlayer.Play(GameConstants.PawnDeadSoundName);
    }
    #endregion

}
