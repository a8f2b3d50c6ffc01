using UnityEngine;

/// <summary>
/// The shell's pose sent with each sync: the other part of MsgSyncCowry.
/// </summary>
public partial class MsgSyncCowry
{
    public Vector3 position;
    public Quaternion rotation;
}
