using UnityEngine;
using GalneLia;

/**
 * UnityAuthPlugin acts as a bridge to the Android java code in unity.
 */
public class UnityAuthPlugin : AndroidJavaProxy
{
	private IAuthPlugin authPlugin;
	
	public UnityAuthPlugin(IAuthPlugin authPlugin): base("com.lanrario.sdk.plugins.AuthPlugin")
	{
		this.authPlugin = authPlugin;
	}
	
	/// <summary>
	/// Called by Java with its own observer, and forwards the C# plugin's outcome to that observer.
	/// </summary>
	public void verifyIdentity(AndroidJavaObject context, AndroidJavaObject verifyIdentityObserver, bool allowUI)
	{
		authPlugin.verifyUserIdentity(
			() =>
			{
				verifyIdentityObserver.Call("onComplete");
			},
			(e) =>
			{
				// An LanrarioAPIException keeps its numeric code, and any other exception is sent
				// with code 0.
				var ex = new AndroidJavaObject("com.lanrario.sdk.LanrarioApiException", new object[] { e.Message, e is LanrarioAPIException ? (int)((LanrarioAPIException)e).ErrorCode: 0});
				verifyIdentityObserver.Call("onError", ex);
			},
			allowUI ? AuthUIAllowed.AUTH_UI_ALLOWED : AuthUIAllowed.AUTH_UI_NOT_ALLOWED
		);
	}
	
	public void clearIdentity(AndroidJavaObject context, AndroidJavaObject clearIdentityObserver)
	{
		authPlugin.clearUserIdentity(
			() =>
			{
				clearIdentityObserver.Call("onComplete");
			}
		);
	}
}
