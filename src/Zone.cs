/*
 * Zones are the path spaces pawns stand on; each registers in a static lookup by its serialized
 * index and lays out the pawns sharing it in a ring.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

public class Zone : TBehaviour {

    #region "Member"
    public int index;
    public bool IsSafeZone;
    public bool IsEndZone;
    public List<Pawn> Pawns;
    #endregion

    #region "Collection"
    private static Dictionary<int, Zone> __Collection = new Dictionary<int, Zone>();

    public static Zone GetByID(int id)
    {
        if (__Collection.ContainsKey(id)) return __Collection[id];
        return null;
    }
    #endregion

    #region "Unity Messages"

    // Use this for initialization
    void Awake()
    {
        // Dictionary.Add throws if two zones share an index, so index has to be unique among
        // loaded zones.
        __Collection.Add(index, this);
    }

    void OnDestroy()
    {
        __Collection.Remove(index);
    }
    void Start ()
    {
    }
	
	// Update is called once per frame
	void Update ()
    {
	}
    #endregion
    public void ReArrngePawns()
    {
        if (IsEndZone) return;
        if (Pawns.Count <= 1) return;
        // Integer division spreads pawns evenly on a ring of radius 0.35. Even counts start at 45
        // degrees, so four pawns sit at 45, 135, 225 and 315.
        int angleStep = 360 / Pawns.Count;
        int angle = 0;

        if (Pawns.Count % 2 == 0) angle = 45;

        foreach (Pawn p in Pawns)
        {
            Vector3 pos = new Vector3();
            pos.x = transform.position.x + 0.35f * Mathf.Cos(Mathf.Deg2Rad * angle);
            pos.z = transform.position.z + 0.35f * Mathf.Sin(Mathf.Deg2Rad * angle);
            pos.y = transform.position.y;

            p.transform.position = pos;

            angle = angle + angleStep;
        }
    }
}
