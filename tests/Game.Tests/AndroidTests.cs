using System;
using System.Collections.Generic;
using System.IO;
using com.lanrario.sdk;
using GalneLia;
using UnityEngine;
using Xunit;

/// <summary>
/// The Lanrario facade, the Facebook plugins and Appoxee, through the Java-side stand-in.
/// </summary>
public class AndroidTests
{
	static UnitySDK Sdk
	{
		get { return UnitySDK.getInstance(); }
	}

	/// <summary>
	/// The facade ready as GameManager.Start leaves it, its executor started, with the stand-in's
	/// state cleared.
	/// </summary>
	static void Ready()
	{
		// A new data folder for each test, so file checks such as the screenshot one start from
		// nothing.
		Application.persistentDataPath = GameRun.NewFolder();
		Lanrario.authenticateGame("game", "secret");
		Lanrario.registerPlugin(Lanrario.ProviderFacebook, new FBGAuthPlugin());
		Lanrario.registerPlugin(Lanrario.ProviderFacebook, new FBGInvitePlugin());
		Sdk.lastSave = null;
		Sdk.openView = 0;
		Sdk.refusedToken = null;
		Sdk.identities.Clear();
		Sdk.calls.Clear();
		FB.Logout();
		FB.DialogRecipients.Clear();
		Frames(1);
	}

	static void Frames(int count)
	{
		for (int i = 0; i < count; i++)
		{
			Host.RunFrame();
		}
	}

	[Fact]
	public void GameStartRegistersThePluginsAuthenticatesAndSetsTheSocialBar()
	{
		// Set to values that game start must overwrite, so each assert below shows GameRun set
		// them and not an earlier test; -1 differs from LEFT.
		Sdk.authPlugins.Clear();
		Sdk.invitePlugins.Clear();
		Sdk.IsAuthenticated = false;
		Sdk.layerStateListener = null;
		Sdk.socialBarPosition = -1;
		using (GameRun run = new GameRun())
		{
			// Registering under ProviderFacebook stores the FBG plugins wrapped in Unity adapters,
			// keyed "facebook".
			Assert.IsType<UnityAuthPlugin>(Sdk.authPlugins["facebook"]);
			Assert.IsType<UnityInvitePlugin>(Sdk.invitePlugins["facebook"]);
			Assert.True(Sdk.IsAuthenticated);
			Assert.IsType<LanrarioOnLayerStateChangedListener>(Sdk.layerStateListener);
			Assert.Equal((int)LanrarioSocialBarPosition.LEFT, Sdk.socialBarPosition);
			Assert.IsType<LanrarioOnTakeScreenShotListener>(Sdk.screenshotListener);
		}
	}

	[Fact]
	public void AchievementsScoresAndSavesReachTheSdkAndTheLastSaveComesBack()
	{
		Ready();
		Lanrario.awardAchievement("door");
		Lanrario.awardAchievement("door", 2);
		Lanrario.awardAchievement("quiet", false);
		Lanrario.awardAchievement("rooms", 6, true);
		Lanrario.submitScore("arcade", 120);
		Lanrario.submitScore("puzzle", 50, true);
		// Each call is logged as its name and arguments in call order, booleans written by
		// ToString as True or False.
		Assert.Equal(new string[] { "awardAchievement door", "awardAchievement door 2", "awardAchievement quiet False", "awardAchievement rooms 6 True", "submitScore arcade 120", "submitScore puzzle 50 True" }, Sdk.calls);

		string saved = null;
		bool failed = false;
		// Ready cleared lastSave, so with no save yet only the failure callback runs.
		Lanrario.getLastSave(s => saved = s, () => failed = true);
		Assert.True(failed);
		Lanrario.save("level 3");
		// This failure callback would set failed back to false; failed staying true shows only the
		// success callback ran.
		Lanrario.getLastSave(s => saved = s, () => failed = false);
		Assert.Equal("level 3", saved);
		Assert.True(failed);
		// Null callbacks must not throw when a save exists.
		Lanrario.getLastSave(null, null);
	}

	[Fact]
	public void SocialBarSettingsReachTheSdkAndOpeningItIsPostedToTheLayerListener()
	{
		Ready();
		Lanrario.setSocialBarEnabled(true);
		// A raw 2 cast to the enum, checked to reach the SDK as the same integer.
		Lanrario.setSocialBarHandleVisibility((LanrarioSocialBarHandleVisibility)2);
		Lanrario.setSocialBarHandleOffset(40);
		Assert.True(Sdk.socialBarEnabled);
		Assert.Equal(2, Sdk.socialBarHandleVisibility);
		Assert.Equal(40, Sdk.socialBarHandleOffset);

		List<string> changes = new List<string>();
		// Each change is recorded as from>to, in the enum's integer values.
		Lanrario.setOnLayerChangedListener((from, to) => changes.Add((int)from + ">" + (int)to));
		Assert.False(Lanrario.hitsLayer(10, 10));
		// The facade's leaderboard key reaches the SDK as "leaderboardId", and the LEADERBOARD
		// view as 4.
		Lanrario.openSocialBar(LanrarioSocialBarView.LEADERBOARD, new Dictionary<string, string> { { Lanrario.LanrarioLeaderboardID, "arcade" } });
		Assert.Equal(4, Sdk.openView);
		Assert.Equal("arcade", Sdk.openViewProperties["leaderboardId"]);
		// The layer change is posted, not called directly: nothing is heard until the next host
		// frame.
		Assert.Empty(changes);
		Frames(1);
		Assert.Equal(new string[] { "0>1" }, changes);
		Assert.True(Lanrario.hitsLayer(10, 10));

		// Opening a view while the bar is already open reports the same state on both sides, 1>1;
		// with no properties given the SDK gets null.
		Lanrario.openSocialBar(LanrarioSocialBarView.CHAT);
		Assert.Null(Sdk.openViewProperties);
		Frames(1);
		Assert.Equal(new string[] { "0>1", "1>1" }, changes);

		// With the listener removed the next change is dropped without error, so the count stays
		// at two.
		Lanrario.setOnLayerChangedListener(null);
		Lanrario.openSocialBar(LanrarioSocialBarView.PROFILE);
		Frames(1);
		Assert.Equal(2, changes.Count);
	}

	[Fact]
	public void ListenersHearTheSdkScreensAndNullCallbacksAreIgnored()
	{
		Ready();
		string bought = null, profile = null;
		// The SDK calls back into the game as the Java side would on a tap.
		Lanrario.setOnPurchaseButtonClickListener(data => bought = data);
		Sdk.tapPurchaseButton("gems");
		Assert.Equal("gems", bought);
		// tapProfile returns true while this listener is set with true, and false after it is
		// cleared with false.
		Lanrario.setOnOpenProfileListener(id => profile = id, true);
		Assert.True(Sdk.tapProfile("u7"));
		Assert.Equal("u7", profile);
		Lanrario.setOnOpenProfileListener(null, false);
		Assert.False(Sdk.tapProfile("u8"));

		int intents = 0, invited = -1;
		// The first callback counts invite intents; the second gets the number of friends picked
		// in the Facebook dialog, three here.
		Lanrario.setOnInviteFriendsListener(() => intents++, n => invited = n);
		FB.DialogRecipients.AddRange(new string[] { "f1", "f2", "f3" });
		Sdk.invite(Lanrario.ProviderFacebook);
		Assert.Equal(1, intents);
		Assert.Equal(3, invited);

		// Taps and invites after the listeners are cleared must not throw.
		Lanrario.setOnPurchaseButtonClickListener(null);
		Sdk.tapPurchaseButton("gems");
		Lanrario.setOnInviteFriendsListener(null, null);
		Sdk.invite(Lanrario.ProviderFacebook);

		bool shown = false, failed = false;
		Lanrario.showInterstitialAd(() => shown = true, () => failed = true);
		Assert.False(shown);
		Assert.True(failed);
		Lanrario.showInterstitialAd();
	}

	[Fact]
	public void ScreenshotsAreCapturedOnALaterFrameAndHandedToJava()
	{
		Ready();
		Sdk.screenshotImage = null;
		// Capture waits for later frames: nothing arrives at once, and two frames later the image
		// is there.
		Lanrario.takeScreenshot();
		Assert.Null(Sdk.screenshotImage);
		Frames(2);
		// 0x89 and 'P' begin the PNG signature, so the bytes handed to Java are PNG data, and no
		// Screenshot.png is left in the data folder.
		Assert.Equal(0x89, Sdk.screenshotImage[0]);
		Assert.False(File.Exists(Application.persistentDataPath + "/Screenshot.png"));

		Sdk.screenshotImage = null;
		Lanrario.setScreenshotImage();
		Frames(2);
		Assert.NotNull(Sdk.screenshotImage);

		// Java can ask for a screenshot itself; the callback it gets is filled once the frames
		// have run.
		ScreenshotCallback requested = Sdk.requestScreenshot();
		Frames(2);
		Assert.Equal((byte)'P', requested.image[1]);

		int posted = Sdk.postedScreenshots;
		// Posting is counted at once, with no frame needed.
		Lanrario.postScreenshot();
		Assert.Equal(posted + 1, Sdk.postedScreenshots);

		string id = null;
		// The id handed to the success callback keys the stored activity text; the error callback
		// may be null.
		Lanrario.postActivity("Finished the story", requested.image, s => id = s, null);
		Assert.Equal("Finished the story", Sdk.activities[id]);
	}

	[Fact]
	public void IdentitiesAreVerifiedWithATokenAndCleared()
	{
		Ready();
		bool done = false;
		Exception error = null;
		Lanrario.verifyUserIdentity("facebook", new Dictionary<string, string> { { "token", "abc" } }, () => done = true, e => error = e);
		Assert.True(done);
		Assert.Equal("abc", Sdk.identities["facebook"]["token"]);

		// A refused token reaches the error callback with a message built from the provider name;
		// a null success callback is allowed.
		Sdk.refusedToken = "bad";
		Lanrario.verifyUserIdentity("facebook", new Dictionary<string, string> { { "token", "bad" } }, null, e => error = e);
		Assert.Equal("The facebook token was refused", error.Message);

		done = false;
		// Clearing removes the provider's identity; clearing again when none is stored, with null
		// callbacks, must not throw.
		Lanrario.clearUserIdentity("facebook", null, () => done = true);
		Assert.True(done);
		Assert.False(Sdk.identities.ContainsKey("facebook"));
		Lanrario.clearUserIdentity("facebook", null, null);
	}

	[Fact]
	public void FacebookAuthLogsInAndVerifiesAndReportsEachFailure()
	{
		Ready();
		FBGAuthPlugin plugin = new FBGAuthPlugin();
		bool done = false;
		Exception error = null;
		// The plugin logs in to Facebook itself, then verifies with the access token and its
		// expiry written by ToString.
		plugin.verifyUserIdentity(() => done = true, e => error = e, AuthUIAllowed.AUTH_UI_ALLOWED);
		Assert.True(done);
		Assert.True(FB.IsLoggedIn);
		Assert.Equal(FB.AccessToken, Sdk.identities["facebook"]["token"]);
		Assert.Equal(FB.AccessTokenExpiresAt.ToString(), Sdk.identities["facebook"]["token_expiration_date"]);

		// When the SDK refuses the Facebook token, the plugin reports the error and logs out
		// again.
		Sdk.refusedToken = FB.AccessToken;
		plugin.verifyUserIdentity(() => { }, e => error = e, AuthUIAllowed.AUTH_UI_ALLOWED);
		Assert.Equal("The facebook token was refused", error.Message);
		Assert.False(FB.IsLoggedIn);

		// A login error is reported after the prefix "Facebook error:", with no space.
		FB.NextLoginError = "no network";
		plugin.verifyUserIdentity(() => { }, e => error = e, AuthUIAllowed.AUTH_UI_NOT_ALLOWED);
		Assert.Equal("Facebook error:no network", error.Message);

		// Clearing ends the Facebook session before the completion callback is checked.
		plugin.verifyUserIdentity(() => { }, e => error = e, AuthUIAllowed.AUTH_UI_ALLOWED);
		done = false;
		plugin.clearUserIdentity(() => done = true);
		Assert.True(done);
		Assert.False(FB.IsLoggedIn);
	}

	[Fact]
	public void FacebookInviteCountsTheRecipientsOrCancelsAndLogsInFirst()
	{
		Ready();
		FBGInvitePlugin plugin = new FBGInvitePlugin();
		int invited = -1;
		bool cancelled = false;
		// Logged in first, so the dialog opens directly; the count is the number of recipients
		// picked.
		FB.Login("email", r => { });
		FB.DialogRecipients.AddRange(new string[] { "f1", "f2" });
		plugin.inviteFriends(n => invited = n, () => cancelled = true, e => { });
		Assert.Equal(2, invited);
		FB.DialogRecipients.Clear();
		// An empty recipient list counts as cancelling.
		plugin.inviteFriends(n => invited = n, () => cancelled = true, e => { });
		Assert.True(cancelled);

		// Logged out, the plugin logs in and verifies the identity before inviting.
		FB.Logout();
		FB.DialogRecipients.Add("f3");
		plugin.inviteFriends(n => invited = n, () => { }, e => { });
		Assert.True(FB.IsLoggedIn);
		Assert.Equal(FB.AccessToken, Sdk.identities["facebook"]["token"]);
		Assert.Equal(1, invited);
	}

	/// <summary>
	/// Reports its Error for verify and invite and completes clearing; it implements both plugin
	/// kinds.
	/// </summary>
	class Failing : IAuthPlugin, IInvitePlugin
	{
		public Exception Error;

		public void verifyUserIdentity(Action complete, Action<Exception> error, AuthUIAllowed allowUI)
		{
			error(Error);
		}

		public void clearUserIdentity(Action complete)
		{
			complete();
		}

		public void inviteFriends(Action<int> complete, Action cancel, Action<Exception> error)
		{
			error(Error);
		}
	}

	/// <summary>
	/// An invite plugin that always cancels.
	/// </summary>
	class Invites : IInvitePlugin
	{
		public void inviteFriends(Action<int> complete, Action cancel, Action<Exception> error)
		{
			cancel();
		}
	}

	/// <summary>
	/// Implements neither plugin kind, so registering it adds nothing.
	/// </summary>
	class NoKind : IPlugin
	{
	}

	[Fact]
	public void PluginsCalledByJavaCarryEachOutcomeBackWithTheErrorCode()
	{
		Ready();
		// login and invite act as the Java side calling a registered plugin; the returned observer
		// holds completed, cancelled, invited or error.
		Assert.True(Sdk.login("facebook").completed);

		Failing failing = new Failing();
		Lanrario.registerPlugin("test", failing);
		// Failing implements both kinds, yet registration files it as an auth plugin only, so the
		// invite cases below install an adapter by hand.
		Assert.True(Sdk.authPlugins.ContainsKey("test"));
		Assert.False(Sdk.invitePlugins.ContainsKey("test"));
		failing.Error = new LanrarioAPIException("unknown user", LanrarioAPIException.Code.USER_NOT_FOUND);
		LoginObserver login = Sdk.login("test");
		Assert.False(login.completed);
		Assert.Equal("unknown user", login.error.getMessage());
		// A LanrarioAPIException carries its code to Java, USER_NOT_FOUND arriving as 2003 and
		// SESSION_NOT_FOUND as 1001; any other exception gives 0.
		Assert.Equal(2003, login.error.code);
		failing.Error = new InvalidOperationException("broken");
		Assert.Equal(0, Sdk.login("test").error.code);

		// Registering an invite plugin under the same name puts it in invitePlugins.
		Lanrario.registerPlugin("test", new Invites());
		Assert.True(Sdk.invite("test").cancelled);
		Sdk.invitePlugins["test"] = new UnityInvitePlugin(failing);
		failing.Error = new LanrarioAPIException("no session", LanrarioAPIException.Code.SESSION_NOT_FOUND);
		Assert.Equal(1001, Sdk.invite("test").error.code);
		failing.Error = new Exception("other");
		Assert.Equal(0, Sdk.invite("test").error.code);
		FB.DialogRecipients.Add("f1");
		Assert.Equal(1, Sdk.invite("facebook").invited);

		// Comparing the sizes of both tables before and after shows the registration added to
		// neither.
		int plugins = Sdk.authPlugins.Count + Sdk.invitePlugins.Count;
		Lanrario.registerPlugin("none", new NoKind());
		Assert.Equal(plugins, Sdk.authPlugins.Count + Sdk.invitePlugins.Count);
	}

	[Fact]
	public void TheAppoxeeButtonOpensTheInboxWhoseMessagesReachTheManager()
	{
		TextWriter console = Console.Error;
		StringWriter log = new StringWriter();
		// Standard error is redirected only after the first launch, so only the button's output is
		// captured.
		using (GameRun run = GameRun.FirstLaunch("Ada"))
		{
			Console.SetError(log);
			try
			{
				// The click at -1300 -1200 lands on the Appoxee button, as the expected log shows.
				run.Do("click -1300 -1200");
			}
			finally
			{
				// Restored in finally, so a failing click does not leave later tests writing into
				// this log.
				Console.SetError(console);
			}
		}
		// The expected log runs from opening, through the inbox taking focus and the badge going
		// to zero, to the box closing.
		Assert.Equal("Opening Appoxee\nSelraniaAppoxee: MsgBoxRequestedFocus\nSelraniaAppoxee: UpdateBadge: 0\nSelraniaAppoxee: MsgBoxClosed\n", log.ToString());
	}
}
