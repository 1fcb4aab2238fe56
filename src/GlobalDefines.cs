using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

/// <summary>
/// Shared constants. Values inside each group only need to be unique; their numbers carry no order
/// beyond grouping.
/// </summary>
public static class GlobalDefines
{
	public const bool DEBUG_MODE = false;
    public	 const bool KINDLE_BUILD = false;
    public   static bool LowFPSVersion
    {
        get
        {
            // Always true, whatever the build flags.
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
	
	//GAMEFIELD	
	public const int NUMBER_OF_ROWS = 9;
	public const int NUMBER_OF_COLS = 11;
	
	public const int NUMBER_OF_UNDOS = 5;
	
	/// <summary>
	/// The first cell is at (-340,-272) with a 68 spacing, so column 10 sits at -340+10*68 = 340,
	/// which centres the board horizontally.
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
	/// <summary>
	/// Seconds added for each stopwatch.
	/// </summary>
	public const float TIME_INC_PER_STOPWATCH = 10f;
	
	public const float TIME_TO_SHOW_HINT = 3.1f;
	public const float TIME_TO_SHOW_NO_MOVES_TEXT = 2f;
	public const float TIME_TO_SHOW_TIMESUP_TEXT = 3.0f;
	public const float TIME_TO_SHOW_TROPHYWINS = 4;
	public const float TIME_TO_WAIT_BEFORE_KILLING_TROPHYWINS = 7;

	//deep copy of a serializable object
	public static T Clone<T>(T source)
	{
		if(!typeof(T).IsSerializable)
			UnityEngine.Debug.LogError("The type must be serializable: source");

		if(object.ReferenceEquals(source, null))
			return default(T);

		IFormatter formatter = new BinaryFormatter();
		using(Stream stream = new MemoryStream())
		{
			formatter.Serialize(stream, source);
			// Rewinds so Deserialize reads from the start of what was written.
			stream.Seek(0, SeekOrigin.Begin);
			return (T)formatter.Deserialize(stream);
		}
	}
}
