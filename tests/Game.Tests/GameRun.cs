using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One launch of the game as player/ joins it: the scene built, frames run, commands typed. The
/// engine is one per process, so each launch loads an empty scene first; the Lanrario facade's
/// object lives as long as its statics do.
/// </summary>
public sealed class GameRun : IDisposable
{
	public readonly string Data;

	public GameRun(string data = null, Action before = null)
	{
		UnityEngine.Object.DontDestroyOnLoad(GalneLia.Lanrario.mainThreadExecuter.gameObject);
		Host.LoadEmptyScene();
		Host.Exceptions.Clear();
		UnityEngine.Random.seed = 7;
		Data = data ?? NewFolder();
		Application.persistentDataPath = Data;
		if (before != null)
		{
			before();
		}
		GameScene.Build();
		Host.RunFrame();
	}

	/// <summary>
	/// Skips the logos and creates the named profiles on a first launch, then selects the last:
	/// the main menu is shown.
	/// </summary>
	public static GameRun FirstLaunch(params string[] names)
	{
		GameRun run = new GameRun();
		run.Do("wait 1", "click 1 1", "wait 1");
		foreach (string name in names)
		{
			run.Do("click 770 160", "type " + name, "wait 0.5");
		}
		run.Do("click 250 160", "wait 1");
		return run;
	}

	/// <summary>
	/// A launch whose one profile stands at the given scene and level, in the story chosen
	/// (timed or relaxed) with its tutorial shown.
	/// </summary>
	public static GameRun AtLevel(string level, bool timed = true, string scene = "TestData/Hotspots")
	{
		GameRun run = new GameRun(null, () =>
		{
			PlayerProfile profile = new PlayerProfile();
			profile.CreatyEmptyProfile("Ada", GlobalDefines.Language_English);
			profile.SetCurrentScene(scene);
			profile.SetCurrentLevel(level);
			profile.SaveProfile(0);
			PlayerPrefs.SetInt("NumberOfProfiles", 1);
			PlayerPrefs.Save();
		});
		run.Do("wait 1", "click 1 1", "wait 1", "click 640 440", "wait 1", timed ? "click 640 520" : "click 640 440", "wait 2");
		return run;
	}

	/// <summary>
	/// Writes a test level, TestData/name, of Key=Value lines; it leads back to the test scene.
	/// </summary>
	public static void Level(string name, params string[] lines)
	{
		File.WriteAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "TestData", name + ".txt"),
			"[" + name + "]\nGM_NxtSceneryName=\\\\Data\\\\TestData\\\\Hotspots.scn\n" + string.Join("\n", lines) + "\n");
	}

	/// <summary>
	/// A board from its rows as seen, the top row (8) first: element numbers, R a rock, L a
	/// padlock, . an empty cell.
	/// </summary>
	public static int[,] Parse(params string[] rows)
	{
		int[,] board = new int[11, 9];
		for (int r = 0; r < 9; r++)
		{
			string[] cells = rows[8 - r].Split(' ', StringSplitOptions.RemoveEmptyEntries);
			for (int c = 0; c < 11; c++)
			{
				board[c, r] = cells[c] == "R" ? IngameElement.ELEM_IDX_ROCK : cells[c] == "L" ? IngameElement.ELEM_IDX_PADLOCK : cells[c] == "." ? 0 : int.Parse(cells[c]);
			}
		}
		return board;
	}

	/// <summary>
	/// Writes a map, TestData/name, in the map files' order.
	/// </summary>
	public static void Map(string name, params string[] rows)
	{
		int[,] board = Parse(rows);
		using (StreamWriter map = new StreamWriter(Path.Combine(AppContext.BaseDirectory, "Resources", "TestData", name + ".txt")))
		{
			for (int c = 0; c < 11; c++)
			{
				for (int r = 8; r >= 0; r--)
				{
					map.WriteLine(board[c, r]);
				}
			}
		}
	}

	public static string NewFolder()
	{
		return Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
	}

	public void Do(params string[] commands)
	{
		foreach (string command in commands)
		{
			Program.Run(command);
		}
	}

	/// <summary>
	/// Lets the time run until the condition holds, at most the given seconds.
	/// </summary>
	public void Until(Func<bool> condition, float seconds = 20)
	{
		for (float waited = 0; !condition(); waited += 0.2f)
		{
			Assert.True(waited < seconds, "waited " + seconds + " s in vain");
			Do("wait 0.2");
		}
	}

	public static GameObject Find(string name)
	{
		return GameObject.Find(name);
	}

	public static string Text(string name)
	{
		return Find(name).GetComponent<tk2dTextMesh>().text;
	}

	public static string SpriteName(string name)
	{
		tk2dSprite sprite = Find(name).GetComponent<tk2dSprite>();
		return sprite.Collection.spriteNames[sprite.spriteId];
	}

	public static bool Shown(string popup)
	{
		return Find(popup).GetComponent<PopUpScroller>().IsFadedIn();
	}

	/// <summary>
	/// The play field as shown: the type of each visible element, by the cell it stands on; the
	/// field's cell (c, r) is at (300 + 68 c, 88 + 68 r).
	/// </summary>
	public static int[,] Board()
	{
		int[,] board = new int[11, 9];
		foreach (IngameElement element in Find("Ingame_Elements").GetComponentsInChildren<IngameElement>())
		{
			Vector3 p = element.transform.position;
			int c = (int)Math.Round((p.x - 300) / 68), r = (int)Math.Round((p.y - 88) / 68);
			if (element.renderer.enabled && c >= 0 && c < 11 && r >= 0 && r < 9)
			{
				board[c, r] = element.GetElementType();
			}
		}
		return board;
	}

	public static string Cell(int c, int r)
	{
		return "click " + (300 + 68 * c) + " " + (88 + 68 * r);
	}

	public void Swap(int c1, int r1, int c2, int r2)
	{
		Do(Cell(c1, r1), Cell(c2, r2), "wait 2.5");
	}

	static bool InLine(int[,] b, int c, int r)
	{
		int t = b[c, r];
		if (t == 0 || t == IngameElement.ELEM_IDX_ROCK || t == IngameElement.ELEM_IDX_PADLOCK)
		{
			return false;
		}
		int across = 1, up = 1;
		for (int x = c - 1; x >= 0 && b[x, r] == t; x--) across++;
		for (int x = c + 1; x < 11 && b[x, r] == t; x++) across++;
		for (int y = r - 1; y >= 0 && b[c, y] == t; y--) up++;
		for (int y = r + 1; y < 9 && b[c, y] == t; y++) up++;
		return across >= 3 || up >= 3;
	}

	/// <summary>
	/// The first swap of two neighbours that makes a line, one of the given type where there is.
	/// </summary>
	public static int[] FindMove(int prefer = 0)
	{
		int[,] b = Board();
		int[] found = null;
		for (int c = 0; c < 11; c++)
		{
			for (int r = 0; r < 9; r++)
			{
				foreach (int[] q in new int[][] { new int[] { c + 1, r }, new int[] { c, r + 1 } })
				{
					if (q[0] > 10 || q[1] > 8 || b[c, r] == 0 || b[q[0], q[1]] == 0)
					{
						continue;
					}
					int t = b[c, r];
					b[c, r] = b[q[0], q[1]];
					b[q[0], q[1]] = t;
					bool line = InLine(b, c, r) || InLine(b, q[0], q[1]);
					bool preferred = (InLine(b, c, r) && b[c, r] == prefer) || (InLine(b, q[0], q[1]) && b[q[0], q[1]] == prefer);
					b[q[0], q[1]] = b[c, r];
					b[c, r] = t;
					if (line && (found == null || preferred))
					{
						found = new int[] { c, r, q[0], q[1] };
						if (preferred)
						{
							return found;
						}
					}
				}
			}
		}
		return found;
	}

	/// <summary>
	/// Plays the stored solution of a predefined board (TestData/Solutions.txt).
	/// </summary>
	public void Solve(string board)
	{
		foreach (string line in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources", "TestData", "Solutions.txt")))
		{
			if (line.StartsWith(board + "="))
			{
				foreach (string move in line.Substring(board.Length + 1).Split(';'))
				{
					int[] m = Array.ConvertAll(move.Split(' '), int.Parse);
					Swap(m[0], m[1], m[2], m[3]);
				}
			}
		}
	}

	public static bool InGame
	{
		get { return Find("Ingame_Frame").GetComponent<IngameField>().IsIngame(); }
	}

	/// <summary>
	/// Swaps the moves found until done.
	/// </summary>
	public void Play(Func<bool> done, int prefer = 0)
	{
		for (int moves = 0; !done(); moves++)
		{
			Assert.True(moves < 300, "no end after 300 moves");
			int[] move = InGame ? FindMove(prefer) : null;
			if (move == null)
			{
				Do("wait 0.5");
			}
			else
			{
				Swap(move[0], move[1], move[2], move[3]);
			}
		}
	}

	/// <summary>
	/// Swaps until the level that is being played ends.
	/// </summary>
	public void PlayLevel(int prefer = 0)
	{
		Assert.True(InGame);
		Play(() => !InGame, prefer);
	}

	/// <summary>
	/// The level being played, as the play field holds it.
	/// </summary>
	public static GameMode Mode
	{
		get { return (GameMode)typeof(IngameField).GetField("m_CurrentGameMode", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(Find("Ingame_Frame").GetComponent<IngameField>()); }
	}

	/// <summary>
	/// How full a bar of the play field is drawn.
	/// </summary>
	public static float Bar(string name)
	{
		return Find(name).GetComponent<tk2dClippedSpriteSample>().clipTopRight.x;
	}

	public GameManager Game
	{
		get { return Find("GameManager").GetComponent<GameManager>(); }
	}

	/// <summary>
	/// A script's exception fails the test that ran it.
	/// </summary>
	public void Dispose()
	{
		Assert.Empty(Host.Exceptions);
	}
}
