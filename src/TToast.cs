/*
 * Shows one on-screen message at a time for DisplayTime seconds through a singleton held by the
 * first instance created. Calling Show while a toast is visible swaps the text but does not
 * restart the timer, so the new text lasts only the remaining time.
 */
using UnityEngine;

using System.Collections;


using System.Collections.Generic;

using UnityEngine.UI;



public class TToast : TBehaviour

{

	public Text ToastText;

	public GameObject ToastObject;

	bool isShowing;

	public float DisplayTime = 3f;



	static TToast _instance = null;

	public static TToast Instance 

	{
		get{ return _instance; }
	}



	void Awake()

	{

		if(_instance == null)

			_instance = this;

	}



	void OnDestroy()

	{

		if(_instance == this)

			_instance = null;
	}



	public void Show(string message)

	{

		ToastText.text = message;

		if(!isShowing)
		StartCoroutine(ShowCoroutine());
	


	}



	IEnumerator ShowCoroutine()

	{


		isShowing = true;
		ToastObject.SetActive(true);

		yield return new WaitForSeconds(DisplayTime);

		ToastObject.SetActive(false);

		isShowing = false;
	}

}
