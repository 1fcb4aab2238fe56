/*
 * Adapts a C# IInvitePlugin to the Java InvitePlugin interface. When Java calls inviteFriends with
 * a callback object, the plugin's outcomes go back on that object. Complete becomes onComplete
 * with the invited count, cancel becomes onCancel, and an error becomes onError with a new Java
 * LanrarioApiException.
 */
using UnityEngine;
using GalneLia;

/**
 * UnityInvitePlugin acts as a bridge with the Android java UnitySDK.
 */
public class UnityInvitePlugin : AndroidJavaProxy
{
	private IInvitePlugin invitePlugin;
	
	public UnityInvitePlugin(IInvitePlugin invitePlugin) : base("com.lanrario.sdk.plugins.InvitePlugin")
	{
		this.invitePlugin = invitePlugin;
	}
	
	public void inviteFriends(AndroidJavaObject context, AndroidJavaObject callback)
	{
		invitePlugin.inviteFriends(
			(invitedFriends) =>
			{
				callback.Call("onComplete", invitedFriends);
			},
			() =>
			{
				callback.Call("onCancel");
			},
			(e) =>
			{
				// Non-Lanrario exceptions are sent with code 0.
				var ex = new AndroidJavaObject("com.lanrario.sdk.LanrarioApiException", new object[] { e.Message, e is LanrarioAPIException ? (int)((LanrarioAPIException)e).ErrorCode: 0});
				callback.Call("onError", ex);
			}
		);
	}
}
