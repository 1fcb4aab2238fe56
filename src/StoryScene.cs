/*
 * Holds one story scene read from a fixed-order text resource: background, music, sound, subtitle,
 * hints, clickable hotspots, and the game-mode level that may follow it. LoadSceneFromFile,
 * LoadArcadeScene or LoadPuzzleScene fill the fields, RegisterPlayerInput stores what the player
 * did, and NextLevel, NextScene and StartGameMode read that stored input to pick where to go next.
 * The Activate and GetSceneCopy methods blank the story fields to "none" and switch to a tutorial
 * or in-game layout, ActivateGameMode also loading a new GameMode. Copies come from
 * MemberwiseClone, so they share reference fields with their source until one side reassigns them.
 */
using UnityEngine;
using System;
using System.IO;

public class StoryScene : System.ICloneable
{
	/// <summary>
	/// Supplies the language file prefix for text lookups and is handed to every GameMode this
	/// scene creates.
	/// </summary>
	GameManager gameManager;
	
	private int m_BackgroundNumber;
	private int m_BackgroundFeatures;
	private int m_Music;
	
	private string m_Sound;
	
	private string m_Subtitle;
	/// <summary>
	/// Holds a GameStatistics.DIALOGUE_* value parsed from the character name in the scene file.
	/// </summary>
	private int m_Character;
	
	/// <summary>
	/// Resource paths used by NextScene and NextLevel for click-type input; every activation sets
	/// both to "none".
	/// </summary>
	private string m_NextScene;
	private string m_NextLevel;
	private string m_HintLine0;
	private string m_HintLine1;
	
	
	/// <summary>
	/// One width and height shared by all hotspots; if either is 0, AreHotSpotsUsed returns false
	/// and SetLayoutType never picks the hotspot layout.
	/// </summary>
	private int m_HotSpot_W;
	private int m_HotSpot_H;
	/// <summary>
	/// Sized to GlobalDefines.MAXHotspots; the inputs INPUT_1 to INPUT_6 read slots 0 to 5.
	/// </summary>
	private HotSpot[] m_HotSpots;
	
	/// <summary>
	/// Level resource path that ActivateGameMode and LoadSceneFromFileWithLevel pass to
	/// GameMode.LoadGameModeFromFile.
	/// </summary>
	private string m_LevelToLoad;
	/// <summary>
	/// Stays null until ActivateGameMode or LoadSceneFromFileWithLevel creates one, so the methods
	/// that call into it need one of those to run first.
	/// </summary>
	private GameMode m_GameMode;
	
	private bool m_Loaded;
	
	private string m_LoadedSubtitleText;
	private string m_LoadedHint0Text;
	private string m_LoadedHint1Text;
	
	/// <summary>
	/// Holds STORYSCENE_UNDEFINED until a load or an activation sets one of the
	/// GameStatistics.LAYOUT_* values.
	/// </summary>
	private int m_LayoutType;
	
	/// <summary>
	/// The last registered input flag; it chooses the branch in ActivateGameMode, NextLevel,
	/// NextScene and StartGameMode.
	/// </summary>
	private int m_InputSave;
	
	private bool m_IsInCorridor;
	
	private string m_FileName;
	
	
	private string m_LoadedTutorialText;
	
	/// <summary>
	/// Set only by LoadPuzzleScene and LoadArcadeScene; these flags send NextLevel,
	/// IngameFinishStaysIngame and GetTutorialText down their own branches.
	/// </summary>
	private bool m_IsInPuzzleMode;
	private int m_PuzzleModeProgress;
	
	private bool m_IsInArcadeMode;
	private int m_ArcadeModeProgress;
	

	/// <summary>
	/// A value type, so m_HotSpots[i].X and its siblings are written straight into the array slot.
	/// </summary>
	struct HotSpot {
		public int X;
		public int Y;
		/// <summary>
		/// Paths after conversion in LoadSceneFromFile; a scene of "none" makes StartGameMode
		/// return true for that hotspot.
		/// </summary>
		public string scene;
		public string level;
	};
	
	public StoryScene (GameManager theGame) 
	{
		gameManager = theGame;
		
		m_BackgroundNumber = 0;
		m_BackgroundFeatures = 0;
		m_Music = GameStatistics.GAMESOUND_NONE;
		
		m_Sound = string.Empty;
		
		m_Subtitle = string.Empty;
		m_Character = GameStatistics.DIALOGUE_NONE;
		
		m_NextScene = string.Empty;
		m_NextLevel = string.Empty;
		
		m_HintLine0 = string.Empty;
		m_HintLine1 = string.Empty;
		
		m_HotSpot_W = 0;
		m_HotSpot_H = 0;
		m_HotSpots = new HotSpot[GlobalDefines.MAXHotspots];
		
		m_LevelToLoad = string.Empty;
		m_GameMode = null;
		
		m_LoadedSubtitleText = string.Empty;
		m_LoadedHint0Text = string.Empty;
		m_LoadedHint1Text = string.Empty;
		m_LoadedTutorialText = string.Empty;
		
		m_Loaded = false;
		
	
		m_LayoutType = GlobalDefines.STORYSCENE_UNDEFINED;
		m_InputSave = GameStatistics.INPUT_CLICK;
		
		m_IsInCorridor = false;
		
		m_IsInPuzzleMode = false;
		m_PuzzleModeProgress = 0;
		
		m_IsInArcadeMode = false;
		m_ArcadeModeProgress = 0;
	}
	
	object System.ICloneable.Clone() {
		return this.Clone();
	}
	
	/// <summary>
	/// Worked example: with progress 7, the current GameMode gets map "Puzzles/7" and progress
	/// becomes 8. ActivateGameMode then builds a new GameMode, which gets tutorial and map
	/// "Puzzles/8". This scene is changed first and then copied, so the copy and this scene share
	/// that new GameMode.
	/// </summary>
	public StoryScene GetSceneCopyWithNextPuzzleMode () {
		// Acts on the GameMode held before ActivateGameMode replaces it, so any earlier copy still
		// sharing that instance sees the change; m_GameMode must not be null here.
		m_GameMode.SetPuzzleMapName(GetNextPuzzleLevel());
		
		m_PuzzleModeProgress++;
		
		// The level comes from m_InputSave; with INPUT_FINISHSEQ the current m_LevelToLoad is
		// loaded again.
		ActivateGameMode();
		
		m_GameMode.SetTutorialText(GetNextPuzzleLevel());
		m_GameMode.SetPuzzleMapName(GetNextPuzzleLevel());
		
		m_LayoutType = GameStatistics.LAYOUT_INGAME;
		
		return this.Clone();
	}
	
	/// <summary>
	/// Mirrors the puzzle variant with an integer arcade map index and the fixed tutorial key
	/// "M_Arcade"; with progress 3 the old GameMode gets map 3 and the new one map 4.
	/// </summary>
	public StoryScene GetSceneCopyWithNextArcadeMode () {
		m_GameMode.SetArcadeMapName(m_ArcadeModeProgress);
		
		m_ArcadeModeProgress++;
		
		ActivateGameMode();
		
		m_GameMode.SetTutorialText("M_Arcade");
		m_GameMode.SetArcadeMapName(m_ArcadeModeProgress);
		
		m_LayoutType = GameStatistics.LAYOUT_INGAME;
		
		return this.Clone();
	}
	
	public StoryScene GetSceneCopyWithStartedGameMode () {
		return GetSceneCopyWithStartedGameMode(string.Empty);
	}
	
	/// <summary>
	/// An empty levelToShow keeps the current m_LevelToLoad. This scene is changed too, since the
	/// level is set before cloning. A given level is loaded whatever the saved input, since the
	/// copy then takes the input that makes ActivateGameMode keep m_LevelToLoad.
	/// </summary>
	public StoryScene GetSceneCopyWithStartedGameMode (string levelToShow) {
		if(levelToShow != string.Empty) {
			m_LevelToLoad = levelToShow;
		}
		
		StoryScene newScene = this.Clone();
		
		if(levelToShow != string.Empty) {
			newScene.m_InputSave = GameStatistics.INPUT_FINISHSEQ;
		}
		
		// ActivateGameMode gives the copy a new hotspot array and a new GameMode and rewrites its
		// value fields, so this scene keeps its story data and its former GameMode.
		newScene.ActivateGameMode();
		
		return newScene;
	}
	
	/// <summary>
	/// ActivateInGameMode does not replace m_GameMode, so the copy and this scene go on sharing the
	/// same GameMode.
	/// </summary>
	public StoryScene GetSceneCopyWithInGameMode () {
		StoryScene newScene = this.Clone();
		
		newScene.ActivateInGameMode();
		
		return newScene;
	}
	
	/// <summary>
	/// Blanks the story fields the way ActivateGameMode does, but keeps the current GameMode and
	/// level and switches to the in-game layout; m_GameMode must be set.
	/// </summary>
	public void ActivateInGameMode () {
		m_Sound = "none";
		
		m_Subtitle = "none";
		m_Character = GameStatistics.DIALOGUE_NONE;
		
		m_NextScene = "none";
		m_NextLevel = "none";
		
		m_HintLine0 = "none";
		m_HintLine1 = "none";
		
		m_HotSpot_W = 0;
		m_HotSpot_H = 0;
		m_HotSpots = new HotSpot[GlobalDefines.MAXHotspots];
		
		m_LoadedSubtitleText = string.Empty;
		m_LoadedHint0Text = string.Empty;
		m_LoadedHint1Text = string.Empty;
		
		m_Loaded = true;
		
		m_LayoutType = GameStatistics.LAYOUT_INGAME;
		m_InputSave = GameStatistics.INPUT_CLICK;
		
		m_LoadedTutorialText = m_GameMode.GetTutorialText();
	}
		
	public void ActivateGameMode () {
		
		// The level is chosen before the fields below are cleared, because it reads m_NextLevel
		// and the hotspot array. INPUT_2, for example, loads m_HotSpots[1].level; INPUT_FINISHSEQ
		// and unlisted flags keep m_LevelToLoad as it is.
		switch(m_InputSave) {
		case GameStatistics.INPUT_CLICK:
		case GameStatistics.INPUT_PLAYANDCLICK:
		case GameStatistics.INPUT_ANY:
		case GameStatistics.INPUT_ANYANDCLICK:
			m_LevelToLoad = m_NextLevel;
			break;
		case GameStatistics.INPUT_1:
			m_LevelToLoad = m_HotSpots[0].level;
			break;
		case GameStatistics.INPUT_2:	
			m_LevelToLoad = m_HotSpots[1].level;
			break;
		case GameStatistics.INPUT_3:	
			m_LevelToLoad = m_HotSpots[2].level;
		break;
		case GameStatistics.INPUT_4:
			m_LevelToLoad = m_HotSpots[3].level;
			break;
		case GameStatistics.INPUT_5:
			m_LevelToLoad = m_HotSpots[4].level;
			break;
		case GameStatistics.INPUT_6:
			m_LevelToLoad = m_HotSpots[5].level;
			break;
		case GameStatistics.INPUT_FINISHSEQ:
			break;
		default:
			break;
		}
		
		// These "none" markers make IsSubtitleUsed and UsesHints return false, and make
		// StartGameMode return true for click-and-play input.
		m_Sound = "none";
		
		m_Subtitle = "none";
		m_Character = GameStatistics.DIALOGUE_NONE;
		
		m_NextScene = "none";
		m_NextLevel = "none";
		
		m_HintLine0 = "none";
		m_HintLine1 = "none";
		
		m_HotSpot_W = 0;
		m_HotSpot_H = 0;
		m_HotSpots = new HotSpot[GlobalDefines.MAXHotspots];
		
		m_LoadedSubtitleText = string.Empty;
		m_LoadedHint0Text = string.Empty;
		m_LoadedHint1Text = string.Empty;
		
		m_Loaded = true;
		
		// With the tutorial layout, IsAboutToShowGame and UsesTutorial return true and
		// GetBackgroundName reads the GameMode's background number.
		m_LayoutType = GameStatistics.LAYOUT_TUTORIAL;
		// Resetting the input means NextLevel returns m_NextLevel, now "none", until new input is
		// registered.
		m_InputSave = GameStatistics.INPUT_CLICK;
		
		// A fresh GameMode on each activation; the previous instance lives on only in copies that
		// still reference it.
		m_GameMode = new GameMode(gameManager);
		
		m_GameMode.LoadGameModeFromFile(m_LevelToLoad);
		
		m_LoadedTutorialText = m_GameMode.GetTutorialText();
		
	}
	
	public bool IsAboutToShowGame () {
		return m_LayoutType == GameStatistics.LAYOUT_TUTORIAL;
	}
	
	public bool IsInGame() {
		return m_LayoutType == GameStatistics.LAYOUT_INGAME;
	}
	
	public bool UsesTutorial() {
		return m_LayoutType == GameStatistics.LAYOUT_TUTORIAL;
	}
	
	/// <summary>
	/// Any int is stored; flags that the switches don't handle reach their default branches, which
	/// log a warning.
	/// </summary>
	public void RegisterPlayerInput(int playerInputFlag) {
		m_InputSave = playerInputFlag;
	}
	
	public bool IsInCorridor() {
		return m_IsInCorridor;
	}
	
	public string GetSceneFileName () {
		return m_FileName;
	}
	
	public string GetLevelFileName () {
		return m_LevelToLoad;
	}
	
	
	//--------------------------------
	public void LoadArcadeScene (int arcadeScene) {
		m_ArcadeModeProgress = arcadeScene;
		
		m_IsInPuzzleMode = false;
		m_IsInArcadeMode = true;
		
		m_IsInCorridor = false;
		
		m_BackgroundNumber = 1;
		m_BackgroundFeatures = 0;
		m_Music = 5;
		
		m_HotSpot_W = 0;
		m_HotSpot_H = 0;
		
		m_Sound = "none";
		
		// ActivateGameMode loads this path only when m_InputSave is click-type. This method does
		// not reset the input, so a stored hotspot input would load that hotspot's level instead.
		m_NextLevel = "GameModes/Mode_Arcade";
		
		m_LayoutType = GameStatistics.LAYOUT_TUTORIAL;
		
		ActivateGameMode();
		
		// These calls must follow ActivateGameMode, because it creates the GameMode they set.
		m_GameMode.SetTutorialText("M_Arcade");
		m_GameMode.SetArcadeMapName(m_ArcadeModeProgress);
		
		m_LayoutType = GameStatistics.LAYOUT_TUTORIAL;
	}
	
	public void LoadPuzzleScene (int puzzleModeProgress) {
		m_PuzzleModeProgress = puzzleModeProgress;
		
		m_IsInPuzzleMode = true;
		m_IsInArcadeMode = false;
		
		m_IsInCorridor = false;
		
		m_BackgroundNumber = 1;
		m_BackgroundFeatures = 0;
		m_Music = 5;
		
		m_HotSpot_W = 0;
		m_HotSpot_H = 0;
		
		m_Sound = "none";
		
		m_NextLevel = "GameModes/Mode_Puzzle";
		
		m_LayoutType = GameStatistics.LAYOUT_TUTORIAL;
		
		ActivateGameMode();
		
		m_GameMode.SetTutorialText(GetNextPuzzleLevel());
		m_GameMode.SetPuzzleMapName(GetNextPuzzleLevel());
		
		m_LayoutType = GameStatistics.LAYOUT_TUTORIAL;
	}
	
	/// <summary>
	/// Progress 0 to 49 maps to "Puzzles/&lt;n&gt;" with no padding, so 12 gives "Puzzles/12"; 50
	/// or more gives "Levels/00".
	/// </summary>
	private string GetNextPuzzleLevel () {
		if(m_PuzzleModeProgress <= 49) {
			return "Puzzles/"+m_PuzzleModeProgress;
		}
		else {
			return "Levels/00";
		}
		
	}
	
	//--------------------------------
	public void LoadSceneFromFile(string fileName) {
		// Resources.Load returns null for a missing asset; then only the warning is logged and
		// every field keeps its value.
		TextAsset sceneFile = (TextAsset) Resources.Load(fileName);
		
		StringReader textReader = sceneFile != null ? new StringReader(sceneFile.text) : null;
		
		if(textReader!=null) {
			
			m_Loaded = true;
			m_FileName = fileName;
			
			
			// Only ever sets the flag to true; loading another file afterwards leaves it
			// unchanged.
			if(fileName == "Scenery/Hub") {
				m_IsInCorridor = true;
			}
			
			//[GeneralSettings] line
			string line;
			line = textReader.ReadLine();
			
			//BackGroundNumber=? line
			line = textReader.ReadLine();
			// Each key=value line keeps the text between the first and second '='. A line with no
			// '=' throws IndexOutOfRangeException, a non-number throws FormatException, and a
			// missing line gives null and a NullReferenceException, so the file must follow this
			// exact order.
			m_BackgroundNumber = int.Parse(line.Split('=')[1]);
			
			line = textReader.ReadLine();
			m_BackgroundFeatures = int.Parse(line.Split('=')[1]);
			
			//Music=? line
			line = textReader.ReadLine();
			// The whole line, "Music=" included, is matched by ParseMusicStringToDefine.
			m_Music = ParseMusicStringToDefine(line);
			
			
			//HotSpot_W = ? line
			line = textReader.ReadLine();
			m_HotSpot_W = int.Parse(line.Split ('=')[1]);
			
			//HotSpot_H = ? line
			line = textReader.ReadLine();
			m_HotSpot_H = int.Parse(line.Split ('=')[1]);
			
			//HotSpot_X1 = ? line
			//HotSpot_Y1 = ? line
			//GoToSceneTo_1 = ? line
			//GoToGameTo_1 = ? line
			for(int i = 0;i<GlobalDefines.MAXHotspots;i++) {
				line = textReader.ReadLine();
				m_HotSpots[i].X = int.Parse(line.Split ('=')[1]);
				
				line = textReader.ReadLine();
				m_HotSpots[i].Y = int.Parse(line.Split ('=')[1]);
				
				line = textReader.ReadLine();
				m_HotSpots[i].scene = line.Split ('=')[1];
				// Traced: a file value of \\Data\\Scenery\\Hub.scn (two backslashes per separator)
				// becomes "Scenery/Hub", the same form as the corridor check above.
				m_HotSpots[i].scene = m_HotSpots[i].scene.Replace("\\\\Data\\\\", string.Empty);
				m_HotSpots[i].scene = m_HotSpots[i].scene.Replace("\\\\","/");
				m_HotSpots[i].scene = m_HotSpots[i].scene.Replace(".scn", string.Empty);
				
				line = textReader.ReadLine();
				m_HotSpots[i].level = line.Split ('=')[1];
				m_HotSpots[i].level = m_HotSpots[i].level.Replace("\\\\Data\\\\", string.Empty);
				m_HotSpots[i].level = m_HotSpots[i].level.Replace("\\\\","/");
				m_HotSpots[i].level = m_HotSpots[i].level.Replace(".egm", string.Empty);
			}
			
			//we cut out the quickly used PlaySnd
			
			line = textReader.ReadLine();
			// Only the key and the audio folder are removed, so the extension stays:
			// PlaySnd=\\Audio\\Door.ogg becomes "Door.ogg".
			line = line.Replace("PlaySnd=", string.Empty);
			line = line.Replace("\\\\Audio\\\\", string.Empty);
			line = line.Replace("\\\\","/");
			
			m_Sound=line;
			
			//Subtitle=? line
			line = textReader.ReadLine();
			m_Subtitle = line.Split ('=')[1];
			// Must follow the m_Subtitle assignment, because LoadSubtitleText looks up that key.
			LoadSubtitleText();
			
			
			// Character
			line = textReader.ReadLine();
			m_Character = ParseCharacterStringToDefine(line.Split('=')[1]);
			
					
			// AfterSound_Scn=
			line = textReader.ReadLine();
			// The key is removed with Replace rather than Split, so everything after the key is
			// kept, even a later '='.
			line = line.Replace("AfterSound_Scn=", string.Empty);
			line = line.Replace("\\\\Data\\\\", string.Empty);
			line = line.Replace("\\\\","/");
			line = line.Replace(".scn",string.Empty);
			
			m_NextScene=line;
			
			// AfterSound_Lvl=
			line = textReader.ReadLine();
			line = line.Replace("AfterSound_Lvl=", string.Empty);
			line = line.Replace("\\\\Data\\\\", string.Empty);
			line = line.Replace("\\\\","/");
			line = line.Replace(".egm",string.Empty);
			
			m_NextLevel=line;
			
			
			//Hint_Line_0=? line
			line = textReader.ReadLine();
			m_HintLine0 = line.Split ('=')[1];
			LoadHint0Text();
			
			//Hint_Line_1=? line
			line = textReader.ReadLine();
			m_HintLine1 = line.Split ('=')[1];
			LoadHint1Text();
			
			
			// Runs last because it reads the subtitle, hint and hotspot values parsed above.
			SetLayoutType();
			
		}
		else {
			Debug.LogWarning("File: "+fileName+" not found!");
		}
	}
	
	/// <summary>
	/// Loads the scene file for its background and music, then blanks the story fields and loads
	/// the given level, as ActivateGameMode does. Unlike there, m_Sound becomes empty rather than
	/// "none". These steps run even when the scene file is missing.
	/// </summary>
	public void LoadSceneFromFileWithLevel(string fileName, string lvlName) {
		
		LoadSceneFromFile(fileName);
		
		m_LevelToLoad = lvlName;
		
		m_Sound = string.Empty;
		
		m_Subtitle = "none";
		m_Character = GameStatistics.DIALOGUE_NONE;
		
		m_NextScene = "none";
		m_NextLevel = "none";
		
		m_HintLine0 = "none";
		m_HintLine1 = "none";
		
		m_HotSpot_W = 0;
		m_HotSpot_H = 0;
		m_HotSpots = new HotSpot[GlobalDefines.MAXHotspots];
		
		m_LoadedSubtitleText = string.Empty;
		m_LoadedHint0Text = string.Empty;
		m_LoadedHint1Text = string.Empty;
		
		m_Loaded = true;
		
		m_LayoutType = GameStatistics.LAYOUT_TUTORIAL;
		m_InputSave = GameStatistics.INPUT_CLICK;
		
		m_GameMode = new GameMode(gameManager);
		
		m_GameMode.LoadGameModeFromFile(m_LevelToLoad);
		
		m_LoadedTutorialText = m_GameMode.GetTutorialText();
	}
	
	/// <summary>
	/// Example: subtitle "none", both hints "none", and hotspot width 100 and height 80 give
	/// LAYOUT_HOTSPOT.
	/// </summary>
	private void SetLayoutType () {
		//Subtitle layout always has first priority
		if (IsSubtitleUsed()) {
			m_LayoutType = GameStatistics.LAYOUT_SUBTITLE;
		}
		//Hint layout second
		else if (UsesHints()) {
			m_LayoutType = GameStatistics.LAYOUT_HINT;
		}
		//Clickable Hotspot layout third
		else if(AreHotSpotsUsed()) {
			m_LayoutType = GameStatistics.LAYOUT_HOTSPOT;
		}
		else {
			m_LayoutType = GameStatistics.LAYOUT_CLICKTOGAME;
		}
	}
	
	public bool IngameFinishStaysIngame() {
		
		if(m_IsInPuzzleMode || m_IsInArcadeMode) {
			return true;
		}
		
		// Story-mode scenes ask the GameMode, so m_GameMode must be set.
		return m_GameMode.HasNextLevel();
	}
	
	//with the players input, we decide where to go next, the player can choose hotspots, or click
	
	public string NextLevel() {
		// The puzzle flag wins over any input and returns the level for the current progress.
		if(m_IsInPuzzleMode) {
			return GetNextPuzzleLevel();
		}
		
		switch(m_InputSave) {
		case GameStatistics.INPUT_CLICK:
		case GameStatistics.INPUT_PLAYANDCLICK:
		case GameStatistics.INPUT_ANY:
		case GameStatistics.INPUT_ANYANDCLICK:
			return m_NextLevel;
		case GameStatistics.INPUT_1:
			return m_HotSpots[0].level;
		case GameStatistics.INPUT_2:	
			return m_HotSpots[1].level;
		case GameStatistics.INPUT_3:	
			return m_HotSpots[2].level;
		case GameStatistics.INPUT_4:
			return m_HotSpots[3].level;
		case GameStatistics.INPUT_5:
			return m_HotSpots[4].level;
		case GameStatistics.INPUT_6:
			return m_HotSpots[5].level;
		case GameStatistics.INPUT_FINISHSEQ:
			// After a finished sequence, the GameMode decides the next level and scene.
			return m_GameMode.GetNextLevel();	
		default:
			Debug.LogWarning("UserInput not correctly set");
			return string.Empty;
		}
	}
		
	public string NextScene() {
		// Unlike NextLevel, INPUT_CLICK and INPUT_ANY are not listed here, so they reach the
		// default branch, which logs a warning and returns an empty string.
		switch(m_InputSave) {
		case GameStatistics.INPUT_PLAYANDCLICK:
		case GameStatistics.INPUT_ANYANDCLICK:	
			return m_NextScene;
		case GameStatistics.INPUT_1:
			return m_HotSpots[0].scene;
		case GameStatistics.INPUT_2:	
			return m_HotSpots[1].scene;
		case GameStatistics.INPUT_3:	
			return m_HotSpots[2].scene;
		case GameStatistics.INPUT_4:
			return m_HotSpots[3].scene;
		case GameStatistics.INPUT_5:
			return m_HotSpots[4].scene;
		case GameStatistics.INPUT_6:
			return m_HotSpots[5].scene;
		case GameStatistics.INPUT_FINISHSEQ:
			return m_GameMode.GetNextScene();	
		default:
			Debug.LogWarning("UserInput not correctly set");
			return string.Empty;
		}
	}
	
	public int GetLayoutType() {
		return m_LayoutType;
	}
	
	public GameMode GetGameMode() {
		return m_GameMode;
	}
	
	public bool StartGameMode() {
		
		// Returns true when the chosen target's scene is "none", meaning a game mode follows
		// instead of another scene. INPUT_CLICK, INPUT_ANY and INPUT_FINISHSEQ reach the default
		// branch and return false.
		switch(m_InputSave) {
		case GameStatistics.INPUT_PLAYANDCLICK:
		case GameStatistics.INPUT_ANYANDCLICK:
		if(m_NextScene != "none") {
				return false;
			}
			return true;
			 
		case GameStatistics.INPUT_1:
			if(m_HotSpots[0].scene	!= "none") {
				return false;
			}
			return true;
			
		case GameStatistics.INPUT_2:
			if(m_HotSpots[1].scene	!= "none") {
				return false;
			}
			return true;
			
		case GameStatistics.INPUT_3:
			if(m_HotSpots[2].scene	!= "none") {
				return false;
			}
			return true;
			
		case GameStatistics.INPUT_4:
			if(m_HotSpots[3].scene	!= "none") {
				return false;
			}
			return true;
			
		case GameStatistics.INPUT_5:
			if(m_HotSpots[4].scene	!= "none") {
				return false;
			}
			return true;
			
		case GameStatistics.INPUT_6:
			if(m_HotSpots[5].scene	!= "none") {
				return false;
			}
			return true;
			
		default:
			Debug.LogWarning("UserInput not correctly set");
			return false;
		}
	}
		
	//different getter methods
	public bool IsLoaded() {
		return m_Loaded;
	}
	
	public bool AreHotSpotsUsed() {
		// True only when both the width and the height are nonzero.
		return !(m_HotSpot_W == 0 || m_HotSpot_H == 0);
	}
	
	public bool HotSpotUsed(int hotSpotId) {
		// An X of 0 marks a slot as unused; hotSpotId must lie inside the array.
		return !(m_HotSpots[hotSpotId].X == 0);
	}
	
	public Vector2 GetHotSpotWidthAndHeight() {
		return new Vector2(m_HotSpot_W, m_HotSpot_H);
	}
	
	public Vector2 GetHotSpotPosition(int hotSpotId) {
		// Y is mirrored within GameStatistics.BG_IMG_HEIGHT, so a stored Y of 0 becomes
		// BG_IMG_HEIGHT, and a Y equal to BG_IMG_HEIGHT becomes 0.
		return new Vector2(m_HotSpots[hotSpotId].X, GameStatistics.BG_IMG_HEIGHT-m_HotSpots[hotSpotId].Y);
	}
		
	public int GetBackgroundFeature() {
		return m_BackgroundFeatures;
	}
	
	public string GetBackgroundName() {
		int backNum;
		
		// The tutorial and in-game layouts take the GameMode's background number, so these need
		// m_GameMode set.
		if(IsAboutToShowGame() || IsInGame()) {
			backNum = m_GameMode.GetBgNumber();
		}
		else {
			backNum = m_BackgroundNumber;
		}
		
		switch(backNum) {
			case GameStatistics.BACKGROUND_NATURE:
				return "Nature";
			case GameStatistics.BACKGROUND_STARTINGROOM:
				return "Starting Room";
			case GameStatistics.BACKGROUND_CORRIDOR:
				return "Corridor";
			case GameStatistics.BACKGROUND_ROOM_0:
				return "room_0";
			case GameStatistics.BACKGROUND_ROOM_1:
				return "room_1";
			case GameStatistics.BACKGROUND_ROOM_2:
				return "room_2";
			case GameStatistics.BACKGROUND_ROOM_3:
				return "room_3";
			case GameStatistics.BACKGROUND_ROOM_4:
				return "room_4";
			case GameStatistics.BACKGROUND_ROOM_5:
				return "room_5";
			case GameStatistics.BACKGROUND_MAIN_DOOR:
				return "MainDoor";
			case GameStatistics.BACKGROUND_FINALROOM:
				return "FinalRoom";
			default:
				Debug.LogWarning("NO MATCHING BACKGROUND FOUND!");
				return string.Empty;
		}
	}
	
	public string GetSubtitleText() {
		return m_LoadedSubtitleText;
	}
	
	public bool IsSubtitleUsed () {
		return m_Subtitle != "none";
	}
	
	public int GetCharacter () {
		return m_Character;
	}
	
	private void LoadSubtitleText() {
		if(!IsSubtitleUsed()) {
			//there is nothing read in, thus we do not provide a file search!
			return;
		}
		
		// The file is reloaded on each call; if Resources.Load returns null, reading .text throws
		// a NullReferenceException.
		TextAsset storyFile = (TextAsset) Resources.Load("Loka/"+gameManager.GetLanguageFilePrefix()+"_Lng_Story");
		
		
		StringReader textReader = new StringReader(storyFile.text);
		if(textReader!=null) {
			//we have to throw out the [fileInfo] line
			var line = textReader.ReadLine();
			//and [storyElements]
			line = textReader.ReadLine();
			
			
			while(line != null) {
				
				// The key is the text before the first '='. The value runs to the second '=', and
				// its quotes are then stripped. If no key matches, the previous text is kept.
				if(line.Split('=')[0] == m_Subtitle) {
					m_LoadedSubtitleText = line.Split('=')[1];
					//we need to get rid of the ""
					m_LoadedSubtitleText = m_LoadedSubtitleText.Replace("\"", string.Empty);
					return;
				}
				line = textReader.ReadLine();
			}
		}
	}
	
	public string GetTutorialText () {
		
		// Arcade and puzzle scenes reread the tutorial file on every call and ignore
		// m_LoadedTutorialText.
		if(m_IsInArcadeMode) {
			TextAsset tutorialFile = (TextAsset) Resources.Load("Loka/"+gameManager.GetLanguageFilePrefix()+"_Lng_Tutorial");
			
			
			StringReader textReader = new StringReader(tutorialFile.text);
			if(textReader!=null) {
				//we have to throw out the [fileInfo] line
				var line = textReader.ReadLine();
				//and [tutorialElements]
				line = textReader.ReadLine();
				
				
				while(line != null) {
					
					if(line.Split('=')[0] == "M_Arcade") {
						string tutorialText = line.Split('=')[1];
						//we need to get rid of the ""
						tutorialText = tutorialText.Replace("\"", string.Empty);
						return tutorialText;
					}
					line = textReader.ReadLine();
				}
			}
			
			return string.Empty;
		}
		else if(m_IsInPuzzleMode) {
			TextAsset tutorialFile = (TextAsset) Resources.Load("Loka/"+gameManager.GetLanguageFilePrefix()+"_Lng_Tutorial");
			
			
			StringReader textReader = new StringReader(tutorialFile.text);
			if(textReader!=null) {
				//we have to throw out the [fileInfo] line
				var line = textReader.ReadLine();
				//and [tutorialElements]
				line = textReader.ReadLine();
				
				
				while(line != null) {
					
					if(line.Split('=')[0] == "M_Puzzle") {
						string tutorialText = line.Split('=')[1];
						//we need to get rid of the ""
						tutorialText = tutorialText.Replace("\"", string.Empty);
						return tutorialText;
					}
					line = textReader.ReadLine();
				}
			}
			
			return string.Empty;
		}
		else {
			return m_LoadedTutorialText;
		}
	}
	
	public string GetTutorialImage () {
		return m_GameMode.GetTutorialImage();
	}
	
	private void LoadHint0Text() {
		// Same key lookup as LoadSubtitleText, except that a null file asset still throws at .text
		// before the else branch can run.
		if(m_HintLine0 == "none") {
			return;
		}
		
		TextAsset storyFile = (TextAsset) Resources.Load("Loka/"+gameManager.GetLanguageFilePrefix()+"_Lng_Story");
		
		StringReader textReader = new StringReader(storyFile.text);
		if(textReader!=null) {
			//we have to throw out the [fileInfo] line
			var line = textReader.ReadLine();
			//and [storyElements]
			line = textReader.ReadLine();
			
			
			while(line != null) {
				
				if(line.Split('=')[0] == m_HintLine0) {
					this.m_LoadedHint0Text = line.Split('=')[1];
					//we need to get rid of the ""
					this.m_LoadedHint0Text = this.m_LoadedHint0Text.Replace("\"", string.Empty);
					
					return;
				}
				line = textReader.ReadLine();
			}
		}
		else {
			Debug.Log("Could not read story file: Loka/"+gameManager.GetLanguageFilePrefix()+"_Lng_Story");
		}
	}
	
	private void LoadHint1Text() {
		if(m_HintLine1 == "none") {
			return;
		}
		
		TextAsset storyFile = (TextAsset) Resources.Load("Loka/"+gameManager.GetLanguageFilePrefix()+"_Lng_Story");
		
		StringReader textReader = new StringReader(storyFile.text);
		if(textReader!=null) {
			//we have to throw out the [fileInfo] line
			var line = textReader.ReadLine();
			//and [storyElements]
			line = textReader.ReadLine();
			
			
			while(line != null) {
				
				if(line.Split('=')[0] == m_HintLine1) {
					this.m_LoadedHint1Text = line.Split('=')[1];
					//we need to get rid of the ""
					this.m_LoadedHint1Text = this.m_LoadedHint1Text.Replace("\"", string.Empty);
					
					return;
				}
				line = textReader.ReadLine();
			}
		}
	}
	
	public string GetHintText01() {
		return m_LoadedHint0Text;
	}
	
	public string GetHintText02() {
		return m_LoadedHint1Text;
	}
	
	/// <summary>
	/// One hint line other than "none" is enough to select the hint layout.
	/// </summary>
	public bool UsesHints() {
		return (m_HintLine0 != "none" || m_HintLine1 != "none");
	}
	
	// HELPER FUNCTIONS
	private int ParseCharacterStringToDefine(string characterString) {
		switch(characterString) {
		case "none":
			return GameStatistics.DIALOGUE_NONE;
		case "Sophie_Neutral":
			return GameStatistics.DIALOGUE_SOPHIE_NEUTRAL;	
		case "Sophie_Angry":
			return GameStatistics.DIALOGUE_SOPHIE_ANGRY;
		case "Sophie_Surprised":
			return GameStatistics.DIALOGUE_SOPHIE_SURPRISED;
		case "Sophie_Smiling":
			return GameStatistics.DIALOGUE_SOPHIE_SMILING;
		case "Adam_Smiling":
			return GameStatistics.DIALOGUE_ADAM_SMILING;
		case "Adam_Neutral":
			return GameStatistics.DIALOGUE_ADAM_NEUTRAL;
		default:
			return GameStatistics.DIALOGUE_NONE;
		}
		
	}
	
	private int ParseMusicStringToDefine(string musicString) {
		switch(musicString) {
		// Compares the whole raw line, path backslashes included, so any extra character, such as
		// trailing whitespace, misses every case.
		case "Music=none":
			return GameStatistics.GAMESOUND_NONE;
		case "Music=continue":
			return GameStatistics.GAMESOUND_CONTINUE;
		case "Music=\\\\Audio\\\\PuzzleTheme_0.ogg":
			return GameStatistics.GAMESOUND_PUZZLE_0;
		case "Music=\\\\Audio\\\\PuzzleTheme_1.ogg":
			return GameStatistics.GAMESOUND_PUZZLE_1;
		case "Music=\\\\Audio\\\\PuzzleTheme_2.ogg":
			return GameStatistics.GAMESOUND_PUZZLE_2;
		case "Music=\\\\Audio\\\\PuzzleTheme_3.ogg":
			return GameStatistics.GAMESOUND_PUZZLE_3;
		case "Music=\\\\Audio\\\\Arcade.ogg":
			return GameStatistics.GAMESOUND_ARCADE;
		case "Music=\\\\Audio\\\\DangerTheme.ogg":
			return GameStatistics.GAMESOUND_DANGER;
		case "Music=\\\\Audio\\\\MainMenu.ogg":
			return GameStatistics.GAMESOUND_MENU;
		case "Music=\\\\Audio\\\\Relaxed.ogg":
			return GameStatistics.GAMESOUND_RELAXED;
		default:
			Debug.LogWarning("Musicfile not found: "+musicString);
			// Returns 0 rather than a named constant; GetMusic maps any unmatched value to "none".
			return 0;
		}
	}
	
	public string PlaySnd() {
		return m_Sound;
	}
	
	public string GetMusic() {
		// The reverse of ParseMusicStringToDefine, giving the track name without its folder or
		// extension.
		switch(m_Music) {
		case GameStatistics.GAMESOUND_NONE:
			return "none";
		case GameStatistics.GAMESOUND_CONTINUE:
			return "continue";	
		case GameStatistics.GAMESOUND_PUZZLE_0:
			return "PuzzleTheme_0";
		case GameStatistics.GAMESOUND_PUZZLE_1:
			return "PuzzleTheme_1";
		case GameStatistics.GAMESOUND_PUZZLE_2:
			return "PuzzleTheme_2";
		case GameStatistics.GAMESOUND_PUZZLE_3:
			return "PuzzleTheme_3";
		case GameStatistics.GAMESOUND_ARCADE:
			return "Arcade";
		case GameStatistics.GAMESOUND_DANGER:
			return "DangerTheme";
		case GameStatistics.GAMESOUND_MENU:
			return "MainMenu";
		case GameStatistics.GAMESOUND_RELAXED:
			return "Relaxed";
		default:
			return "none";
		}
	}
	
	
	public StoryScene Clone() {
		// A shallow copy: gameManager, m_GameMode and the m_HotSpots array are shared with the
		// source, while value fields and string references are copied.
		return (StoryScene) this.MemberwiseClone();
	}
}
