// Stand-in for the Facebook SDK for Unity (a sign-in service): FB signs in and out at once, and its
// request dialog answers with the recipients a caller or a test put in DialogRecipients.
using System;
using System.Collections.Generic;

public delegate void InitDelegate();
public delegate void HideUnityDelegate(bool isUnityShown);
public delegate void FacebookDelegate(FBResult result);

public class FBResult
{
	public string Error;
	public string Text;
}

public static class FB
{
	public static bool IsLoggedIn;
	public static string AccessToken = string.Empty;
	public static DateTime AccessTokenExpiresAt;

	/// <summary>
	/// Set by a caller or a test: the recipients of the next request dialog; none, as when nothing
	/// sets them, means the dialog is cancelled.
	/// </summary>
	public static List<string> DialogRecipients = new List<string>();

	/// <summary>
	/// Set by a test: the next login fails with this error text.
	/// </summary>
	public static string NextLoginError;

	public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity)
	{
		onInitComplete();
	}

	public static void Login(string scope, FacebookDelegate callback)
	{
		FBResult result = new FBResult();
		if (NextLoginError != null)
		{
			result.Error = NextLoginError;
			NextLoginError = null;
		}
		else
		{
			// A user already signed in keeps the token.
			if (!IsLoggedIn)
			{
				IsLoggedIn = true;
				AccessToken = Guid.NewGuid().ToString("N");
				AccessTokenExpiresAt = DateTime.UtcNow.AddHours(2);
			}
			result.Text = "{\"access_token\":\"" + AccessToken + "\"}";
		}
		callback(result);
	}

	public static void Logout()
	{
		IsLoggedIn = false;
		AccessToken = string.Empty;
	}

	public static void AppRequest(string message, string[] to, List<object> filters, string[] excludeIds, int? maxRecipients, string data, string title, FacebookDelegate callback)
	{
		FBResult result = new FBResult();
		result.Text = "{\"request\":\"" + Guid.NewGuid().ToString("N") + "\",\"to\":[" + string.Join(",", DialogRecipients.ConvertAll(r => "\"" + r + "\"")) + "]}";
		callback(result);
	}
}

public static class FbDebug
{
	public static void Log(string message)
	{
		UnityEngine.Debug.Log(message);
	}
}
