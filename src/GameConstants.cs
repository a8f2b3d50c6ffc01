/*
 * Holds the shared string keys for scene names, sound clip names and an initializer name; a sound
 * name must match the Name of an SFXPlayer clip entry to play.
 */
using UnityEngine;


public class GameConstants
{
	public const string Initializers = "Initializers";

	public const string GameSceneName = "GameRoom";
	public const string MenuSceneName = "Menu";

	public const string PawnJumpSoundName = "PawnJump";
	public const string PawnKillKickSoundName = "PawnKillKick";
	public const string PawnDeadSoundName = "PawnDead";
	public const string CowriesSoundName = "Cowries";
	public const string ExtraTurnSoundName = "ExtraTurn";

	public const string ButtonClick01 = "ButtonClick01";
}
