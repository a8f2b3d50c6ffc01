/*
 * The activity a player is in during play; Idle is first, so it is the default.
 */
using UnityEngine;








public enum PlayerState

{

	Idle,



	Throwing,



	Thinking,



	Traveling,



	Presentation

}
