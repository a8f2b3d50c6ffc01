/*
 * The states a normal die passes through: thrown, resting, or disabled.
 */
using UnityEngine;




// FOR THE NORMAL DICE ENUM



public enum DiceState

{

	Thrown,

	Resting,

	Disabled

}
