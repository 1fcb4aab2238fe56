/*
 * Holds one level's rules, read from a text resource of key=value lines, and exposes them through
 * getters. LoadGameModeFromFile fills the fields, and a GM_BckName line also loads a second
 * resource into a column-by-row grid of background tile flags. SetPuzzleMapName and
 * SetArcadeMapName then override the objective and map settings, and for arcade also the time and
 * target values; RegisterReset re-applies the arcade settings. GetTutorialText looks up
 * m_TutorialIndex in a language file named from the GameManager given to the constructor.
 */
using System.IO;
using UnityEngine;


public class GameMode
{
	bool m_HasBomb;
	bool m_HasRock;
    bool m_HasFallinRocks;

	bool m_HasSeventh;
	bool m_HasKeysAndLocks;
	bool m_HasStopWatch;
    bool m_HasFuse;
    bool m_HasColorTNT;

	/// <summary>
	/// Below zero means untimed: the constructor's -1 and any negative GM_RemainingTime leave
	/// m_IsLevelTimed false, while 0 or more sets it true.
	/// </summary>
	int m_RemainingTime;
    bool m_IsLevelTimed;
    float m_TimeMultiplier;  //für den arcademodus
	
	int m_TargetAmount;
    int m_TargetAmountMultiplier;

	bool m_HasHint;
    
	bool m_HasBck;
    int m_BackgroundNumber;	

	bool m_HasPredefined;
	string m_MapName;

	string m_BckName;
	/// <summary>
	/// Tile flags indexed [col, row], 11 by 9 from GlobalDefines; all false until LoadBckMap fills
	/// them.
	/// </summary>
	bool[,] m_LoadedBck;

    string m_NxtSceneryName;
    string m_NxtLevelName;
	string m_TutorialIndex;

	/// <summary>
	/// SetPuzzleMapName sets 5 and SetArcadeMapName sets 7; UndoResetEnabled and
	/// MayNewElementsFallIn branch on this value.
	/// </summary>
	int m_Objective;
	string m_Music;

    bool m_IsInPuzzleMode;
	bool m_InArcadeMode;
	
	int m_SetHotSpot;

    GameManager m_GameManager;

	public GameMode(GameManager gameManager)
	{
        m_GameManager = gameManager;

		//init defaults
		m_HasBomb = false;
		m_HasRock = false;
        m_HasFallinRocks = false;

		m_HasSeventh = false;
		m_HasKeysAndLocks = false;
		m_HasStopWatch = false;
        m_HasFuse = false;
		m_HasColorTNT = false;

		m_RemainingTime = -1;
        m_IsLevelTimed = false;
        m_TimeMultiplier = 0;

		m_TargetAmount = 0;
        m_TargetAmountMultiplier = 0;

		m_HasHint = false;

		m_HasBck = false;
        m_BackgroundNumber = 0;	

		m_HasPredefined = false;
		m_MapName = string.Empty;
		m_BckName = string.Empty;

		m_NxtSceneryName = string.Empty;
        m_NxtLevelName = string.Empty;

		m_TutorialIndex = string.Empty;
		
		m_Objective = 0;
		m_Music = string.Empty;

		m_SetHotSpot = 0;

		m_IsInPuzzleMode = false;
		m_InArcadeMode = false;

		//init bck tile
        m_LoadedBck = new bool[GlobalDefines.NUMBER_OF_COLS, GlobalDefines.NUMBER_OF_ROWS];
	}
	
	/// <summary>
	/// Applies each line of the named TextAsset through the switch; a key repeated later overwrites
	/// the earlier value, and parse errors escape as exceptions. Loading can overwrite what
	/// SetPuzzleMapName or SetArcadeMapName set, so those calls go after it.
	/// </summary>
	public void LoadGameModeFromFile(string fileName)
	{										
        TextAsset ta = (TextAsset)Resources.Load(fileName);
		StringReader sr = new StringReader(ta.text);
		
		if(sr != null)
		{			
			//omit header
			string str = sr.ReadLine();
			// The first ReadLine drops one header line; this second one fetches the first data
			// line for the loop test.
			str = sr.ReadLine();
			
			//process lines
			while(str != null)
			{
				// A line without '=' is its own label, so unless it equals a key it only logs a
				// warning; values taken with Split('=')[1] stop at any second '='.
				string label = str.Split('=')[0];
				
				switch(label)
				{
				case "GM_HasBomb":
					// Boolean keys read exactly "0" as false and anything else, such as "1" or an
					// empty value, as true.
					if(str.Split('=')[1] == "0") m_HasBomb = false; else m_HasBomb = true;
					break;
				case "GM_HasRock":
					if(str.Split('=')[1] == "0") m_HasRock = false; else m_HasRock = true;
					break;
                case "GM_FallInRock":
					if(str.Split('=')[1] == "0") m_HasFallinRocks = false; else m_HasFallinRocks = true;
					break;
				case "GM_HasSeventh":
					if(str.Split('=')[1] == "0") m_HasSeventh = false; else m_HasSeventh = true;
					break;
				case "GM_HasKeysAndLock":
					if(str.Split('=')[1] == "0") m_HasKeysAndLocks = false; else m_HasKeysAndLocks = true;
					break;
				case "GM_HasStopWatch":
					if(str.Split('=')[1] == "0") m_HasStopWatch = false; else m_HasStopWatch = true;
					break;
                case "GM_HasFuse":
					if(str.Split('=')[1] == "0") m_HasFuse = false; else m_HasFuse = true;
					break;
				case "GM_HasColorTNT":
					if(str.Split('=')[1] == "0") m_HasColorTNT = false; else m_HasColorTNT = true;
					break;
				case "GM_RemainingTime":
					m_RemainingTime = int.Parse(str.Split('=')[1]);
					if(m_RemainingTime < 0)	m_IsLevelTimed = false;	else m_IsLevelTimed = true;
					break;
				case "GM_TimeMultiplier":
                    m_TimeMultiplier = int.Parse(str.Split('=')[1]);
					break;
				case "GM_TargetAmount":
                    m_TargetAmount = int.Parse(str.Split('=')[1]);
					break;
                case "GM_TargetAmountMultiplier":
                    m_TargetAmountMultiplier = int.Parse(str.Split('=')[1]);
                    break;
				case "GM_HasHint":
					if(str.Split('=')[1] == "0") m_HasHint = false; else m_HasHint = true;
					break;
				case "GM_HasBck":
					if(str.Split('=')[1] == "0") m_HasBck = false; else m_HasBck = true;
					break;
				case "GM_BckName":
					// Example: \\Data\\Bck\\b01 becomes Bck/b01. LoadBckMap runs at once with this
					// name, so a later GM_BckName line reloads the grid.
					m_BckName = str.Split('=')[1];						
					m_BckName = m_BckName.Replace(@"\\Data\\", string.Empty);						
					m_BckName = m_BckName.Replace(@"\\", @"/");
					LoadBckMap();
					break;
				case "GM_Backdrop":
                    m_BackgroundNumber = int.Parse(str.Split('=')[1]);
					break;
				case "GM_Music":
					m_Music = str.Split('=')[1];
					break;
				case "GM_Objective":
                    m_Objective = int.Parse(str.Split('=')[1]);
					break;
				case "GM_HasPredefined":
					if(str.Split('=')[1] == "0") m_HasPredefined = false; else m_HasPredefined = true;
					break;
                case "GM_NxtLevelName":
                    // Substring keeps everything after the first '=', so a value that itself
                    // contains '=' stays whole for the Replace calls below.
                    m_NxtLevelName = str.Substring(str.IndexOf('=') + 1);
                    // Removes the literal text "AfterSound_Lvl=" that the value may start with.
                    m_NxtLevelName = m_NxtLevelName.Replace(@"AfterSound_Lvl=", string.Empty);
                    // Example: AfterSound_Lvl=\\Data\\Levels\\L02.egm becomes
                    // \\Data\\Levels\\L02.egm, then Levels\\L02.egm, then Levels/L02.egm and
                    // finally Levels/L02.
                    m_NxtLevelName = m_NxtLevelName.Replace(@"\\Data\\", string.Empty);
					m_NxtLevelName = m_NxtLevelName.Replace(@"\\", @"/");
                    m_NxtLevelName = m_NxtLevelName.Replace(@".egm", string.Empty);
					break;
                case "GM_NxtSceneryName":
                    // Same path cleanup as the next level name, but dropping .scn instead.
                    m_NxtSceneryName = str.Split('=')[1];
					m_NxtSceneryName = m_NxtSceneryName.Replace(@"\\Data\\", string.Empty);
					m_NxtSceneryName = m_NxtSceneryName.Replace(@"\\", @"/");
					m_NxtSceneryName = m_NxtSceneryName.Replace(@".scn", string.Empty);
					break;
				case "GM_MapName":
					m_MapName = str.Split('=')[1];
					m_MapName = m_MapName.Replace(@"\\Data\\", string.Empty);
					m_MapName = m_MapName.Replace(@"\\", @"/");
					break;
                case "GM_TutorialIndex":
                    m_TutorialIndex = str.Split('=')[1];
                    break;
				case "SetHotSpot":
					m_SetHotSpot = int.Parse(str.Split('=')[1]);
					break;
				default:
					// Blank or unknown lines land here and are skipped, so the load goes on.
					Debug.LogWarning("GameMode Keyword not found:" + label);
					break;
				}
				
				str = sr.ReadLine();
			}		
		}		
	}
	
	/// <summary>
	/// Time, target and feature flags stay as loaded; only the objective, the predefined flag and
	/// the map change.
	/// </summary>
	public void SetPuzzleMapName(string mapName)
	{
		m_Objective = 5;
		m_HasPredefined = true;
		m_MapName = mapName;
	}
	
	/// <summary>
	/// Level 1 adds (1 - 1) times each multiplier, that is zero, so this only sets the arcade flag,
	/// objective 7 and m_HasPredefined again.
	/// </summary>
	public void RegisterReset()
	{
		if(m_InArcadeMode) SetArcadeMapName(1);
	}
	
	/// <summary>
	/// Adds to the current values, not the loaded ones, so calls accumulate. Example: time 60,
	/// m_TimeMultiplier 10, level 3 gives 60 + 2 × 10 = 80; calling again with level 3 gives 100.
	/// </summary>
	public void SetArcadeMapName(int arcadeLevel)
	{
		m_InArcadeMode = true;
		m_Objective = 7;		
		m_HasPredefined = false;
										
		//Add values per arcade level
        m_RemainingTime += (arcadeLevel - 1) * (int)m_TimeMultiplier;

        m_TargetAmount += (arcadeLevel - 1) * m_TargetAmountMultiplier;
	}
	
	public void SetTutorialText(string text)
	{
		m_TutorialIndex = text;
	}
	
	/// <summary>
	/// Several indices share one image; any index containing "Puzzles" returns Tut_02 before the
	/// switch, and an unknown one logs a warning and returns an empty string.
	/// </summary>
	public string GetTutorialImage()
	{
		if(m_TutorialIndex.Contains("Puzzles")) return "Tut_02";
			
		switch(m_TutorialIndex)
		{			
			case "Tut_00":return "Tut_00";
			case "Tut_01":
			case "M_Arcade":return "Tut_13";
			case "Tut_02":
			case "Tut_12":return "Tut_14";
			case "Tut_03":return "Tut_01";
			case "Tut_04":
			case "Puzzles/0":return "Tut_02";
			case "Tut_05":
			case "Tut_08":
			case "Tut_10":return "Tut_03";
			case "Tut_06":
			case "Tut_07":
			case "Tut_09":
			case "Tut_13":return "Tut_04";
			case "Tut_11":return "Tut_05";
			case "Tut_14":
			case "Tut_15":return "Tut_06";
			case "Tut_16":return "Tut_07";
			case "Tut_17":return "Tut_08";
			case "Tut_18":return "Tut_09";
			case "Tut_19":return "Tut_12";
			case "Tut_20":return "Tut_10";
			case "Tut_21":return "Tut_11";
			default:Debug.LogWarning("Cannot find matching tutorial image! " + m_TutorialIndex);return string.Empty;
		}
	}
	
    void LoadBckMap()
    {
        TextAsset ta = (TextAsset)Resources.Load(m_BckName);
        StringReader sr = new StringReader(ta.text);

        if (sr != null)
        {
			string str = string.Empty;
			for(int col = 0; col < GlobalDefines.NUMBER_OF_COLS; col++)
			{
				for(int row = 0; row < GlobalDefines.NUMBER_OF_ROWS; row++)
				{				
                    str = sr.ReadLine();
					
					if(str == "0") m_LoadedBck[GlobalDefines.NUMBER_OF_COLS - 1 - col, row] = false; else m_LoadedBck[GlobalDefines.NUMBER_OF_COLS - 1 - col, row] = true;
				}
			}
			
		}
    }

	/// <summary>
	/// Returns the value of the first line whose key is m_TutorialIndex, or that index plus "a" in
	/// time mode, or plus "b" otherwise, with double quotes removed, and an empty string if nothing
	/// matches. Example: Tut_03 in time mode matches Tut_03a="Hurry" and returns Hurry, unless a
	/// plain Tut_03 line comes first.
	/// </summary>
	public string GetTutorialText()
	{
        TextAsset ta = (TextAsset)Resources.Load("Loka/" + m_GameManager.GetLanguageFilePrefix() + "_Lng_Tutorial");
        StringReader sr = new StringReader(ta.text);

        if (sr != null)
        {

            //omit header
            string str = sr.ReadLine();
            str = sr.ReadLine();

            while (str != null)
            {
				if(str.Split('=')[0] == m_TutorialIndex)
				{
					string text = str.Split('=')[1];
					text = text.Replace("\"", string.Empty);
					return text;
				}
				else if(str.Split('=')[0] == m_TutorialIndex + "a" && m_GameManager.IsInTimeMode())
				{
					string text = str.Split('=')[1];
					text = text.Replace("\"", string.Empty);
					return text;
				}
				else if(str.Split('=')[0] == m_TutorialIndex + "b" && !m_GameManager.IsInTimeMode())
				{
					string text = str.Split('=')[1];
					text = text.Replace("\"", string.Empty);
					return text;
				}
				
				str = sr.ReadLine();
			}
		}
		
		return string.Empty;
	}
	
	public bool UndoResetEnabled()
	{
		// Objective 5 from SetPuzzleMapName allows undo and reset; the 7 from SetArcadeMapName and
		// the default 0 do not.
		return m_Objective == 2 || 
			m_Objective == 3 ||
			m_Objective == 6 ||
			m_Objective == 5;
	}

	public bool GetBckTileWhite(int col, int row)
	{
		// col runs 0 to 10 and row 0 to 8; anything outside throws IndexOutOfRangeException.
		return m_LoadedBck[col, row];
	}
	
	public bool MayNewElementsFallIn()
	{
		// False only for objective 5, the value SetPuzzleMapName sets.
		return !(m_Objective == 5);
	}
	
	//GETTER
	public bool HasHint()	
	{
		return m_HasHint;
	}
	
	public bool HasNextLevel()
	{
		// True once a GM_NxtLevelName line has left a non-empty name after cleanup.
		return m_NxtLevelName != string.Empty;
	}
	
	public string GetNextLevel()
	{
		return m_NxtLevelName;
	}

	public string GetNextScene()
	{
		return m_NxtSceneryName;
	}

	public int GetBgNumber()
	{
		return m_BackgroundNumber;
	}
	
	public int GetRemainingTime()
	{
		return m_RemainingTime;
	}
	
	public bool HasPredefined()
	{
		return m_HasPredefined;
	}
	
	public string GetMap()
	{
		return m_MapName;
	}				
	
	public bool HasBack()
	{
		return m_HasBck;
	}
	
	public bool HasBomb()
	{
		return m_HasBomb;
	}
	
	public int GetObjective()
	{
		return m_Objective;
	}
	
	public bool HasRocks()
	{
		return m_HasRock;
	}

    public bool HasFallInRocks()
	{
		return m_HasFallinRocks;
	}
	
	public bool HasSeventh()
	{
		return m_HasSeventh;
	}	
	
	public bool HasKeysAndLocks()
	{
		return m_HasKeysAndLocks;
	}
	
	public bool HasColorTNT()
	{
		return m_HasColorTNT;
	}

    public bool HasFuse()
    {
        return m_HasFuse;
    }
	
	public bool HasStopWatch()
	{
		return m_HasStopWatch;
	}
	
	public int GetTargetAmount()
	{
		return m_TargetAmount;
	}
}
