/// <summary>
/// The values StoryScene reads and writes. One set to a GlobalDefines name has that name's value,
/// so a value GameManager passes in is the one StoryScene compares with.
/// </summary>
public static class GameStatistics
{
	//MUSIC
	public const int GAMESOUND_NONE = GlobalDefines.MUSIC_NONE;
	public const int GAMESOUND_CONTINUE = GlobalDefines.MUSIC_CONTINUE;
	public const int GAMESOUND_PUZZLE_0 = GlobalDefines.MUSIC_PUZZLE_THEME_0;
	public const int GAMESOUND_PUZZLE_1 = GlobalDefines.MUSIC_PUZZLE_THEME_1;
	public const int GAMESOUND_PUZZLE_2 = GlobalDefines.MUSIC_PUZZLE_THEME_2;
	public const int GAMESOUND_PUZZLE_3 = GlobalDefines.MUSIC_PUZZLE_THEME_3;
	public const int GAMESOUND_ARCADE = GlobalDefines.MUSIC_ARCADE;
	public const int GAMESOUND_DANGER = GlobalDefines.MUSIC_DANGER_THEME;
	public const int GAMESOUND_MENU = GlobalDefines.MUSIC_MAIN_MENU;
	public const int GAMESOUND_RELAXED = GlobalDefines.MUSIC_RELAXED;

	//CHARACTERS
	public const int DIALOGUE_NONE = GlobalDefines.CHARACTER_NONE;
	public const int DIALOGUE_SOPHIE_NEUTRAL = GlobalDefines.CHARACTER_SOPHIE_01;
	public const int DIALOGUE_SOPHIE_ANGRY = GlobalDefines.CHARACTER_SOPHIE_02;
	public const int DIALOGUE_SOPHIE_SURPRISED = GlobalDefines.CHARACTER_SOPHIE_03;
	public const int DIALOGUE_SOPHIE_SMILING = GlobalDefines.CHARACTER_SOPHIE_04;
	public const int DIALOGUE_ADAM_SMILING = GlobalDefines.CHARACTER_ADAM_01;
	public const int DIALOGUE_ADAM_NEUTRAL = GlobalDefines.CHARACTER_ADAM_02;

	//PLAYER INPUTS: INPUT_1 to INPUT_6 are the hotspots, PLAYANDCLICK the subtitle's next button,
	//ANYANDCLICK the timer of a scene that goes on by itself, FINISHSEQ a finished level
	public const int INPUT_CLICK = GlobalDefines.STORYSCENE_INTERACTION_NONE;
	public const int INPUT_PLAYANDCLICK = GlobalDefines.STORYSCENE_INTERACTION_SUB_NEXT;
	public const int INPUT_ANY = 5020;
	public const int INPUT_ANYANDCLICK = GlobalDefines.STORYSCENE_INTERACTION_AUTO;
	public const int INPUT_1 = GlobalDefines.STORYSCENE_INTERACTION_HOTSPOT_0;
	public const int INPUT_2 = GlobalDefines.STORYSCENE_INTERACTION_HOTSPOT_1;
	public const int INPUT_3 = GlobalDefines.STORYSCENE_INTERACTION_HOTSPOT_2;
	public const int INPUT_4 = GlobalDefines.STORYSCENE_INTERACTION_HOTSPOT_3;
	public const int INPUT_5 = GlobalDefines.STORYSCENE_INTERACTION_HOTSPOT_4;
	public const int INPUT_6 = GlobalDefines.STORYSCENE_INTERACTION_HOTSPOT_5;
	public const int INPUT_FINISHSEQ = GlobalDefines.STORYSCENE_INTERACTION_INGAME_FINISH;

	//LAYOUTS
	public const int LAYOUT_SUBTITLE = GlobalDefines.STORYSCENE_SUBS;
	public const int LAYOUT_HINT = GlobalDefines.STORYSCENE_HINTS;
	public const int LAYOUT_HOTSPOT = GlobalDefines.STORYSCENE_HOT_SPOTS;
	public const int LAYOUT_CLICKTOGAME = GlobalDefines.STORYSCENE_ONLY_SOUND;
	public const int LAYOUT_TUTORIAL = GlobalDefines.STORYSCENE_TUTORIAL;
	public const int LAYOUT_INGAME = GlobalDefines.STORYSCENE_INGAME;

	//BACKGROUNDS, as numbered in the scene and level files
	public const int BACKGROUND_NATURE = 0;
	public const int BACKGROUND_STARTINGROOM = 1;
	public const int BACKGROUND_CORRIDOR = 2;
	public const int BACKGROUND_ROOM_0 = 3;
	public const int BACKGROUND_ROOM_1 = 4;
	public const int BACKGROUND_ROOM_2 = 5;
	public const int BACKGROUND_ROOM_3 = 6;
	public const int BACKGROUND_ROOM_4 = 7;
	public const int BACKGROUND_ROOM_5 = 8;
	public const int BACKGROUND_MAIN_DOOR = 9;
	public const int BACKGROUND_FINALROOM = 10;

	// Hotspot Y is counted from the top of the background image.
	public const int BG_IMG_HEIGHT = GlobalDefines.RESOLUTION_Y;
}
