/*
 * Lets Java report through the AuthPlugin ClearIdentityObserver interface that clearing finished,
 * and runs the given action if there is one.
 */
using UnityEngine;

public class ClearIdentityObserver: AndroidJavaProxy
{
	private System.Action successCallback;
	
	public ClearIdentityObserver(System.Action successCallback): base("com.lanrario.sdk.plugins.AuthPlugin$ClearIdentityObserver")
	{
		this.successCallback = successCallback;
	}
	
	public void onComplete()
	{
		if (successCallback != null)
		{
			successCallback();
		}
	}
}
