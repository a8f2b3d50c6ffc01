/*
 * The fixed values 0 to 3 are used as indexes into the turn-color sprite lists.
 */
using UnityEngine;




public enum PlayerColor

{

	Red = 0,

	

	Green = 1,

	

	Blue = 2,

	

	Yellow = 3

	

}
