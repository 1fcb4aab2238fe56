/*
 * Plays test levels on fixed boards through GameRun and compares the live board with expected
 * maps. A board is written as nine text lines of eleven cells; GameRun.Parse and GameRun.Board
 * index it as [column, row], row 0 being the last text line, and a dot is an empty cell read as 0.
 * Start writes the map and level files, loads the level, then clicks Close and waits a second
 * before the test moves. Clicks and drags use screen positions; the hint test reads cell centres
 * back as 300 + 68 × column, 88 + 68 × row.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules of the play field, on test boards: lines, swaps, falling, special elements,
/// objectives, undo, the no-moves reshuffle, the clock, the hint and the combo trophies.
/// </summary>
public class FieldTests
{
	const string Close = "click 640 160", Undo = "click 120 520", Reset = "click 120 430";

	static readonly string[] Plain = {
		"2 6 5 2 1 6 4 4 1 3 6",
		"3 1 5 4 1 3 5 6 2 5 2",
		"5 5 3 4 2 6 1 6 6 1 5",
		"2 1 1 6 4 2 4 5 5 3 3",
		"3 3 2 5 3 5 4 3 2 6 2",
		"1 3 4 4 1 3 6 6 4 1 2",
		"5 6 6 3 3 6 2 2 6 6 4",
		"3 5 5 1 3 1 3 5 2 6 4",
		"5 3 3 4 2 1 5 3 4 3 6" };

	/// <summary>
	/// Starts a test level on the given board; it ends back at the test scene.
	/// </summary>
	static GameRun Start(string name, string[] map, params string[] lines)
	{
		GameRun.Map(name + "_Map", map);
		List<string> level = new List<string>(lines);
		// The map is named by its path with doubled backslashes, and every test level gets the
		// same tutorial index.
		level.AddRange(new string[] { "GM_HasPredefined=1", "GM_MapName=\\\\Data\\\\TestData\\\\" + name + "_Map", "GM_TutorialIndex=Tut_00" });
		GameRun.Level(name, level.ToArray());
		GameRun run = GameRun.AtLevel("TestData/" + name);
		run.Do(Close, "wait 1");
		return run;
	}

	[Fact]
	public void ASwapThatMakesALineExplodesItAndWhatLiesAboveFallsElseBothBounceBack()
	{
		using (GameRun run = Start("Swaps", Plain, "GM_Objective=5"))
		{
			// Cells (5, 0) and (6, 0) hold 1 and 5; swapped they make no line, so both go back and
			// the board is as loaded.
			run.Swap(5, 0, 6, 0);
			Assert.Equal(GameRun.Parse(Plain), GameRun.Board());

			// Cells (0, 1) and (1, 1) hold 3 and 5; the 5 lands between the 5s above and below it
			// in column 0, those three explode and the six cells above fall three rows. With
			// objective 5 nothing falls in, so the top three cells stay empty.
			run.Swap(0, 1, 1, 1);
			Assert.Equal(GameRun.Parse(
				". 6 5 2 1 6 4 4 1 3 6",
				". 1 5 4 1 3 5 6 2 5 2",
				". 5 3 4 2 6 1 6 6 1 5",
				"2 1 1 6 4 2 4 5 5 3 3",
				"3 3 2 5 3 5 4 3 2 6 2",
				"5 3 4 4 1 3 6 6 4 1 2",
				"2 6 6 3 3 6 2 2 6 6 4",
				"3 3 5 1 3 1 3 5 2 6 4",
				"1 3 3 4 2 1 5 3 4 3 6"), GameRun.Board());

			// Drags from cell (9, 0) to (10, 0): the 6 moved into column 9 lines up with the two
			// 6s above it, so column 9 drops three and its top cell empties, while the 3 stays at
			// (10, 0).
			run.Do("drag 912 88 980 88", "wait 2.5");
			int[,] board = GameRun.Board();
			Assert.Equal(3, board[10, 0]);
			Assert.Equal(0, board[9, 8]);
		}
		// Under objective 7 emptied cells refill, so the top cells of column 0 are not empty.
		using (GameRun run = Start("FallIn", Plain, "GM_Objective=7", "GM_TargetAmount=100"))
		{
			run.Swap(0, 1, 1, 1);
			int[,] board = GameRun.Board();
			Assert.NotEqual(0, board[0, 8]);
			Assert.NotEqual(0, board[0, 6]);
		}
	}

	/// <summary>
	/// Each case gives a name, the map, the swap as column, row, column, row, and the board
	/// expected after it.
	/// </summary>
	public static IEnumerable<object[]> Specials()
	{
		string R = "R R R R R R R R R R R";
		// Bomb: the 8 moved down joins the two 8s in row 1; the blast takes nearby rocks too, the
		// rocks above fall into the gaps, and the padlock at (3, 0) stays.
		yield return new object[] { "Bomb", new string[] { R, R, R, R, R, R, "R R 8 R R R R R R R R", "8 8 1 R R R R R R R R", "R R R L R R R R R R R" }, new int[] { 2, 1, 2, 2 },
			new string[] { ". . . . R R R R R R R", ". . . . R R R R R R R", ". . . R R R R R R R R", R, R, R, R, R, "R R R L R R R R R R R" } };
		yield return new object[] { "Fuse", new string[] { "R R R R R 9 9 4 R R R", "R R R R R R . 9 R R R", R, R, R, R, R, R, R }, new int[] { 7, 7, 7, 8 },
			new string[] { "R R R R 3 . . . 3 R R", "R R R R R 3 . 3 R R R", R, R, R, R, R, R, R } };
		// Key: three 11s line up on the top row and the padlock under the first one, at (0, 7), is
		// removed with them, while the one at (5, 5) stays.
		yield return new object[] { "Key", new string[] { "11 11 1 R R R R R R R R", "L R 11 R R R R R R R R", R, "R R R R R L R R R R R", R, R, R, R, R }, new int[] { 2, 7, 2, 8 },
			new string[] { ". . . R R R R R R R R", ". R 1 R R R R R R R R", R, "R R R R R L R R R R R", R, R, R, R, R } };
		// GlowingRed: three 14s in row 4 clear the whole row, every column drops one, the top row
		// empties and the 1 swapped up falls back into row 4.
		yield return new object[] { "GlowingRed", new string[] { R, R, R, "R R 14 R R R R R R R R", "14 14 1 R R R R R R R R", R, R, R, R }, new int[] { 2, 4, 2, 5 },
			new string[] { ". . . . . . . . . . .", R, R, R, "R R 1 R R R R R R R R", R, R, R, R } };
		// Each pair is a dynamite number and the number it clears: the board holds two cells of
		// that number, and after three dynamites line up both are gone, leaving gaps at the tops
		// of columns 5 and 8.
		int[][] dynamites = { new int[] { 15, 6 }, new int[] { 16, 2 }, new int[] { 17, 1 }, new int[] { 18, 5 } };
		foreach (int[] d in dynamites)
		{
			string p = d[1].ToString(), t = d[0].ToString();
			yield return new object[] { "Dynamite" + t, new string[] { R, R, "R R R R R R R R " + p + " R R", R, R, "R R R R R " + p + " R R R R R", R, "R R " + t + " R R R R R R R R", t + " " + t + " 4 R R R R R R R R" }, new int[] { 2, 0, 2, 1 },
				new string[] { ". . . R R . R R . R R", R, R, R, R, R, R, R, "R R 4 R R R R R R R R" } };
		}
	}

	/// <summary>
	/// Rocks fill the boards: they never make a line themselves, and nothing falls in.
	/// </summary>
	[Theory]
	[MemberData(nameof(Specials))]
	public void EachSpecialElementActsWhenLinedUp(string name, string[] map, int[] move, string[] after)
	{
		using (GameRun run = Start(name, map, "GM_Objective=5"))
		{
			Assert.Equal(GameRun.Parse(map), GameRun.Board());
			run.Swap(move[0], move[1], move[2], move[3]);
			Assert.Equal(GameRun.Parse(after), GameRun.Board());
		}
	}

	static readonly string[] Mixed = {
		"2 6 5 2 1 6 4 4 1 3 6",
		"3 1 5 4 1 3 5 6 2 5 2",
		"5 5 3 4 2 6 9 6 6 1 5",
		"2 1 1 6 4 2 4 5 5 3 3",
		"3 3 2 R 3 5 4 3 2 6 2",
		"1 3 4 4 1 3 6 6 4 1 2",
		"5 6 6 3 3 6 2 2 6 L 4",
		"3 5 5 1 3 1 3 5 2 6 4",
		"7 3 3 4 2 1 5 3 4 3 6" };

	static readonly string[] Empty = { ". . . . . . . . . . .", ". . . . . . . . . . .", ". . . . . . . . . . .", ". . . . . . . . . . .", ". . . . . . . . . . .", ". . . . . . . . . . .", ". . . . . . . . . . .", ". . . . . . . . . . .", ". . . . . . . . . . ." };

	/// <summary>
	/// Mixed holds a rock, a seventh on the bottom row, a fuse and a padlock; Plain none of them.
	/// </summary>
	[Theory]
	[InlineData(0, "Plain", 0, false)]
	[InlineData(1, "Plain", 0, false)]
	[InlineData(2, "Mixed", 0, false)]
	[InlineData(2, "Plain", 0, true)]
	[InlineData(3, "Mixed", 0, false)]
	[InlineData(3, "Plain", 0, true)]
	[InlineData(4, "Mixed", 0, false)]
	[InlineData(4, "Plain", 0, true)]
	[InlineData(5, "Plain", 0, false)]
	[InlineData(5, "Empty", 0, true)]
	[InlineData(6, "Mixed", 0, false)]
	[InlineData(6, "Plain", 0, true)]
	[InlineData(7, "Plain", 1, false)]
	[InlineData(7, "Plain", 0, true)]
	[InlineData(8, "Plain", 1, false)]
	[InlineData(8, "Plain", 0, true)]
	[InlineData(9, "Plain", 0, false)]
	[InlineData(9, "Empty", 0, true)]
	[InlineData(10, "White", 0, false)]
	[InlineData(10, "Plain", 0, true)]
	[InlineData(11, "Mixed", 0, true)]
	[InlineData(11, "Plain", 0, false)]
	public void EachObjectiveEndsTheLevelWhenItsCountIsReached(int objective, string board, int target, bool ends)
	{
		// 99 values, one per cell of the 11 by 9 board, the first 1 and the rest 0.
		File.WriteAllText(Path.Combine(System.AppContext.BaseDirectory, "Resources", "TestData", "White.txt"), "1\n" + string.Concat(Enumerable.Repeat("0\n", 98)));
		string[] white = board == "White" ? new string[] { "GM_HasBck=1", "GM_BckName=\\\\Data\\\\TestData\\\\White" } : new string[0];
		string[] lines = new string[] { "GM_Objective=" + objective, "GM_TargetAmount=" + target };
		// Any board name other than Mixed or Empty plays on Plain, White adding the background
		// file.
		using (GameRun run = Start("Objective", board == "Mixed" ? Mixed : board == "Empty" ? Empty : Plain, lines.Concat(white).ToArray()))
		{
			// Checked right after Start: where the objective is reached, the level has already
			// been left.
			Assert.Equal(!ends, GameRun.InGame);
		}
	}

	/// <summary>
	/// The history keeps five boards, the first being the new board itself: once full, the four
	/// newest moves can be taken back.
	/// </summary>
	[Fact]
	public void UndoGoesBackThroughAHistoryOfFiveBoardsAndResetRestoresTheMap()
	{
		using (GameRun run = Start("Undo", Plain, "GM_Objective=5"))
		{
			List<int[,]> before = new List<int[,]>();
			// Each board is recorded before its move, so before[k] is the board that move k + 1
			// starts from.
			for (int move = 0; move < 6; move++)
			{
				before.Add(GameRun.Board());
				int[] m = GameRun.FindMove();
				run.Swap(m[0], m[1], m[2], m[3]);
			}
			// With six moves made and five boards kept, undo steps back to before[5], [4], [3] and
			// [2]; a fifth undo stays on before[2], the oldest board kept.
			for (int undo = 1; undo <= 4; undo++)
			{
				run.Do(Undo, "wait 0.5");
				Assert.Equal(before[6 - undo], GameRun.Board());
			}
			run.Do(Undo, "wait 0.5");
			Assert.Equal(before[2], GameRun.Board());
			// Reset returns to the map as loaded, not to the oldest board in the history.
			run.Do(Reset, "wait 0.5");
			Assert.Equal(GameRun.Parse(Plain), GameRun.Board());
		}
	}

	static readonly string[] OneMove = {
		"1 1 L R R R R R R R R", "R R 1 R R R R R R R R", "R R R R R R R R R R R", "R R R R R R R R R R R", "R R R R R R R R R R R",
		"R R R R R R R R R R R", "R R R R R R R R R R R", "R R R R R R R R R R R", "R R R R R R R R R R R" };

	/// <summary>
	/// After the one move of the board, what falls in can make no line with rocks and a padlock.
	/// </summary>
	[Fact]
	public void WithNoMoveLeftTheFieldReshufflesKeepingItsCountsWhereUndoIsOff()
	{
		using (GameRun run = Start("NoMoves", OneMove, "GM_Objective=7", "GM_TargetAmount=5"))
		{
			Assert.False(GameRun.Find("Ingame_NoMovesText").renderer.enabled);
			// Swapping the 1 at (2, 7) with the padlock above it lines up three 1s on the top row;
			// what falls in then leaves no move.
			run.Do(GameRun.Cell(2, 7), GameRun.Cell(2, 8));
			run.Until(() => GameRun.Find("Ingame_NoMovesText").renderer.enabled, 5);
			Assert.Equal("No more moves! The board is shuffled.", GameRun.Text("Ingame_NoMovesText"));
			// The reshuffled board is the map as loaded, yet HasReset stays false.
			Assert.Equal(GameRun.Parse(OneMove), GameRun.Board());
			Assert.False(GameRun.Find("Ingame_Frame").GetComponent<IngameField>().HasReset());
			run.Do("wait 0.2");
			// The bar still shows the one line of the move against a target of five, 0.2, after
			// the reshuffle.
			Assert.Equal(0.2f, GameRun.Bar("Ingame_ProgressBar"), 3);
			run.Do("wait 2");
			Assert.False(GameRun.Find("Ingame_NoMovesText").renderer.enabled);
		}
		// Objective 2 on the same board: after the same move no reshuffle message shows and the
		// board stays changed.
		using (GameRun run = Start("NoMovesUndo", OneMove, "GM_Objective=2"))
		{
			run.Swap(2, 7, 2, 8);
			run.Do("wait 3");
			Assert.False(GameRun.Find("Ingame_NoMovesText").renderer.enabled);
			Assert.NotEqual(GameRun.Parse(OneMove), GameRun.Board());
		}
	}

	[Fact]
	public void TheClockStopsWhilePausedAndStopwatchesGiveTimeBack()
	{
		string[] clock = (string[])Plain.Clone();
		// 13s at the top left: swapping (2, 7) and (2, 8) later lines three of them up on the top
		// row.
		clock[0] = "13 13 5 2 1 6 4 4 1 3 6";
		clock[1] = "3 1 13 4 1 3 5 6 2 5 2";
		using (GameRun run = Start("Clock", clock, "GM_Objective=7", "GM_TargetAmount=100", "GM_RemainingTime=100"))
		{
			// About ten of the 100 seconds gone leave the bar near 0.9.
			run.Do("wait 10");
			float left = GameRun.Bar("Ingame_TimeBar");
			Assert.InRange(left, 0.88f, 0.9f);
			// Over the 20 seconds between these two clicks the bar barely moves, so the clock is
			// stopped.
			run.Do("click 120 340", "wait 20", "click 790 300", "wait 0.1");
			Assert.InRange(GameRun.Bar("Ingame_TimeBar"), left - 0.005f, left);

			// This pop-up pauses the field too: ten seconds in it cost at most 0.03 of the bar.
			run.Do("click 120 250", "wait 1");
			Assert.True(GameRun.Shown("CenterPopUp"));
			Assert.EndsWith("Hurry: the clock is running.", GameRun.Text("Center_Text"));
			Assert.True(GameRun.Find("Ingame_Frame").GetComponent<IngameField>().IsPaused());
			run.Do("wait 10", Close, "wait 0.5");
			Assert.False(GameRun.Shown("CenterPopUp"));
			Assert.InRange(GameRun.Bar("Ingame_TimeBar"), left - 0.03f, left);

			run.Do("wait 20");
			left = GameRun.Bar("Ingame_TimeBar");
			Assert.InRange(left, 0.65f, 0.69f);
			// Lining up the three 13s adds about 30 seconds, 0.3 of the bar, less the time the
			// move takes.
			run.Swap(2, 7, 2, 8);
			Assert.InRange(GameRun.Bar("Ingame_TimeBar"), left + 0.3f - 0.04f, left + 0.3f);
		}
	}

	[Fact]
	public void TheHintMarksAPossibleMoveAfterAPauseWhereTheLevelHasOne()
	{
		using (GameRun run = Start("Hint", Plain, "GM_Objective=7", "GM_TargetAmount=100", "GM_HasHint=1"))
		{
			// No hint after 2 seconds; one is there after 2.5.
			run.Do("wait 2");
			Assert.Null(GameRun.Find("Ingame_HintElement(Clone)"));
			run.Do("wait 0.5");
			Vector3 p = GameRun.Find("Ingame_HintElement(Clone)").transform.parent.position;
			// The hint's parent sits at the marked cell's centre; inverting 300 + 68 × column and
			// 88 + 68 × row gives its column and row.
			int c = (int)System.Math.Round((p.x - 300) / 68), r = (int)System.Math.Round((p.y - 88) / 68);
			int[,] board = GameRun.Parse(Plain);
			bool inMove = false;
			// The marked cell is a real hint if swapping it with any neighbour inside the 11 by 9
			// board makes a line at either cell; each trial swap is undone before the next.
			foreach (int[] q in new int[][] { new int[] { c + 1, r }, new int[] { c - 1, r }, new int[] { c, r + 1 }, new int[] { c, r - 1 } })
			{
				if (q[0] >= 0 && q[0] < 11 && q[1] >= 0 && q[1] < 9)
				{
					int t = board[c, r];
					board[c, r] = board[q[0], q[1]];
					board[q[0], q[1]] = t;
					inMove |= Lines(board, c, r) || Lines(board, q[0], q[1]);
					board[q[0], q[1]] = board[c, r];
					board[c, r] = t;
				}
			}
			Assert.True(inMove);
		}
		using (GameRun run = Start("NoHint", Plain, "GM_Objective=7", "GM_TargetAmount=100"))
		{
			run.Do("wait 5");
			Assert.Null(GameRun.Find("Ingame_HintElement(Clone)"));
		}
	}

	/// <summary>
	/// True if (c, r) is part of three or more equal cells in its row or its column, counting
	/// outward both ways; the 11 by 9 size is fixed here.
	/// </summary>
	static bool Lines(int[,] b, int c, int r)
	{
		int across = 1, up = 1;
		for (int x = c - 1; x >= 0 && b[x, r] == b[c, r]; x--) across++;
		for (int x = c + 1; x < 11 && b[x, r] == b[c, r]; x++) across++;
		for (int y = r - 1; y >= 0 && b[c, y] == b[c, r]; y--) up++;
		for (int y = r + 1; y < 9 && b[c, y] == b[c, r]; y++) up++;
		return across >= 3 || up >= 3;
	}

	/// <summary>
	/// Three yellow dynamites take the gold bars from under every other column: all columns then
	/// line up into more than twenty lines in one move.
	/// </summary>
	[Fact]
	public void OneMoveOfMoreThanFiveTenAndTwentyLinesWinsTheComboTrophies()
	{
		string[] combo = {
			"3 2 4 2 3 2 4 2 3 2 4",
			"2 1 2 1 2 1 2 1 2 1 2",
			"1 2 1 2 1 2 1 2 1 2 1",
			"2 1 2 1 2 1 2 1 2 1 2",
			"1 2 1 2 1 2 1 2 1 2 1",
			"2 1 2 1 2 1 2 1 2 1 2",
			"1 1 18 2 1 2 1 2 1 2 1",
			"2 18 2 1 2 1 2 1 2 1 2",
			"1 18 1 5 1 5 1 5 1 5 1" };
		using (GameRun run = Start("Combo", combo, "GM_Objective=1"))
		{
			// Cells (0, 1) and (1, 1) hold 2 and 18; swapped they make no line, so no trophy is
			// won.
			run.Swap(0, 1, 1, 1);
			Assert.False(run.Game.CurrentPlayerProfile().HasWonTrophy(4));
			// Swapping the 1 and the 18 in row 2 stacks three 18s in column 1, rows 0 to 2, and
			// one move then wins all three combo trophies.
			run.Swap(1, 2, 2, 2);
			Assert.True(run.Game.CurrentPlayerProfile().HasWonTrophy(4));
			Assert.True(run.Game.CurrentPlayerProfile().HasWonTrophy(5));
			Assert.True(run.Game.CurrentPlayerProfile().HasWonTrophy(6));
		}
	}
}
