using UnityEngine;

/// <summary>
/// The camera's target placements: the other part of TCamera.
/// </summary>
public partial class TCamera
{
    /// <summary>
    /// A position and rotation the camera moves toward.
    /// </summary>
    public struct Location
    {
        public Vector3 Pos;
        public Quaternion Rot;
    }

    Vector3 DesiredPostion;
    Quaternion DesiredRotation;
}
