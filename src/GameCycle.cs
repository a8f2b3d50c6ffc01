/*
 * Names the phases of a match in declared order, numbered from 0. Setup runs up to StartGame, then
 * a per-turn cycle goes from LoopPoint through throwing, selecting and moving to TurnEnd, followed
 * by AskPlayerToContinue and EndGame.
 */
using UnityEngine;




public enum GameCycle

{

	/// <summary>

	/// initialize

	/// </summary>

	Initialize,

	

	/// <summary>

	/// spawn players

	/// </summary>

	SpawnPlayers,

	

	/// <summary>

	/// start game

	/// </summary>

	StartGame,

	

	/// <summary>

	/// loop point

	/// </summary>

	LoopPoint,

	

	/// <summary>

	/// set current turn

	/// </summary>

	SetTurnPlayer,

	

	/// <summary>

	/// ask to play

	/// </summary>

	AskToPlay,

	

	/// <summary>

	/// wait for the throw

	/// </summary>

	WaitForThrow,

	

	/// <summary>

	/// wait until slowing down

	/// </summary>

	WaitForThrowEnd,

	

	/// <summary>

	/// throw end

	/// </summary>

	ThrowEnd,

	

	/// <summary>

	/// ask to select

	/// </summary>

	AskToSelect,

	

	/// <summary>

	/// wait for player selection

	/// </summary>

	WaitForSelection,

	

	/// <summary>

	/// ask to move

	/// </summary>

	AskPlayerToMove,

	

	/// <summary>

	/// waiting for move end

	/// </summary>

	WaitForMoveEnd,

	

	/// <summary>

	/// move end

	/// </summary>

	MoveEnd,

	

	/// <summary>

	/// turn end

	/// </summary>

	TurnEnd,

	

	/// <summary>

	/// ask to continue game

	/// </summary>

	AskPlayerToContinue,

	

	/// <summary>

	/// player exit game

	/// </summary>

	EndGame,

	
	

	/// <summary>
	/// ShowScoreBoard and DataUpdate have no summary; they come after EndGame (16), so they take
	/// the values 17 and 18.
	/// </summary>
	ShowScoreBoard,

	DataUpdate

}
