/*
 * Checks the game outside play: logos, the profile list, main menu screens, sound switches,
 * language, trophies and music, each through a fresh GameRun driven by click, type, wait and back
 * commands. The constants name buttons by their click positions. Persistence is shown by a second
 * GameRun on the first one's Data folder, whose click at 1 1 skips the logos.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Start-up, profiles, menus, options, languages, trophies and credits, played through the
/// commands of player/. Positions are those of the README's walk-through.
/// </summary>
public class StartTests
{
	/// <summary>
	/// The profile pop-up's buttons share y 160; New and Select are the same clicks
	/// GameRun.FirstLaunch makes.
	/// </summary>
	const string New = "click 770 160", Select = "click 250 160", Cancel = "click 510 160", Delete = "click 1030 160";
	/// <summary>
	/// Yes and No of the question pop-ups; PlayTests clicks the same spots on the time-up and
	/// leave-level questions.
	/// </summary>
	const string Yes = "click 490 300", No = "click 790 300";
	const string Play = "click 640 440", Options = "click 640 360", Trophies = "click 640 280", Credits = "click 640 200";
	const string ChangePlayer = "click 640 660", Close = "click 640 100";

	/// <summary>
	/// Opacity of a sprite: the tests read 1 as shown, 0 as faded out and 0.4 as a dimmed button.
	/// </summary>
	static float Alpha(string name)
	{
		return GameRun.Find(name).GetComponent<tk2dSprite>().color.a;
	}

	/// <summary>
	/// The logos take about 3 s each: after 1 s the first is shown, after 4 s the second, after 7 s
	/// the third, and after 10 s the profile pop-up opens, as no profile exists yet. A relaunch
	/// skips them to the main menu.
	/// </summary>
	[Fact]
	public void LogosFollowEachOtherThenTheProfilesOpenOnAFirstLaunchAndTheMenuLater()
	{
		string data;
		using (GameRun run = new GameRun())
		{
			data = run.Data;
			run.Do("wait 1");
			Assert.Equal(1, Alpha("Logo_01"));
			Assert.Equal(0, Alpha("Logo_02"));
			run.Do("wait 3");
			Assert.Equal(0, Alpha("Logo_01"));
			Assert.Equal(1, Alpha("Logo_02"));
			run.Do("wait 3");
			Assert.Equal(1, Alpha("Logo_03"));
			run.Do("wait 3");
			Assert.True(GameRun.Shown("ProfilePopUp"));
			Assert.Equal("Players", GameRun.Text("Profile_Header"));
			run.Do(New, "type Ada", "wait 0.5", Select, "wait 1");
		}
		using (GameRun run = new GameRun(data))
		{
			run.Do("wait 1", "click 1 1", "wait 1");
			Assert.True(GameRun.Shown("MainMenu"));
			Assert.Equal("Welcome, Ada", GameRun.Text("ChangePlayer_Click"));
			run.Do("wait 4.5");
			Assert.Null(GameRun.Find("Logos"));

			// A GameObject that calls KillMe on its Helper_GameObjectKiller is no longer found 4.5
			// s later.
			new GameObject("Effect").AddComponent<Helper_GameObjectKiller>().KillMe();
			run.Do("wait 4.5");
			Assert.Null(GameRun.Find("Effect"));
		}
	}

	[Fact]
	public void ProfilesAreAddedSelectedDeletedAndKept()
	{
		// With InputHelper's private onscreenKeys set to null, OnScreenKeyboardWasClosed must
		// report true.
		typeof(InputHelper).GetField("onscreenKeys", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, null);
		Assert.True(InputHelper.OnScreenKeyboardWasClosed());

		string data;
		using (GameRun run = GameRun.FirstLaunch("Ada", "Bob"))
		{
			data = run.Data;
			Assert.Equal("Welcome, Bob", GameRun.Text("ChangePlayer_Click"));

			// FirstLaunch left the last profile, Bob, selected; 640 580 picks Ada's line and
			// Select makes her current.
			run.Do(ChangePlayer, "wait 1", "click 640 580", Select, "wait 1");
			Assert.Equal("Welcome, Ada", GameRun.Text("ChangePlayer_Click"));

			run.Do(ChangePlayer, "wait 1", Delete, "wait 1");
			Assert.True(GameRun.Shown("DeleteQuestionPopUp"));
			Assert.Equal("Delete this player?", GameRun.Text("DeleteQuestion_Text"));
			run.Do(No, "wait 1");
			Assert.Equal("Ada", GameRun.Text("Profile_TextLine_01"));

			run.Do(Delete, "wait 1", Yes, "wait 1");
			Assert.Equal("Bob", GameRun.Text("Profile_TextLine_01"));
			Assert.Equal("", GameRun.Text("Profile_TextLine_02"));
			run.Do(Cancel, "wait 1");
			Assert.True(GameRun.Shown("MainMenu"));
			Assert.Equal("Welcome, Bob", GameRun.Text("ChangePlayer_Click"));
		}
		using (GameRun run = new GameRun(data))
		{
			run.Do("wait 1", "click 1 1", "wait 1", ChangePlayer, "wait 1");
			Assert.Equal("Bob", GameRun.Text("Profile_TextLine_01"));
			Assert.Equal("", GameRun.Text("Profile_TextLine_02"));
		}
	}

	[Fact]
	public void DeletingTheActiveLastProfileFallsBackToTheFirst()
	{
		using (GameRun run = GameRun.FirstLaunch("Ada", "Bob", "Cy"))
		{
			// Each round picks the line at 640 580 and deletes it, removing Ada and then Bob,
			// after which Cy is the first line and the welcomed player.
			run.Do(ChangePlayer, "wait 1", "click 640 580", Delete, "wait 1", Yes, "wait 1");
			run.Do("click 640 580", Delete, "wait 1", Yes, "wait 1");
			Assert.Equal("Cy", GameRun.Text("Profile_TextLine_01"));
			run.Do(Cancel, "wait 1");
			Assert.Equal("Welcome, Cy", GameRun.Text("ChangePlayer_Click"));
		}
	}

	[Fact]
	public void WithFiveProfilesNewIsDimmedAndDoesNothing()
	{
		// With five profiles Profile_Button_03 is dimmed to 0.4, New leaves the header unchanged
		// and Host.TypeText returns false for F.
		using (GameRun run = GameRun.FirstLaunch("A", "B", "C", "D", "E"))
		{
			run.Do(ChangePlayer, "wait 1");
			Assert.Equal(0.4f, Alpha("Profile_Button_03"));
			run.Do(New, "wait 0.5");
			Assert.Equal("Players", GameRun.Text("Profile_Header"));
			Assert.False(Host.TypeText("F"));
		}
	}

	/// <summary>
	/// The mode menu's fifth button (640 200) leads back; the back command leaves Options without
	/// setting Host.QuitRequested, while back on the main menu sets it.
	/// </summary>
	[Fact]
	public void MainMenuOpensEachScreenAndBackQuits()
	{
		using (GameRun run = GameRun.FirstLaunch("Ada"))
		{
			Assert.Equal("Play", GameRun.Text("Button_02_Text"));
			run.Do(Play, "wait 1");
			Assert.Equal("Story", GameRun.Text("Button_01_Text"));
			Assert.Equal("Story, relaxed", GameRun.Text("Button_02_Text"));
			Assert.Equal("Arcade", GameRun.Text("Button_03_Text"));
			Assert.Equal("Puzzle", GameRun.Text("Button_04_Text"));
			Assert.Equal("Back", GameRun.Text("Button_05_Text"));
			run.Do("click 640 200", "wait 1", Options, "wait 1");
			Assert.Equal("Music: on", GameRun.Text("Button_02_Text"));
			run.Do("back", "wait 1", Trophies, "wait 1");
			Assert.True(GameRun.Shown("TrophiesPopUp"));
			run.Do(Close, "wait 1", Credits, "wait 1");
			Assert.True(GameRun.Shown("CreditsPopUp"));
			run.Do(Close, "wait 1", ChangePlayer, "wait 1");
			Assert.True(GameRun.Shown("ProfilePopUp"));
			run.Do(Cancel, "wait 1");
			Assert.True(GameRun.Shown("MainMenu"));
			Assert.False(Host.QuitRequested);
			run.Do("back");
			Assert.True(Host.QuitRequested);
		}
	}

	[Fact]
	public void MusicAndSoundSwitchesFlipLabelsAndVolumesAndAreKept()
	{
		string data;
		using (GameRun run = GameRun.FirstLaunch("Ada"))
		{
			data = run.Data;
			AudioSource music = GameRun.Find("MusicSource").GetComponent<AudioSource>();
			AudioSource voice = GameRun.Find("VoiceSource").GetComponent<AudioSource>();
			Assert.Equal(SoundManager.MUSIC_VOL, music.volume);
			// 640 440 switches music and 640 360 sound; switched off, volumes fall to 0.0001 of
			// their level, not to 0. Sound is flipped on and off again, so both stay off for the
			// relaunch, quiet even before the logos are skipped.
			run.Do(Options, "wait 1", "click 640 440", "click 640 360");
			Assert.Equal("Music: off", GameRun.Text("Button_02_Text"));
			Assert.Equal("Sound: off", GameRun.Text("Button_03_Text"));
			Assert.Equal(SoundManager.MUSIC_VOL * 0.0001f, music.volume);
			Assert.Equal(0.0001f, voice.volume);
			run.Do("click 640 360");
			Assert.Equal("Sound: on", GameRun.Text("Button_03_Text"));
			Assert.Equal(1, voice.volume);
			run.Do("click 640 360", "back", "wait 1");
		}
		using (GameRun run = new GameRun(data))
		{
			Assert.Equal(SoundManager.MUSIC_VOL * 0.0001f, GameRun.Find("MusicSource").GetComponent<AudioSource>().volume);
			run.Do("wait 1", "click 1 1", "wait 1", Options, "wait 1");
			Assert.Equal("Music: off", GameRun.Text("Button_02_Text"));
			Assert.Equal("Sound: off", GameRun.Text("Button_03_Text"));
		}
	}

	[Fact]
	public void PickedLanguageIsStoredAndTurnsEveryText()
	{
		string data;
		using (GameRun run = GameRun.FirstLaunch("Ada"))
		{
			data = run.Data;
			run.Do(Options, "wait 1", "click 640 280", "wait 1");
			Assert.True(GameRun.Shown("LanguagePopUp"));
			Assert.True(GameRun.Find("Language_TextLine_01_Highlight").renderer.enabled);
			run.Do("click 640 360", "wait 1");
			Assert.Equal("Musik: an", GameRun.Text("Button_02_Text"));
			Assert.Equal("Spieler wechseln", GameRun.Text("ChangePlayer_Header"));
			Assert.Equal("Schließen", GameRun.Text("Credits_Button_Text"));
			Assert.Equal("Menü", GameRun.Text("Ingame_Button_03_Text"));
			Assert.Equal("Ja", GameRun.Text("DeleteQuestion_Button_01_Text"));
		}
		using (GameRun run = new GameRun(data))
		{
			run.Do("wait 1", "click 1 1", "wait 1");
			Assert.Equal("Spielen", GameRun.Text("Button_02_Text"));
			Assert.Equal(GlobalDefines.GermanPrefix, run.Game.GetLanguageFilePrefix());
			run.Game.CurrentPlayerProfile().SetLanguage(1234);
			Assert.Equal(GlobalDefines.EnglishPrefix, run.Game.GetLanguageFilePrefix());
		}
	}

	/// <summary>
	/// The credits trophy pop-up shows after 0.5 s, has moved above y 720 by 4.5 s and is gone by
	/// 7.5 s; reopening the credits brings no second one. Clicks at 1040 320 and 440 580 select
	/// trophy entries.
	/// </summary>
	[Fact]
	public void CreditsAwardTheirTrophyOnceAndTrophiesShowWhatIsWon()
	{
		using (GameRun run = GameRun.FirstLaunch("Ada"))
		{
			run.Do(Credits, "wait 0.5");
			Assert.Equal("Trophy_14", GameRun.SpriteName("TrophyWon_Image"));
			run.Do("wait 4");
			Assert.True(GameRun.Find("TrophyWonPopUp").transform.position.y > 720);
			run.Do("wait 3");
			Assert.Null(GameRun.Find("TrophyWonPopUp"));
			run.Do(Close, "wait 1", Credits, "wait 1");
			Assert.Null(GameRun.Find("TrophyWonPopUp"));

			run.Do(Close, "wait 1", Trophies, "wait 1");
			Assert.Equal("Trophy_14", GameRun.SpriteName("Trophy_14"));
			Assert.Equal("Trophy_blank", GameRun.SpriteName("Trophy_13"));
			Assert.Equal("Relaxed: not won yet", GameRun.Text("Trophy_0_Text"));
			run.Do("click 1040 320", "wait 0.5");
			Assert.True(GameRun.Find("Trophy_10_Text").renderer.enabled);
			Assert.False(GameRun.Find("Trophy_0_Text").renderer.enabled);
			Assert.Equal("Well read", GameRun.Text("Trophy_10_Text"));
			Assert.Equal("Read the credits.", GameRun.Text("Trophy_SubText"));
			run.Do("click 440 580", "wait 0.5");
			Assert.Equal("Arcade: not won yet", GameRun.Text("Trophy_1_Text"));
			Assert.Equal("Reach level 4 in arcade mode.", GameRun.Text("Trophy_SubText"));
		}
	}

	/// <summary>
	/// After Options and Trophies the menu theme still plays on MusicSource and the second music
	/// source stays silent.
	/// </summary>
	[Fact]
	public void MenuThemeStartsAtLaunchAndStaysAcrossTheMenus()
	{
		using (GameRun run = GameRun.FirstLaunch("Ada"))
		{
			AudioSource music = GameRun.Find("MusicSource").GetComponent<AudioSource>();
			run.Do(Options, "wait 1", "back", "wait 1", Trophies, "wait 1", Close, "wait 1");
			Assert.Equal("MainMenu", music.clip.name);
			Assert.True(music.isPlaying);
			Assert.False(GameRun.Find("MusicSource2").GetComponent<AudioSource>().isPlaying);
		}
	}
}
