/*
 * Shows the turn banner when play passes to an AI or remote player, and listens to
 * TGame.OnPassToNextPlayer only while enabled. Show picks the sprite index and label from the
 * current player's color, falling back to Red and index 0, and labels Yellow as Violet.
 */
using UnityEngine;


using System;

using System.Collections.Generic;

using UnityEngine.UI;



public class WhosTurn : HudSlider
{
	public Text MessageText;

	public List<Sprite> Colors = new List<Sprite>();


	void OnEnable()
	{
		TGame.OnPassToNextPlayer += OnPassToNextPlayer;
	}


	void OnDisable()
	{
		TGame.OnPassToNextPlayer -= OnPassToNextPlayer;
	}


	void OnPassToNextPlayer(TPlayer tp)
	{
		if(tp.Type == PlayerType.AI || tp.IsRemotePlayer)
			Show();
	}



	public override void Show()
	{
		string Message = "Red's Turn";
		int colorSelection = 0;

		if(Game.WhosTurn.PColor == PlayerColor.Green)
		{
			colorSelection = 1;
			Message = "Green's Turn";

		}

		else if(Game.WhosTurn.PColor == PlayerColor.Blue)
		{
			colorSelection = 2;
			Message = "Blue's Turn";

		}

		else if(Game.WhosTurn.PColor == PlayerColor.Yellow)
		{
			colorSelection = 3;
			Message = "Violet's Turn";

		}

		GetComponent<Image>().sprite = Colors[colorSelection];

		MessageText.text = Message;

		StartCoroutine("ShowHud");
	}
}
