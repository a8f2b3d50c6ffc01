/*
 * Slides the throw button in and out along its anchored y position. Show and Hide each set one of
 * two opposite flags, and Update eases the button toward EntryPosition or ExitPosition every
 * frame, clearing the flag once the target is reached or passed.
 */
using UnityEngine;


using System;

using System.Collections.Generic;

using UnityEngine.UI;



public class ThrowButton : TBehaviour
{
	private float desireY;
	public bool hudexit;
	public  bool hudEntry;

	public List<Sprite> Colors = new List<Sprite>();

	public float Speed = 15f;

	public float ExitPosition = -100f;

	public float EntryPosition = 240f;



	void Update()
	{

		if(hudexit)
			HudExit();



		if(hudEntry)
			HudEntry();
	}
		

	public void Show()
	{
		hudexit = false;

		hudEntry = true;

		// The current player's color, converted to its number 0 to 3, picks the sprite, so Colors
		// needs one entry per color.
		GetComponent<Image>().sprite = Colors[Convert.ToInt32(Game.WhosTurn.PColor)];

	}


	public void Hide()
	{
		hudEntry = false;
		hudexit = true;
	}

	public void HudEntry()
	{
		if(GetComponent<RectTransform>().anchoredPosition.y >= EntryPosition)
			hudEntry = false;

		Vector3 newPos = GetComponent<RectTransform>().anchoredPosition;

		// Each frame covers a Speed*deltaTime share of the remaining gap; at 15 and 60 fps that is
		// a quarter, so from -100 toward 240 the first step lands at -15.
		newPos.y = Mathf.Lerp(newPos.y, EntryPosition, Speed * Time.deltaTime);

		GetComponent<RectTransform>().anchoredPosition = newPos;

	}



	public void HudExit()
	{			


		if(GetComponent<RectTransform>().anchoredPosition.y <= ExitPosition )
			hudexit = false;



		Vector3 newPos = GetComponent<RectTransform>().anchoredPosition;

		newPos.y = Mathf.Lerp(newPos.y, ExitPosition, Speed * Time.deltaTime);

		GetComponent<RectTransform>().anchoredPosition = newPos;

	}

}
