/*
 * Plays the story, arcade and puzzle modes end to end and checks what the scene shows and what the
 * current profile stores. Each test starts a GameRun, either a first launch through Launch or a
 * profile saved at a chosen level through AtLevel, and drives it with click and wait commands.
 * Moves come from PlayLevel and Play, which search the drawn board for a swap, or from Solve,
 * which replays stored moves. Until and Subtitle wait for pop-ups so the next click lands on them,
 * and a second GameRun on the first one's Data folder shows what was saved.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Story, arcade and puzzle modes and the play field, played through the commands of player/.
/// </summary>
public class PlayTests
{
	/// <summary>
	/// Next advances the story screens and Close dismisses the centre pop-up before a level starts;
	/// this Close sits at y 160.
	/// </summary>
	const string Next = "click 1120 70", Close = "click 640 160";

	/// <summary>
	/// Creates the one profile Ada, presses Play (640 440) on the main menu, then the given button
	/// of the mode menu: 640 520 timed story, 360 arcade, 280 puzzle.
	/// </summary>
	static GameRun Launch(string mode)
	{
		GameRun run = GameRun.FirstLaunch("Ada");
		run.Do("click 640 440", "wait 1", mode, "wait 2");
		return run;
	}

	static string Scene(GameRun run)
	{
		return run.Game.CurrentPlayerProfile().GetCurrentScene();
	}

	/// <summary>
	/// Waits, at most Until's default 20 s, for the subtitle pop-up that follows a won level, so
	/// the following Next click reaches it.
	/// </summary>
	static void Subtitle(GameRun run)
	{
		run.Until(() => GameRun.Shown("Subtitle"));
	}

	/// <summary>
	/// The hub's exits lie in one row at y 420, 200 apart: Exit(0) clicks 140 420 and Exit(5)
	/// clicks 1140 420.
	/// </summary>
	static string Exit(int i)
	{
		return "click " + (140 + 200 * i) + " 420";
	}

	/// <summary>
	/// Timed story: starting room, a tutorial level, the hub and each of its six exits, the final
	/// room and the credits, then a restart that resumes in the final room.
	/// </summary>
	[Fact]
	public void TimedStoryGoesThroughEveryKindOfSceneToTheCredits()
	{
		using (GameRun run = Launch("click 640 520"))
		{
			Assert.Equal("Starting Room", GameRun.SpriteName("Background"));
			Assert.NotNull(GameRun.Find("StartingRoom_Sunrays"));
			Assert.NotNull(GameRun.Find("BackgroundFeature"));
			Assert.Equal("Where am I? This is not my office, and the door is locked.", GameRun.Text("Subtitle_Text"));
			Assert.Equal("Sophie03", GameRun.SpriteName("Subtitle_Character"));
			Assert.Equal("Voices/Sophie_00", GameRun.Find("VoiceSource").GetComponent<AudioSource>().clip.name);

			run.Do(Next, "wait 2");
			Assert.Equal("Tap the calendar on the wall.", GameRun.Text("Hint_Text1"));
			Assert.Null(GameRun.Find("BackgroundFeature"));
			run.Do("click 1000 420", "wait 2", Next, "wait 2");
			Assert.True(GameRun.Shown("CenterPopUp"));
			Assert.EndsWith("Hurry: the clock is running.", GameRun.Text("Center_Text"));
			run.Do(Close, "wait 1");
			run.PlayLevel();
			Assert.Equal("Levels/L02", run.Game.CurrentPlayerProfile().GetCurrentLevel());
			run.Until(() => GameRun.Shown("CenterPopUp"));
			run.Do(Close, "wait 1");
			Assert.True(GameRun.Find("Row_0").transform.GetChild(5).renderer.enabled);
			// Swaps at fixed cells rely on the same board every run; GameRun sets Random.seed to 7
			// before the scene is built.
			run.Swap(6, 0, 6, 1);
			Subtitle(run);
			run.Do(Next, "wait 2", "click 640 420", "wait 2", Next, "wait 2");
			Assert.Equal("Scenery/19", Scene(run));
			Assert.Equal("Trophy_11", GameRun.SpriteName("TrophyWon_Image"));
			Assert.Null(GameRun.Find("StartingRoom_Sunrays"));
			Assert.NotNull(GameRun.Find("Corridor_Sunrays"));
			run.Do(Next, "wait 2");
			Assert.Equal("Scenery/Hub", Scene(run));

			run.Do(Exit(0), "wait 2");
			Assert.Equal("Scenery/05", Scene(run));
			run.Do(Next, "wait 2", Close, "wait 1");
			run.Swap(5, 1, 5, 2);
			Subtitle(run);
			Assert.Equal("Scenery/Return_0_0", Scene(run));
			Assert.False(GameRun.Find("Lock_01").renderer.enabled);
			Assert.True(GameRun.Find("Lock_02").renderer.enabled);
			run.Do(Next, "wait 2", Exit(0), "wait 2");
			Assert.Equal("Scenery/Hub", Scene(run));

			run.Do(Exit(1), "wait 2", Close, "wait 1");
			run.Swap(6, 1, 6, 2);
			Subtitle(run);
			run.Do(Next, "wait 2", Exit(2), "wait 2", Close, "wait 1");
			// With a preferred type, FindMove returns the first swap that lines up grey pentagons
			// and falls back to any line only when none does.
			run.PlayLevel(IngameElement.ELEM_IDX_GREY_PENTAGON);
			run.Until(() => GameRun.Shown("CenterPopUp"));
			run.Do(Close, "wait 1");
			run.Swap(4, 0, 5, 0);
			Subtitle(run);
			Assert.Equal("Scenery/Return_2_0", Scene(run));
			Assert.True(run.Game.CurrentPlayerProfile().HasWonTrophy(GlobalDefines.Trophy_Misc_GameFinishDiffScreen));
			run.Do(Next, "wait 2", Exit(3), "wait 2", Close, "wait 1");
			run.Swap(5, 4, 5, 5);
			Subtitle(run);
			run.Do(Next, "wait 2", Exit(4), "wait 2", Close, "wait 1");
			run.PlayLevel();
			Subtitle(run);
			run.Do(Next, "wait 2", Exit(5), "wait 2", Close, "wait 1");
			// Solve replays the moves stored under C6 in TestData/Solutions.txt; after them the
			// profile already stands at Levels/C6b, which the single swap below finishes.
			run.Solve("C6");
			Assert.Equal("Levels/C6b", run.Game.CurrentPlayerProfile().GetCurrentLevel());
			run.Until(() => GameRun.Shown("CenterPopUp"));
			run.Do(Close, "wait 1");
			run.Swap(4, 3, 4, 4);
			Subtitle(run);
			Assert.Equal("Scenery/Return_5_0", Scene(run));
			Assert.Equal("MainDoor", GameRun.SpriteName("Background"));
			Assert.True(run.Game.CurrentPlayerProfile().HasWonTrophy(GlobalDefines.Trophy_Misc_PaperwithBossname));

			run.Do(Next, "wait 2");
			Assert.Equal("FinalRoom", GameRun.SpriteName("Background"));
			Assert.NotNull(GameRun.Find("FinalRoom_Adam"));
			run.Do(Close, "wait 1");
			run.PlayLevel();
			Subtitle(run);
			Assert.Equal("Scenery/Ending_0", Scene(run));
			Assert.Equal("Adam01", GameRun.SpriteName("Subtitle_Character"));
			Assert.NotNull(GameRun.Find("Nature_Dust"));
			Assert.True(run.Game.CurrentPlayerProfile().HasWonTrophy(GlobalDefines.Trophy_Misc_FinishedGame));
			Assert.False(run.Game.CurrentPlayerProfile().HasWonTrophy(GlobalDefines.Trophy_Relaxed));
			run.Do(Next, "wait 2");
			Assert.True(GameRun.Shown("CreditsPopUp"));
			Assert.Equal("GameModes/Final_13", run.Game.CurrentPlayerProfile().GetCurrentLevel());

			run.Do("click 640 100", "wait 1", "click 640 440", "wait 1", "click 640 520", "wait 2");
			Assert.Equal("Scenery/Return_5_0", Scene(run));
			Assert.Equal("FinalRoom", GameRun.SpriteName("Background"));
			Assert.True(GameRun.Shown("CenterPopUp"));
		}
	}

	/// <summary>
	/// The profile starts at Final_13 in Return_5_0; 400 s of waiting leave the time bar full and
	/// no time-up text. A second launch on the same data, choosing Story relaxed (640 440 twice),
	/// opens at Ending_0 with its subtitle.
	/// </summary>
	[Fact]
	public void RelaxedStoryResumesWhereItWasSavedAndItsClockDoesNotRun()
	{
		string data;
		using (GameRun run = GameRun.AtLevel("GameModes/Final_13", false, "Scenery/Return_5_0"))
		{
			data = run.Data;
			Assert.Equal("FinalRoom", GameRun.SpriteName("Background"));
			Assert.EndsWith("Take your time: no clock.", GameRun.Text("Center_Text"));
			run.Do(Close, "wait 400");
			Assert.True(GameRun.InGame);
			Assert.Equal(1, GameRun.Bar("Ingame_TimeBar"));
			Assert.False(GameRun.Find("Ingame_TimesUpText").renderer.enabled);
			run.PlayLevel();
			Subtitle(run);
			Assert.True(run.Game.CurrentPlayerProfile().HasWonTrophy(GlobalDefines.Trophy_Relaxed));
		}
		using (GameRun run = new GameRun(data))
		{
			run.Do("wait 1", "click 1 1", "wait 1", "click 640 440", "wait 1", "click 640 440", "wait 2");
			Assert.Equal("Scenery/Ending_0", Scene(run));
			Assert.True(GameRun.Shown("Subtitle"));
		}
	}

	/// <summary>
	/// TestData/Timed gives 20 s and a target of 100 and no move is made, so only the clock ends
	/// it. After 10 s the bar is near half; at 21 s the time-up text shows, 3.5 s later the pop-up.
	/// Yes restarts with a near-full bar; No leaves to the main menu.
	/// </summary>
	[Fact]
	public void TimeUpOffersRetryOrLeave()
	{
		GameRun.Level("Timed", "GM_Objective=7", "GM_TargetAmount=100", "GM_RemainingTime=20", "GM_TutorialIndex=Tut_00");
		using (GameRun run = GameRun.AtLevel("TestData/Timed"))
		{
			run.Do(Close, "wait 10");
			Assert.InRange(GameRun.Bar("Ingame_TimeBar"), 0.45f, 0.55f);
			run.Do("wait 11");
			Assert.True(GameRun.Find("Ingame_TimesUpText").renderer.enabled);
			Assert.Equal("Time is up!", GameRun.Text("Ingame_TimesUpText"));
			run.Do("wait 3.5");
			Assert.True(GameRun.Shown("TimesUpPopUp"));
			run.Do("click 490 300", "wait 1");
			Assert.False(GameRun.Shown("TimesUpPopUp"));
			Assert.True(GameRun.InGame);
			Assert.InRange(GameRun.Bar("Ingame_TimeBar"), 0.9f, 1f);
			run.Do("wait 25");
			Assert.True(GameRun.Shown("TimesUpPopUp"));
			run.Do("click 790 300", "wait 2");
			Assert.True(GameRun.Shown("MainMenu"));
		}
	}

	/// <summary>
	/// The menu button (120 340) asks first: No keeps play going, Yes returns to the main menu,
	/// keeps Levels/L01 in the profile and removes the background feature, which comes back when
	/// the timed story is chosen again.
	/// </summary>
	[Fact]
	public void MenuButtonAsksAndYesLeavesTheLevel()
	{
		using (GameRun run = GameRun.AtLevel("Levels/L01", true, "Scenery/02"))
		{
			Assert.NotNull(GameRun.Find("BackgroundFeature"));
			run.Do(Close, "wait 1", "click 120 340", "wait 1");
			Assert.True(GameRun.Shown("SafetyQuestionPopUp"));
			Assert.Equal("Leave this level?", GameRun.Text("SafetyQuestion_Text"));
			run.Do("click 790 300", "wait 1");
			Assert.False(GameRun.Shown("SafetyQuestionPopUp"));
			Assert.True(GameRun.InGame);
			run.Do("click 120 340", "wait 1", "click 490 300", "wait 2");
			Assert.True(GameRun.Shown("MainMenu"));
			Assert.Equal("Levels/L01", run.Game.CurrentPlayerProfile().GetCurrentLevel());
			Assert.Null(GameRun.Find("BackgroundFeature"));

			run.Do("click 640 440", "wait 1", "click 640 520", "wait 2");
			Assert.True(GameRun.Shown("CenterPopUp"));
			Assert.NotNull(GameRun.Find("BackgroundFeature"));
		}
	}

	/// <summary>
	/// Level 1 has 60 s and a target of 4, level 2 has 70 s and 6. The first trophy is won by level
	/// 4, the second and third by level 12; once the clock runs out, Yes restarts at Level 1 and No
	/// leaves.
	/// </summary>
	[Fact]
	public void ArcadeLevelsFollowWithMoreTimeAndTargetAndItsTrophies()
	{
		using (GameRun run = Launch("click 640 360"))
		{
			Assert.StartsWith("Make as many lines as the bar asks for", GameRun.Text("Center_Text"));
			Assert.Equal("Level 1", GameRun.Text("Ingame_LevelText"));
			run.Do(Close, "wait 1");
			Assert.Equal(60, GameRun.Mode.GetRemainingTime());
			Assert.Equal(4, GameRun.Mode.GetTargetAmount());
			run.Play(() => GameRun.Text("Ingame_LevelText") == "Level 2");
			// The level text changes before the next level is in play, so Mode is read only once
			// InGame holds again.
			run.Until(() => GameRun.InGame);
			Assert.Equal(70, GameRun.Mode.GetRemainingTime());
			Assert.Equal(6, GameRun.Mode.GetTargetAmount());
			run.Play(() => GameRun.Text("Ingame_LevelText") == "Level 4");
			Assert.True(run.Game.CurrentPlayerProfile().HasWonTrophy(GlobalDefines.Trophy_Arcade_1st));
			Assert.False(run.Game.CurrentPlayerProfile().HasWonTrophy(GlobalDefines.Trophy_Arcade_2nd));
			run.Play(() => GameRun.Text("Ingame_LevelText") == "Level 12");
			Assert.True(run.Game.CurrentPlayerProfile().HasWonTrophy(GlobalDefines.Trophy_Arcade_2nd));
			Assert.True(run.Game.CurrentPlayerProfile().HasWonTrophy(GlobalDefines.Trophy_Arcade_3rd));

			run.Until(() => GameRun.Shown("TimesUpPopUp"), 400);
			run.Do("click 490 300", "wait 1");
			Assert.Equal("Level 1", GameRun.Text("Ingame_LevelText"));
			run.Until(() => GameRun.Shown("TimesUpPopUp"), 400);
			run.Do("click 790 300", "wait 2");
			Assert.True(GameRun.Shown("MainMenu"));
		}
	}

	/// <summary>
	/// Fifty puzzles solved from the moves stored under 0 to 49; the three puzzle trophies come
	/// after the 10th, 25th and 50th (n 9, 24, 49). Leaving the finished pop-up with 640 260, then
	/// Play and Puzzle, starts over at Level 1.
	/// </summary>
	[Fact]
	public void PuzzlesFollowEachOtherWithTheirTrophiesAndTheFiftiethEndsTheRound()
	{
		using (GameRun run = Launch("click 640 280"))
		{
			Assert.StartsWith("Clear the whole board.", GameRun.Text("Center_Text"));
			run.Do(Close, "wait 1");
			for (int n = 0; n < 50; n++)
			{
				Assert.Equal("Level " + (n + 1), GameRun.Text("Ingame_LevelText"));
				run.Solve(n.ToString());
				// The lambda runs within this iteration, so the last puzzle waits for the finished
				// pop-up and the others for the next level to be in play.
				run.Until(() => n == 49 ? GameRun.Shown("PuzzleFinishedPopUp") : GameRun.InGame);
				Assert.Equal(n >= 9, run.Game.CurrentPlayerProfile().HasWonTrophy(GlobalDefines.Trophy_Puzzle_Level_0));
				Assert.Equal(n >= 24, run.Game.CurrentPlayerProfile().HasWonTrophy(GlobalDefines.Trophy_Puzzle_Level_1));
			}
			Assert.True(run.Game.CurrentPlayerProfile().HasWonTrophy(GlobalDefines.Trophy_Puzzle_Level_2));
			Assert.Equal("You have solved all fifty puzzles! The count starts again.", GameRun.Text("PuzzleFinished_Text"));
			run.Do("click 640 260", "wait 1", "click 640 440", "wait 1", "click 640 280", "wait 2");
			Assert.Equal("Level 1", GameRun.Text("Ingame_LevelText"));
		}
	}

	/// <summary>
	/// Board() gives each cell's element type, so equality compares the whole field: Undo (120 520)
	/// takes back the one swap, and Reset (120 430) restores the map after another.
	/// </summary>
	[Fact]
	public void PuzzleUndoTakesBackAMoveAndResetRestoresTheMap()
	{
		using (GameRun run = Launch("click 640 280"))
		{
			run.Do(Close, "wait 1");
			int[,] map = GameRun.Board();
			run.Swap(4, 0, 4, 1);
			Assert.NotEqual(map, GameRun.Board());
			run.Do("click 120 520", "wait 1");
			Assert.Equal(map, GameRun.Board());
			run.Swap(4, 0, 4, 1);
			run.Do("click 120 430", "wait 1");
			Assert.Equal(map, GameRun.Board());
		}
	}
}
