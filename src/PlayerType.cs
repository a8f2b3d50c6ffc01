/*
 * Who controls a player; Human is 0 and so the default, and None is last.
 */
using UnityEngine;




// PLAYERTYPE



public enum PlayerType

{

	Human,

	

	AI,

	

	None

	

}
