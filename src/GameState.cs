/*
 * Tracks the app from loading, through the menu, play, pause and completion, to restart. Paused
 * and Hold both keep the current game, and differ by whether the pause menu is open.
 */
using UnityEngine;




public enum GameState

{


	Initializing,				// The game is loading fonts, sounds and preferences, ads, analytics ...

	ReadyToStart,            	// Done loading, game is at menu state. First launch

	OnGoing,					// Current game in progress

	Paused,						// Current game in progress, lost focus, no pause menu

	Hold,						// Current game in progress, pause 

	Completed,                  // Finished the game succesfully

	Ended,						// After game completed

	Restarting					// Restarting Game (after previously completed)



}
