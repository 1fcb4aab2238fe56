/*
 * Implements the Java InterstitialAdListener interface, so Java can report that an interstitial ad
 * was shown or failed. Each event runs its action only when that action is not null.
 */
using UnityEngine;
using System;

public class InterstitialAdListener : AndroidJavaProxy
{
	Action successCallback;
	Action failureCallback;

	public InterstitialAdListener(Action successCallback, Action failureCallback) : base("com.lanrario.sdk.Lanrario$InterstitialAdListener")
	{
		this.successCallback = successCallback;
		this.failureCallback = failureCallback;
	}
	
	void onInterstitialAdShown()
	{
		if (successCallback != null)
		{
			successCallback();
		}
	}
	
	void onInterstitialAdFailed()
	{
		if (failureCallback != null)
		{
			failureCallback();
		}
	}
}
