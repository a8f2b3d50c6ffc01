/*
 * Invokes an Action only when it is not null; the generic overloads accept extra arguments but
 * never pass them on.
 */
using UnityEngine;



using System;



public class CommonFunctions

{

	public static void InvokeAction(Action action)
	{
		if(action != null)
			action();
	}
	
	
	
	public static void InvokeAction<T>(Action action, T param1)
	{
		if(action != null)
			action();
	}
	
	
	
	public static void InvokeAction<T,U>(Action action, T param1, U param2)
	{
		if(action != null)
			action();
	}

}
