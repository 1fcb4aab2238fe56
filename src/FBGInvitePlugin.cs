/*
 * Sends a Facebook app request and reports the outcome through the three callbacks. Success gives
 * the number of recipients. A null result, or a response without a "to" list or with an empty one,
 * gives cancel. When Facebook is not logged in, the Facebook token must first be verified with
 * Lanrario before the request is made. Exceptions thrown during the call go to errorCallback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalneLia;
using UnityEngine;
using Facebook;
using Facebook.MiniJSON;

/**
 * FBGInvitePlugin demonstrates how to integrate Facebook AppRequests method.
 */
public class FBGInvitePlugin : IInvitePlugin
{
	/// <summary>
	/// When not logged in, this logs in, verifies the identity with Lanrario and then calls itself
	/// again to send the request.
	/// </summary>
	public void inviteFriends(Action<int> completeCallback, Action cancelCallback, Action<Exception> errorCallback)
	{
		try
		{
			if(FB.IsLoggedIn) {
				FacebookDelegate appRequestCallback = delegate(FBResult result) {
					if (result != null) {
						var responseObject = Json.Deserialize(result.Text) as Dictionary<string, object>;
						// The "to" list holds the request's recipients, so a response naming three
						// friends gives completeCallback(3).
						if (responseObject.ContainsKey("to")) {
							List<object> friendsConcerned = responseObject["to"] as List<object>;
							if (friendsConcerned == null || friendsConcerned.Count == 0) {
								cancelCallback();
							}
							else {
								completeCallback(friendsConcerned.Count);
							}
						}
						else {
							cancelCallback();	
						}
					}
					else {
						cancelCallback();	
					}
				};
			
				FB.AppRequest("Come and Play This Game!", null, null, null, null, string.Empty, string.Empty, appRequestCallback);
			}
			else {
				// When login does not succeed, this delegate does nothing, so none of the three
				// callbacks runs.
				FB.Login("email", delegate(FBResult result) {
			         	if (FB.IsLoggedIn)
						{
							Dictionary<string, string> dic = new Dictionary<string, string>();
							dic.Add(Lanrario.ProviderFacebookAuthToken, FB.AccessToken);
							dic.Add(Lanrario.ProviderFacebookTokenExpirationDate, FB.AccessTokenExpiresAt.ToString());
							
							Lanrario.verifyUserIdentity(Lanrario.ProviderFacebook, dic, () => {
							    this.inviteFriends(completeCallback, cancelCallback, errorCallback);
							}, 
							(error) => 
							{
								Debug.LogError(error);
							});
						}
						
						}
				);
			}
		}
		catch (Exception e)
		{
			errorCallback(e);
		}
	}
}
