/*
 * Passes the profile string from Java to the action. It returns the fixed handled flag to Java
 * whether or not an action was set.
 */
using UnityEngine;
using System;

public class OnOpenProfileListener : AndroidJavaProxy
{
	Action<string> callback;
	bool handled;
	
	public OnOpenProfileListener(Action<string> callback, bool handled) : base("com.lanrario.sdk.Lanrario$OnOpenProfileListener")
	{
		this.callback = callback;
		this.handled = handled;
	}
	
	bool onOpenProfile(string data)
	{
		if (callback != null)
		{
			callback(data);
		}
		
		return handled;
	}
}
