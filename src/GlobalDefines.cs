/*
 * Gathers the program's shared constants. They begin with integer codes for game states,
 * transition end conditions, music, characters, story scenes, player inputs and languages, each
 * group in its own numeric range. A second set of names follows that alias those codes. After it
 * come language file prefixes, story strings, trophy indices, board geometry and timing values.
 * Because the aliases are assigned from the earlier constants, both names of a pair hold the same
 * value and compare equal. Clone makes a deep copy of a serializable object through a binary
 * serialize-then-deserialize round trip.
 */
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

public static class GlobalDefines
{
	/// <summary>
	/// Both flags are compile-time constants, so any branch on them is fixed when building;
	/// changing either takes a rebuild.
	/// </summary>
	public const bool DEBUG_MODE = false;
    public	 const bool KINDLE_BUILD = false;
    /// <summary>
    /// A property, not a const, that always returns true; it cannot be used in const expressions or
    /// as a switch case label, and each read is an ordinary call at run time.
    /// </summary>
    public   static bool LowFPSVersion
    {
        get
        {
            return true;
        }
    }

		
	//GAMESTATES
	public const int GAMESTATE_START = 100;
	public const int GAMESTATE_LOGO_01 = 110;
	public const int GAMESTATE_LOGO_02 = 120;
	public const int GAMESTATE_LOGO_03 = 130;
	
	public const int GAMESTATE_MAINMENU = 200;
	public const int GAMESTATE_MAINMENU_PLAY = 250;
	public const int GAMESTATE_MAINMENU_OPTIONS = 260;
    public const int GAMESTATE_MAINMENU_OPTIONS_LANGUAGE = 262;
	public const int GAMESTATE_MAINMENU_TROPHIES = 270;
	public const int GAMESTATE_MAINMENU_CREDITS = 280;    
	public const int GAMESTATE_MAINMENU_PROFILES = 290;
	
	public const int GAMESTATE_STORYMODE = 300;
	public const int GAMESTATE_STORYMODE_ONGOING = 310;
						
	public const int GAMESTATE_ARCADEMODE_START = 500;	
	public const int GAMESTATE_ARCADEMODE = 510;
	public const int GAMESTATE_ARCADEMODE_FINISHED = 520;
	
	public const int GAMESTATE_PUZZLEMODE_START = 600;	
	public const int GAMESTATE_PUZZLEMODE = 610;
	public const int GAMESTATE_PUZZLEMODE_FINISHED = 620;
		
	//STATUS	
	public const int FINISHED_WHEN_FADED_OUT = 1001;
	public const int FINISHED_IMMEDIATELY = 1002;
	public const int FINISHED_WHEN_FADED_OUT_AND_SCROLLED_OUT = 1003;
	public const int FINISHED_WHEN_SCROLLED_OUT = 1004;
    public const int FINISHED_WHEN_SND_ENDS = 1005;
	
	public const int START_FINISHED_IMMEDIATELY = 1101;
	public const int START_FINISHED_WHEN_FADED_IN = 1102;
	public const int START_FINISHED_WHEN_FADED_IN_AND_SCENE_SCROLLED_IN = 1103;
	public const int START_FINISHED_WHEN_SCENE_SCROLLED_IN = 1104;
	
	//MUSIC
	public const int MUSIC_NONE = 2001;
	public const int MUSIC_CONTINUE = 2002;
	public const int MUSIC_PUZZLE_THEME_0 = 2010;
	public const int MUSIC_PUZZLE_THEME_1 = 2011;
	public const int MUSIC_PUZZLE_THEME_2 = 2012;
    public const int MUSIC_PUZZLE_THEME_3 = 2013;
	public const int MUSIC_ARCADE = 2014;
	public const int MUSIC_DANGER_THEME = 2015;
	public const int MUSIC_RELAXED = 2016;
	public const int MUSIC_MAIN_MENU = 2017;

	//CHARACTERS
	public const int CHARACTER_NONE = 3000;
	public const int CHARACTER_ADAM_01 = 3001;
	public const int CHARACTER_ADAM_02 = 3002;
	public const int CHARACTER_SOPHIE_01 = 3003;
	public const int CHARACTER_SOPHIE_02 = 3004;
	public const int CHARACTER_SOPHIE_03 = 3005;
	public const int CHARACTER_SOPHIE_04 = 3006;
	
	//STORYMODE
	public const int STORYSCENE_UNDEFINED = 4000;
	public const int STORYSCENE_SUBS = 4001;
	public const int STORYSCENE_HINTS = 4002;
	public const int STORYSCENE_ONLY_SOUND = 4003;
	public const int STORYSCENE_HOT_SPOTS = 4004;
	public const int STORYSCENE_TUTORIAL = 4005;
	public const int STORYSCENE_INGAME = 4006;
	
	//INTERACTIONS
	public const int STORYSCENE_INTERACTION_NONE = 5000;
	public const int STORYSCENE_INTERACTION_SUB_NEXT = 5001;
	/// <summary>
	/// Six hotspot codes, 5002 to 5007, one for each of the MAXHotspots = 6 slots; hotspot n is
	/// 5002 + n.
	/// </summary>
	public const int STORYSCENE_INTERACTION_HOTSPOT_0 = 5002;
	public const int STORYSCENE_INTERACTION_HOTSPOT_1 = 5003;
	public const int STORYSCENE_INTERACTION_HOTSPOT_2 = 5004;
	public const int STORYSCENE_INTERACTION_HOTSPOT_3 = 5005;
	public const int STORYSCENE_INTERACTION_HOTSPOT_4 = 5006;
	public const int STORYSCENE_INTERACTION_HOTSPOT_5 = 5007;

	public const int STORYSCENE_INTERACTION_TUT_NEXT = 5008;
	public const int STORYSCENE_INTERACTION_AUTO = 5009;
	public const int STORYSCENE_INTERACTION_INGAME_UNDO = 5010;
	public const int STORYSCENE_INTERACTION_INGAME_RETRY = 5011;
	public const int STORYSCENE_INTERACTION_INGAME_MENU = 5012;
	public const int STORYSCENE_INTERACTION_INGAME_FINISH = 5013;
	public const int STORYSCENE_INTERACTION_INGAME_LOST = 5014;

	//RESOLUTION
	public const int RESOLUTION_X = 1280;
	public const int RESOLUTION_Y = 720;
	
	//LANGUAGES
	public const int LANGUAGE_ENGLISH = 6000;
	public const int LANGUAGE_DEUTSCH = 6001;
	public const int LANGUAGE_MAGYAR = 6002;
    public const int LANGUAGE_ITALIAN = 6003;
    public const int LANGUAGE_FRENCH = 6004;

	//NAMES USED BY THE GAMEMANAGER; ONE SET TO AN OLDER NAME ABOVE HAS THAT NAME'S VALUE
	public const int GameState_Nothing = 0;
	public const int GameState_CallingFBQuestions = GAMESTATE_START;
	public const int GameState_Logo01 = GAMESTATE_LOGO_01;
	public const int GameState_Logo02 = GAMESTATE_LOGO_02;
	public const int GameState_Logo03 = GAMESTATE_LOGO_03;
	public const int GameState_MainMenu = GAMESTATE_MAINMENU;
	public const int GameState_SelectMainGame = GAMESTATE_MAINMENU_PLAY;
	public const int GameState_Options = GAMESTATE_MAINMENU_OPTIONS;
	public const int GameState_Language = GAMESTATE_MAINMENU_OPTIONS_LANGUAGE;
	public const int GameState_Trophies = GAMESTATE_MAINMENU_TROPHIES;
	public const int GameState_Credits = GAMESTATE_MAINMENU_CREDITS;
	public const int GameState_ProfilePopUp = GAMESTATE_MAINMENU_PROFILES;
	public const int GameState_StoryStart = GAMESTATE_STORYMODE;
	public const int GameState_StoryTheGame = GAMESTATE_STORYMODE_ONGOING;
	public const int GameState_ArcadeStart = GAMESTATE_ARCADEMODE_START;
	public const int GameState_ArcadeTheGame = GAMESTATE_ARCADEMODE;
	public const int GameState_PuzzleDailyStart = GAMESTATE_PUZZLEMODE_START;
	public const int GameState_PuzzleDailyTheGame = GAMESTATE_PUZZLEMODE;
	/// <summary>
	/// Equals GameState_PuzzleDailyStart (600), so the two cannot be separate case labels in one
	/// switch; C# rejects duplicate case values.
	/// </summary>
	public const int GameState_PuzzleStart = GameState_PuzzleDailyStart;
	public const int GameState_PuzzleFinished = GAMESTATE_PUZZLEMODE_FINISHED;

	/// <summary>
	/// 1000 here and 1100 below sit just under their groups' 1001 to 1005 and 1101 to 1104 codes
	/// and have no earlier counterpart.
	/// </summary>
	public const int GameState_Ending_FC_Nothing = 1000;
	public const int GameState_Ending_FC_Class_0_Ready = FINISHED_IMMEDIATELY;
	public const int GameState_Ending_FC_Class_1_BlackShown = FINISHED_WHEN_FADED_OUT;
	public const int GameState_Ending_FC_Class_3_IngameScrollGoBlackCompleteBlacked = FINISHED_WHEN_FADED_OUT_AND_SCROLLED_OUT;
	public const int GameState_Ending_FC_Class_4_IngameScrollGo = FINISHED_WHEN_SCROLLED_OUT;
	public const int GameState_Ending_FC_Class_5_IngameScrollStop = FINISHED_WHEN_SND_ENDS;

	public const int GameState_Starting_FC_Nothing = 1100;
	public const int GameState_Starting_FC_Class_0_Ready = START_FINISHED_IMMEDIATELY;
	public const int GameState_Starting_FC_Class_1_BlackShown = START_FINISHED_WHEN_FADED_IN;
	public const int GameState_Starting_FC_Class_2_BlackCompleteGone = START_FINISHED_WHEN_FADED_IN_AND_SCENE_SCROLLED_IN;
	public const int GameState_Starting_FC_Class_4_IngameScrollStop = START_FINISHED_WHEN_SCENE_SCROLLED_IN;

	public const int Language_English = LANGUAGE_ENGLISH;
	public const int Language_French = LANGUAGE_FRENCH;
	public const int Language_German = LANGUAGE_DEUTSCH;
	public const int Language_Italian = LANGUAGE_ITALIAN;
	public const int Language_Hungarian = LANGUAGE_MAGYAR;

	// Language files are named Loka/<prefix>_Lng_<part>.
	public const string EnglishPrefix = "EN";
	public const string FrenchPrefix = "FR";
	public const string GermanPrefix = "DE";
	public const string ItalianPrefix = "IT";
	public const string HungarianPrefix = "HU";

	public const int StoryLayoutType_Text = STORYSCENE_SUBS;
	public const int StoryLayoutType_Puzzle = STORYSCENE_HINTS;
	public const int StoryLayoutType_Corridor = STORYSCENE_HOT_SPOTS;
	public const int StoryLayoutType_Transition = STORYSCENE_ONLY_SOUND;
	public const int StoryLayoutType_Help = STORYSCENE_TUTORIAL;
	public const int StoryLayoutType_Ingame = STORYSCENE_INGAME;

	/// <summary>
	/// The ingame quit input takes the INGAME_MENU code 5012, and the corridor inputs take hotspots
	/// 0 to 5 in order: left, right, top, then _05, _02, _01.
	/// </summary>
	public const int StoryPlayerInput_MouseClick = STORYSCENE_INTERACTION_SUB_NEXT;
	public const int StoryPlayerInput_CorridorLeft = STORYSCENE_INTERACTION_HOTSPOT_0;
	public const int StoryPlayerInput_CorridorRight = STORYSCENE_INTERACTION_HOTSPOT_1;
	public const int StoryPlayerInput_CorridorTop = STORYSCENE_INTERACTION_HOTSPOT_2;
	public const int StoryPlayerInput_Corridor_05 = STORYSCENE_INTERACTION_HOTSPOT_3;
	public const int StoryPlayerInput_Corridor_02 = STORYSCENE_INTERACTION_HOTSPOT_4;
	public const int StoryPlayerInput_Corridor_01 = STORYSCENE_INTERACTION_HOTSPOT_5;
	public const int StoryPlayerInput_CenterButton = STORYSCENE_INTERACTION_TUT_NEXT;
	public const int StoryPlayerInput_Timer = STORYSCENE_INTERACTION_AUTO;
	public const int StoryPlayerInput_Ingame_Finished = STORYSCENE_INTERACTION_INGAME_FINISH;
	public const int StoryPlayerInput_Ingame_Quitted = STORYSCENE_INTERACTION_INGAME_MENU;

	public const int StoryCharacter_Sophia01 = CHARACTER_SOPHIE_01;
	public const int StoryCharacter_Sophia02 = CHARACTER_SOPHIE_02;
	public const int StoryCharacter_Sophia03 = CHARACTER_SOPHIE_03;
	public const int StoryCharacter_Sophia04 = CHARACTER_SOPHIE_04;
	public const int StoryCharacter_Adam01 = CHARACTER_ADAM_01;
	public const int StoryCharacter_Adam02 = CHARACTER_ADAM_02;

	// The names StoryScene.GetBackgroundName gives.
	public const string StoryBackground_Nature = "Nature";
	public const string StoryBackground_StartingRoom = "Starting Room";
	public const string StoryBackground_Corridor = "Corridor";
	public const string StoryBackground_FinalRoom = "FinalRoom";

	public const int StoryBackgroundFeature_None = 0;
	public const int StoryBackgroundFeature_StartingRoom_Desk = 1;
	public const int StoryBackgroundFeature_StartingRoom_Board = 2;
	public const int StoryBackgroundFeature_StartingRoom_Calendar = 3;
	public const int StoryBackgroundFeature_StartingRoom_Peephole = 4;

	/// <summary>
	/// Three of these names share the text "none", so a string that equals any one of them equals
	/// all three.
	/// </summary>
	public const string None = "none";
	public const string StoryMusicContinue = "continue";
	public const string GameState_StoryNoLevelSaving = "none";
	public const string StoryGameModeNoGame = "none";
	// Scene names that no scene file has: a level leading there returns from a corridor or ends the
	// story.
	public const string StoryScene_CorridorReturn = "Scenery/CorridorReturn";
	public const string StoryScene_Credits = "Scenery/Credits";

	public const int MaxPlayerProfiles = 5;
	public const int MAXHotspots = 6;
	public const int Trophy_Count = 15;

	public const int Trophy_Relaxed = 0;
	public const int Trophy_Arcade_1st = 1;
	public const int Trophy_Arcade_2nd = 2;
	public const int Trophy_Arcade_3rd = 3;
	public const int Trophy_Puzzle_Level_0 = 7;
	public const int Trophy_Puzzle_Level_1 = 8;
	public const int Trophy_Puzzle_Level_2 = 9;
	public const int Trophy_Misc_Open_Toilet = 10;
	public const int Trophy_Misc_GameStartDiffScreen = 11;
	public const int Trophy_Misc_PaperwithBossname = 12;
	public const int Trophy_Misc_FinishedGame = 13;
	public const int Trophy_Misc_HaveRead = 14;
	public const int Trophy_Misc_GameFinishDiffScreen = 15;
	
	//GAMEFIELD	
	public const int NUMBER_OF_ROWS = 9;
	public const int NUMBER_OF_COLS = 11;
	
	public const int NUMBER_OF_UNDOS = 5;
	
	/// <summary>
	/// Stepping 68 from these starts, column 10 is at -340 + 10 × 68 = 340 and row 8 at -272 + 8 ×
	/// 68 = 272, so both ranges are symmetric about zero.
	/// </summary>
	public const int FIRST_COL_X_POS = -340;
	public const int FIRST_ROW_Y_POS = -272;
	
	//MOVING
	public const int COL_SPACING = 68;
	public const int ROW_SPACING = 68;
	
	public const int DIRECTION_N = 1;
	public const int DIRECTION_E = 2;
	public const int DIRECTION_S = 3;
	public const int DIRECTION_W = 4;

	public const float TIME_TO_SWAP_TWO_ELEMENTS = 0.15f;
	public const float TIME_TO_ERROR_SWAP = 0.2f;
	public const float TIME_TO_FALL_ONE_ROW = 0.15f;

	public const float TIME_TO_WAIT_BEFORE_INGAME_FINISHED = 0.3f;
	public const float TIME_TO_WAIT_BEFORE_RESETTING_FIELD = 0.3f;	
	public const float TIME_INC_PER_STOPWATCH = 10f;
	
	public const float TIME_TO_SHOW_HINT = 3.1f;
	public const float TIME_TO_SHOW_NO_MOVES_TEXT = 2f;
	public const float TIME_TO_SHOW_TIMESUP_TEXT = 3.0f;
	public const float TIME_TO_SHOW_TROPHYWINS = 4;
	public const float TIME_TO_WAIT_BEFORE_KILLING_TROPHYWINS = 7;

	//deep copy of a serializable object
	public static T Clone<T>(T source)
	{
		// Logging does not stop the method; for a type that is not serializable, Serialize below
		// then throws SerializationException.
		if(!typeof(T).IsSerializable)
			UnityEngine.Debug.LogError("The type must be serializable: source");

		// A null source returns default(T) without serializing; for a reference type that is null.
		if(object.ReferenceEquals(source, null))
			return default(T);

		// BinaryFormatter writes the whole object graph reachable from source, so the copy shares
		// no objects with it, and fields marked NonSerialized come back with default values.
		IFormatter formatter = new BinaryFormatter();
		using(Stream stream = new MemoryStream())
		{
			formatter.Serialize(stream, source);
			// Serialize leaves the stream at its end; rewinding to 0 lets Deserialize read the
			// bytes just written.
			stream.Seek(0, SeekOrigin.Begin);
			return (T)formatter.Deserialize(stream);
		}
	}
}
