/*
 * Lets Java report how an identity check ended. onComplete runs the success action. onError turns
 * the Java exception into a System.Exception that carries only its message, then calls the failure
 * action.
 */
using UnityEngine;

public class VerifyIdentityObserver: AndroidJavaProxy
{
	private System.Action successCallback;
	private System.Action<System.Exception> failureCallback;
	
	public VerifyIdentityObserver(System.Action successCallback, System.Action<System.Exception> failureCallback) : base("com.lanrario.sdk.plugins.AuthPlugin$VerifyIdentityObserver")
	{
		this.successCallback = successCallback;
		this.failureCallback = failureCallback;
	}
	
	public void onComplete()
	{
		if (successCallback != null)
		{
			successCallback();
		}
	}
	
	public void onError(AndroidJavaObject e)
	{
		if (failureCallback != null)
		{
			// Only the message crosses over, so the failure action never sees a Lanrario error
			// code.
			System.Exception ex = new System.Exception(e.Call<string>("getMessage"));
			failureCallback(ex);
		}
	}
}
