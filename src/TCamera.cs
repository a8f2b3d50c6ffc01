/*
 * Drives the camera in LateUpdate according to CamMode. UserMode orbits Target at UserDistance
 * using one-finger drags, FollowMode sits behind Follow and looks toward Target, and UserToFollow
 * blends the two positions by blend. All three ease toward their goal through SetCameraLocation,
 * while RollingMode leaves the camera where it is. initialX and initialY hold the orbit yaw and
 * pitch between frames and are seeded from the starting rotation.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class TCamera : MonoBehaviour {
    

    



    public enum CameraState
    {
        Idle, Damp, Trans
    }


    public enum CameraView
    {
        Perspective, Top
    }

    public enum CameraMode
    {
        UserMode, FollowMode, RollingMode, UserToFollow, FollwToUser
    }



    public Transform Target;
    public Transform Follow;

    public float UserDistance = 120;
    public float RollDistance = 60;
    public float FollowDistance = 30;
    public float FollowHeight = 10;

    public float initialX;
    public float initialY;

    public CameraMode CamMode;
    public float MouseSpeed;
    public float initialYmin = 5;
    public float initialYmax = 75;
    public float blend;

    void Start()
    {
        initialX = transform.eulerAngles.y;
        initialY = transform.eulerAngles.x;
    }


    void LateUpdate()
    {
        if (CamMode == CameraMode.UserToFollow)
        {
            // blend is clamped to 0..1. Rotation switches to the follow rotation as soon as blend
            // is above 0, while position mixes linearly: 0.25 gives 75% of the user position and
            // 25% of the follow position.
            float blend = Mathf.Clamp(this.blend, 0, 1);
            Location user = UserMode(Target.position, UserDistance);
            if (blend <= 0)
            {
                DesiredRotation = user.Rot;
            }
            else
            {
                DesiredRotation = FollowMode().Rot;
            }

            DesiredPostion = (user.Pos * (1 - blend) + FollowMode().Pos * blend);
            SetCameraLocation(true, DesiredPostion, DesiredRotation, 6, 6);
        }

        //for user mode
        if (CamMode == CameraMode.UserMode)
        {
            Location user = UserMode(Target.position, UserDistance);
            SetCameraLocation(true, user.Pos, user.Rot, 2, 2);
        }

        if (CamMode == CameraMode.FollowMode)
        {
            SetCameraLocation(true, FollowMode().Pos, FollowMode().Rot, 2, 2);
        }
        if (CamMode == CameraMode.RollingMode)
        {
            
        }

    }

    void Update()
    {
    }

    /// <summary>
    /// In smooth mode, each Euler angle and coordinate closes a fraction Time.deltaTime × damping
    /// of the remaining gap every frame. With damping 2 at 60 fps that is about 3.3% per frame, so
    /// the camera eases in. LerpAngle takes the short way around 360°.
    /// </summary>
    void SetCameraLocation(bool Smooth, Vector3 Pos, Quaternion Rot, float RotDamping, float PosDamping)
    {
        if (Smooth == true)
        {
            //Rot
            float x = Mathf.LerpAngle(transform.rotation.eulerAngles.x, Rot.eulerAngles.x, Time.deltaTime * RotDamping);
            float y = Mathf.LerpAngle(transform.rotation.eulerAngles.y, Rot.eulerAngles.y, Time.deltaTime * RotDamping);
            float z = Mathf.LerpAngle(transform.rotation.eulerAngles.z, Rot.eulerAngles.z, Time.deltaTime * RotDamping);

            transform.rotation = Quaternion.Euler(x, y, z);

            //Pos.
             x = Mathf.Lerp(transform.position.x, Pos.x, Time.deltaTime * PosDamping);
             y = Mathf.Lerp(transform.position.y, Pos.y, Time.deltaTime * PosDamping);
             z = Mathf.Lerp(transform.position.z, Pos.z, Time.deltaTime * PosDamping);

            transform.position = new Vector3(x, y, z);

        }
        else
        {
            transform.rotation = Rot;
            transform.position = Pos;
        }
       
        
    }


    Location UserMode(Vector3 TargetPos, float Distance)
    {
        Location TargetLocal;
        TargetLocal = new Location();
        

        if (Input.touchCount == 1)
        {
            initialX += Input.touches[0].deltaPosition.x * MouseSpeed * 0.02f;
            initialY += Input.touches[0].deltaPosition.y * MouseSpeed * 0.02f;
        }

        // Pitch stays within initialYmin..initialYmax, which is 5..75 degrees by default.
        initialY = Mathf.Clamp(initialY, initialYmin, initialYmax);
        TargetLocal.Rot = Quaternion.Euler(initialY, initialX, 0);

        // The camera sits Distance back along its view direction. With yaw 0, pitch 0, Distance
        // 120 and Target at the origin, it sits at (0, 0, -120).
        TargetLocal.Pos = (TargetLocal.Rot * new Vector3(0, 0, -Distance)) + TargetPos; //relative

        return TargetLocal;
    }

    Location FollowMode()
    {
        Location TargetLocal;
        TargetLocal = new Location();

        // The rotation looks toward Target from the camera's present position, not from the goal
        // position.
        TargetLocal.Rot = (Quaternion.LookRotation(Target.position - transform.position));

        // The goal lies FollowDistance from Follow on the side away from Target and is then raised
        // by FollowHeight. Follow (0,0,0), Target (0,0,10), distance 30 and height 10 give
        // (0,10,-30). Follow and Target must not coincide, because their distance is a divisor.
        TargetLocal.Pos = Follow.position - FollowDistance / Vector3.Distance(Follow.position, Target.position) * (Target.position - Follow.position);
        TargetLocal.Pos.y = TargetLocal.Pos.y + FollowHeight;

        return TargetLocal;
    }

    void OnTrackDice()
    {
        // LateUpdate has no work for RollingMode, so the camera holds still.
        CamMode = CameraMode.RollingMode;
    }

    void SetUserToFollow()
    {
        blend = 0;
        CamMode = CameraMode.UserMode;
    }

    void SetFollowToUser()
    {
        blend = 1;
        CamMode = CameraMode.FollowMode;
    }


    /// <summary>
    /// Returns the negated signed angle, in degrees, from (0,-1) to the direction of the camera's
    /// xz position. A camera at (1, y, 0) gives atan2(1, 0) = 90° and returns -90.
    /// </summary>
    float GetClockWiseAnglt()
    {
        //!!!must ignore Y axis for this calculatioin as we are considering on a Flat plane
        Vector2 V1 = new Vector2(0, -1);//this is default/initial facing direction
        Vector2 V2 = new Vector2(transform.position.x, transform.position.z);
        V2.Normalize();
        float dot = V1.x * V2.x + V1.y * V2.y;
        float det = V1.x * V2.y - V2.x * V1.y;
        float Angle = Mathf.Atan2(det, dot);

        print(Angle * Mathf.Rad2Deg);
        return -Angle * Mathf.Rad2Deg;
    }
}
