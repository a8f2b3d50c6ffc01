/*
 * Stores one player's setup: control type, pawn model index, color and display name; both
 * constructors start with pawn model 0.
 */
using UnityEngine;

public class PlayerSelections
{
    public PlayerType Type;
    public int PawnModel;
	public PlayerColor PColor;
	public string Name;

    public PlayerSelections()
    {
        Type = PlayerType.AI;
        PawnModel = 0;
    }

    public PlayerSelections(PlayerType type, PlayerColor color, string name)
    {
        Type = type;
        PawnModel = 0;
		PColor = color;
		Name = name;
    }
}
