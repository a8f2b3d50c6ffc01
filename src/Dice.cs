/*
 * Gives a die a random spin and a downward-and-forward impulse along world z once, when its Start
 * runs, so physics tumbles it.
 */
using UnityEngine;

[RequireComponent (typeof (Rigidbody))]
public class Dice : TBehaviour
{
    public delegate void DiceEvent (Dice dice);
    // Use this for initialization
    void Start () {
        GetComponent<Rigidbody>().angularVelocity = new Vector3(Random.Range(500, 1400), Random.Range(500, 1400), Random.Range(500, 1400));
        GetComponent<Rigidbody>().AddForce(new Vector3(0, Random.Range(-5, -10), Random.Range(13, 17)), ForceMode.Impulse);
    }
}
