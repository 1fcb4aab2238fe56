// Stand-in for the Java side of the Lanrario SDK (a social and sign-in service): one instance keeps
// what the game hands it and answers through the observer or listener each call brings. The SDK's
// own screens are not rebuilt: login, invite, tapPurchaseButton, tapProfile and requestScreenshot
// start what they would start.
using System.Collections.Generic;
using UnityEngine;
using com.unity3d.player;
using java.util;

namespace com.lanrario.sdk
{
	public class UnitySDK
	{
		public const int LAYER_CLOSED = 0;
		public const int LAYER_OPEN = 1;

		static UnitySDK s_Instance;

		public bool IsAuthenticated;
		/// <summary>
		/// Each achievement and score call as it came: the method and its arguments.
		/// </summary>
		public List<string> calls = new List<string>();
		public string lastSave;
		public bool socialBarEnabled;
		public int socialBarPosition;
		public int socialBarHandleVisibility;
		public int socialBarHandleOffset;
		public int openView;
		public HashMap openViewProperties;
		public byte[] screenshotImage;
		public int postedScreenshots;
		public Dictionary<string, string> activities = new Dictionary<string, string>();
		public Dictionary<string, HashMap> identities = new Dictionary<string, HashMap>();
		public Dictionary<string, AndroidJavaProxy> authPlugins = new Dictionary<string, AndroidJavaProxy>();
		public Dictionary<string, AndroidJavaProxy> invitePlugins = new Dictionary<string, AndroidJavaProxy>();
		public AndroidJavaProxy layerStateListener;
		public AndroidJavaProxy purchaseButtonListener;
		public AndroidJavaProxy openProfileListener;
		public AndroidJavaProxy inviteFriendsListener;
		public AndroidJavaProxy screenshotListener;
		/// <summary>
		/// Set by a test: verifying with this token fails.
		/// </summary>
		public string refusedToken;

		public static UnitySDK getInstance()
		{
			if (s_Instance == null)
			{
				s_Instance = new UnitySDK();
			}
			return s_Instance;
		}

		public void authenticateGame(string id, string key)
		{
			IsAuthenticated = !string.IsNullOrEmpty(id) && !string.IsNullOrEmpty(key);
		}

		public void awardAchievement(string key)
		{
			calls.Add(string.Join(" ", "awardAchievement", key));
		}

		public void awardAchievement(string key, int count)
		{
			calls.Add(string.Join(" ", "awardAchievement", key, count));
		}

		public void awardAchievement(string key, bool shouldNotify)
		{
			calls.Add(string.Join(" ", "awardAchievement", key, shouldNotify));
		}

		public void awardAchievement(string key, int count, bool shouldNotify)
		{
			calls.Add(string.Join(" ", "awardAchievement", key, count, shouldNotify));
		}

		public void submitScore(string leaderboard, int score)
		{
			calls.Add(string.Join(" ", "submitScore", leaderboard, score));
		}

		public void submitScore(string leaderboard, int score, bool shouldNotify)
		{
			calls.Add(string.Join(" ", "submitScore", leaderboard, score, shouldNotify));
		}

		public void save(string state)
		{
			lastSave = state;
		}

		public void getLastSave(AndroidJavaProxy observer)
		{
			if (lastSave == null)
			{
				observer.Invoke("onFailure", new object[0]);
			}
			else
			{
				observer.Invoke("onSuccess", new object[] { new OperationData(lastSave) });
			}
		}

		public void setSocialBarEnabled(bool enabled)
		{
			socialBarEnabled = enabled;
		}

		public void setSocialBarPosition(int position)
		{
			socialBarPosition = position;
		}

		public void setSocialBarHandleVisibility(int visibility)
		{
			socialBarHandleVisibility = visibility;
		}

		public void setSocialBarHandleOffset(int offset)
		{
			socialBarHandleOffset = offset;
		}

		/// <summary>
		/// Opens the view and tells the layer listener that the layer went from its old state to
		/// open.
		/// </summary>
		public void openSocialBar(int view, HashMap properties)
		{
			int oldState = openView == 0 ? LAYER_CLOSED : LAYER_OPEN;
			openView = view;
			openViewProperties = properties;
			if (layerStateListener != null)
			{
				layerStateListener.Invoke("onLayerStateChanged", new object[] { oldState, LAYER_OPEN });
			}
		}

		public bool hitsLayer(int x, int y)
		{
			return openView != 0;
		}

		public void setOnLayerStateChangedListener(AndroidJavaProxy listener)
		{
			layerStateListener = listener;
		}

		public void setOnPurchaseButtonClickListener(AndroidJavaProxy listener)
		{
			purchaseButtonListener = listener;
		}

		public void setOnOpenProfileListener(AndroidJavaProxy listener)
		{
			openProfileListener = listener;
		}

		public void setOnInviteFriendsListener(AndroidJavaProxy listener)
		{
			inviteFriendsListener = listener;
		}

		public void setOnTakeScreenshotListener(AndroidJavaProxy listener)
		{
			screenshotListener = listener;
		}

		/// <summary>
		/// No ad ever loads.
		/// </summary>
		public void showInterstitialAd(AndroidJavaProxy listener)
		{
			listener.Invoke("onInterstitialAdFailed", new object[0]);
		}

		public void registerAuthPlugin(string provider, AndroidJavaProxy plugin)
		{
			authPlugins[provider] = plugin;
		}

		public void registerInvitePlugin(string provider, AndroidJavaProxy plugin)
		{
			invitePlugins[provider] = plugin;
		}

		/// <summary>
		/// A non-empty token verifies the user, unless it is the refused one.
		/// </summary>
		public void verifyUserIdentity(string provider, HashMap properties, AndroidJavaProxy observer)
		{
			string token = null;
			if (properties != null)
			{
				properties.TryGetValue("token", out token);
			}
			if (string.IsNullOrEmpty(token))
			{
				observer.Invoke("onError", new object[] { new LanrarioApiException("No token given for " + provider, 7001) });
			}
			else if (token == refusedToken)
			{
				observer.Invoke("onError", new object[] { new LanrarioApiException("The " + provider + " token was refused", 2006) });
			}
			else
			{
				identities[provider] = properties;
				observer.Invoke("onComplete", new object[0]);
			}
		}

		public void clearUserIdentity(string provider, HashMap properties, AndroidJavaProxy observer)
		{
			identities.Remove(provider);
			observer.Invoke("onComplete", new object[0]);
		}

		public void setScreenshotImage(byte[] image)
		{
			screenshotImage = image;
		}

		public void postScreenshot()
		{
			postedScreenshots++;
		}

		public void postActivity(string text, byte[] image, AndroidJavaProxy observer)
		{
			string id = "activity_" + (activities.Count + 1);
			activities[id] = text;
			observer.Invoke("onSuccess", new object[] { new OperationData(id) });
		}

		/// <summary>
		/// The SDK's login screen: the registered auth plugin verifies the user.
		/// </summary>
		public LoginObserver login(string provider)
		{
			LoginObserver observer = new LoginObserver();
			authPlugins[provider].Invoke("verifyIdentity", new object[] { UnityPlayer.currentActivity, observer, true });
			return observer;
		}

		/// <summary>
		/// The SDK's invite button: the listener hears of the intent, the registered invite plugin
		/// invites, and the listener hears how many were invited.
		/// </summary>
		public InviteCallback invite(string provider)
		{
			if (inviteFriendsListener != null)
			{
				inviteFriendsListener.Invoke("onInviteFriendsIntent", new object[0]);
			}
			InviteCallback callback = new InviteCallback(this);
			invitePlugins[provider].Invoke("inviteFriends", new object[] { UnityPlayer.currentActivity, callback });
			return callback;
		}

		public void tapPurchaseButton(string data)
		{
			purchaseButtonListener.Invoke("onPurchaseButtonClick", new object[] { new OperationData(data) });
		}

		/// <summary>
		/// Whether the game handled the profile.
		/// </summary>
		public bool tapProfile(string userId)
		{
			return (bool)openProfileListener.Invoke("onOpenProfile", new object[] { userId });
		}

		/// <summary>
		/// The capture comes back on a later frame, through the callback.
		/// </summary>
		public ScreenshotCallback requestScreenshot()
		{
			ScreenshotCallback callback = new ScreenshotCallback();
			screenshotListener.Invoke("onTakescreenshot", new object[] { callback });
			return callback;
		}
	}
}
