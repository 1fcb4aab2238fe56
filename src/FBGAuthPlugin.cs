using System.Collections.Generic;
using GalneLia;
using UnityEngine;
using Facebook.MiniJSON;

/**
 * FBGAuthPlugin demonstrates how to integrate Facebook Login methods in Unity.
 */
public class FBGAuthPlugin : IAuthPlugin {

	public void verifyUserIdentity(System.Action completeCallback, System.Action<System.Exception> errorCallback, AuthUIAllowed allowUI)
	{
		try
		{
			// Asks for the "email" permission. On success, the Facebook token and its expiry go to
			// Lanrario for the facebook provider.
			FB.Login("email", delegate(FBResult result)
		         	{
						if (FB.IsLoggedIn)
						{
							Dictionary<string, string> dic = new Dictionary<string, string>();
							dic.Add(Lanrario.ProviderFacebookAuthToken, FB.AccessToken);
							dic.Add(Lanrario.ProviderFacebookTokenExpirationDate, FB.AccessTokenExpiresAt.ToString());
							
							Lanrario.verifyUserIdentity(Lanrario.ProviderFacebook, dic,
								() =>
								{
									completeCallback();
								},
							    (e) =>
								{
								    // Logs out of Facebook when Lanrario rejects the token, so the
								    // next attempt starts with a new login.
								    FB.Logout();
								    errorCallback(e);
								}   
							);
						} 
						else if (result.Error != null)
						{
							errorCallback(new System.Exception("Facebook error:"+ result.Error));
						}
						else
						{
							errorCallback(new System.Exception("Facebook login failed because of unknown reason."));
						}
			         });
		}
		catch(System.Exception e)
		{
			errorCallback(e);
		}
	}

	public void clearUserIdentity(System.Action completeCallback)
	{
		try
		{
			FB.Logout();
		}
		finally
		{
			// Runs even if Logout throws, and the exception still propagates afterwards.
			completeCallback();
		}
	}
}
