/*
 * Reports a Java operation's outcome. On success it reads the string field named data from the
 * returned object and passes it to the success action. On failure it runs the failure action. Null
 * actions are skipped.
 */
using UnityEngine;
using System;

public class LanrarioOperationObserver : AndroidJavaProxy
{
	Action<string> successCallback;
	Action failureCallback;

	public LanrarioOperationObserver(Action<string> successCallback, Action failureCallback) : base("com.lanrario.sdk.UnityOperationObserver")
	{
		this.successCallback = successCallback;
		this.failureCallback = failureCallback;
	}

	void onSuccess(AndroidJavaObject data)
	{
		if (successCallback != null)
		{
			successCallback(data.Get<string>("data"));
		}
	}

	void onFailure()
	{
		if (failureCallback != null)
		{
			failureCallback();
		}
	}
}
