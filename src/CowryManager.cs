/*
 * Drives a cowry throw through a small state cycle. Initialize spawns the cowry bodies, and Throw
 * scatters and launches them and sets Throwed. Update then waits until every body is nearly still
 * or the timeout passes. A result preset through SetThrowWithResult is reported at once. Otherwise
 * EndThrow moves to Resting, and the next Update counts the face-down cowries with
 * CalculateResult, reports them to Game.ThrowEnded and hides. While server sync is on, the bodies
 * are kinematic, Throw applies no forces and Update never ends the throw by itself.
 */
using UnityEngine;
using System.Collections.Generic;

public class CowryManager : TBehaviour
{
    public Transform CowryRed;
    public Transform CowryGreen;
    public Transform CowryBlue;
    public Transform CowryYellow;

	public CowryState State;

    public List<Rigidbody> Cowries = new List<Rigidbody>();

    /// <summary>
    /// Preset result for the next settle; -1 means none, and only values above zero are used, so 0
    /// also counts as none.
    /// </summary>
    private int throwWithResult = -1;

    public int LastResult;
    /// <summary>
    /// Compared with Time.time, which follows Time.timeScale: with ThrowTimeOut 5 and GamePlaySpeed
    /// 2 the throw ends after about 2.5 real seconds.
    /// </summary>
    private float throwendtime;

    private bool syncFromServer;

	// Update is called once per frame
	void Update ()
    {
        if (State == CowryState.Throwed)
        {
            if (!syncFromServer)
            {
                int settledCount = 0;

                foreach (var item in Cowries)
                {
                    if (item.velocity.magnitude < 0.15f)
                    {
                        if (item.angularVelocity.magnitude < 0.15f)
                        {
                            ++settledCount;
                        }
                    }
                }

                // An empty Cowries list counts as settled at once, since 0 equals 0.
                if (settledCount == Cowries.Count || Time.time > throwendtime)
                {
                    if (throwWithResult > 0)
                    {
                        EndThrowWithResult(throwWithResult);
                    }
                    else
                    {
                        EndThrow();
                    }
                }
            }
        }
        else if (State == CowryState.Resting)
        {
            // Resting lasts one frame: the result is read here and the state moves to Hidden, so
            // it is reported once.
            LastResult = CalculateResult();
            Game.ThrowEnded(LastResult);
            State = CowryState.Hidden;
        }
	}

    public void Initialize()
    {
        for (int i = 0; i < GameSettings.NUM_COWRIES; i++)
        {
            GameObject cowry = Instantiate(TAssetMarket.Instance.CowryModels[0]);
            cowry.transform.parent = transform;
            Cowries.Add(cowry.GetComponent<Rigidbody>());
        }
    }

    public void Throw(Transform point)
    {
        Time.timeScale = GameSettings.GamePlaySpeed;

        if (!syncFromServer)
        {
            var forward = point.forward;

            foreach (var item in Cowries)
            {
                var offset = new Vector3(Random.Range(-2f, 2f), Random.Range(-2f, 2f), Random.Range(-2f, 2f));
                item.transform.position = point.position + offset;
            }

            //  the last x and z forces are multiplied by the player forward
            // so that the cowries are always thrown in the direction of the player.
            foreach (var item in Cowries)
            {
                // Integer Random.Range excludes its upper bound, so each spin component is 500 to
                // 1399.
                Vector3 spin = new Vector3(Random.Range(500, 1400), Random.Range(500, 1400), Random.Range(500, 1400));
                item.angularVelocity = spin;
                Vector3 force = new Vector3(Random.Range(13, 15) * forward.x, Random.Range(-5, -10), Random.Range(13, 15) * forward.z);
                item.AddForce(force, ForceMode.Impulse);
            }
        }
        GameManager.sfxPlayer.Play(GameConstants.CowriesSoundName, 0.2f);

        throwendtime = Time.time + GameSettings.ThrowTimeOut;

        State = CowryState.Throwed;
    }

    public void SetThrowWithResult(int result)
    {
        throwWithResult = result;
    }

    public void EndThrow()
    {
        Time.timeScale = 1.0f;
        State = CowryState.Resting;
    }

    public void EndThrowWithResult(int result)
    {
        Time.timeScale = 1.0f;
        LastResult = result;
        Game.ThrowEnded(result);
        State = CowryState.Hidden;
        throwWithResult = -1;
    }

    public void SyncFromServer(bool enable)
    {
        foreach (var item in Cowries)
        {
            item.isKinematic = enable;
        }

        syncFromServer = enable;
    }

    public int CalculateResult()
    {
        var result = 0;
        foreach (var item in Cowries)
        {
            if(Vector3.Dot(item.transform.up, Vector3.up) < 0)
            {
                result++;
            }
        }

        // Having no face-down cowry scores twice the cowry count, so 4 cowries all face up give 8
        // instead of 0.
        if(result == 0) result = Cowries.Count * 2;
        return result;
    }
}
