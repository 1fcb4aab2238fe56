/*
 * Holds one player's progress and settings in memory and copies them to and from PlayerPrefs under
 * keys of the form "Profile_<index>_<field>", so several profiles sit side by side; for example,
 * trophy 5 of profile 2 is stored under Profile_2_Trophy_5. The constructor, CreatyEmptyProfile
 * and Delete reset to the same defaults: scene "Scenery/00", level "none", music and sound on, no
 * trophies and no puzzles. Of these three, only CreatyEmptyProfile takes a name and language from
 * its caller. Changes made through the setters reach PlayerPrefs only when SaveProfile is called.
 */
using UnityEngine;

public class PlayerProfile {
	private string m_Name;
	private int m_FinishedCorridors;
	private int m_ClickedCorridors;
	private string m_CurrentScene;
	private string m_CurrentLevel;
	private int m_Language;
	/// <summary>
	/// Always 16 entries, indexed by trophy id; LoadProfile writes into the existing array rather
	/// than allocating one.
	/// </summary>
	private bool[] m_TrophiesWon;
	private int m_PuzzlesFinished;

	private bool m_MusicOn = true;
	private bool m_SoundOn = true;
	
	public PlayerProfile() {
		m_Name = string.Empty;
		m_FinishedCorridors = 0;
		m_ClickedCorridors = 0;
		m_CurrentScene = "Scenery/00";
		m_CurrentLevel = "none";
		
		m_MusicOn = true;
		m_SoundOn = true;
		m_Language = GlobalDefines.Language_English;
		
		m_TrophiesWon = new bool[16];
		for (int i=0; i<16; ++i) {
			m_TrophiesWon[i] = false;
		}
		
		m_PuzzlesFinished = 0;
	}
	
	public void CreatyEmptyProfile(string name, int language) {
		m_Name = name;
		m_FinishedCorridors = 0;
		m_ClickedCorridors = 0;
		m_CurrentScene = "Scenery/00";
		m_CurrentLevel = "none";
		
		m_MusicOn = true;
		m_SoundOn = true;
		m_Language = language;
		
		m_TrophiesWon = new bool[16];
		for (int i=0; i<16; ++i) {
			m_TrophiesWon[i] = false;
		}
		
		m_PuzzlesFinished = 0;
	}
	
	/// <summary>
	/// Writes every field, storing booleans as 1 or 0 and each trophy under its own key; any
	/// existing keys for the same index are overwritten.
	/// </summary>
	public void SaveProfile(int additionalIdx) {
		PlayerPrefs.SetString("Profile_" + additionalIdx + "_Name", m_Name);
		PlayerPrefs.SetInt("Profile_" + additionalIdx + "_FinishedCors", m_FinishedCorridors);
		PlayerPrefs.SetInt("Profile_" + additionalIdx + "_ClickedCors", m_ClickedCorridors);
		PlayerPrefs.SetString("Profile_" + additionalIdx + "_CurScene", m_CurrentScene);
		PlayerPrefs.SetString("Profile_" + additionalIdx + "_CurLevel", m_CurrentLevel);
		
		if (m_MusicOn) {
			PlayerPrefs.SetInt("Profile_" + additionalIdx + "_MusicOn", 1);
		}
		else {
			PlayerPrefs.SetInt("Profile_" + additionalIdx + "_MusicOn", 0);
		}
		
		if (m_SoundOn) {
			PlayerPrefs.SetInt("Profile_" + additionalIdx + "_SoundOn", 1);
		}
		else {
			PlayerPrefs.SetInt("Profile_" + additionalIdx + "_SoundOn", 0);
		}
		
		PlayerPrefs.SetInt("Profile_" + additionalIdx + "_Language", m_Language);
		for (int i=0; i<16; ++i) {
			if (m_TrophiesWon[i]) {
				PlayerPrefs.SetInt("Profile_" + additionalIdx + "_Trophy_" + i, 1);
			}
			else {
				PlayerPrefs.SetInt("Profile_" + additionalIdx + "_Trophy_" + i, 0);
			}
		}
		PlayerPrefs.SetInt("Profile_" + additionalIdx + "_Puzzles", m_PuzzlesFinished);
	}
	
	public void LoadProfile(int additionalIdx) {
		// Name, corridor counts, music and sound keep their current values when their key is
		// missing, so loading into an object that held another profile leaves that profile's
		// values in these fields.
		if (PlayerPrefs.HasKey("Profile_" + additionalIdx + "_Name")) {
			m_Name = PlayerPrefs.GetString("Profile_" + additionalIdx + "_Name");
		}
		if (PlayerPrefs.HasKey("Profile_" + additionalIdx + "_FinishedCors")) {
			m_FinishedCorridors = PlayerPrefs.GetInt("Profile_" + additionalIdx + "_FinishedCors");
		}
		if (PlayerPrefs.HasKey("Profile_" + additionalIdx + "_ClickedCors")) {
			m_ClickedCorridors = PlayerPrefs.GetInt("Profile_" + additionalIdx + "_ClickedCors");
		}
		
		// GetString returns an empty string for a missing key, so an absent or blank scene or
		// level falls back to the defaults.
		m_CurrentScene = PlayerPrefs.GetString("Profile_" + additionalIdx + "_CurScene");
		if (m_CurrentScene == string.Empty) {
			m_CurrentScene = "Scenery/00";
		}
		
		m_CurrentLevel = PlayerPrefs.GetString("Profile_" + additionalIdx + "_CurLevel");
		if (m_CurrentLevel == string.Empty) {
			m_CurrentLevel = "none";
		}

		if (PlayerPrefs.HasKey("Profile_" + additionalIdx + "_MusicOn")) {
			if (PlayerPrefs.GetInt("Profile_" + additionalIdx + "_MusicOn") == 1) {
				m_MusicOn = true;
			}
			else {
				m_MusicOn = false;
			}
		}
		if (PlayerPrefs.HasKey("Profile_" + additionalIdx + "_SoundOn")) {
			if (PlayerPrefs.GetInt("Profile_" + additionalIdx + "_SoundOn") == 1) {
				m_SoundOn = true;
			}
			else {
				m_SoundOn = false;
			}
		}
		
		// GetInt returns 0 for a missing key, so a stored language of 0 can't be told apart from
		// none and becomes English.
		m_Language = PlayerPrefs.GetInt("Profile_" + additionalIdx + "_Language");
		if (m_Language == 0) {
			m_Language = GlobalDefines.Language_English;
		}
		for (int i=0; i<16; ++i) {
			// Any trophy not stored as exactly 1, including a missing key, loads as not won.
			if (PlayerPrefs.GetInt("Profile_" + additionalIdx + "_Trophy_" + i) == 1) {
				m_TrophiesWon[i] = true;
			}
			else {
				m_TrophiesWon[i] = false;
			}
		}
		
		// A missing key reads as 0 finished puzzles.
		m_PuzzlesFinished = PlayerPrefs.GetInt("Profile_" + additionalIdx + "_Puzzles");
	}
	
	public void Delete() {
		m_Name = string.Empty;
		m_FinishedCorridors = 0;
		m_ClickedCorridors = 0;
		m_CurrentScene = "Scenery/00";
		m_CurrentLevel = "none";
		
		m_MusicOn = true;
		m_SoundOn = true;
		m_Language = GlobalDefines.Language_English;
		
		m_TrophiesWon = new bool[16];
		for (int i=0; i<16; ++i) {
			m_TrophiesWon[i] = false;
		}
		
		m_PuzzlesFinished = 0;
	}
	
	public void RegisterNewFinishedPuzzle() {
		m_PuzzlesFinished ++;
	}
	
	public int GetPuzzlesFinished() {
		return m_PuzzlesFinished;
	}
	
	public void ResetPuzzlesFinished() {
		m_PuzzlesFinished = 0;
	}
	
	public string GetName() {
		return m_Name;
	}
	
	public bool HasWonTrophy(int trophyId) {
		// trophyId must be 0 to 15; any other value throws IndexOutOfRangeException.
		return m_TrophiesWon[trophyId];
	}
	
	public void RegisterTrophyWon(int trophyId) {
		// Same index range as HasWonTrophy; winning a trophy twice leaves it true.
		m_TrophiesWon[trophyId] = true;
	}
	
	public string GetCurrentScene() {
		return m_CurrentScene;
	}
	
	public string GetCurrentLevel() {
		return m_CurrentLevel;
	}
	
	public void SetCurrentScene(string scene) {
		// Each change is logged to the Unity console before it is stored.
		Debug.Log("Setting scene to: " + scene);
		m_CurrentScene = scene;
	}
	
	public void SetCurrentLevel(string level) {
		Debug.Log("Setting level to: " + level);
		m_CurrentLevel = level;
	}
	
	public int GetLanguage() {
		return m_Language;
	}
	
	public void SetLanguage(int language) {
		m_Language = language;
	}
	
	public void SwitchMusicState() {
		// "=!" assigns the negation, so each call flips the flag.
		m_MusicOn =! m_MusicOn;
	}
	
	public void SwitchSoundState() {
		m_SoundOn =! m_SoundOn;
	}
	
	public bool GetMusicState() {
		return m_MusicOn;
	}
	
	public bool GetSoundState() {
		return m_SoundOn;
	}
	
	public int GetFinishedCorridors() {
		return m_FinishedCorridors;
	}
	
	public void SetFinishedCorridors(int newFinishedCors) {
		m_FinishedCorridors = newFinishedCors;
	}
	
	public int GetClickedCorridors() {
		return m_ClickedCorridors;
	}
	
	public void SetClickedCorridors(int newClickedCors) {
		m_ClickedCorridors = newClickedCors;
	}
}
