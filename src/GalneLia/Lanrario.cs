using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using System.Collections;
using System.Linq;

namespace GalneLia
{
	/// <summary>
	/// Static facade that forwards script calls to the Java singleton com.lanrario.sdk.UnitySDK.
	/// Only authenticateGame, the social bar setters and registerPlugin create that singleton. Most
	/// other calls use unitySDK directly and expect one of those to have run first.
	/// </summary>
	public class Lanrario
	{
		/// <summary>
		/// Provider names and property keys used with verifyUserIdentity. The two token keys are
		/// filled in by the Facebook plugins.
		/// </summary>
		public const string ProviderFacebook = "facebook";
		public const string ProviderInviteFacebook = "facebook_invite";
		public const string ProviderFacebookAuthToken = "token";
		public const string ProviderFacebookTokenExpirationDate = "token_expiration_date";
		
		public const string LanrarioUserID = "userId";
		public const string LanrarioLeaderboardID = "leaderboardId";
		public const string LanrarioConversationID = "conversationId";

		/// <summary>
		/// Stays null until initializeLanrario runs, and is reused after that.
		/// </summary>
		private static AndroidJavaObject unitySDK = null;
		private static object staticLock = new object ();

		private static bool IsAuthenticated {
			get {
				return unitySDK == null || unitySDK.Get<bool> ("IsAuthenticated");
			}
		}


		/// <summary>
		/// Captures the screen to a file and hands the bytes to Java. It is a MonoBehaviour because
		/// only components can start coroutines.
		/// </summary>
		public class ScreenshotCoroutine : MonoBehaviour
		{
			/// <summary>
			/// Relative to Application.persistentDataPath, where the polled file appears. The
			/// leading slash acts as the path separator.
			/// </summary>
			string path = "/Screenshot.png";
			public void SaveScreenshot(){
				SaveScreenshot(null);
			}

			/// <summary>
			/// With a null object the bytes go to the singleton's setScreenshotImage. Otherwise
			/// they go to that object's onScreenshotTaken.
			/// </summary>
			public void SaveScreenshot(AndroidJavaObject androidJavaObject){
				StartCoroutine (SaveScreenshotCoroutine (androidJavaObject));
			}

			IEnumerator SaveScreenshotCoroutine (AndroidJavaObject androidJavaObject) {
				// The capture is written on a later frame, so the loop checks once per frame until
				// the file exists. It sets no time limit.
				Application.CaptureScreenshot (path);
				while (!File.Exists (Application.persistentDataPath + path)) {
					Debug.Log("File does not exist yet");
					yield return null;
				}
				Debug.Log ("File ready");
				if (androidJavaObject == null) {
					unitySDK.Call ("setScreenshotImage", File.ReadAllBytes (Application.persistentDataPath + path) );
				} else {
					androidJavaObject.Call("onScreenshotTaken", File.ReadAllBytes(Application.persistentDataPath + path));
				}
				// Deleting the file makes the next capture's existence check wait for the new file
				// instead of finding the old one.
				File.Delete (Application.persistentDataPath + path);
			}
		}

		/// <summary>
		/// Both components live on one GameObject made in the static constructor. The first use of
		/// Lanrario must therefore happen on Unity's main thread, where GameObjects can be created.
		/// </summary>
		public static readonly LanrarioMainThreadExecutor mainThreadExecuter;
		public static readonly ScreenshotCoroutine screenshotCoroutine;

		static Lanrario(){
			GameObject unityObject = new GameObject ();
			mainThreadExecuter = unityObject.AddComponent<LanrarioMainThreadExecutor> ();
			screenshotCoroutine = unityObject.AddComponent<ScreenshotCoroutine> ();
		}

		/// <summary>
		/// Authenticates your game using the specified ID and key.
		/// </summary>
		/// <param name="id">Your application's Lanrario ID.</param>
		/// <param name="key">Your application's API key.</param>
		public static void authenticateGame(string id, string key){
			if (unitySDK == null)
				initializeLanrario ();
			unitySDK.Call ("authenticateGame", id, key);
		}
	

		/// <summary>
		/// Awards an achievement to the currently authenticated user.
		/// </summary>
		/// <param name="key">Achievement key for the achievement to award.</param>
		public static void awardAchievement(string key){
			unitySDK.Call ("awardAchievement", key);
		}

		/// <summary>
		/// Awards an achievement to the currently authenticated user.
		/// </summary>
		/// <param name="key">Achievement key for the achievement to award.</param>
		/// <param name="count">The number of times to award this achievement. Each time you award this achievement will be displayed to the user and posted to the user's wall.</param>
		public static void awardAchievement(string key, int count){
			unitySDK.Call ("awardAchievement", key, count);
		}

		/// <summary>
		/// Awards an achievement to the currently authenticated user.
		/// </summary>
		/// <param name="key">Achievement key for the achievement to award.</param>
		/// <param name="shouldNotify">If true, the user will be notified and the achievement will be posted</param>
		public static void awardAchievement(string key, bool shouldNotify){
			unitySDK.Call ("awardAchievement", key, shouldNotify);
		}

		/// <summary>
		/// Awards an achievement to the currently authenticated user.
		/// </summary>
		/// <param name="key">Achievement key for the achievement to award.</param>
		/// <param name="count">The number of times to award this achievement. Each time you award this achievement will be displayed to the user and posted to the user's wall.</param>
		/// <param name="shouldNotify">If true, the user will be notified and the achievement will be posted</param>
		public static void awardAchievement(string key, int count, bool shouldNotify) {
			unitySDK.Call ("awardAchievement", key, count, shouldNotify);
		}
	

		/// <summary>
		/// Saves a string as the last saved game for the currently authenticated user.
		/// </summary>
		/// <param name="state">Serialized game state.</param>
		public static void save(string state){
			unitySDK.Call ("save", state);
		}
	

		/// <summary>
		/// Retrieves the last saved game for the currently authenticated user.
		/// </summary>
		/// <param name="successCallback">The method to be called when the last saved game is successfully retrieved.</param>
		/// <param name="failureCallback">The method to be called if the last saved game game could not be retrieved
		/// (for example, communication could not be established with the Lanrario servers).</param>
		public static void getLastSave(Action<string> successCallback, Action failureCallback) {
			// Java reports back through the observer, calling onSuccess with the saved string or
			// onFailure.
			unitySDK.Call ("getLastSave", new LanrarioOperationObserver (successCallback, failureCallback));
		}


		/// <summary>
		/// Displays or hides the Lanrario social bar.
		/// </summary>
		/// <param name="enabled">Setting this to <c>true</c> will enable the social bar. <c>false</c> will hide it.</param>
		public static void setSocialBarEnabled(bool enabled){
			if (unitySDK == null)
				initializeLanrario ();
			unitySDK.Call ("setSocialBarEnabled", enabled);
		}
		

		/// <summary>
		/// Sets the position of the Social Bar.
		/// </summary>
		/// <param name="position">Either TOP_LEFT, TOP_RIGHT, BOTTOM_LEFT, or BOTTOM_RIGHT.</param>
		public static void setSocialBarPosition(LanrarioSocialBarPosition position){
			if (unitySDK == null)
				initializeLanrario ();
			// The enum is sent as its int value, so its numbers must stay in step with what the
			// Java side expects.
			unitySDK.Call ("setSocialBarPosition", (int)position);
		}

		/// <summary>
		/// Sets the visibility mode of the Social Bar handle.
		/// </summary>
		/// <param name="visibility">VISIBLE, FULLY_VISIBLE, FULLY_HIDDEN, or HIDDEN.</param>
		public static void setSocialBarHandleVisibility(LanrarioSocialBarHandleVisibility visibility){
			if (unitySDK == null)
				initializeLanrario ();
			unitySDK.Call ("setSocialBarHandleVisibility", (int)visibility);
		}


		/// <summary>
		/// Sets the vertical position of the handle to the specified pixel offset.
		/// </summary>
		/// <param name="position">Pixel offset of the handle.</param>
		public static void setSocialBarHandleOffset(int position){
			if (unitySDK == null)
				initializeLanrario ();
			unitySDK.Call ("setSocialBarHandleOffset", position);
		}

		/// <summary>
		/// Opens the social bar on a particular view.
		/// </summary>
		/// <param name="viewType">View type (LEADERBOARD, HOME, etc.).</param>
		public static void openSocialBar(LanrarioSocialBarView viewType){
			// A null properties map reaches Java as null.
			openSocialBar (viewType, null);
		}

		/// <summary>
		/// Opens the social bar on a particular view and sets LanrarioUserId and other parameters.
		/// </summary>
		/// <param name="viewType">View type (LEADERBOARD, HOME, etc.).</param>
		/// <param name="properties">String properties.</param>
		public static void openSocialBar(LanrarioSocialBarView viewType, IDictionary<string, string> properties) {
			// convertToHashMap gives null for null properties and an empty map for an empty
			// dictionary.
			unitySDK.Call ("openSocialBar", (int)viewType, convertToHashMap(properties));
		}

		/// <summary>
		/// Submits a score to a leaderboard.
		/// </summary>
		/// <param name="leaderboard">The ID of the leaderboard to submit a score to.</param>
		/// <param name="score">Score.</param>
		public static void submitScore(string leaderboard, int score){
			unitySDK.Call ("submitScore", leaderboard, score);
		}

		/// <summary>
		/// Submits a score to a leaderboard.
		/// </summary>
		/// <param name="leaderboard">The ID of the leaderboard to submit a score to.</param>
		/// <param name="score">Score.</param>
		/// <param name="shouldNotify">If true, the user will be notified and a news story will be posted of this score.</param>
		public static void submitScore(string leaderboard, int score, bool shouldNotify){
			unitySDK.Call ("submitScore", leaderboard, score, shouldNotify);
		}

		/// <summary>
		/// Sets the on layer state changed listener.
		/// </summary>
		/// <param name="onChange">On change.</param>
		public static void setOnLayerChangedListener(Action<LanrarioLayerState, LanrarioLayerState> onChange) {
			// The Java method name differs from the C# one.
			unitySDK.Call ("setOnLayerStateChangedListener", new LanrarioOnLayerStateChangedListener (onChange));
		}


		public static void setOnPurchaseButtonClickListener(Action<string> onPurchaseButtonClick) {
			unitySDK.Call ("setOnPurchaseButtonClickListener", new LanrarioOnPurchaseButtonClickListener (onPurchaseButtonClick));
		}
		 	
		/// <summary>
		/// Determines whether this instance hits a layer the specified x y.
		/// </summary>
		/// <returns><c>true</c> if this instance hits a layer the specified x y; otherwise, <c>false</c>.</returns>
		/// <param name="x">The x coordinate.</param>
		/// <param name="y">The y coordinate.</param>
		public static bool hitsLayer(int x, int y){
			// Before initialization there is no layer to hit, so this returns false without
			// creating the singleton.
			if (unitySDK == null)
				return false;
			return unitySDK.Call<bool> ("hitsLayer", x, y);
		}


		public static void showInterstitialAd(){
			// Null callbacks are allowed because InterstitialAdListener checks each one before
			// calling it.
			showInterstitialAd (null, null);
		}


		/// <summary>
		/// Displays an interstitial (full-screen) ad.
		/// </summary>
		public static void showInterstitialAd(Action callbackSuccess, Action callbackFailure){
			unitySDK.Call ("showInterstitialAd", new InterstitialAdListener(callbackSuccess, callbackFailure));
		}


		/// <summary>
		/// Registers a new authentication plugin.
		/// </summary>
		/// <param name="plugin">The plugin instance to use for Lanrario authentication.</param>
		public static void registerPlugin(string provider, IPlugin plugin){
			if (unitySDK == null)
				initializeLanrario ();

			// IAuthPlugin is checked first, so a plugin that implements both interfaces registers
			// only for auth. A plugin that implements neither is ignored.
			if (plugin is IAuthPlugin) {
				IAuthPlugin authPlugin = (IAuthPlugin)plugin;
				unitySDK.Call ("registerAuthPlugin", provider, new UnityAuthPlugin(authPlugin));
			} else if (plugin is IInvitePlugin) {
				IInvitePlugin invitePlugin = (IInvitePlugin)plugin;
				unitySDK.Call ("registerInvitePlugin", provider, new UnityInvitePlugin(invitePlugin));
			}
		}

		/// <summary>
		/// Verifies the user's identity with the given provider through the registered authentication plugin.
		/// </summary>
		/// <param name="provider">Provider, e.g. ProviderFacebook or ProviderInviteFacebook.</param>
		/// <param name="info">Extra information, passed on as string properties.</param>
		/// <param name="completeCallback">Invoked when the identity was verified.</param>
		/// <param name="errorCallback">Invoked when there's an error during verification.</param>
		public static void verifyUserIdentity(string provider, IDictionary<string, string> info, Action completeCallback, Action<Exception> errorCallback){
			unitySDK.Call ("verifyUserIdentity", provider, convertToHashMap(info), new VerifyIdentityObserver(completeCallback, errorCallback));
		}

		/// <summary>
		/// Clears the user's identity with the given provider.
		/// </summary>
		/// <param name="provider">Provider.</param>
		/// <param name="info">Info.</param>
		/// <param name="completeCallback">Complete callback.</param>
		public static void clearUserIdentity(string provider, IDictionary<string, string> info, Action completeCallback){
			unitySDK.Call ("clearUserIdentity", provider, convertToHashMap(info), new ClearIdentityObserver(completeCallback));
		}


		public static void takeScreenshot(){
			// Same as setScreenshotImage: the capture finishes on a later frame, and then the
			// bytes go to the singleton's setScreenshotImage.
			screenshotCoroutine.SaveScreenshot ();
		}

		public static void postScreenshot(){
			unitySDK.Call ("postScreenshot");
		}

		public static void setScreenshotImage(){
			screenshotCoroutine.SaveScreenshot ();
		}

		/// <summary>
		/// Posts news entry and image with Lanrario
		/// </summary>
		/// <param name="text">Text</param>
		/// <param name="image">Image</param>
		/// <param name="successCallback">Success callback. Parameter is a unique newsID</param>
		/// <param name="failureCallback">Failure callback.</param>
		public static void postActivity(string text, byte[] image, Action<string> successCallback, Action failureCallback) {
			unitySDK.Call ("postActivity", text, image, new LanrarioOperationObserver (successCallback, failureCallback));
		}

		/// <summary>
		/// Sets callback for opening profile.
		/// </summary>
		/// <param name="callback">Callback.</param>
		/// <param name="handled">If callback is always handled.</param>
		public static void setOnOpenProfileListener(Action<string> callback, bool handled){
			unitySDK.Call ("setOnOpenProfileListener", new OnOpenProfileListener(callback, handled));
		}

		/// <summary>
		/// Sets the on invite friends listener.
		/// </summary>
		/// <param name="onInviteFriendsIntent">This method is called when user initiates invite process (but ACTION_SENT is not yet sent)</param>
		/// <param name="onInvitedFriends">This method is called when user has invited friends.</param>
		public static void setOnInviteFriendsListener(Action onInviteFriendsIntent, Action<int> onInvitedFriends) {
			unitySDK.Call ("setOnInviteFriendsListener", new LanrarioInviteFriendsObserver (onInviteFriendsIntent, onInvitedFriends));
		}


		/// <summary>
		/// Initializes Lanrario plugin and requests Lanrario from the server.
		/// </summary>
		private static void initializeLanrario(){
			// The class name must match the Java SDK, and getInstance returns its singleton. The
			// screenshot listener is registered here, so Java can request captures from the first
			// initialization on.
			AndroidJavaClass unityClass = new AndroidJavaClass ("com.lanrario.sdk.UnitySDK");
			unitySDK = unityClass.CallStatic<AndroidJavaObject> ("getInstance");
			
			unitySDK.Call ("setOnTakeScreenshotListener", new LanrarioOnTakeScreenShotListener ());

		}

		private static AndroidJavaObject convertToHashMap(IDictionary<string,string> attributes)
		{
			if (attributes == null)
				return null;

			// Pairs are added one at a time through raw JNI calls to HashMap.put, with the method
			// ID looked up once. Each String wrapper is disposed after its put, and the map keeps
			// its own reference.
			AndroidJavaObject hashMap = new AndroidJavaObject("java.util.HashMap");
			IntPtr methodID = AndroidJNIHelper.GetMethodID(hashMap.GetRawClass(), "put", "(Ljava/lang/Object;Ljava/lang/Object;)Ljava/lang/Object;");
			object[] args = new object[2];
			foreach (KeyValuePair<String, String> attribute in attributes)
			{
				using (AndroidJavaObject k = new AndroidJavaObject("java.lang.String", attribute.Key))
				{
					using (AndroidJavaObject v = new AndroidJavaObject("java.lang.String", attribute.Value))
					{
						args[0] = k;
						args[1] = v;
						AndroidJNI.CallObjectMethod(hashMap.GetRawObject(), methodID, AndroidJNIHelper.CreateJNIArgArray(args));
					}
				}
			}
			return hashMap;
		}
	}
}
