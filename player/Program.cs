// The host program: it plays Unity's part. It builds the scene, runs the frames at the game's
// target frame rate and turns typed commands into taps, drags, the back key and keyboard input.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		string data = Environment.GetEnvironmentVariable("GAME_DATA");
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			if (args[i] == "--data")
			{
				data = args[i + 1];
			}
			else if (args[i] == "--seed")
			{
				UnityEngine.Random.seed = int.Parse(args[i + 1]);
			}
		}
		Application.persistentDataPath = data ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Game");
		GameScene.Build();
		Host.RunFrame();

		string line;
		while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
		{
			// From a '#' on, a line is a comment, as in the README's command blocks.
			if (!Run(line.Split('#')[0].Trim()))
			{
				break;
			}
		}
		Host.Broadcast("OnApplicationPause");
		Host.Broadcast("OnApplicationQuit");
		return 0;
	}

	/// <summary>
	/// Runs one command; false for quit. Positions are world units: 1280x720, origin bottom-left.
	/// </summary>
	public static bool Run(string command)
	{
		string[] words = command.Split(' ', 2);
		float[] n;
		try
		{
			n = Array.ConvertAll(words.Length > 1 && words[0] != "type" ? words[1].Split(' ', StringSplitOptions.RemoveEmptyEntries) : new string[0], s => float.Parse(s, CultureInfo.InvariantCulture));
		}
		catch (FormatException)
		{
			n = new float[0];
		}
		if (n.Length < (words[0] == "drag" ? 4 : words[0] == "click" ? 2 : words[0] == "wait" ? 1 : 0))
		{
			words[0] = "?";
		}
		switch (words[0])
		{
			case "click":
				Host.Press(n[0], n[1]);
				Host.RunFrame();
				Host.Release();
				Host.RunFrame();
				break;
			case "drag":
				Host.Press(n[0], n[1]);
				Host.RunFrame();
				Host.Move(n[2], n[3]);
				Host.RunFrame();
				Host.Release();
				Host.RunFrame();
				break;
			case "back":
				Host.Back();
				Host.RunFrame();
				break;
			case "type":
				if (!Host.TypeText(words.Length > 1 ? words[1] : string.Empty))
				{
					Console.WriteLine("no keyboard is open");
				}
				Host.RunFrame();
				break;
			case "wait":
				for (int frames = (int)Math.Ceiling(n[0] * Application.targetFrameRate); frames > 0; frames--)
				{
					Host.RunFrame();
				}
				break;
			case "screen":
				Screen();
				break;
			case "quit":
				return false;
			case "":
				break;
			default:
				Console.WriteLine("commands: click X Y, drag X1 Y1 X2 Y2, back, type TEXT, wait SECONDS, screen, quit");
				break;
		}
		return true;
	}

	/// <summary>
	/// The stand-in renderer: each object on screen with its renderer on, with its text or sprite.
	/// </summary>
	static void Screen()
	{
		foreach (GameObject obj in Host.SceneObjects)
		{
			Vector3 p = obj.transform.position;
			if (obj.renderer == null || !obj.renderer.enabled || p.x < 0 || p.x > GlobalDefines.RESOLUTION_X || p.y < 0 || p.y > GlobalDefines.RESOLUTION_Y)
			{
				continue;
			}
			tk2dTextMesh text = obj.GetComponent<tk2dTextMesh>();
			tk2dSprite sprite = obj.GetComponent<tk2dSprite>();
			string shown = text != null ? "text \"" + text.text + "\" alpha " + text.color.a
				: sprite != null ? sprite.size.x + "x" + sprite.size.y + " sprite " + (sprite.spriteId < sprite.Collection.spriteNames.Count ? sprite.Collection.spriteNames[sprite.spriteId] : "-") + " alpha " + sprite.color.a
				: string.Empty;
			Console.WriteLine(obj.name + " (" + p.x + ", " + p.y + ") " + shown);
		}
	}
}
