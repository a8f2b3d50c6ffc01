/*
 * Names where a cowry is in a throw: thrown, resting, or out of play.
 */
using UnityEngine;




// STATE OF COWRY IN THE THROWER / MODEL COMPONENTs



public enum CowryState
{

	Hidden,                              // The cowry is out of the game as it played all turns

	Throwed,

	Resting

}
