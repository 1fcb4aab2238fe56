/*
 * Checks three parts of the game on their own: a player profile written through PlayerPrefs and
 * loaded into a fresh PlayerProfile, GlobalDefines.Clone making a separate copy, and StoryScene
 * picking its next scene or level from each player input. The last test also starts a game mode
 * within a running GameRun to check how the next level's path is read.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class BuildTests
{
	[Fact]
	public void ProfileSavedThroughPlayerPrefsIsReadBackWhole()
	{
		// A new folder, so no earlier profile is read back.
		string data = GameRun.NewFolder();
		Application.persistentDataPath = data;
		PlayerProfile saved = new PlayerProfile();
		saved.CreatyEmptyProfile("Ada", GlobalDefines.Language_German);
		saved.SetFinishedCorridors(3);
		saved.SetClickedCorridors(14);
		saved.SetCurrentScene("Scenery/Hub");
		saved.SetCurrentLevel("Levels/Lvl_01");
		// One switch from the new profile's settings turns music and sound off, and the load must
		// keep them off.
		saved.SwitchMusicState();
		saved.SwitchSoundState();
		saved.RegisterTrophyWon(GlobalDefines.Trophy_Misc_GameFinishDiffScreen);
		saved.RegisterNewFinishedPuzzle();
		// Written to slot 2 and flushed by PlayerPrefs.Save; the new PlayerProfile loads the same
		// slot.
		saved.SaveProfile(2);
		PlayerPrefs.Save();

		Application.persistentDataPath = data;
		PlayerProfile loaded = new PlayerProfile();
		loaded.LoadProfile(2);

		Assert.Equal("Ada", loaded.GetName());
		Assert.Equal(3, loaded.GetFinishedCorridors());
		Assert.Equal(14, loaded.GetClickedCorridors());
		Assert.Equal("Scenery/Hub", loaded.GetCurrentScene());
		Assert.Equal("Levels/Lvl_01", loaded.GetCurrentLevel());
		Assert.Equal(GlobalDefines.Language_German, loaded.GetLanguage());
		Assert.False(loaded.GetMusicState());
		Assert.False(loaded.GetSoundState());
		// The trophy registered above is number 15; trophy 0 stays unwon.
		Assert.True(loaded.HasWonTrophy(15));
		Assert.False(loaded.HasWonTrophy(0));
		Assert.Equal(1, loaded.GetPuzzlesFinished());
	}

	[Serializable]
	class Board
	{
		public List<int> Cells = new List<int> { 1, 2, 3 };
		public string Name = "board";
	}

	[Fact]
	public void CloneIsAnEqualSeparateCopy()
	{
		Board original = new Board();
		// Adding to the copy's list leaves the original at three cells, so the list is copied too,
		// not shared.
		Board copy = GlobalDefines.Clone(original);

		Assert.NotSame(original, copy);
		Assert.Equal(original.Cells, copy.Cells);
		Assert.Equal("board", copy.Name);
		copy.Cells.Add(4);
		Assert.Equal(3, original.Cells.Count);
	}

	[Fact]
	public void StoryInputsFromGameManagerPickWhatStorySceneReads()
	{
		// No GameManager is needed to load a scene and pick its next scene or level.
		StoryScene scene = new StoryScene(null);
		scene.LoadSceneFromFile("TestData/Hotspots");
		Assert.Equal(GameStatistics.LAYOUT_HOTSPOT, scene.GetLayoutType());
		// Both constants name the same layout value.
		Assert.Equal(GlobalDefines.StoryLayoutType_Corridor, scene.GetLayoutType());

		scene.RegisterPlayerInput(GlobalDefines.StoryPlayerInput_CorridorRight);
		// Going right leads to a level, not a scene: NextScene gives "none" and StartGameMode is
		// true.
		Assert.Equal("none", scene.NextScene());
		Assert.Equal("Levels/Right", scene.NextLevel());
		Assert.True(scene.StartGameMode());

		scene.RegisterPlayerInput(GlobalDefines.StoryPlayerInput_CorridorLeft);
		Assert.Equal("Scenery/Left", scene.NextScene());

		// A click and the timer lead to the same scene.
		scene.RegisterPlayerInput(GlobalDefines.StoryPlayerInput_MouseClick);
		Assert.Equal("Scenery/After", scene.NextScene());
		scene.RegisterPlayerInput(GlobalDefines.StoryPlayerInput_Timer);
		Assert.Equal("Scenery/After", scene.NextScene());

		// The level file gets the path \\Data\\Levels\\L02.egm, which GetNextLevel returns as
		// Levels/L02, without the data folder or the extension.
		GameRun.Level("Next", "GM_NxtLevelName=AfterSound_Lvl=\\\\Data\\\\Levels\\\\L02.egm", "GM_TutorialIndex=Tut_00");
		using (GameRun run = new GameRun())
		{
			// Starting the game mode needs a running game, so this scene is built with the
			// GameRun's manager.
			scene = new StoryScene(run.Game);
			scene.LoadSceneFromFile("TestData/Hotspots");
			scene.RegisterPlayerInput(GlobalDefines.StoryPlayerInput_CorridorRight);
			StoryScene level = scene.GetSceneCopyWithStartedGameMode("TestData/Next");
			Assert.Equal("TestData/Next", level.GetLevelFileName());
			Assert.Equal("Levels/L02", level.GetGameMode().GetNextLevel());
		}
	}
}
