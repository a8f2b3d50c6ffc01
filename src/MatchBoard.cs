/*
 * Fills the end-of-match board. Show hides all four colour rows and shows the replay button only
 * in single-player mode. It then sorts the players by ascending Rank and writes each player's
 * score, name and rank into the row of that player's colour.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

public class MatchBoard : TBehaviour {

	public GameObject Red;
	public GameObject Green;
	public GameObject Blue;
	public GameObject Yellow;
	public List<Sprite> Rank = new List<Sprite>();
	public GameObject ReplayButton;

	public void Show()
	{
		Red.SetActive(false);
		Green.SetActive(false);
		Blue.SetActive(false);
		Yellow.SetActive (false);
		if (Game.Mode == GameMode.SinglePlayer)
		{
			ReplayButton.SetActive(true);
		}
		else
		{
			ReplayButton.SetActive(false);
		}
		List<TPlayer> rankedPlayers = Game.Players.OrderBy(player => player.Rank).ToList();
		
		for (int i = 0; i < rankedPlayers.Count; i++)
		{
			GameObject playerStats;
			if (rankedPlayers[i].PColor == PlayerColor.Red)
			{
				playerStats = Red;
			}
			else if (rankedPlayers[i].PColor == PlayerColor.Green)
			{
				playerStats = Green;
			}
			else if (rankedPlayers[i].PColor == PlayerColor.Blue)
			{
				playerStats = Blue;
			}
			else
			{
				playerStats = Yellow;
			}
			
			playerStats.transform.Find("Score").GetComponent<Text>().text = rankedPlayers[i].score.ToString();
			playerStats.transform.Find("NickName").GetComponent<Text>().text = rankedPlayers[i].Name;
			playerStats.transform.Find("Rank").GetComponent<Text>().text = rankedPlayers[i].Rank.ToString();
			// Sibling order follows the sorted list, so the rows stack in rank order. Colours with
			// no player stay hidden.
			playerStats.transform.SetSiblingIndex(i);
			playerStats.SetActive(true);
		}
	}

	/// <summary>
	/// Returns the centre x of slot index when the width is split into div equal slots, measured
	/// from the middle. Example: width 400, div 4, index 0 gives -200 + 100 - 50 = -150.
	/// </summary>
	float GetXPos(int div, int index)
	{
		float sizeX = GetComponent<RectTransform>().sizeDelta.x;
		float containerWidth = sizeX / (div);
		float startOffset = -1 * sizeX / 2;
		return startOffset + (containerWidth * (index + 1) - (containerWidth / 2));
	}
}
