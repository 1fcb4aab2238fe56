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

	public GameRun(string data = null)
	{
		UnityEngine.Object.DontDestroyOnLoad(GalneLia.Lanrario.mainThreadExecuter.gameObject);
		Host.LoadEmptyScene();
		Host.Exceptions.Clear();
		UnityEngine.Random.seed = 7;
		Data = data ?? NewFolder();
		Application.persistentDataPath = Data;
		GameScene.Build();
		Host.RunFrame();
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
