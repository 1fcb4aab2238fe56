/*
 * Runs the whole game as an integer state machine held in m_CurrentGameState, and every screen
 * change goes through SetNewGameState, which stores the target in m_NextGameState and calls
 * EndCurrentState to start the outgoing animation and choose an ending finish condition. Update
 * polls UpdateStateEnding each frame until that condition holds, then calls StartNewGameState to
 * swap states, build the new screen and choose a starting condition that UpdateStateStarting
 * polls; Update reads input for the current state only after both waits. Story, puzzle and arcade
 * play share three StoryScene slots: EndCurrentState fills the next slot from the current scene
 * and saves progress, and the TheGame set-ups rotate it into the current slot before
 * StartCurrentStoryScene shows it. Player profiles are kept in PlayerPrefs through PlayerProfile,
 * and every on-screen text comes from per-language key=value resource files searched by the Loka
 * lookup methods.
 */
using System;
using System.IO;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Advertisements;

public class GameManager : MonoBehaviour
{
    private bool m_GameCircleReady;

    /// <summary>
    /// Holds the state that was current before the most recent StartNewGameState; the MainMenu and
    /// Credits set-ups and ClearCurrentBackgroundStuff decide what to tear down from it.
    /// </summary>
    private int m_LastGameState;
    /// <summary>
    /// The state whose input Update handles once both transition phases are over; only
    /// StartNewGameState changes it, by copying m_NextGameState.
    /// </summary>
    private int m_CurrentGameState;
    /// <summary>
    /// Target chosen by SetNewGameState and read by EndCurrentState to pick the outgoing animation;
    /// EndCurrentState may replace it, sending finished story play to Credits and a completed
    /// puzzle run to PuzzleFinished.
    /// </summary>
    private int m_NextGameState;

    /// <summary>
    /// While true, Update does nothing but poll UpdateStateEnding with m_EndingFinishedCond;
    /// StartNewGameState clears it once the outgoing animation is accepted.
    /// </summary>
    private bool m_EndingCurrentState;
    /// <summary>
    /// Chooses which wait UpdateStateEnding applies; set by EndCurrentState or
    /// EndCurrentStorySceneState, where a later assignment in the same call replaces an earlier
    /// one, as the background check at the end of EndCurrentStorySceneState does.
    /// </summary>
    private int m_EndingFinishedCond;
    /// <summary>
    /// While true, Update polls UpdateStateStarting with m_StartingFinishedCond and reads no input;
    /// StartNewGameState sets it, and it is cleared when the wait passes or when EndCurrentState
    /// starts a new ending phase.
    /// </summary>
    private bool m_StartingCurrentState;
    private int m_StartingFinishedCond;

    /// <summary>
    /// Full-screen fader: FadeToBlack darkens the screen, StartFadingBlackOut clears it, and the
    /// finish-condition pollers ask it IsBlackShown or IsBlackCompletelyGone.
    /// </summary>
    private ScreenFader m_ScreenFader;
    private InputHelper m_InputHelper;

    /// <summary>
    /// Scene shown before m_CurrentStoryScene; kept after each slot rotation so
    /// ClearCurrentBackgroundStuff can tell which background's effect objects to destroy.
    /// </summary>
    private StoryScene m_LastStoryScene;
    /// <summary>
    /// Scene being shown and played; Update asks it which inputs count, and EndCurrentState derives
    /// the following scene from it.
    /// </summary>
    private StoryScene m_CurrentStoryScene;
    /// <summary>
    /// Scene prepared by EndCurrentState while the old one leaves; the TheGame set-ups in
    /// StartNewGameState move it into m_CurrentStoryScene and put a fresh empty StoryScene here.
    /// </summary>
    private StoryScene m_NextStoryScene;

    /// <summary>
    /// Popups found by name in Start; each carries a PopUpScroller that fades it in or out, and
    /// eight of them are checked by SceneIsNotScrollingSomewhere before a transition may finish.
    /// </summary>
    private GameObject m_CenterPopUp;
    private GameObject m_HintPopUp;
    private GameObject m_SubtitlePopUp;
    private GameObject m_MainMenuPopUp;
    private GameObject m_IngamePopUp;
    private GameObject m_ProfilePopUp;
    private GameObject m_LanguagePopUp;
    private GameObject m_TrophiesPopUp;
    private GameObject m_CreditsPopUp;
    private GameObject m_ChangePlayerClicker;
    private GameObject m_DeleteQuestionPopUp;
    private GameObject m_PuzzleFinishedPopUp;
    /// <summary>
    /// Logo objects, destroyed through KillMe and set to null when MainMenu is entered straight
    /// from a logo state.
    /// </summary>
    private Helper_GameObjectKiller m_Logos;

    /// <summary>
    /// Time.time at which the current logo state started; each logo case in Update compares the
    /// time since then with LOGO_SHOW_TIME.
    /// </summary>
    private float m_TimeSave;

    /// <summary>
    /// Five shared menu buttons reused by MainMenu, Options and SelectMainGame; StartNewGameState
    /// relabels them for each state, and Button01 is shown only in SelectMainGame.
    /// </summary>
    private GameObject m_MainMenu_Button01;
    private GameObject m_MainMenu_Button02;
    private GameObject m_MainMenu_Button03;
    private GameObject m_MainMenu_Button04;
    private GameObject m_MainMenu_Button05;
    /// <summary>
    /// Button that makes Update open the AppoxeeManager message box from the MainMenu, Options and
    /// SelectMainGame screens.
    /// </summary>
    private ClickableTK2DSpriteButton m_Appoxee_Button;

    /// <summary>
    /// Highlight rows of the language popup in the order English, French, German, Italian,
    /// Hungarian; only the row of the chosen language has its renderer enabled.
    /// </summary>
    private GameObject m_Language_HighlightButton01;
    private GameObject m_Language_HighlightButton02;
    private GameObject m_Language_HighlightButton03;
    private GameObject m_Language_HighlightButton04;
    private GameObject m_Language_HighlightButton05;

    /// <summary>
    /// Profile popup buttons; the scene objects behind New, Delete, Select and Cancel are
    /// Profile_Button_03, 04, 01 and 02, not in numeric order.
    /// </summary>
    private GameObject m_Profile_ButtonNew;
    private GameObject m_Profile_ButtonDelete;
    private GameObject m_Profile_ButtonSelect;
    private GameObject m_Profile_ButtonCancel;
    /// <summary>
    /// Sub-modes of the profile popup: while creating, the keyboard text lands in m_NewProfileInput
    /// each frame; while deleting, the confirmation popup takes all input. StartNewGameState resets
    /// all three whenever the popup is entered.
    /// </summary>
    private bool m_ProfileCreatingNew;
    private string m_NewProfileInput;
    private bool m_ProfileDeleting;

    private GameObject m_Trophies_Button;
    private GameObject m_Credits_Button;
    private GameObject m_PuzzleFinished_Button;
    /// <summary>
    /// Index of the trophy whose texts UpdateTrophyText shows, from 0 to Trophy_Count - 1; reset to
    /// 0 on every entry to the trophies screen.
    /// </summary>
    private int m_Trophy_Chosen;
    /// <summary>
    /// Zero-based profile slot highlighted in the profile popup; it becomes the active profile only
    /// on Select or when a new profile is committed.
    /// </summary>
    private int m_ProfileChosen;

    private tk2dTextMesh m_Subtitle_Text;
    private tk2dSprite m_Subtitle_Character;
    private GameObject m_Subtitle_Button;
    /// <summary>
    /// Feature id whose object, always named BackgroundFeature, is currently in the scene;
    /// StartCurrentStoryScene only creates or removes that object when a scene asks for a different
    /// id.
    /// </summary>
    private int m_BackgroundFeatureShown;
    private GameObject m_CenterPopUp_Button;
    private tk2dSprite m_CenterPopUp_Image;
    /// <summary>
    /// Level label of the play screen; the arcade and puzzle set-ups write the localized Level
    /// word, a space and the number into it.
    /// </summary>
    private tk2dTextMesh m_Level_Text;

    /// <summary>
    /// Play field component; the state machine starts, polls and ends games through it without
    /// looking at the field's contents.
    /// </summary>
    private IngameField m_IngameLogic;
    private GameObject m_IngamePopUp_Button_Undo;
    private GameObject m_IngamePopUp_Button_Retry;
    private GameObject m_IngamePopUp_Button_Menu;
    private GameObject m_IngamePopUp_Button_Question;

    /// <summary>
    /// Prefabs instanced for backgrounds and popups; each copy is renamed after creation so later
    /// GameObject.Find calls by that fixed name can find and destroy it.
    /// </summary>
    public GameObject Corridor_Locks_Prefab;
    public GameObject Corridor_Sunrays_Prefab;
    public GameObject FinalRoom_Sunrays_Prefab;
    public GameObject FinalRoom_Adam_Prefab;
    public GameObject Nature_Sunrays_Prefab;
    public GameObject Nature_Dust_Prefab;
    public GameObject StartingRoom_Sunrays_Prefab;
    public GameObject StartingRoom_BckFeature01;
    public GameObject StartingRoom_BckFeature02;
    public GameObject StartingRoom_BckFeature03;
    public GameObject StartingRoom_BckFeature04;
    public GameObject TrophyWonPopUp;
    public GameObject IngameElementPrefab;

    /// <summary>
    /// Fixed array of MaxPlayerProfiles slots. Used profiles fill slots 0 to m_PlayerProfileCount -
    /// 1 without gaps: a new profile goes in at the count and DeletePlayer shifts later slots down.
    /// </summary>
    private PlayerProfile[] m_PlayerProfiles;
    /// <summary>
    /// Index of the slot CurrentPlayerProfile returns; every setting, language and progress read in
    /// this class goes through it.
    /// </summary>
    private int m_PlayerProfileActiveIdx;
    private int m_PlayerProfileCount;

    /// <summary>
    /// True for timed story and arcade play, false for relaxed story and puzzle play; chosen in
    /// SelectMainGame and read when closing Flurry timed events and awarding the relaxed trophy.
    /// </summary>
    private bool m_InTimeMode;

    /// <summary>
    /// Whole text of four language files cached by LoadLoka and searched line by line by the
    /// matching lookups; they stay empty strings until LoadLoka runs near the end of Start.
    /// </summary>
    private string m_MenuLokaText;
    private string m_TrophiesLokaText;
    private string m_ProfileLokaText;
    private string m_IngameLokaText;

    /// <summary>
    /// Arcade level shown on the label; set to 1 when arcade starts or the field reports a reset,
    /// and raised by one in EndCurrentState for each finished field.
    /// </summary>
    private int m_CurrentArcadeLevel;

    private SoundManager m_SoundManager;

    /// <summary>
    /// Seconds each logo stays before the logo states move on without a click.
    /// </summary>
    public float LOGO_SHOW_TIME = 3.0f;

    /// <summary>
    /// Called last in Start. Clearing enabled stops Update, so the first state change out of
    /// CallingFBQuestions waits until FB.Init answers through OnInitComplete.
    /// </summary>
    private void CallFBInit()
    {
        enabled = false;             // do not update in the error state, the Init method might not have been called
        FB.Init( OnInitComplete, OnHideUnity );
    }

    /// <summary>
    /// Init callback handed to FB.Init: logs the login state and re-enables the component, which
    /// restarts the per-frame state machine in Update.
    /// </summary>
    private void OnInitComplete()
    {
        Debug.Log( "FB.Init completed: Is user logged in? " + FB.IsLoggedIn );
        enabled = true;              // after update is called, we will log in if we are not logged into fb
    }

    /// <summary>
    /// Visibility callback handed to FB.Init. Setting Time.timeScale to 0 also stops Time.time, so
    /// a logo timer measured from m_TimeSave does not run on while the game is hidden.
    /// </summary>
    private void OnHideUnity( bool isGameShown )
    {
        FbDebug.Log("OnHideUnity");
        if( !isGameShown )
        {
            // pause the game - we will need to hide
            Time.timeScale = 0;
        }
        else
        {
            // start the game back up - we're getting focus again
            Time.timeScale = 1;
        }
    }

    /// <summary>
    /// Whether WasLaunchedBefore was set when the game started; Start reads it through
    /// LoadFirstLaunchSavegame and then sets it true before SaveFirstLaunchSavegame stores it.
    /// </summary>
    private bool m_WasLaunched;

    /// <summary>
    /// Layer-change listener registered with GalneLia.Lanrario in Start; it only writes a log line.
    /// </summary>
    private void onLayerChange(GalneLia.LanrarioLayerState oldState, GalneLia.LanrarioLayerState newState)
	{
		Debug.Log("onLayerChange");
	}

    /// <summary>
    /// Unity start-up. Profiles must be loaded before the first StartNewGameState, because the
    /// CallingFBQuestions set-up reads the active profile's volume settings, and before LoadLoka,
    /// which picks files by the active profile's language. Scene objects are looked up once here by
    /// fixed names, so renaming one of them in the scene breaks these lookups.
    /// </summary>
    private void Start()
    {
        // Ads are set up, with test mode off, before any transition into play can call
        // Advertisement.Show in EndCurrentState.
        Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID", false);

		//Set up the Lanrario plugins, we will keep using "facebook" as the login system, and to do native invites.
		GalneLia.Lanrario.registerPlugin("facebook", new FBGAuthPlugin());
		GalneLia.Lanrario.registerPlugin("facebook", new FBGInvitePlugin());

		//Authenticate the Lanrario game to a company and game.
		GalneLia.Lanrario.authenticateGame("YOUR_LANRARIO_GAME_ID", "YOUR_LANRARIO_GAME_SECRET");

		//Set ourselves as a listener for Lanrario action callbacks.
		GalneLia.Lanrario.setOnLayerChangedListener(onLayerChange);

		//Where to put the social bar
		GalneLia.Lanrario.setSocialBarPosition(GalneLia.LanrarioSocialBarPosition.LEFT);

        // Reads the first-launch flag and then stores it as set, so every later start finds
        // WasLaunchedBefore equal to 1.
        LoadFirstLaunchSavegame();

        m_WasLaunched = true;

        SaveFirstLaunchSavegame();

        // Opens the Flurry session that OnApplicationQuit and OnApplicationPause end; the timed
        // events of the play modes are logged inside it.
        FlurryAndroid.onStartSession("YOUR_FLURRY_API_KEY",false,false);

        // Frame rate cap: 15 frames per second when the low-FPS flag is set, 30 otherwise.
        if (GlobalDefines.LowFPSVersion == true)
        {
            Application.targetFrameRate = 15;
        }
        else
        {
            Application.targetFrameRate = 30;
        }

        m_CurrentArcadeLevel = 0;

        // Every slot gets an object up front, used or not, because LoadPlayerProfileSavegame and
        // SavePlayerProfilesSavegame walk all slots by index.
        m_PlayerProfiles = new PlayerProfile[GlobalDefines.MaxPlayerProfiles];

        for (int PlayerProfileIdx = 0; PlayerProfileIdx < GlobalDefines.MaxPlayerProfiles; PlayerProfileIdx++)
        {
            m_PlayerProfiles[PlayerProfileIdx] = new PlayerProfile();
        }

        // Default only; LoadPlayerProfileSavegame replaces it with the saved ActiveProfile value.
        m_PlayerProfileActiveIdx = 0;

        LoadPlayerProfileSavegame();

        m_InTimeMode = false;

        m_Trophy_Chosen = 0;

        // The profile popup first opens with the active profile highlighted.
        m_ProfileChosen = m_PlayerProfileActiveIdx;

        m_ScreenFader = GameObject.Find("ScreenFader").GetComponent<ScreenFader>();
        m_InputHelper = GameObject.Find("InputHelper").GetComponent<InputHelper>();
        // Three empty scenes so the slot rotation and the checks in EndCurrentState never meet a
        // null scene.
        m_CurrentStoryScene = new StoryScene(this);
        m_LastStoryScene = new StoryScene(this);
        m_NextStoryScene = new StoryScene(this);
        m_SoundManager = GameObject.Find("SoundManager").GetComponent<SoundManager>();

        m_CenterPopUp = GameObject.Find("CenterPopUp");
        m_HintPopUp = GameObject.Find("Hint");
        m_SubtitlePopUp = GameObject.Find("Subtitle");
        m_MainMenuPopUp = GameObject.Find("MainMenu");
        m_IngamePopUp = GameObject.Find("Ingame");
        m_LanguagePopUp = GameObject.Find("LanguagePopUp");
        m_ProfilePopUp = GameObject.Find("ProfilePopUp");
        m_TrophiesPopUp = GameObject.Find("TrophiesPopUp");
        m_CreditsPopUp = GameObject.Find("CreditsPopUp");
        m_ChangePlayerClicker = GameObject.Find("ChangePlayerPopUp");
        m_DeleteQuestionPopUp = GameObject.Find("DeleteQuestionPopUp");
        m_PuzzleFinishedPopUp = GameObject.Find("PuzzleFinishedPopUp");
        // Each GetComponent here assumes the named object exists in the scene and carries that
        // component.
        m_Logos = GameObject.Find("Logos").GetComponent<Helper_GameObjectKiller>();

        m_MainMenu_Button01 = GameObject.Find("Button_01");
        m_MainMenu_Button02 = GameObject.Find("Button_02");
        m_MainMenu_Button03 = GameObject.Find("Button_03");
        m_MainMenu_Button04 = GameObject.Find("Button_04");
        m_MainMenu_Button05 = GameObject.Find("Button_05");
        m_Appoxee_Button = GameObject.Find("Appoxee_Button").GetComponent<ClickableTK2DSpriteButton>();

        m_Profile_ButtonNew = GameObject.Find("Profile_Button_03");
        m_Profile_ButtonDelete = GameObject.Find("Profile_Button_04");
        m_Profile_ButtonSelect = GameObject.Find("Profile_Button_01");
        m_Profile_ButtonCancel = GameObject.Find("Profile_Button_02");

        m_Language_HighlightButton01 = GameObject.Find("Language_TextLine_01_Highlight");
        m_Language_HighlightButton02 = GameObject.Find("Language_TextLine_02_Highlight");
        m_Language_HighlightButton03 = GameObject.Find("Language_TextLine_03_Highlight");
        m_Language_HighlightButton04 = GameObject.Find("Language_TextLine_04_Highlight");
        m_Language_HighlightButton05 = GameObject.Find("Language_TextLine_05_Highlight");

        m_Trophies_Button = GameObject.Find("Trophies_Button");
        m_Credits_Button = GameObject.Find("Credits_Button");
        m_PuzzleFinished_Button = GameObject.Find("PuzzleFinished_Button");
        m_Subtitle_Text = GameObject.Find("Subtitle_Text").GetComponent<tk2dTextMesh>();
        m_Subtitle_Character = GameObject.Find("Subtitle_Character").GetComponent<tk2dSprite>();
        m_Subtitle_Button = GameObject.Find("Subtitle_Button");
        m_Level_Text = GameObject.Find("Ingame_LevelText").GetComponent<tk2dTextMesh>();
        m_CenterPopUp_Button = GameObject.Find("Center_Button");
        m_CenterPopUp_Image = GameObject.Find("Tutorial_Image").GetComponent<tk2dSprite>();

        m_IngamePopUp_Button_Undo = GameObject.Find("Ingame_Button_01");
        m_IngamePopUp_Button_Retry = GameObject.Find("Ingame_Button_02");
        m_IngamePopUp_Button_Menu = GameObject.Find("Ingame_Button_03");
        m_IngamePopUp_Button_Question = GameObject.Find("Ingame_Button_04");

        // We have to hide the appoxee image below now !
        GameObject.Find("Appoxee_Button").transform.position = new Vector3(-1300.0f, -1200.0f, -800.0f);

        // We fix wordwrap width for all textfields

        tk2dTextMesh Centered_Text = GameObject.Find("Center_Text").GetComponent<tk2dTextMesh>();
        // Fixed word wrap widths: 448 for the center, delete-question and puzzle-finished texts,
        // 738 for subtitles and 250 for the trophy title.
        Centered_Text.EnableWordWrap(true);
        Centered_Text.SetWordWrapWidth(448);

        m_Subtitle_Text.EnableWordWrap(true);
        m_Subtitle_Text.SetWordWrapWidth(738);

        tk2dTextMesh DeleteQuestionPopup_Text = GameObject.Find("DeleteQuestion_Text").GetComponent<tk2dTextMesh>();
        DeleteQuestionPopup_Text.EnableWordWrap(true);
        DeleteQuestionPopup_Text.SetWordWrapWidth(448);

        tk2dTextMesh PuzzleFinishedPopup_Text = GameObject.Find("PuzzleFinished_Text").GetComponent<tk2dTextMesh>();
        PuzzleFinishedPopup_Text.EnableWordWrap(true);
        PuzzleFinishedPopup_Text.SetWordWrapWidth(448);

        tk2dTextMesh TrophyDisplay_Text = GameObject.Find("Trophy_0_Text").GetComponent<tk2dTextMesh>();
        TrophyDisplay_Text.EnableWordWrap(true);
        TrophyDisplay_Text.SetWordWrapWidth(250);

        // No feature object exists yet, so the first scene that names a feature creates it.
        m_BackgroundFeatureShown = GlobalDefines.StoryBackgroundFeature_None;

        m_TimeSave = 0.0f;

        // All three states start as Nothing; the lines below replace current and next before the
        // first transition runs.
        m_LastGameState = GlobalDefines.GameState_Nothing;
        m_CurrentGameState = GlobalDefines.GameState_Nothing;
        m_NextGameState = GlobalDefines.GameState_Nothing;

        m_EndingCurrentState = false;
        m_EndingFinishedCond = GlobalDefines.GameState_Ending_FC_Nothing;

        m_StartingCurrentState = false;
        m_StartingFinishedCond = GlobalDefines.GameState_Starting_FC_Nothing;

        // Start state is calling questions popup

        m_CurrentGameState = GlobalDefines.GameState_CallingFBQuestions;
        // With next equal to current, StartNewGameState runs the CallingFBQuestions set-up
        // directly, with no ending phase before it, and leaves m_LastGameState at
        // CallingFBQuestions too.
        m_NextGameState = GlobalDefines.GameState_CallingFBQuestions;
        // This turns the starting phase on, so Update's first frames wait until the black screen
        // has completely faded away.
        StartNewGameState();

        // Looked up after the first state starts; that set-up does not touch the play field
        // because m_LastGameState is not one of the play states.
        m_IngameLogic = GameObject.Find("Ingame_Frame").GetComponent<IngameField>();

        // Cleared first, then filled by LoadLoka from the active profile's language, which is why
        // this comes after LoadPlayerProfileSavegame.
        m_MenuLokaText = string.Empty;
        m_TrophiesLokaText = string.Empty;
        m_ProfileLokaText = string.Empty;
        m_IngameLokaText = string.Empty;
        LoadLoka();

        // Must stay last: it disables this component until FB.Init answers.
        CallFBInit();
    }

    /// <summary>
    /// Public callback that only sets m_GameCircleReady.
    /// </summary>
    public void ServiceReadyHandler()
    {
        // web access is ready.
        m_GameCircleReady = true;
    }

    /// <summary>
    /// Ends the Flurry session opened in Start.
    /// </summary>
    void OnApplicationQuit()
    {
        FlurryAndroid.onEndSession();
    }

    /// <summary>
    /// Also ends the Flurry session when Unity sends the pause message.
    /// </summary>
    void OnApplicationPause()
    {
        FlurryAndroid.onEndSession();
    }

    /// <summary>
    /// Per-frame driver with three exclusive phases: finishing the outgoing transition, finishing
    /// the incoming one, and handling input for the current state. Only one phase runs in a frame,
    /// so input for a new state is read only in a later frame, after both waits have passed.
    /// </summary>
    private void Update()
    {
        // Ending phase: once UpdateStateEnding accepts the finish condition, StartNewGameState
        // switches to m_NextGameState and turns on the starting phase in the same frame.
        if (m_EndingCurrentState == true)
        {
            if (UpdateStateEnding() == true)
            {
                StartNewGameState();
            }
            return;
        }

        // Starting phase: input is ignored until UpdateStateStarting accepts the incoming
        // condition, and the frame that accepts it still reads no input.
        if (m_StartingCurrentState == true)
        {
            if (UpdateStateStarting() == true)
            {
                m_StartingCurrentState = false;
            }
            return;
        }

        // Input phase. A button hit calls SetNewGameState, which only starts the ending phase, so
        // the remaining checks of the same case still run in this frame.
        switch (m_CurrentGameState)
        {
            // No input is read here: the first input frame, reached once the black is gone and
            // FB.Init has re-enabled the component, moves on to the first logo.
            case GlobalDefines.GameState_CallingFBQuestions:
                {
                    SetNewGameState(GlobalDefines.GameState_Logo01);
                }
                break;
            // Each logo moves on once more than LOGO_SHOW_TIME seconds have passed since
            // m_TimeSave; e.g. with 3 seconds and a start at Time.time 10.0 it advances on the
            // first frame after 13.0. A click inside the 2000 by 2000 rectangle at the origin
            // skips the remaining logos, to ProfilePopUp when no profile exists, otherwise to
            // MainMenu.
            case GlobalDefines.GameState_Logo01:
                {
                    if (Time.time - m_TimeSave > LOGO_SHOW_TIME)
                    {
                        SetNewGameState(GlobalDefines.GameState_Logo02);
                    }
                    else if (m_InputHelper.ClickedArea(new Vector2(0.0f, 0.0f), new Vector2(2000.0f, 2000.0f)))
                    {
                        if (m_PlayerProfileCount == 0)
                        {
                            SetNewGameState(GlobalDefines.GameState_ProfilePopUp);
                        }
                        else
                        {
                            SetNewGameState(GlobalDefines.GameState_MainMenu);
                        }
                    }
                }
                break;
            // Same timing and skip rules as the first logo, moving on to the third.
            case GlobalDefines.GameState_Logo02:
                {                    
                    if (Time.time - m_TimeSave > LOGO_SHOW_TIME)
                    {
                        SetNewGameState(GlobalDefines.GameState_Logo03);
                    }
                    else if (m_InputHelper.ClickedArea(new Vector2(0.0f, 0.0f), new Vector2(2000.0f, 2000.0f)))
                    {
                        if (m_PlayerProfileCount == 0)
                        {
                            SetNewGameState(GlobalDefines.GameState_ProfilePopUp);
                        }
                        else
                        {
                            SetNewGameState(GlobalDefines.GameState_MainMenu);
                        }                        
                    }
                }
                break;
            // The last logo goes to the same place on time-out as on a click: ProfilePopUp with no
            // profiles, MainMenu otherwise.
            case GlobalDefines.GameState_Logo03:
                {
                    if (Time.time - m_TimeSave > LOGO_SHOW_TIME)
                    {
                        if (m_PlayerProfileCount == 0)
                        {
                            SetNewGameState(GlobalDefines.GameState_ProfilePopUp);
                        }
                        else
                        {
                            SetNewGameState(GlobalDefines.GameState_MainMenu);
                        }
                    }
                    else if (m_InputHelper.ClickedArea(new Vector2(0.0f, 0.0f), new Vector2(2000.0f, 2000.0f)))
                    {
                        if (m_PlayerProfileCount == 0)
                        {
                            SetNewGameState(GlobalDefines.GameState_ProfilePopUp);
                        }
                        else
                        {
                            SetNewGameState(GlobalDefines.GameState_MainMenu);
                        }
                    }
                }
                break;
            // Buttons 02 to 05 carry the New Game, Options, Trophies and Credits labels set in
            // StartNewGameState; button 01 is hidden on this screen and not polled.
            case GlobalDefines.GameState_MainMenu:
                {
                    if (m_MainMenu_Button02.GetComponent<ClickableTK2DSpriteButton>().WasButtonHit())
                    {
                        SetNewGameState(GlobalDefines.GameState_SelectMainGame);
                    }
                    if (m_MainMenu_Button03.GetComponent<ClickableTK2DSpriteButton>().WasButtonHit())
                    {
                        SetNewGameState(GlobalDefines.GameState_Options);
                    }
                    if (m_MainMenu_Button04.GetComponent<ClickableTK2DSpriteButton>().WasButtonHit())
                    {
                        SetNewGameState(GlobalDefines.GameState_Trophies);
                    }
                    if (m_MainMenu_Button05.GetComponent<ClickableTK2DSpriteButton>().WasButtonHit())
                    {
                        SetNewGameState(GlobalDefines.GameState_Credits);
                    }
                    // The change-player clicker opens the profile popup from each of the three
                    // menu screens.
                    if (m_ChangePlayerClicker.GetComponent<ClickableTK2DSpriteButton>().WasButtonHit())
                    {
                        SetNewGameState(GlobalDefines.GameState_ProfilePopUp);
                    }
                    // The message box is opened by finding AppoxeeManager by name on each hit; the
                    // state does not change.
                    if( m_Appoxee_Button.WasButtonHit())
                    {
                        GameObject.Find("AppoxeeManager").GetComponent<AppoxeeManager>().OpenAppoxeeMsgBox();
                    }

                    // Back on the main menu is the only input in this class that exits the
                    // application.
                    if (InputHelper.AndroidBackButtonHit())
                    {
                        Application.Quit();
                    }
                }
                break;
            // Profile popup input is routed by sub-mode: typing a name, confirming a deletion, or
            // the normal list with its buttons and rows.
            case GlobalDefines.GameState_ProfilePopUp:
                {
                    // While typing, UpdateNewPlayer mirrors the keyboard text into the new row
                    // every frame; closing the keyboard and pressing Back both hide it and commit
                    // the typed text as a new profile through ProfilePopUpStopNewPlayer.
                    if (m_ProfileCreatingNew)
                    {
                        UpdateNewPlayer();
                        if (InputHelper.OnScreenKeyboardWasClosed() || InputHelper.AndroidBackButtonHit())
                        {
                            InputHelper.HideOnScreenKeyboard();
                            ProfilePopUpStopNewPlayer();
                        }
                    }
                    else if (m_ProfileDeleting)
                    {
                        // The delete confirmation takes all input until it is answered.
                        UpdateDeletePlayer();
                    }
                    else
                    {
                        // New reacts only while a slot is free; with MaxPlayerProfiles profiles
                        // the hit is ignored and UpdateProfilePopUp shows the button dimmed.
                        if (m_PlayerProfileCount < GlobalDefines.MaxPlayerProfiles)
                        {
                            if (m_Profile_ButtonNew.GetComponent<ClickableTK2DSpriteButton>().WasButtonHit())
                            {
                                ProfilePopUpStartNewPlayer();
                            }
                        }
                        // Delete, Select and Cancel need at least one profile, so with none the
                        // popup can only be left by creating one.
                        if (m_PlayerProfileCount > 0)
                        {
                            if (m_Profile_ButtonDelete.GetComponent<ClickableTK2DSpriteButton>().WasButtonHit())
                            {
                                ProfilePopUpStartDeletingPlayer();
                            }
                            else if (m_Profile_ButtonSelect.GetComponent<ClickableTK2DSpriteButton>().WasButtonHit())
                            {
                                // Select makes the highlighted slot the active profile; the
                                // profiles are saved when MainMenu is entered.
                                m_PlayerProfileActiveIdx = m_ProfileChosen;
                                SetNewGameState(GlobalDefines.GameState_MainMenu);
                            }
                            else if (m_Profile_ButtonCancel.GetComponent<ClickableTK2DSpriteButton>().WasButtonHit() || InputHelper.AndroidBackButtonHit())
                            {
                                // Cancel keeps the active profile but falls back to slot 0 when a
                                // deletion left the index past the used slots; e.g. three profiles
                                // with slot 2 active, one deleted, the count becomes 2 and slot 0
                                // becomes active.
                                if (m_PlayerProfileActiveIdx >= m_PlayerProfileCount)
                                {
                                    m_PlayerProfileActiveIdx = 0;
                                }
                                SetNewGameState(GlobalDefines.GameState_MainMenu);
                            }
                        }

                        // Row objects use 1-based names, so row n selects slot n - 1; only rows of
                        // used slots are polled.
                        for (int TestButton_Count = 1; TestButton_Count <= m_PlayerProfileCount; TestButton_Count++)
                        {
                            if (GameObject.Find("Profile_TextLine_0" + TestButton_Count + "_Highlight").GetComponent<ClickableTK2DSpriteButton>().WasButtonHit())
                            {
                                m_ProfileChosen = TestButton_Count - 1;
                                UpdateProfilePopUp();
                            }
                        }
                    }
                }
                break;
            // Buttons 02 and 03 toggle music and sound, 04 opens the language popup, and 05 or
            // Back returns to the main menu.
            case GlobalDefines.GameState_Options:
                {
                    if (m_MainMenu_Button02.GetComponent<ClickableTK2DSpriteButton>().WasButtonHit())
                    {
                        // The toggle flips the profile setting, relabels the button to match, and
                        // pushes new volumes to the SoundManager at once; the same sound volume is
                        // passed as both of the last two arguments.
                        CurrentPlayerProfile().SwitchMusicState();

                        tk2dTextMesh[] TempTextArray = m_MainMenu_Button02.GetComponentsInChildren<tk2dTextMesh>();
                        foreach (tk2dTextMesh TempText in TempTextArray)
                        {
                            if( CurrentPlayerProfile().GetMusicState())
                            {
                                TempText.text = GetLokaElement("MusicON");
                            }
                            else
                            {
                                TempText.text = GetLokaElement("MusicOFF");
                            }
                            TempText.Commit();
                        }

                        m_SoundManager.UpdatePlayerVolumes(GetPlayerMusicVolume(), GetPlayerSoundVolume(), GetPlayerSoundVolume());
                    }
                    if (m_MainMenu_Button03.GetComponent<ClickableTK2DSpriteButton>().WasButtonHit())
                    {
                        CurrentPlayerProfile().SwitchSoundState();

                        tk2dTextMesh[] TempTextArray = m_MainMenu_Button03.GetComponentsInChildren<tk2dTextMesh>();
                        foreach (tk2dTextMesh TempText in TempTextArray)
                        {
                            if (CurrentPlayerProfile().GetSoundState())
                            {
                                TempText.text = GetLokaElement("SoundON");
                            }
                            else
                            {
                                TempText.text = GetLokaElement("SoundOFF");
                            }
                            TempText.Commit();
                        }

                        m_SoundManager.UpdatePlayerVolumes(GetPlayerMusicVolume(), GetPlayerSoundVolume(), GetPlayerSoundVolume());
                    }
                    if (m_MainMenu_Button04.GetComponent<ClickableTK2DSpriteButton>().WasButtonHit())
                    {
                        SetNewGameState(GlobalDefines.GameState_Language);
                    }
                    if (m_MainMenu_Button05.GetComponent<ClickableTK2DSpriteButton>().WasButtonHit() || InputHelper.AndroidBackButtonHit())
                    {
                        SetNewGameState(GlobalDefines.GameState_MainMenu);
                    }
                    if (m_ChangePlayerClicker.GetComponent<ClickableTK2DSpriteButton>().WasButtonHit())
                    {
                        SetNewGameState(GlobalDefines.GameState_ProfilePopUp);
                    }
                    if (m_Appoxee_Button.WasButtonHit())
                    {
                        GameObject.Find("AppoxeeManager").GetComponent<AppoxeeManager>().OpenAppoxeeMsgBox();
                    }
                }
                break;
             // Close or Back leaves; otherwise every object from Trophy_0 to Trophy_(Trophy_Count
             // - 1) is polled and a hit shows that trophy's texts.
             case GlobalDefines.GameState_Trophies:
                {
                    if (m_Trophies_Button.GetComponent<ClickableTK2DSpriteButton>().WasButtonHit() || InputHelper.AndroidBackButtonHit())
                    {
                        SetNewGameState(GlobalDefines.GameState_MainMenu);
                    }
                    else
                    {
                        for (int TestButton_Count = 0; TestButton_Count < GlobalDefines.Trophy_Count; TestButton_Count++)
                        {
                            if (GameObject.Find("Trophy_" + TestButton_Count).GetComponent<ClickableTK2DSpriteButton>().WasButtonHit())
                            {
                                m_Trophy_Chosen = TestButton_Count;
                                UpdateTrophyText();
                            }
                        }
                    }
                }
                break;
            case GlobalDefines.GameState_Credits:
                {
                    if ( m_Credits_Button.GetComponent<ClickableTK2DSpriteButton>().WasButtonHit() || InputHelper.AndroidBackButtonHit())
                    {
                        SetNewGameState(GlobalDefines.GameState_MainMenu);
                    }
                }
                break;
            // The close button or Back returns to the main menu after a completed puzzle run.
            case GlobalDefines.GameState_PuzzleFinished:
                {
                    if (m_PuzzleFinished_Button.GetComponent<ClickableTK2DSpriteButton>().WasButtonHit() || InputHelper.AndroidBackButtonHit())
                    {
                        SetNewGameState(GlobalDefines.GameState_MainMenu);
                    }
                }
                break;
            // A row hit lights only its own highlight, stores that language in the active profile
            // and returns to Options.
            case GlobalDefines.GameState_Language:
                {
                    if (m_Language_HighlightButton01.GetComponent<ClickableTK2DSpriteButton>().WasButtonHit())
                    {
                        m_Language_HighlightButton01.renderer.enabled = true;
                        m_Language_HighlightButton02.renderer.enabled = false;
                        m_Language_HighlightButton03.renderer.enabled = false;
                        m_Language_HighlightButton04.renderer.enabled = false;
                        m_Language_HighlightButton05.renderer.enabled = false;
                        CurrentPlayerProfile().SetLanguage(GlobalDefines.Language_English);
                        SetNewGameState(GlobalDefines.GameState_Options);
                    }
                    if (m_Language_HighlightButton02.GetComponent<ClickableTK2DSpriteButton>().WasButtonHit())
                    {
                        m_Language_HighlightButton01.renderer.enabled = false;
                        m_Language_HighlightButton02.renderer.enabled = true;
                        m_Language_HighlightButton03.renderer.enabled = false;
                        m_Language_HighlightButton04.renderer.enabled = false;
                        m_Language_HighlightButton05.renderer.enabled = false;
                        CurrentPlayerProfile().SetLanguage(GlobalDefines.Language_French);
                        SetNewGameState(GlobalDefines.GameState_Options);
                    }
                    if (m_Language_HighlightButton03.GetComponent<ClickableTK2DSpriteButton>().WasButtonHit())
                    {
                        m_Language_HighlightButton01.renderer.enabled = false;
                        m_Language_HighlightButton02.renderer.enabled = false;
                        m_Language_HighlightButton03.renderer.enabled = true;
                        m_Language_HighlightButton04.renderer.enabled = false;
                        m_Language_HighlightButton05.renderer.enabled = false;
                        CurrentPlayerProfile().SetLanguage(GlobalDefines.Language_German);
                        SetNewGameState(GlobalDefines.GameState_Options);
                    }
                    if (m_Language_HighlightButton04.GetComponent<ClickableTK2DSpriteButton>().WasButtonHit())
                    {
                        m_Language_HighlightButton01.renderer.enabled = false;
                        m_Language_HighlightButton02.renderer.enabled = false;
                        m_Language_HighlightButton03.renderer.enabled = false;
                        m_Language_HighlightButton04.renderer.enabled = true;
                        m_Language_HighlightButton05.renderer.enabled = false;
                        CurrentPlayerProfile().SetLanguage(GlobalDefines.Language_Italian);
                        SetNewGameState(GlobalDefines.GameState_Options);
                    }
                    if (m_Language_HighlightButton05.GetComponent<ClickableTK2DSpriteButton>().WasButtonHit())
                    {
                        m_Language_HighlightButton01.renderer.enabled = false;
                        m_Language_HighlightButton02.renderer.enabled = false;
                        m_Language_HighlightButton03.renderer.enabled = false;
                        m_Language_HighlightButton04.renderer.enabled = false;
                        m_Language_HighlightButton05.renderer.enabled = true;
                        CurrentPlayerProfile().SetLanguage(GlobalDefines.Language_Hungarian);
                        SetNewGameState(GlobalDefines.GameState_Options);
                    }

                    // Back returns to Options without changing the language.
                    if (InputHelper.AndroidBackButtonHit() )
                    {
                        SetNewGameState(GlobalDefines.GameState_Options);
                    }

                    // Runs on every frame of this state, after the checks above; it reloads the
                    // language files, so a language chosen this frame is already loaded when
                    // StartNewGameState builds the Options labels.
                    UpdateAllTextfieldTexts();
                }
                break;
            // Buttons 01 to 04 start timed story, relaxed story, arcade and puzzle play, each
            // opening a timed Flurry event that the quit and finish paths later close by the same
            // name.
            case GlobalDefines.GameState_SelectMainGame:
                {
                    if (m_MainMenu_Button01.GetComponent<ClickableTK2DSpriteButton>().WasButtonHit())
                    {
                        m_InTimeMode = true;
                        FlurryAndroid.logEvent("Played Storymode Timed", true);
                        SetNewGameState(GlobalDefines.GameState_StoryStart);
                    }
                    if (m_MainMenu_Button02.GetComponent<ClickableTK2DSpriteButton>().WasButtonHit())
                    {
                        m_InTimeMode = false;
                        FlurryAndroid.logEvent("Played Storymode Relaxed", true);
                        SetNewGameState(GlobalDefines.GameState_StoryStart);
                    }
                    if (m_MainMenu_Button03.GetComponent<ClickableTK2DSpriteButton>().WasButtonHit())
                    {
                        m_InTimeMode = true;
                        FlurryAndroid.logEvent("Played Arcademode", true);
                        SetNewGameState(GlobalDefines.GameState_ArcadeStart);
                    }
                    if (m_MainMenu_Button04.GetComponent<ClickableTK2DSpriteButton>().WasButtonHit())
                    {
                        m_InTimeMode = false;
                        FlurryAndroid.logEvent("Played Puzzlemode", true);
                        SetNewGameState(GlobalDefines.GameState_PuzzleStart);
                    }
                    // Button 05 or Back returns to the main menu without starting play.
                    if ( m_MainMenu_Button05.GetComponent<ClickableTK2DSpriteButton>().WasButtonHit() || InputHelper.AndroidBackButtonHit())
                    {
                        SetNewGameState(GlobalDefines.GameState_MainMenu);
                    }
                    if (m_ChangePlayerClicker.GetComponent<ClickableTK2DSpriteButton>().WasButtonHit())
                    {
                        SetNewGameState(GlobalDefines.GameState_ProfilePopUp);
                    }
                    if (m_Appoxee_Button.WasButtonHit())
                    {
                        GameObject.Find("AppoxeeManager").GetComponent<AppoxeeManager>().OpenAppoxeeMsgBox();
                    }
                }
                break;
            // Story input is checked in priority order: subtitle button, hotspots, transition
            // timer, tutorial close button, then the play field. Subtitle and hotspot hits return
            // at once, so only one of them is registered per frame.
            case GlobalDefines.GameState_StoryStart:
            case GlobalDefines.GameState_StoryTheGame:
                {
                    // clicked on subtitle area

                    if (m_CurrentStoryScene.IsSubtitleUsed())
                    {
                        // A subtitle click registers a mouse click on the scene and moves on to
                        // the next scene through StoryTheGame.
                        if (m_Subtitle_Button.GetComponent<ClickableTK2DSpriteButton>().WasButtonHit())
                        {
                            m_CurrentStoryScene.RegisterPlayerInput(GlobalDefines.StoryPlayerInput_MouseClick);
                            SetNewGameState(GlobalDefines.GameState_StoryTheGame);
                            return;
                        }
                    }
                    // Each used hotspot is a rectangle centred on its position: the corner is the
                    // position minus half the shared size. E.g. position (400, 300) and size (100,
                    // 80) give a click area starting at (350, 260) that is 100 wide and 80 high.
                    if (m_CurrentStoryScene.AreHotSpotsUsed())
                    {
                        for (int HotSpotCount = 0; HotSpotCount < GlobalDefines.MAXHotspots; HotSpotCount++)
                        {
                            if (m_CurrentStoryScene.HotSpotUsed(HotSpotCount))
                            {
                                if (m_InputHelper.ClickedArea((m_CurrentStoryScene.GetHotSpotPosition(HotSpotCount) - (m_CurrentStoryScene.GetHotSpotWidthAndHeight() / 2.0f)), m_CurrentStoryScene.GetHotSpotWidthAndHeight()) == true)
                                {
                                    // In a corridor each hotspot index owns one bit of the
                                    // profile's clicked-corridors mask: indices 0 to 5 use 2, 4,
                                    // 8, 16, 32 and 64. A corridor whose bit is set is ignored,
                                    // yet the click still ends input for this frame. Adding the
                                    // value sets the bit because it was checked clear first; e.g.
                                    // mask 6 plus a click on index 2 gives 14.
                                    if (m_CurrentStoryScene.IsInCorridor())
                                    {
                                        // check if clicked corridor was not left before

                                        switch (HotSpotCount)
                                        {
                                            case 0:
                                                {
                                                    if ((CurrentPlayerProfile().GetClickedCorridors() & 2) <= 0)
                                                    {
                                                        m_CurrentStoryScene.RegisterPlayerInput(GlobalDefines.StoryPlayerInput_CorridorLeft);
                                                        SetNewGameState(GlobalDefines.GameState_StoryTheGame);
                                                        CurrentPlayerProfile().SetClickedCorridors(CurrentPlayerProfile().GetClickedCorridors() + 2);
                                                    }
                                                    return;
                                                }
                                            case 1:
                                                {
                                                    if ((CurrentPlayerProfile().GetClickedCorridors() & 4) <= 0)
                                                    {
                                                        m_CurrentStoryScene.RegisterPlayerInput(GlobalDefines.StoryPlayerInput_CorridorRight);
                                                        SetNewGameState(GlobalDefines.GameState_StoryTheGame);
                                                        CurrentPlayerProfile().SetClickedCorridors(CurrentPlayerProfile().GetClickedCorridors() + 4);
                                                    }
                                                    return;
                                                }
                                            case 2:
                                                {
                                                    if ((CurrentPlayerProfile().GetClickedCorridors() & 8) <= 0)
                                                    {
                                                        m_CurrentStoryScene.RegisterPlayerInput(GlobalDefines.StoryPlayerInput_CorridorTop);
                                                        SetNewGameState(GlobalDefines.GameState_StoryTheGame);
                                                        CurrentPlayerProfile().SetClickedCorridors(CurrentPlayerProfile().GetClickedCorridors() + 8);
                                                    }
                                                    return;
                                                }
                                            case 3:
                                                {
                                                    if ((CurrentPlayerProfile().GetClickedCorridors() & 16) <= 0)
                                                    {
                                                        m_CurrentStoryScene.RegisterPlayerInput(GlobalDefines.StoryPlayerInput_Corridor_05);
                                                        SetNewGameState(GlobalDefines.GameState_StoryTheGame);
                                                        CurrentPlayerProfile().SetClickedCorridors(CurrentPlayerProfile().GetClickedCorridors() + 16);
                                                    }
                                                    return;
                                                }
                                            case 4:
                                                {
                                                    if ((CurrentPlayerProfile().GetClickedCorridors() & 32) <= 0)
                                                    {
                                                        m_CurrentStoryScene.RegisterPlayerInput(GlobalDefines.StoryPlayerInput_Corridor_02);
                                                        SetNewGameState(GlobalDefines.GameState_StoryTheGame);
                                                        CurrentPlayerProfile().SetClickedCorridors(CurrentPlayerProfile().GetClickedCorridors() + 32);
                                                    }
                                                    return;
                                                }
                                            case 5:
                                                {
                                                    if ((CurrentPlayerProfile().GetClickedCorridors() & 64) <= 0)
                                                    {
                                                        m_CurrentStoryScene.RegisterPlayerInput(GlobalDefines.StoryPlayerInput_Corridor_01);
                                                        SetNewGameState(GlobalDefines.GameState_StoryTheGame);
                                                        CurrentPlayerProfile().SetClickedCorridors(CurrentPlayerProfile().GetClickedCorridors() + 64);
                                                    }
                                                    return;
                                                }
                                        }
                                    }
                                    else
                                    {
                                        // Outside corridors the index maps to the same inputs with
                                        // no mask check, and the scene always moves on.
                                        switch (HotSpotCount)
                                        {
                                            case 0:
                                                {
                                                    m_CurrentStoryScene.RegisterPlayerInput(GlobalDefines.StoryPlayerInput_CorridorLeft); break;
                                                }
                                            case 1:
                                                {
                                                    m_CurrentStoryScene.RegisterPlayerInput(GlobalDefines.StoryPlayerInput_CorridorRight); break;
                                                }
                                            case 2:
                                                {
                                                    m_CurrentStoryScene.RegisterPlayerInput(GlobalDefines.StoryPlayerInput_CorridorTop); break;
                                                }
                                            case 3:
                                                {
                                                    m_CurrentStoryScene.RegisterPlayerInput(GlobalDefines.StoryPlayerInput_Corridor_05); break;
                                                }
                                            case 4:
                                                {
                                                    m_CurrentStoryScene.RegisterPlayerInput(GlobalDefines.StoryPlayerInput_Corridor_02); break;
                                                }
                                            case 5:
                                                {
                                                    m_CurrentStoryScene.RegisterPlayerInput(GlobalDefines.StoryPlayerInput_Corridor_01); break;
                                                }
                                        }
                                        SetNewGameState(GlobalDefines.GameState_StoryTheGame);
                                    }
                                    return;
                                }
                            }
                        }
                    }

                    // A transition scene registers a timer input on its first input frame, so it
                    // moves on as soon as its incoming animation is done.
                    if (m_CurrentStoryScene.GetLayoutType() == GlobalDefines.StoryLayoutType_Transition)
                    {
                        m_CurrentStoryScene.RegisterPlayerInput(GlobalDefines.StoryPlayerInput_Timer);
                        SetNewGameState(GlobalDefines.GameState_StoryTheGame);
                    }

                    // A tutorial scene moves on when the close button of its center popup is hit.
                    if (m_CurrentStoryScene.UsesTutorial())
                    {
                        if (m_CenterPopUp_Button.GetComponent<ClickableTK2DSpriteButton>().WasButtonHit())
                        {
                            m_CurrentStoryScene.RegisterPlayerInput(GlobalDefines.StoryPlayerInput_CenterButton);
                            SetNewGameState(GlobalDefines.GameState_StoryTheGame);
                        }
                    }

                    // Play field: a finished field moves to the next scene; otherwise the buttons
                    // work only while the field is neither paused nor out of time, and in those
                    // two states the only check is whether the field reports that the player quit.
                    if (m_CurrentStoryScene.IsInGame())
                    {
                        if (m_IngameLogic.CheckGameFinished() == true)
                        {
                            m_CurrentStoryScene.RegisterPlayerInput(GlobalDefines.StoryPlayerInput_Ingame_Finished);
                            SetNewGameState(GlobalDefines.GameState_StoryTheGame);
                        }
                        else
                        {
                            if (m_IngameLogic.IsPaused() == false && m_IngameLogic.IsTimeUp() == false)
                            {
                                if (m_IngamePopUp_Button_Undo.GetComponent<ClickableTK2DSpriteButton>().WasButtonHit())
                                {
                                    // Undo and Retry act only when the game mode allows them,
                                    // matching StartCurrentStoryScene, which hides those buttons
                                    // otherwise.
                                    if (m_CurrentStoryScene.GetGameMode().UndoResetEnabled())
                                    {
                                        m_IngameLogic.MakeUndo();
                                    }
                                }
                                if (m_IngamePopUp_Button_Retry.GetComponent<ClickableTK2DSpriteButton>().WasButtonHit())
                                {
                                    if (m_CurrentStoryScene.GetGameMode().UndoResetEnabled())
                                    {
                                        m_IngameLogic.MakeReset();
                                    }
                                }
                                // Menu or Back only asks the field to show its quit question;
                                // leaving happens on a later frame, when HasQuit reports true.
                                if (m_IngamePopUp_Button_Menu.GetComponent<ClickableTK2DSpriteButton>().WasButtonHit() || InputHelper.AndroidBackButtonHit())
                                {
                                    m_IngameLogic.ShowQuitMessage();
                                }
                                if (m_IngamePopUp_Button_Question.GetComponent<ClickableTK2DSpriteButton>().WasButtonHit())
                                {
                                    m_IngameLogic.ShowTutorialMessage();
                                }
                            }
                            else
                            {
                                // A confirmed quit tells the scene, closes the Flurry event of the
                                // story variant chosen in SelectMainGame, and returns to the main
                                // menu.
                                if (m_IngameLogic.HasQuit() == true)
                                {
                                    m_CurrentStoryScene.RegisterPlayerInput(GlobalDefines.StoryPlayerInput_Ingame_Quitted);

                                    if (IsInTimeMode() == true)
                                    {
                                        FlurryAndroid.endTimedEvent("Played Storymode Timed");
                                    }
                                    else
                                    {
                                        FlurryAndroid.endTimedEvent("Played Storymode Relaxed");
                                    }

                                    SetNewGameState(GlobalDefines.GameState_MainMenu);
                                }
                            }
                        }
                    }
                }
                break;
            // Puzzle play follows the same tutorial and field rules as story play, with no
            // subtitle, hotspot or transition input, and closes the puzzle event on quit.
            case GlobalDefines.GameState_PuzzleDailyStart:
            case GlobalDefines.GameState_PuzzleDailyTheGame:
            {
                if (m_CurrentStoryScene.UsesTutorial())
                {
                    if (m_CenterPopUp_Button.GetComponent<ClickableTK2DSpriteButton>().WasButtonHit())
                    {
                        m_CurrentStoryScene.RegisterPlayerInput(GlobalDefines.StoryPlayerInput_CenterButton);
                        SetNewGameState(GlobalDefines.GameState_PuzzleDailyTheGame);
                    }
                }

                if (m_CurrentStoryScene.IsInGame())
                {
                    if (m_IngameLogic.CheckGameFinished() == true)
                    {
                        m_CurrentStoryScene.RegisterPlayerInput(GlobalDefines.StoryPlayerInput_Ingame_Finished);
                        SetNewGameState(GlobalDefines.GameState_PuzzleDailyTheGame);
                    }
                    else
                    {
                        if (m_IngameLogic.IsPaused() == false && m_IngameLogic.IsTimeUp() == false)
                        {
                            if (m_IngamePopUp_Button_Undo.GetComponent<ClickableTK2DSpriteButton>().WasButtonHit())
                            {
                                if (m_CurrentStoryScene.GetGameMode().UndoResetEnabled())
                                {
                                    m_IngameLogic.MakeUndo();
                                }
                            }
                            if (m_IngamePopUp_Button_Retry.GetComponent<ClickableTK2DSpriteButton>().WasButtonHit())
                            {
                                if (m_CurrentStoryScene.GetGameMode().UndoResetEnabled())
                                {
                                    m_IngameLogic.MakeReset();
                                }
                            }
                            if (m_IngamePopUp_Button_Menu.GetComponent<ClickableTK2DSpriteButton>().WasButtonHit() || InputHelper.AndroidBackButtonHit())
                            {
                                m_IngameLogic.ShowQuitMessage();
                            }
                            if (m_IngamePopUp_Button_Question.GetComponent<ClickableTK2DSpriteButton>().WasButtonHit())
                            {
                                m_IngameLogic.ShowTutorialMessage();
                            }
                        }
                        else
                        {
                            if (m_IngameLogic.HasQuit() == true)
                            {
                                m_CurrentStoryScene.RegisterPlayerInput(GlobalDefines.StoryPlayerInput_Ingame_Quitted);                                

                                FlurryAndroid.endTimedEvent("Played Puzzlemode");

                                SetNewGameState(GlobalDefines.GameState_MainMenu);
                            }
                        }
                    }
                }
            }
            break;
            // Arcade play polls only the menu and help buttons; this mode has no undo or retry
            // actions.
            case GlobalDefines.GameState_ArcadeStart:
            case GlobalDefines.GameState_ArcadeTheGame:
                {
                    if (m_CurrentStoryScene.UsesTutorial())
                    {
                        if (m_CenterPopUp_Button.GetComponent<ClickableTK2DSpriteButton>().WasButtonHit())
                        {
                            m_CurrentStoryScene.RegisterPlayerInput(GlobalDefines.StoryPlayerInput_CenterButton);
                            SetNewGameState(GlobalDefines.GameState_ArcadeTheGame);
                        }
                    }

                    if (m_CurrentStoryScene.IsInGame())
                    {
                        // A field reset starts the arcade run over from level 1 and updates the
                        // label at once.
                        if( m_IngameLogic.HasReset())
                        {
                            m_CurrentArcadeLevel = 1;
                            m_Level_Text.text = GetIngameLokaElement("Level") + " " + m_CurrentArcadeLevel;
                            m_Level_Text.Commit();
                        }

                        if (m_IngameLogic.CheckGameFinished() == true)
                        {
                            m_CurrentStoryScene.RegisterPlayerInput(GlobalDefines.StoryPlayerInput_Ingame_Finished);
                            SetNewGameState(GlobalDefines.GameState_ArcadeTheGame);
                        }
                        else
                        {
                            if (m_IngameLogic.IsPaused() == false && m_IngameLogic.IsTimeUp() == false)
                            {
                                if (m_IngamePopUp_Button_Menu.GetComponent<ClickableTK2DSpriteButton>().WasButtonHit() || InputHelper.AndroidBackButtonHit())
                                {
                                    m_IngameLogic.ShowQuitMessage();
                                }
                                if (m_IngamePopUp_Button_Question.GetComponent<ClickableTK2DSpriteButton>().WasButtonHit())
                                {
                                    m_IngameLogic.ShowTutorialMessage();
                                }
                            }
                            else
                            {
                                if (m_IngameLogic.HasQuit() == true)
                                {
                                    m_CurrentStoryScene.RegisterPlayerInput(GlobalDefines.StoryPlayerInput_Ingame_Quitted);

                                    FlurryAndroid.endTimedEvent("Played Arcademode");

                                    SetNewGameState(GlobalDefines.GameState_MainMenu);
                                }
                            }
                        }
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Reads the profile count and active index, both 0 when the keys are missing as on a first
    /// run, and lets every slot load its own data by index.
    /// </summary>
    private void LoadPlayerProfileSavegame()
    {
        m_PlayerProfileCount = PlayerPrefs.GetInt("NumberOfProfiles");
        m_PlayerProfileActiveIdx = PlayerPrefs.GetInt("ActiveProfile");

        for (int PlayerProfileIdx = 0; PlayerProfileIdx < GlobalDefines.MaxPlayerProfiles; PlayerProfileIdx++)
        {
            m_PlayerProfiles[PlayerProfileIdx].LoadProfile(PlayerProfileIdx);
        }
    }

    /// <summary>
    /// A missing WasLaunchedBefore key reads as 0, so on a first run m_WasLaunched becomes false.
    /// </summary>
    private void LoadFirstLaunchSavegame()
    {
        if (PlayerPrefs.GetInt("WasLaunchedBefore") == 0)
        {
            m_WasLaunched = false;
        }
        else
        {
            m_WasLaunched = true;
        }
    }

    /// <summary>
    /// Writes the count, the active index and every slot by index, then flushes PlayerPrefs to
    /// disk. Called on entering MainMenu and Options and after each scene step in EndCurrentState,
    /// so story, puzzle and arcade progress survives a restart.
    /// </summary>
    private void SavePlayerProfilesSavegame()
    {
        PlayerPrefs.SetInt("NumberOfProfiles", m_PlayerProfileCount);
        PlayerPrefs.SetInt("ActiveProfile", m_PlayerProfileActiveIdx);

        for (int PlayerProfileIdx = 0; PlayerProfileIdx < GlobalDefines.MaxPlayerProfiles; PlayerProfileIdx++)
        {
            m_PlayerProfiles[PlayerProfileIdx].SaveProfile(PlayerProfileIdx);
        }

        PlayerPrefs.Save();
    }

    /// <summary>
    /// Only sets the key; it reaches disk with a later PlayerPrefs.Save, such as the one in
    /// SavePlayerProfilesSavegame.
    /// </summary>
    private void SaveFirstLaunchSavegame()
    {
        if (m_WasLaunched == true)
        {
            PlayerPrefs.SetInt("WasLaunchedBefore", 1);
        }
        else
        {
            PlayerPrefs.SetInt("WasLaunchedBefore", 0);
        }
    }

    /// <summary>
    /// Used when story play reaches the credits: pins the profile's saved position to the final
    /// scene and level before saving, so starting story again resumes there.
    /// </summary>
    private void SavePlayerProfilesDoneSavegame()
    {
        // store the final story position

        CurrentPlayerProfile().SetCurrentScene("Scenery/Return_5_0");
        CurrentPlayerProfile().SetCurrentLevel("GameModes/Final_13");

        SavePlayerProfilesSavegame();
    }

    /// <summary>
    /// Second half of a transition, called by Update once UpdateStateEnding succeeds and once from
    /// Start. It shifts the states, turns on the starting phase, ends any running field, then
    /// builds the new state's screen and chooses the m_StartingFinishedCond that
    /// UpdateStateStarting waits for.
    /// </summary>
    private void StartNewGameState()
    {
        m_EndingCurrentState = false;
        m_LastGameState = m_CurrentGameState;
        m_CurrentGameState = m_NextGameState;
        m_StartingCurrentState = true;

        // Leaving any of the three TheGame states shuts the play field down first, so no field
        // keeps running under the new screen.
        if (m_LastGameState == GlobalDefines.GameState_StoryTheGame || m_LastGameState == GlobalDefines.GameState_ArcadeTheGame || m_LastGameState == GlobalDefines.GameState_PuzzleDailyTheGame)
        {
            if (m_IngameLogic.IsIngame() == true)
            {
                m_IngameLogic.EndIngame();
            }
        }

        switch (m_CurrentGameState)
        {
            // First state: clears the black screen, applies the active profile's volumes and
            // starts the menu music; it ends once the black is completely gone.
            case GlobalDefines.GameState_CallingFBQuestions:
                {
                    m_ScreenFader.StartFadingBlackOut();
                    m_SoundManager.UpdatePlayerVolumes(GetPlayerMusicVolume(), GetPlayerSoundVolume(), GetPlayerSoundVolume());
                    m_SoundManager.PlayMusic("MainMenu");                    
                    m_StartingFinishedCond = GlobalDefines.GameState_Starting_FC_Class_1_BlackShown;
                }
                break;
            // Each logo state runs FadeToBlack on that logo's own ScreenFader, needs no wait, and
            // starts its show timer.
            case GlobalDefines.GameState_Logo01:
                {
                    GameObject.Find("Logo_01").GetComponent<ScreenFader>().FadeToBlack();
                    m_StartingFinishedCond = GlobalDefines.GameState_Starting_FC_Class_0_Ready;
                    m_TimeSave = Time.time;
                }
                break;
            case GlobalDefines.GameState_Logo02:
                {
                    GameObject.Find("Logo_02").GetComponent<ScreenFader>().FadeToBlack();
                    m_StartingFinishedCond = GlobalDefines.GameState_Starting_FC_Class_0_Ready;
                    m_TimeSave = Time.time;
                }
                break;
            case GlobalDefines.GameState_Logo03:
                {
                    GameObject.Find("Logo_03").GetComponent<ScreenFader>().FadeToBlack();
                    m_StartingFinishedCond = GlobalDefines.GameState_Starting_FC_Class_0_Ready;
                    m_TimeSave = Time.time;
                }
                break;
            case GlobalDefines.GameState_MainMenu:
                {
                    // Entering the menu straight from a logo state destroys the logo objects;
                    // entries from any other state skip this.
                    if (m_LastGameState == GlobalDefines.GameState_Logo01 || m_LastGameState == GlobalDefines.GameState_Logo02 || m_LastGameState == GlobalDefines.GameState_Logo03)
                    {
                        m_Logos.KillMe();
                        m_Logos = null;
                    }

                    // Saved on every menu entry, which stores a profile chosen or created in the
                    // popup.
                    SavePlayerProfilesSavegame();

                    // Reloads the language files and static labels, so a language change made
                    // under Options shows here.
                    UpdateAllTextfieldTexts();

                    m_SoundManager.PlayMusic("MainMenu");
                    m_SoundManager.StopVoice();

                    // Button 01 is hidden and blanked because SelectMainGame may have left it
                    // shown and labelled.
                    m_MainMenu_Button01.renderer.enabled = false;

                    tk2dTextMesh[] TempTextArray = m_MainMenu_Button01.GetComponentsInChildren<tk2dTextMesh>();

                    foreach (tk2dTextMesh TempText in TempTextArray)
                    {
                        TempText.text = "";
                        TempText.Commit();
                    }
                    TempTextArray = m_MainMenu_Button02.GetComponentsInChildren<tk2dTextMesh>();

                    foreach (tk2dTextMesh TempText in TempTextArray)
                    {
                        TempText.text = GetLokaElement("New_Game");
                        TempText.Commit();
                    }
                    TempTextArray = m_MainMenu_Button03.GetComponentsInChildren<tk2dTextMesh>();
                    foreach (tk2dTextMesh TempText in TempTextArray)
                    {
                        TempText.text = GetLokaElement("Options");
                        TempText.Commit();
                    }
                    TempTextArray = m_MainMenu_Button04.GetComponentsInChildren<tk2dTextMesh>();
                    foreach (tk2dTextMesh TempText in TempTextArray)
                    {
                        TempText.text = GetLokaElement("Trophies");
                        TempText.Commit();
                    }
                    TempTextArray = m_MainMenu_Button05.GetComponentsInChildren<tk2dTextMesh>();
                    foreach (tk2dTextMesh TempText in TempTextArray)
                    {
                        TempText.text = GetLokaElement("Credits");
                        TempText.Commit();
                    }

                    // The clicker shows the localized change-player header and a line made of the
                    // localized welcome text, a comma and a space, then the active profile's name.
                    m_ChangePlayerClicker.transform.FindChild("ChangePlayer_Header").GetComponent<tk2dTextMesh>().text = GetLokaElement("Change_Player");
                    m_ChangePlayerClicker.transform.FindChild("ChangePlayer_Header").GetComponent<tk2dTextMesh>().Commit();

                    m_ChangePlayerClicker.transform.FindChild("ChangePlayer_Click").GetComponent<tk2dTextMesh>().text = GetLokaElement("Welcome") + ", " + CurrentPlayerProfile().GetName();
                    m_ChangePlayerClicker.transform.FindChild("ChangePlayer_Click").GetComponent<tk2dTextMesh>().Commit();

                    m_MainMenuPopUp.GetComponent<PopUpScroller>().StartFadingIn();                    
                    m_ChangePlayerClicker.GetComponent<PopUpScroller>().StartFadingIn();
                    // The menu is ready once every checked popup is at rest.
                    m_StartingFinishedCond = GlobalDefines.GameState_Starting_FC_Class_4_IngameScrollStop;

                    // Any background other than nature, as after story play, is replaced: the old
                    // effect objects go, nature gets its sunrays and dust, and the screen fades
                    // out of black.
                    if (GameObject.Find("Background").GetComponent<tk2dSprite>().spriteId != GameObject.Find("Background").GetComponent<tk2dSprite>().GetSpriteIdByName(GlobalDefines.StoryBackground_Nature))
                    {
                        ClearCurrentBackgroundStuff();

                        GameObject.Find("Background").GetComponent<tk2dSprite>().spriteId = GameObject.Find("Background").GetComponent<tk2dSprite>().GetSpriteIdByName(GlobalDefines.StoryBackground_Nature);

                        GameObject Nature_Sunrays = (GameObject)Instantiate(Nature_Sunrays_Prefab);
                        Nature_Sunrays.name = "Nature_Sunrays";

                        GameObject Nature_Dust = (GameObject)Instantiate(Nature_Dust_Prefab);
                        Nature_Dust.name = "Nature_Dust";

                        m_ScreenFader.StartFadingBlackOut();
                    }

                    // Background feature objects all share this name, so one lookup removes
                    // whichever one is present. None is shown then, so resuming the scene creates
                    // it again.
                    if (GameObject.Find("BackgroundFeature") != null)
                    {
                        DestroyImmediate(GameObject.Find("BackgroundFeature"));
                        m_BackgroundFeatureShown = GlobalDefines.StoryBackgroundFeature_None;
                    }
                }
                break;
            case GlobalDefines.GameState_ProfilePopUp:
                {
                    // The popup opens on the active profile with neither typing nor deleting in
                    // progress.
                    m_ProfileChosen = m_PlayerProfileActiveIdx;

                    m_ProfileCreatingNew = false;
                    m_NewProfileInput = string.Empty;
                    m_ProfileDeleting = false;

                    tk2dTextMesh[] TempTextArray = m_Profile_ButtonNew.GetComponentsInChildren<tk2dTextMesh>();
                    foreach (tk2dTextMesh TempText in TempTextArray)
                    {
                        TempText.text = GetProfileLokaElement("New");
                        TempText.Commit();
                    }

                    TempTextArray = m_Profile_ButtonDelete.GetComponentsInChildren<tk2dTextMesh>();
                    foreach (tk2dTextMesh TempText in TempTextArray)
                    {
                        TempText.text = GetProfileLokaElement("Delete");
                        TempText.Commit();
                    }

                    TempTextArray = m_Profile_ButtonSelect.GetComponentsInChildren<tk2dTextMesh>();
                    foreach (tk2dTextMesh TempText in TempTextArray)
                    {
                        TempText.text = GetProfileLokaElement("Select");
                        TempText.Commit();
                    }


                    TempTextArray = m_Profile_ButtonCancel.GetComponentsInChildren<tk2dTextMesh>();
                    foreach (tk2dTextMesh TempText in TempTextArray)
                    {
                        TempText.text = GetProfileLokaElement("Cancel");
                        TempText.Commit();
                    }

                    GameObject.Find("Profile_Header").GetComponent<tk2dTextMesh>().text = GetProfileLokaElement("Players");
                    GameObject.Find("Profile_Header").GetComponent<tk2dTextMesh>().Commit();

                    // Fills the row names, the highlight and the button dimming for the current
                    // count.
                    UpdateProfilePopUp();

                    m_ProfilePopUp.GetComponent<PopUpScroller>().StartFadingIn();
                    m_StartingFinishedCond = GlobalDefines.GameState_Starting_FC_Class_4_IngameScrollStop;
                }
                break;
            case GlobalDefines.GameState_Options:
                {
                    // Saved on entry, which stores a language change made in the language popup
                    // before returning here.
                    SavePlayerProfilesSavegame();

                    m_MainMenu_Button01.renderer.enabled = false;

                    tk2dTextMesh[] TempTextArray = m_MainMenu_Button01.GetComponentsInChildren<tk2dTextMesh>();
                    foreach (tk2dTextMesh TempText in TempTextArray)
                    {
                        TempText.text = "";
                        TempText.Commit();
                    }
                    TempTextArray = m_MainMenu_Button02.GetComponentsInChildren<tk2dTextMesh>();
                    foreach (tk2dTextMesh TempText in TempTextArray)
                    {
                        // Labels reflect the active profile's current music and sound settings.
                        if( CurrentPlayerProfile().GetMusicState() == true)
                        {
                            TempText.text = GetLokaElement("MusicON");
                        }
                        else
                        {
                            TempText.text = GetLokaElement("MusicOFF");
                        }
                        
                        TempText.Commit();
                    }
                    TempTextArray = m_MainMenu_Button03.GetComponentsInChildren<tk2dTextMesh>();
                    foreach (tk2dTextMesh TempText in TempTextArray)
                    {
                        if (CurrentPlayerProfile().GetSoundState() == true)
                        {
                            TempText.text = GetLokaElement("SoundON");
                        }
                        else
                        {
                            TempText.text = GetLokaElement("SoundOFF");
                        }

                        TempText.Commit();
                    }
                    TempTextArray = m_MainMenu_Button04.GetComponentsInChildren<tk2dTextMesh>();
                    foreach (tk2dTextMesh TempText in TempTextArray)
                    {
                        TempText.text = GetLokaElement("Lang");
                        TempText.Commit();
                    }
                    TempTextArray = m_MainMenu_Button05.GetComponentsInChildren<tk2dTextMesh>();
                    foreach (tk2dTextMesh TempText in TempTextArray)
                    {
                        TempText.text = GetLokaElement("Back");
                        TempText.Commit();
                    }

                    m_ChangePlayerClicker.transform.FindChild("ChangePlayer_Header").GetComponent<tk2dTextMesh>().text = GetLokaElement("Change_Player");
                    m_ChangePlayerClicker.transform.FindChild("ChangePlayer_Header").GetComponent<tk2dTextMesh>().Commit();
                    m_ChangePlayerClicker.transform.FindChild("ChangePlayer_Click").GetComponent<tk2dTextMesh>().text = GetLokaElement("Welcome") + ", " + CurrentPlayerProfile().GetName();
                    m_ChangePlayerClicker.transform.FindChild("ChangePlayer_Click").GetComponent<tk2dTextMesh>().Commit();

                    m_MainMenuPopUp.GetComponent<PopUpScroller>().StartFadingIn();                    
                    m_ChangePlayerClicker.GetComponent<PopUpScroller>().StartFadingIn();
                    m_StartingFinishedCond = GlobalDefines.GameState_Starting_FC_Class_4_IngameScrollStop;
                }
                break;
            case GlobalDefines.GameState_Trophies:
                {
                    // The screen opens on trophy 0; each trophy object shows the sprite named
                    // after it when won and Trophy_blank otherwise.
                    m_Trophy_Chosen = 0;
                    UpdateTrophyText();

                    for (int TrophyCount = 0; TrophyCount < GlobalDefines.Trophy_Count; TrophyCount++)
                    {
                        if (CurrentPlayerProfile().HasWonTrophy(TrophyCount))
                        {
                            GameObject.Find("Trophy_" + TrophyCount).GetComponent<tk2dSprite>().spriteId = GameObject.Find("Trophy_" + TrophyCount).GetComponent<tk2dSprite>().GetSpriteIdByName("Trophy_" + TrophyCount);
                        }
                        else
                        {
                            GameObject.Find("Trophy_" + TrophyCount).GetComponent<tk2dSprite>().spriteId = GameObject.Find("Trophy_" + TrophyCount).GetComponent<tk2dSprite>().GetSpriteIdByName("Trophy_blank");
                        }
                    }

                    m_TrophiesPopUp.GetComponent<PopUpScroller>().StartFadingIn();                    
                    m_StartingFinishedCond = GlobalDefines.GameState_Starting_FC_Class_4_IngameScrollStop;
                }
                break;
            case GlobalDefines.GameState_Credits:
                {
                    // Credits stop any voice line and award the read-the-credits trophy, which
                    // ShowTrophyWon grants only once per profile.
                    m_SoundManager.StopVoice();

                    ShowTrophyWon(GlobalDefines.Trophy_Misc_HaveRead);

                    m_CreditsPopUp.GetComponent<PopUpScroller>().StartFadingIn();                    
                    m_StartingFinishedCond = GlobalDefines.GameState_Starting_FC_Class_4_IngameScrollStop;

                    m_SoundManager.PlayMusic("MainMenu");

                    // After story play the background is swapped back to nature the same way the
                    // main menu set-up does it.
                    if( m_LastGameState == GlobalDefines.GameState_StoryTheGame || m_LastGameState == GlobalDefines.GameState_StoryStart)
                    {
                        if (GameObject.Find("Background").GetComponent<tk2dSprite>().spriteId != GameObject.Find("Background").GetComponent<tk2dSprite>().GetSpriteIdByName(GlobalDefines.StoryBackground_Nature))
                        {
                            ClearCurrentBackgroundStuff();

                            GameObject.Find("Background").GetComponent<tk2dSprite>().spriteId = GameObject.Find("Background").GetComponent<tk2dSprite>().GetSpriteIdByName(GlobalDefines.StoryBackground_Nature);

                            GameObject Nature_Sunrays = (GameObject)Instantiate(Nature_Sunrays_Prefab);
                            Nature_Sunrays.name = "Nature_Sunrays";

                            GameObject Nature_Dust = (GameObject)Instantiate(Nature_Dust_Prefab);
                            Nature_Dust.name = "Nature_Dust";

                            m_ScreenFader.StartFadingBlackOut();
                        }
                    }
                }
                break;
            case GlobalDefines.GameState_PuzzleFinished:
                {                    
                    m_SoundManager.PlayMusic("MainMenu");

                    m_PuzzleFinishedPopUp.GetComponent<PopUpScroller>().StartFadingIn();
                    m_StartingFinishedCond = GlobalDefines.GameState_Starting_FC_Class_4_IngameScrollStop;
                }
                break;
            // Lights only the row of the active profile's language; all rows are cleared first so
            // no earlier highlight remains.
            case GlobalDefines.GameState_Language:
                {
                    GameObject.Find("Language_Header").GetComponent<tk2dTextMesh>().text = GetLokaElement("Lang");
                    GameObject.Find("Language_Header").GetComponent<tk2dTextMesh>().Commit();

                    m_Language_HighlightButton01.renderer.enabled = false;
                    m_Language_HighlightButton02.renderer.enabled = false;
                    m_Language_HighlightButton03.renderer.enabled = false;
                    m_Language_HighlightButton04.renderer.enabled = false;
                    m_Language_HighlightButton05.renderer.enabled = false;

                    if (CurrentPlayerProfile().GetLanguage() == GlobalDefines.Language_English)
                    {
                        m_Language_HighlightButton01.renderer.enabled = true;
                    }
                    if (CurrentPlayerProfile().GetLanguage() == GlobalDefines.Language_French)
                    {
                        m_Language_HighlightButton02.renderer.enabled = true;
                    }
                    if (CurrentPlayerProfile().GetLanguage() == GlobalDefines.Language_German)
                    {
                        m_Language_HighlightButton03.renderer.enabled = true;
                    }
                    if (CurrentPlayerProfile().GetLanguage() == GlobalDefines.Language_Italian)
                    {
                        m_Language_HighlightButton04.renderer.enabled = true;
                    }
                    if (CurrentPlayerProfile().GetLanguage() == GlobalDefines.Language_Hungarian)
                    {
                        m_Language_HighlightButton05.renderer.enabled = true;
                    }
                    
                    m_LanguagePopUp.GetComponent<PopUpScroller>().StartFadingIn();
                    m_StartingFinishedCond = GlobalDefines.GameState_Starting_FC_Class_4_IngameScrollStop;
                }
                break;
            // Reuses the main menu popup, which MainMenu's ending leaves on screen for this
            // target, so it only relabels the buttons, shows button 01 and needs no wait.
            case GlobalDefines.GameState_SelectMainGame:
                {
                    m_Level_Text.text = string.Empty;
                    m_Level_Text.Commit();

                    m_MainMenu_Button01.renderer.enabled = true;

                    tk2dTextMesh[] TempTextArray = m_MainMenu_Button01.GetComponentsInChildren<tk2dTextMesh>();
                    foreach (tk2dTextMesh TempText in TempTextArray)
                    {
                        TempText.text = GetLokaElement("Mode_Main");
                        TempText.Commit();
                    }
                    TempTextArray = m_MainMenu_Button02.GetComponentsInChildren<tk2dTextMesh>();
                    foreach (tk2dTextMesh TempText in TempTextArray)
                    {
                        TempText.text = GetLokaElement("Mode_Relaxed");
                        TempText.Commit();
                    }
                    TempTextArray = m_MainMenu_Button03.GetComponentsInChildren<tk2dTextMesh>();
                    foreach (tk2dTextMesh TempText in TempTextArray)
                    {
                        TempText.text = GetLokaElement("Mode_Arcade");
                        TempText.Commit();
                    }
                    TempTextArray = m_MainMenu_Button04.GetComponentsInChildren<tk2dTextMesh>();
                    foreach (tk2dTextMesh TempText in TempTextArray)
                    {
                        TempText.text = GetLokaElement("Mode_Puzzle");
                        TempText.Commit();
                    }
                    TempTextArray = m_MainMenu_Button05.GetComponentsInChildren<tk2dTextMesh>();
                    foreach (tk2dTextMesh TempText in TempTextArray)
                    {
                        TempText.text = GetLokaElement("Back");
                        TempText.Commit();
                    }

                    m_StartingFinishedCond = GlobalDefines.GameState_Starting_FC_Class_0_Ready;
                }
                break;
            // Resumes at the active profile's saved scene; when the saved level equals
            // GameState_StoryNoLevelSaving only the scene file is loaded, otherwise the scene
            // together with that level.
            case GlobalDefines.GameState_StoryStart:
                {
                    Resources.UnloadUnusedAssets();

                    if (CurrentPlayerProfile().GetCurrentLevel() == GlobalDefines.GameState_StoryNoLevelSaving)
                    {
                        m_CurrentStoryScene.LoadSceneFromFile(CurrentPlayerProfile().GetCurrentScene());
                    }
                    else
                    {
                        m_CurrentStoryScene.LoadSceneFromFileWithLevel(CurrentPlayerProfile().GetCurrentScene(), CurrentPlayerProfile().GetCurrentLevel());
                    }

                    // Fades out of the black that EndCurrentState faded in on the way here, and
                    // waits for both the fade and any popups.
                    m_ScreenFader.StartFadingBlackOut();
                    StartCurrentStoryScene();

                    m_StartingFinishedCond = GlobalDefines.GameState_Starting_FC_Class_2_BlackCompleteGone;
                }
                break;
            case GlobalDefines.GameState_StoryTheGame:
                {
                    // Rotation: the outgoing scene becomes last, the scene prepared by
                    // EndCurrentState becomes current, and a fresh empty scene waits as next.
                    m_LastStoryScene = m_CurrentStoryScene;
                    m_CurrentStoryScene = m_NextStoryScene;
                    m_NextStoryScene = new StoryScene(this);

                    Resources.UnloadUnusedAssets();

                    StartCurrentStoryScene();

                    m_StartingFinishedCond = GlobalDefines.GameState_Starting_FC_Class_2_BlackCompleteGone;
                }
                break;
            // The label is one above the number of finished puzzles, e.g. 9 finished shows level
            // 10, and the same count picks the puzzle to load.
            case GlobalDefines.GameState_PuzzleDailyStart:
                {
                    Resources.UnloadUnusedAssets();

                    m_Level_Text.text = GetIngameLokaElement("Level") + " " + (CurrentPlayerProfile().GetPuzzlesFinished() + 1);
                    m_Level_Text.Commit();

                    m_SoundManager.PlayMusic("Relaxed");
                    m_CurrentStoryScene.LoadPuzzleScene(CurrentPlayerProfile().GetPuzzlesFinished());

                    // The center popup shows the loaded scene's tutorial image and text.
                    m_CenterPopUp_Image.spriteId = m_CenterPopUp_Image.GetSpriteIdByName(m_CurrentStoryScene.GetTutorialImage());
                    GameObject.Find("Center_Text").GetComponent<tk2dTextMesh>().text = m_CurrentStoryScene.GetTutorialText();
                    GameObject.Find("Center_Text").GetComponent<tk2dTextMesh>().Commit();

                    m_CenterPopUp.GetComponent<PopUpScroller>().StartFadingIn();

                    m_StartingFinishedCond = GlobalDefines.GameState_Starting_FC_Class_4_IngameScrollStop;
                }
                break;
            // Continues puzzle play with the scene prepared in EndCurrentState; the count already
            // includes the puzzle just finished, so the label has moved up by one.
            case GlobalDefines.GameState_PuzzleDailyTheGame:
                {
                    m_Level_Text.text = GetIngameLokaElement("Level") + " " + (CurrentPlayerProfile().GetPuzzlesFinished() + 1);
                    m_Level_Text.Commit();

                    m_SoundManager.PlayMusic("Relaxed");

                    m_LastStoryScene = m_CurrentStoryScene;
                    m_CurrentStoryScene = m_NextStoryScene;
                    m_NextStoryScene = new StoryScene(this);

                    Resources.UnloadUnusedAssets();

                    StartCurrentStoryScene();

                    m_StartingFinishedCond = GlobalDefines.GameState_Starting_FC_Class_4_IngameScrollStop;
                }
                break;
            // An arcade run always starts at level 1.
            case GlobalDefines.GameState_ArcadeStart:
                {
                    Resources.UnloadUnusedAssets();

                    m_CurrentArcadeLevel = 1;

                    m_SoundManager.PlayMusic("Arcade");

                    m_Level_Text.text = GetIngameLokaElement("Level") + " " + m_CurrentArcadeLevel;
                    m_Level_Text.Commit();

                    m_CurrentStoryScene.LoadArcadeScene(m_CurrentArcadeLevel);

                    m_CenterPopUp_Image.spriteId = m_CenterPopUp_Image.GetSpriteIdByName(m_CurrentStoryScene.GetTutorialImage());
                    GameObject.Find("Center_Text").GetComponent<tk2dTextMesh>().text = m_CurrentStoryScene.GetTutorialText();
                    GameObject.Find("Center_Text").GetComponent<tk2dTextMesh>().Commit();

                    m_CenterPopUp.GetComponent<PopUpScroller>().StartFadingIn();

                    m_StartingFinishedCond = GlobalDefines.GameState_Starting_FC_Class_4_IngameScrollStop;
                }
                break;
            // The label shows the level EndCurrentState raised for the finished field.
            case GlobalDefines.GameState_ArcadeTheGame:
                {
                    m_SoundManager.PlayMusic("Arcade");

                    m_Level_Text.text = GetIngameLokaElement("Level") + " " + m_CurrentArcadeLevel;
                    m_Level_Text.Commit();

                    m_LastStoryScene = m_CurrentStoryScene;
                    m_CurrentStoryScene = m_NextStoryScene;
                    m_NextStoryScene = new StoryScene(this);

                    Resources.UnloadUnusedAssets();

                    StartCurrentStoryScene();

                    m_StartingFinishedCond = GlobalDefines.GameState_Starting_FC_Class_4_IngameScrollStop;
                }
                break;
        }
    }

    // ///////////////////////////////////////////////////////////////////////////////////
    //
    // FUNCTIONS UPDATING THE ACTIVE GAME STATE
    //
    // ///////////////////////////////////////////////////////////////////////////////////

    private void SetNewGameState(int newGameState)
    {
        // Entry point for every state change made from Update: records the target and starts the
        // ending phase. The target's set-up only runs later in StartNewGameState, once the wait
        // chosen by EndCurrentState has passed.
        m_NextGameState = newGameState;
        
        EndCurrentState();
    }

    /// <summary>
    /// First half of a transition: turns on the ending phase, cancels any starting phase, and by
    /// the current state begins the outgoing animation and chooses m_EndingFinishedCond; in the
    /// play states it also prepares m_NextStoryScene and saves progress.
    /// </summary>
    private void EndCurrentState()
    {
        m_EndingCurrentState = true;
        m_StartingCurrentState = false;

        // Starting one of the three play modes shows an ad when one is ready and replaces all
        // three scene slots with empty scenes, so nothing from an earlier run carries over.
        if( m_NextGameState == GlobalDefines.GameState_StoryStart || m_NextGameState == GlobalDefines.GameState_PuzzleDailyStart || m_NextGameState == GlobalDefines.GameState_ArcadeStart)
        {
            if( Advertisement.isReady())
            {
                Advertisement.Show();
            }

            // free all memory

            m_CurrentStoryScene = new StoryScene(this);
            m_LastStoryScene = new StoryScene(this);
            m_NextStoryScene = new StoryScene(this);
        }

        switch (m_CurrentGameState)
        {
            case GlobalDefines.GameState_CallingFBQuestions:
                {
                    m_EndingFinishedCond = GlobalDefines.GameState_Ending_FC_Class_0_Ready;
                }
                break;
            case GlobalDefines.GameState_Logo01:
                {
                    GameObject.Find("Logo_01").GetComponent<ScreenFader>().StartFadingBlackOut();
                    m_EndingFinishedCond = GlobalDefines.GameState_Ending_FC_Class_0_Ready;
                }
                break;
            case GlobalDefines.GameState_Logo02:
                {
                    GameObject.Find("Logo_02").GetComponent<ScreenFader>().StartFadingBlackOut();
                    m_EndingFinishedCond = GlobalDefines.GameState_Ending_FC_Class_0_Ready;
                }
                break;
            case GlobalDefines.GameState_Logo03:
                {
                    GameObject.Find("Logo_03").GetComponent<ScreenFader>().StartFadingBlackOut();
                    m_EndingFinishedCond = GlobalDefines.GameState_Ending_FC_Class_0_Ready;
                }
                break;
            case GlobalDefines.GameState_MainMenu:
                {
                    // The menu popup scrolls out only for Trophies, Credits and ProfilePopUp;
                    // Options and SelectMainGame reuse it, so it stays and no wait is needed.
                    if (m_NextGameState == GlobalDefines.GameState_Trophies || m_NextGameState == GlobalDefines.GameState_Credits || m_NextGameState == GlobalDefines.GameState_ProfilePopUp)
                    {
                        m_MainMenuPopUp.GetComponent<PopUpScroller>().StartFadingOut();                        
                        m_ChangePlayerClicker.GetComponent<PopUpScroller>().StartFadingOut();
                        m_EndingFinishedCond = GlobalDefines.GameState_Ending_FC_Class_4_IngameScrollGo;
                    }
                    else
                    {
                        m_EndingFinishedCond = GlobalDefines.GameState_Ending_FC_Class_0_Ready;
                    }
                }
                break;
            case GlobalDefines.GameState_ProfilePopUp:
                {
                    m_ProfilePopUp.GetComponent<PopUpScroller>().StartFadingOut();
                    m_EndingFinishedCond = GlobalDefines.GameState_Ending_FC_Class_4_IngameScrollGo;
                }
                break;
            case GlobalDefines.GameState_Options:
                {
                    // Options keeps the shared popup when going back to the main menu and scrolls
                    // it out only for the language and profile popups.
                    if (m_NextGameState == GlobalDefines.GameState_Language || m_NextGameState == GlobalDefines.GameState_ProfilePopUp)
                    {
                        m_MainMenuPopUp.GetComponent<PopUpScroller>().StartFadingOut();
                        m_ChangePlayerClicker.GetComponent<PopUpScroller>().StartFadingOut();
                        m_EndingFinishedCond = GlobalDefines.GameState_Ending_FC_Class_4_IngameScrollGo;
                    }
                    else
                    {
                        m_EndingFinishedCond = GlobalDefines.GameState_Ending_FC_Class_0_Ready;
                    }
                }
                break;
            case GlobalDefines.GameState_Trophies:
                {
                    m_TrophiesPopUp.GetComponent<PopUpScroller>().StartFadingOut();
                    m_EndingFinishedCond = GlobalDefines.GameState_Ending_FC_Class_4_IngameScrollGo;
                }
                break;
            case GlobalDefines.GameState_Credits:
                {
                    m_CreditsPopUp.GetComponent<PopUpScroller>().StartFadingOut();
                    m_EndingFinishedCond = GlobalDefines.GameState_Ending_FC_Class_4_IngameScrollGo;
                }
                break;
            case GlobalDefines.GameState_PuzzleFinished:
                {
                    m_PuzzleFinishedPopUp.GetComponent<PopUpScroller>().StartFadingOut();
                    m_EndingFinishedCond = GlobalDefines.GameState_Ending_FC_Class_4_IngameScrollGo;
                }
                break;
            case GlobalDefines.GameState_Language:
                {
                    m_LanguagePopUp.GetComponent<PopUpScroller>().StartFadingOut();
                    m_EndingFinishedCond = GlobalDefines.GameState_Ending_FC_Class_4_IngameScrollGo;
                }
                break;
            case GlobalDefines.GameState_SelectMainGame:
                {
                    // Story play fades to black while the menu scrolls out; puzzle and arcade only
                    // scroll the menu out.
                    if (m_NextGameState == GlobalDefines.GameState_ProfilePopUp)
                    {
                        m_MainMenuPopUp.GetComponent<PopUpScroller>().StartFadingOut();
                        m_ChangePlayerClicker.GetComponent<PopUpScroller>().StartFadingOut();
                        m_EndingFinishedCond = GlobalDefines.GameState_Ending_FC_Class_4_IngameScrollGo;
                    }
                    else if (NextGameStateIsInStoryMode() == true)
                    {
                        m_ScreenFader.FadeToBlack();
                        m_MainMenuPopUp.GetComponent<PopUpScroller>().StartFadingOut();
                        m_ChangePlayerClicker.GetComponent<PopUpScroller>().StartFadingOut();
                        m_EndingFinishedCond = GlobalDefines.GameState_Ending_FC_Class_3_IngameScrollGoBlackCompleteBlacked;                        
                    }
                    else if (NextGameStateIsInPuzzleMode() == true)
                    {
                        m_MainMenuPopUp.GetComponent<PopUpScroller>().StartFadingOut();
                        m_ChangePlayerClicker.GetComponent<PopUpScroller>().StartFadingOut();
                        m_EndingFinishedCond = GlobalDefines.GameState_Ending_FC_Class_4_IngameScrollGo;                        
                    }   
                    else if (NextGameStateIsInArcadeMode() == true)
                    {
                        m_MainMenuPopUp.GetComponent<PopUpScroller>().StartFadingOut();
                        m_ChangePlayerClicker.GetComponent<PopUpScroller>().StartFadingOut();
                        m_EndingFinishedCond = GlobalDefines.GameState_Ending_FC_Class_4_IngameScrollGo;
                    }
                }
                break;
            case GlobalDefines.GameState_StoryStart:
            case GlobalDefines.GameState_StoryTheGame:
                {
                    // Staying in story play: the next scene is built from the current one, the
                    // profile's saved position is updated, and EndCurrentStorySceneState picks the
                    // wait. Leaving for any other state scrolls the play popup out and fades to
                    // black.
                    if (NextGameStateIsInStoryMode() == true)
                    {
                        if (m_CurrentStoryScene.IsInGame())
                        {
                            // A finished field whose mode stays in play gets a copy of this scene
                            // with the next level started; the saved position becomes that scene
                            // and that level.
                            if (m_CurrentStoryScene.IngameFinishStaysIngame() == true)
                            {
                                m_NextStoryScene = m_CurrentStoryScene.GetSceneCopyWithStartedGameMode(m_CurrentStoryScene.NextLevel());
                                EndCurrentStorySceneState();

                                CurrentPlayerProfile().SetCurrentScene(m_NextStoryScene.GetSceneFileName());
                                CurrentPlayerProfile().SetCurrentLevel(m_CurrentStoryScene.NextLevel());
                            }
                            else
                            {                                
                                // Otherwise the next scene file is loaded and no game level is
                                // saved. The CorridorReturn marker is resolved by
                                // RegisterNextCorridorScene, which also counts the finished
                                // corridor.
                                m_NextStoryScene = new StoryScene(this);

                                if (m_CurrentStoryScene.NextScene() == GlobalDefines.StoryScene_CorridorReturn)
                                {
                                    string NextSceneName = RegisterNextCorridorScene();
                                    m_NextStoryScene.LoadSceneFromFile(NextSceneName);
                                    CurrentPlayerProfile().SetCurrentScene(NextSceneName);
                                    CurrentPlayerProfile().SetCurrentLevel(GlobalDefines.StoryGameModeNoGame);
                                }
                                else
                                {
                                    m_NextStoryScene.LoadSceneFromFile(m_CurrentStoryScene.NextScene());
                                    CurrentPlayerProfile().SetCurrentScene(m_CurrentStoryScene.NextScene());
                                    CurrentPlayerProfile().SetCurrentLevel(GlobalDefines.StoryGameModeNoGame);
                                }

                                EndCurrentStorySceneState();
                            }

                            SavePlayerProfilesSavegame();
                        }
                        else if (m_CurrentStoryScene.IsAboutToShowGame())
                        {
                            // A scene about to show its game becomes a copy of itself in play
                            // mode.
                            m_NextStoryScene = m_CurrentStoryScene.GetSceneCopyWithInGameMode();
                            EndCurrentStorySceneState();

                            CurrentPlayerProfile().SetCurrentScene(m_NextStoryScene.GetSceneFileName());
                            CurrentPlayerProfile().SetCurrentLevel(m_NextStoryScene.GetLevelFileName());

                            SavePlayerProfilesSavegame();
                        }
                        else if (m_CurrentStoryScene.StartGameMode())
                        {
                            // A scene that starts a game mode becomes a copy of itself with that
                            // mode started.
                            m_NextStoryScene = m_CurrentStoryScene.GetSceneCopyWithStartedGameMode();
                            EndCurrentStorySceneState();

                            CurrentPlayerProfile().SetCurrentScene(m_NextStoryScene.GetSceneFileName());
                            CurrentPlayerProfile().SetCurrentLevel(m_NextStoryScene.GetLevelFileName());

                            SavePlayerProfilesSavegame();
                        }
                        else if ( m_CurrentStoryScene.NextScene() == GlobalDefines.StoryScene_Credits)
                        {

                            // Reaching the credits closes the story Flurry event, logs the finish,
                            // redirects the next state to Credits, scrolls the subtitle out, fades
                            // to black and stores the final position.
                            if (IsInTimeMode() == true)
                            {
                                FlurryAndroid.endTimedEvent("Played Storymode Timed");
                            }
                            else
                            {
                                FlurryAndroid.endTimedEvent("Played Storymode Relaxed");
                            }

                            FlurryAndroid.logEvent("Finished Storymode", false);

                            m_NextGameState = GlobalDefines.GameState_Credits;
                            m_SubtitlePopUp.GetComponent<PopUpScroller>().StartFadingOut();
                            m_ScreenFader.FadeToBlack();
                            m_EndingFinishedCond = GlobalDefines.GameState_Ending_FC_Class_3_IngameScrollGoBlackCompleteBlacked;

                            SavePlayerProfilesDoneSavegame();
                        }
                        else
                        {
                            // Plain step: load the next scene file into the prepared slot.
                            m_NextStoryScene.LoadSceneFromFile(m_CurrentStoryScene.NextScene());
                            EndCurrentStorySceneState();

                            CurrentPlayerProfile().SetCurrentScene(m_NextStoryScene.GetSceneFileName());
                            CurrentPlayerProfile().SetCurrentLevel(m_NextStoryScene.GetLevelFileName());

                            SavePlayerProfilesSavegame();
                        }
                    }
                    else
                    {
                        m_IngamePopUp.GetComponent<PopUpScroller>().StartFadingOut();
                        m_ScreenFader.FadeToBlack();
                        m_EndingFinishedCond = GlobalDefines.GameState_Ending_FC_Class_3_IngameScrollGoBlackCompleteBlacked;
                    }
                }
                break;
            case GlobalDefines.GameState_PuzzleDailyStart:
            case GlobalDefines.GameState_PuzzleDailyTheGame:
                {
                    // Each finished field counts one puzzle; reaching 10, 25 and 50 awards the
                    // three puzzle trophies. At 50 the counter resets, the play popup scrolls out
                    // and the next state becomes PuzzleFinished; e.g. 49 finished plus one gives
                    // 50, the last trophy, a reset to zero and the finished screen.
                    if (NextGameStateIsInPuzzleMode() == true)
                    {
                        if (m_CurrentStoryScene.IsInGame())
                        {
                            CurrentPlayerProfile().RegisterNewFinishedPuzzle();

                            if (CurrentPlayerProfile().GetPuzzlesFinished() == 10)
                            {
                                ShowTrophyWon(GlobalDefines.Trophy_Puzzle_Level_0);
                            }
                            if (CurrentPlayerProfile().GetPuzzlesFinished() == 25)
                            {
                                ShowTrophyWon(GlobalDefines.Trophy_Puzzle_Level_1);
                            }
                            if (CurrentPlayerProfile().GetPuzzlesFinished() == 50)
                            {
                                ShowTrophyWon(GlobalDefines.Trophy_Puzzle_Level_2);
                            }

                            if (CurrentPlayerProfile().GetPuzzlesFinished() == 50)
                            {
                                CurrentPlayerProfile().ResetPuzzlesFinished();

                                m_IngamePopUp.GetComponent<PopUpScroller>().StartFadingOut();

                                m_NextGameState = GlobalDefines.GameState_PuzzleFinished;

                                FlurryAndroid.endTimedEvent("Played Puzzlemode");
                                FlurryAndroid.logEvent("Finished Puzzlemode", false);

                                m_EndingFinishedCond = GlobalDefines.GameState_Ending_FC_Class_4_IngameScrollGo;
                            }
                            else if (m_CurrentStoryScene.IngameFinishStaysIngame() == true)
                            {
                                // A field that stays in play continues with a copy of this scene
                                // in its next puzzle mode; otherwise the scene's follow-up file is
                                // loaded.
                                m_NextStoryScene = m_CurrentStoryScene.GetSceneCopyWithNextPuzzleMode();
                                EndCurrentStorySceneState();
                            }
                            else
                            {
                                m_NextStoryScene = new StoryScene(this);
                                m_NextStoryScene.LoadSceneFromFile(m_CurrentStoryScene.NextScene());
                                EndCurrentStorySceneState();
                            }

                            SavePlayerProfilesSavegame();
                        }
                        else if (m_CurrentStoryScene.IsAboutToShowGame())
                        {
                            m_NextStoryScene = m_CurrentStoryScene.GetSceneCopyWithInGameMode();
                            EndCurrentStorySceneState();

                            SavePlayerProfilesSavegame();
                        }
                        else if (m_CurrentStoryScene.StartGameMode())
                        {
                            m_NextStoryScene = m_CurrentStoryScene.GetSceneCopyWithStartedGameMode();
                            EndCurrentStorySceneState();

                            SavePlayerProfilesSavegame();
                        }
                        else
                        {
                            m_NextStoryScene.LoadSceneFromFile(m_CurrentStoryScene.NextScene());
                            EndCurrentStorySceneState();

                            SavePlayerProfilesSavegame();
                        }
                    }
                    else
                    {
                        // Leaving puzzle play only scrolls the play popup out; there is no fade.
                        m_IngamePopUp.GetComponent<PopUpScroller>().StartFadingOut();                        
                        m_EndingFinishedCond = GlobalDefines.GameState_Ending_FC_Class_4_IngameScrollGo;
                    }
                }
                break;
            case GlobalDefines.GameState_ArcadeStart:
            case GlobalDefines.GameState_ArcadeTheGame:
                {
                    if (NextGameStateIsInArcadeMode() == true)
                    {
                        // Each finished field raises the arcade level, and reaching 4, 8 and 12
                        // awards the three arcade trophies; e.g. a run started at level 1 reaches
                        // 4 after its third finished field.
                        if (m_CurrentStoryScene.IsInGame())
                        {
                            m_CurrentArcadeLevel++;

                            if (m_CurrentArcadeLevel == 4)
                            {
                                ShowTrophyWon(GlobalDefines.Trophy_Arcade_1st);
                            }
                            if (m_CurrentArcadeLevel == 8)
                            {
                                ShowTrophyWon(GlobalDefines.Trophy_Arcade_2nd);
                            }
                            if (m_CurrentArcadeLevel == 12)
                            {
                                ShowTrophyWon(GlobalDefines.Trophy_Arcade_3rd);
                            }
                            
                            // Continuing arcade play copies this scene with the next arcade mode,
                            // or loads the follow-up scene file.
                            if (m_CurrentStoryScene.IngameFinishStaysIngame() == true)
                            {
                                m_NextStoryScene = m_CurrentStoryScene.GetSceneCopyWithNextArcadeMode();
                                EndCurrentStorySceneState();
                            }
                            else
                            {
                                m_NextStoryScene = new StoryScene(this);
                                m_NextStoryScene.LoadSceneFromFile(m_CurrentStoryScene.NextScene());
                                EndCurrentStorySceneState();
                            }

                            SavePlayerProfilesSavegame();
                        }
                        else if (m_CurrentStoryScene.IsAboutToShowGame())
                        {
                            m_NextStoryScene = m_CurrentStoryScene.GetSceneCopyWithInGameMode();
                            EndCurrentStorySceneState();

                            SavePlayerProfilesSavegame();
                        }
                        else if (m_CurrentStoryScene.StartGameMode())
                        {
                            m_NextStoryScene = m_CurrentStoryScene.GetSceneCopyWithStartedGameMode();
                            EndCurrentStorySceneState();

                            SavePlayerProfilesSavegame();
                        }
                        else
                        {
                            m_NextStoryScene.LoadSceneFromFile(m_CurrentStoryScene.NextScene());
                            EndCurrentStorySceneState();

                            SavePlayerProfilesSavegame();
                        }
                    }
                    else
                    {
                        // Leaving arcade play only scrolls the play popup out.
                        m_IngamePopUp.GetComponent<PopUpScroller>().StartFadingOut();                        
                        m_EndingFinishedCond = GlobalDefines.GameState_Ending_FC_Class_4_IngameScrollGo;
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Chooses how the current scene's layout leaves, from its own and the next scene's layout.
    /// Text to text and puzzle to puzzle keep their popup and need no wait; text to another layout
    /// scrolls the subtitle out and puzzle to another scrolls the hint out; corridor needs no wait,
    /// transition passes at once, and help and ingame scroll the center and play popups out.
    /// </summary>
    private void EndCurrentStorySceneState()
    {
        switch (m_CurrentStoryScene.GetLayoutType())
        {
            case GlobalDefines.StoryLayoutType_Text:
                {
                    switch (m_NextStoryScene.GetLayoutType())
                    {
                        case GlobalDefines.StoryLayoutType_Text:
                            {
                                m_EndingFinishedCond = GlobalDefines.GameState_Ending_FC_Class_0_Ready;
                                break;
                            }
                        case GlobalDefines.StoryLayoutType_Puzzle:
                        case GlobalDefines.StoryLayoutType_Corridor:
                        case GlobalDefines.StoryLayoutType_Help:
                        case GlobalDefines.StoryLayoutType_Transition:
                        case GlobalDefines.StoryLayoutType_Ingame:
                            {
                                m_SubtitlePopUp.GetComponent<PopUpScroller>().StartFadingOut();
                                
                                m_EndingFinishedCond = GlobalDefines.GameState_Ending_FC_Class_4_IngameScrollGo;
                                break;
                            }
                    }
                    break;
                }
            case GlobalDefines.StoryLayoutType_Puzzle:
                {
                    switch (m_NextStoryScene.GetLayoutType())
                    {
                        case GlobalDefines.StoryLayoutType_Puzzle:
                            {
                                m_EndingFinishedCond = GlobalDefines.GameState_Ending_FC_Class_0_Ready;
                                break;
                            }
                        case GlobalDefines.StoryLayoutType_Text:
                        case GlobalDefines.StoryLayoutType_Corridor:
                        case GlobalDefines.StoryLayoutType_Transition:
                        case GlobalDefines.StoryLayoutType_Help:
                            {
                                m_HintPopUp.GetComponent<PopUpScroller>().StartFadingOut();

                                m_EndingFinishedCond = GlobalDefines.GameState_Ending_FC_Class_4_IngameScrollGo;
                                break;
                            }
                    }
                    break;
                }
            case GlobalDefines.StoryLayoutType_Corridor:
                {
                    m_EndingFinishedCond = GlobalDefines.GameState_Ending_FC_Class_0_Ready;
                    break;
                }
            case GlobalDefines.StoryLayoutType_Transition:
                {
                    m_EndingFinishedCond = GlobalDefines.GameState_Ending_FC_Class_5_IngameScrollStop;
                    break;
                }
            case GlobalDefines.StoryLayoutType_Help:
                {
                    m_CenterPopUp.GetComponent<PopUpScroller>().StartFadingOut();

                    m_EndingFinishedCond = GlobalDefines.GameState_Ending_FC_Class_4_IngameScrollGo;
                    break;
                }
            case GlobalDefines.StoryLayoutType_Ingame:
                {
                    m_IngamePopUp.GetComponent<PopUpScroller>().StartFadingOut();

                    m_EndingFinishedCond = GlobalDefines.GameState_Ending_FC_Class_4_IngameScrollGo;
                    break;
                }
        }

        // A different background replaces the choice above: fade to black and wait for the black
        // and for the popups.
        if (GameObject.Find("Background").GetComponent<tk2dSprite>().spriteId != GameObject.Find("Background").GetComponent<tk2dSprite>().GetSpriteIdByName(m_NextStoryScene.GetBackgroundName()))
        {
            m_ScreenFader.FadeToBlack();
            m_EndingFinishedCond = GlobalDefines.GameState_Ending_FC_Class_3_IngameScrollGoBlackCompleteBlacked;
        }
    }

    /// <summary>
    /// Destroys the effect objects of the background being left, found by the names given at
    /// creation. After SelectMainGame it removes the nature objects, after StoryStart each
    /// story-room object that exists, and after StoryTheGame the set matching m_LastStoryScene's
    /// background.
    /// </summary>
    private void ClearCurrentBackgroundStuff()
    {
        if (m_LastGameState == GlobalDefines.GameState_SelectMainGame)
        {
            DestroyImmediate(GameObject.Find("Nature_Dust"));
            DestroyImmediate(GameObject.Find("Nature_Sunrays"));
        }
        else if (m_LastGameState == GlobalDefines.GameState_StoryStart)
        {
            // After StoryStart each possible object is checked for existence before it is
            // destroyed.
            if ( GameObject.Find("StartingRoom_Sunrays") != null)
            {
                DestroyImmediate(GameObject.Find("StartingRoom_Sunrays"));
            }
            if (GameObject.Find("FinalRoom_Sunrays") != null)
            {
                DestroyImmediate(GameObject.Find("FinalRoom_Sunrays"));
            }
            if (GameObject.Find("FinalRoom_Adam") != null)
            {
                DestroyImmediate(GameObject.Find("FinalRoom_Adam"));
            }
        }
        else if (m_LastGameState == GlobalDefines.GameState_StoryTheGame)
        {
            switch (m_LastStoryScene.GetBackgroundName())
            {
                case GlobalDefines.StoryBackground_StartingRoom:
                    {
                        DestroyImmediate(GameObject.Find("StartingRoom_Sunrays"));
                        break;
                    }
                case GlobalDefines.StoryBackground_Corridor:
                    {
                        DestroyImmediate(GameObject.Find("Corridor_Sunrays"));
                        DestroyImmediate(GameObject.Find("Corridor_Locks"));
                        break;
                    }
                case GlobalDefines.StoryBackground_FinalRoom:
                    {
                        DestroyImmediate(GameObject.Find("FinalRoom_Sunrays"));
                        if (GameObject.Find("FinalRoom_Adam") != null)
                        {
                            DestroyImmediate(GameObject.Find("FinalRoom_Adam"));
                        }
                        break;
                    }
            }            
        }
    }

    /// <summary>
    /// Polled each frame of the ending phase; true lets Update call StartNewGameState. Classes 0
    /// and 5 pass at once, 1 waits for full black, 3 for full black and all checked popups at rest,
    /// 4 for the popups only; any other value keeps waiting.
    /// </summary>
    private bool UpdateStateEnding()
    {
        switch (m_EndingFinishedCond)
        {
            case GlobalDefines.GameState_Ending_FC_Class_0_Ready:
            {
                return true;
            }

            case GlobalDefines.GameState_Ending_FC_Class_1_BlackShown:
            {
                if (m_ScreenFader.IsBlackShown())
                {
                    return true;
                }
            } break;

            case GlobalDefines.GameState_Ending_FC_Class_3_IngameScrollGoBlackCompleteBlacked:
            {
                if (m_ScreenFader.IsBlackShown() && SceneIsNotScrollingSomewhere())
                {
                    return true;
                }
            } break;

            case GlobalDefines.GameState_Ending_FC_Class_4_IngameScrollGo:
            {
                if (SceneIsNotScrollingSomewhere())
                {
                    return true;
                }
            } break;

            case GlobalDefines.GameState_Ending_FC_Class_5_IngameScrollStop:
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Polled each frame of the starting phase. Class 0 passes at once, 1 waits until the black is
    /// completely gone, 2 waits for that and for popups at rest, and 4 only for the popups; any
    /// other value keeps waiting.
    /// </summary>
    private bool UpdateStateStarting()
    {
        switch (m_StartingFinishedCond)
        {
            case GlobalDefines.GameState_Starting_FC_Class_0_Ready:
            {
                return true;
            }

            case GlobalDefines.GameState_Starting_FC_Class_1_BlackShown:
            {
                if (m_ScreenFader.IsBlackCompletelyGone())
                {
                    return true;
                }
            } break;

            case GlobalDefines.GameState_Starting_FC_Class_2_BlackCompleteGone:
            {
                if (m_ScreenFader.IsBlackCompletelyGone() && SceneIsNotScrollingSomewhere())
                {
                    return true;
                }
            } break;

            case GlobalDefines.GameState_Starting_FC_Class_4_IngameScrollStop:
            {
                if (SceneIsNotScrollingSomewhere())
                {
                    return true;
                }
            }
            break;
        }

        return false;
    }

    /// <summary>
    /// Shows m_CurrentStoryScene after StartNewGameState has loaded or rotated it in: awards scene
    /// trophies, fills the subtitle and hint popups, swaps the background and its objects, updates
    /// the feature object, shows the tutorial, starts the field, and plays sound and music.
    /// </summary>
    private void StartCurrentStoryScene()
    {
        // Trophies tied to reaching exact scene files; ShowTrophyWon skips any already won.
        switch (m_CurrentStoryScene.GetSceneFileName())
        {
            case "Scenery/05":
                {
                    ShowTrophyWon(GlobalDefines.Trophy_Misc_Open_Toilet);
                    break;
                }
            case "Scenery/19":
                {
                    ShowTrophyWon(GlobalDefines.Trophy_Misc_GameStartDiffScreen);
                    break;
                }
            case "Scenery/Return_2_0":
                {
                    ShowTrophyWon(GlobalDefines.Trophy_Misc_GameFinishDiffScreen);
                    break;
                }
            case "Scenery/Return_5_0":
                {
                    ShowTrophyWon(GlobalDefines.Trophy_Misc_PaperwithBossname);
                    break;
                }
            case "Scenery/Ending_0":
                {
                    ShowTrophyWon(GlobalDefines.Trophy_Misc_FinishedGame);

                    // Reaching the ending outside time mode also awards the relaxed trophy.
                    if (IsInTimeMode() == false)
                    {
                        ShowTrophyWon(GlobalDefines.Trophy_Relaxed);
                    }
                    break;
                }
        }

        if (m_CurrentStoryScene.IsSubtitleUsed())
        {
            m_Subtitle_Text.text = m_CurrentStoryScene.GetSubtitleText();
            m_Subtitle_Text.Commit();

            // Maps the scene's character to a portrait sprite; the Sophia constants use sprite
            // names spelled Sophie, and any other value leaves the previous portrait.
            switch (m_CurrentStoryScene.GetCharacter())
            {
                case GlobalDefines.StoryCharacter_Adam01:
                    {
                        m_Subtitle_Character.spriteId = m_Subtitle_Character.GetSpriteIdByName("Adam01");
                        break;
                    }
                case GlobalDefines.StoryCharacter_Adam02:
                    {
                        m_Subtitle_Character.spriteId = m_Subtitle_Character.GetSpriteIdByName("Adam02");
                        break;
                    }
                case GlobalDefines.StoryCharacter_Sophia01:
                    {
                        m_Subtitle_Character.spriteId = m_Subtitle_Character.GetSpriteIdByName("Sophie01");
                        break;
                    }
                case GlobalDefines.StoryCharacter_Sophia02:
                    {
                        m_Subtitle_Character.spriteId = m_Subtitle_Character.GetSpriteIdByName("Sophie02");
                        break;
                    }
                case GlobalDefines.StoryCharacter_Sophia03:
                    {
                        m_Subtitle_Character.spriteId = m_Subtitle_Character.GetSpriteIdByName("Sophie03");
                        break;
                    }
                case GlobalDefines.StoryCharacter_Sophia04:
                    {
                        m_Subtitle_Character.spriteId = m_Subtitle_Character.GetSpriteIdByName("Sophie04");
                        break;
                    }
            }

            m_SubtitlePopUp.GetComponent<PopUpScroller>().StartFadingIn();
        }

        if (m_CurrentStoryScene.UsesHints())
        {
            GameObject.Find("Hint_Text0").GetComponent<tk2dTextMesh>().text = m_CurrentStoryScene.GetHintText01();
            GameObject.Find("Hint_Text0").GetComponent<tk2dTextMesh>().Commit();
            GameObject.Find("Hint_Text1").GetComponent<tk2dTextMesh>().text = m_CurrentStoryScene.GetHintText02();
            GameObject.Find("Hint_Text1").GetComponent<tk2dTextMesh>().Commit();

            m_HintPopUp.GetComponent<PopUpScroller>().StartFadingIn();
        }

        // Only a background different from the shown sprite is rebuilt: old objects removed,
        // sprite swapped, the new background's objects created, then the fade out of black
        // started.
        if (GameObject.Find("Background").GetComponent<tk2dSprite>().spriteId != GameObject.Find("Background").GetComponent<tk2dSprite>().GetSpriteIdByName( m_CurrentStoryScene.GetBackgroundName()))
        {
            ClearCurrentBackgroundStuff();

            GameObject.Find("Background").GetComponent<tk2dSprite>().spriteId = GameObject.Find("Background").GetComponent<tk2dSprite>().GetSpriteIdByName(m_CurrentStoryScene.GetBackgroundName());

            switch (m_CurrentStoryScene.GetBackgroundName())
            {
                case GlobalDefines.StoryBackground_Nature:
                {
                    GameObject Nature_Sunrays = (GameObject)Instantiate(Nature_Sunrays_Prefab);
                    Nature_Sunrays.name = "Nature_Sunrays";
                    GameObject Nature_Dust = (GameObject)Instantiate(Nature_Dust_Prefab);
                    Nature_Dust.name = "Nature_Dust";
                    }
                break;                
                case GlobalDefines.StoryBackground_StartingRoom:
                {
                    GameObject StartingRoom_Sunrays = (GameObject)Instantiate(StartingRoom_Sunrays_Prefab);
                    StartingRoom_Sunrays.name = "StartingRoom_Sunrays";
                    }
                    break;                
                case GlobalDefines.StoryBackground_Corridor:
                {
                    GameObject Corridor_Sunrays = (GameObject)Instantiate(Corridor_Sunrays_Prefab);
                    Corridor_Sunrays.name = "Corridor_Sunrays";

                    GameObject Corridor_Locks = (GameObject)Instantiate(Corridor_Locks_Prefab);
                    Corridor_Locks.name = "Corridor_Locks";

                    // One lock is hidden per finished corridor in the fixed order 01, 02, 06, 05,
                    // 03, 04; e.g. three finished corridors hide Lock_01, Lock_02 and Lock_06.
                    if (CurrentPlayerProfile().GetFinishedCorridors() > 0)
                    {
                        Corridor_Locks.transform.FindChild("Lock_01").renderer.enabled = false;
                    }
                    if (CurrentPlayerProfile().GetFinishedCorridors() > 1)
                    {
                        Corridor_Locks.transform.FindChild("Lock_02").renderer.enabled = false;
                    }
                    if (CurrentPlayerProfile().GetFinishedCorridors() > 2)
                    {
                        Corridor_Locks.transform.FindChild("Lock_06").renderer.enabled = false;
                    }
                    if (CurrentPlayerProfile().GetFinishedCorridors() > 3)
                    {
                        Corridor_Locks.transform.FindChild("Lock_05").renderer.enabled = false;
                    }
                    if (CurrentPlayerProfile().GetFinishedCorridors() > 4)
                    {
                        Corridor_Locks.transform.FindChild("Lock_03").renderer.enabled = false;
                    }
                    if (CurrentPlayerProfile().GetFinishedCorridors() > 5)
                    {
                        Corridor_Locks.transform.FindChild("Lock_04").renderer.enabled = false;
                    }
                    }
                    break;                
                case GlobalDefines.StoryBackground_FinalRoom:
                {
                    GameObject FinalRoom_Sunrays = (GameObject)Instantiate(FinalRoom_Sunrays_Prefab);
                    FinalRoom_Sunrays.name = "FinalRoom_Sunrays";

                    // The FinalRoom_Adam object is created only from five finished corridors on.
                    if( CurrentPlayerProfile().GetFinishedCorridors() >= 5)
                    {
                        GameObject FinalRoom_Adam = (GameObject)Instantiate(FinalRoom_Adam_Prefab);
                        FinalRoom_Adam.name = "FinalRoom_Adam";
                    }
                }
                break;
            }

            m_ScreenFader.StartFadingBlackOut();
        }
        // When the scene names a different feature: None destroys the object named
        // BackgroundFeature, and a starting-room feature instances its prefab under that name;
        // corridor and final room create no feature.
        if (m_CurrentStoryScene.GetBackgroundFeature() != m_BackgroundFeatureShown)
        {
            m_BackgroundFeatureShown = m_CurrentStoryScene.GetBackgroundFeature();

            if (m_BackgroundFeatureShown == GlobalDefines.StoryBackgroundFeature_None)
            {                
                DestroyImmediate(GameObject.Find("BackgroundFeature"));
            }
            else
            {
                switch (m_CurrentStoryScene.GetBackgroundName())
                {
                    case GlobalDefines.StoryBackground_StartingRoom:
                    {
                        switch (m_BackgroundFeatureShown)
                        {
                            case GlobalDefines.StoryBackgroundFeature_StartingRoom_Desk:
                            {
                                GameObject BckF1 = (GameObject)Instantiate(StartingRoom_BckFeature01);
                                BckF1.name = "BackgroundFeature";
                            }
                                break;
                            case GlobalDefines.StoryBackgroundFeature_StartingRoom_Board:
                            {
                                GameObject BckF2 = (GameObject)Instantiate(StartingRoom_BckFeature02);
                                BckF2.name = "BackgroundFeature";
                            }
    break;
                            case GlobalDefines.StoryBackgroundFeature_StartingRoom_Calendar:
                            {
                                GameObject BckF3 = (GameObject)Instantiate(StartingRoom_BckFeature03);
                                BckF3.name = "BackgroundFeature";
                            }
                                break;
                            case GlobalDefines.StoryBackgroundFeature_StartingRoom_Peephole:
                            {
                                GameObject BckF4 = (GameObject)Instantiate(StartingRoom_BckFeature04);
                                BckF4.name = "BackgroundFeature";
                            }
                            break;
                        }
                    }
                    break;
                    case GlobalDefines.StoryBackground_Corridor:
                    {
                        // no background features for corridor
                    }
                    break;
                    case GlobalDefines.StoryBackground_FinalRoom:
                    {
                        // no background features for final room
                    }
                    break;
                }
            }
        }

        if (m_CurrentStoryScene.UsesTutorial())
        {
            m_CenterPopUp_Image.spriteId = m_CenterPopUp_Image.GetSpriteIdByName(m_CurrentStoryScene.GetTutorialImage());

            GameObject.Find("Center_Text").GetComponent<tk2dTextMesh>().text = m_CurrentStoryScene.GetTutorialText();
            GameObject.Find("Center_Text").GetComponent<tk2dTextMesh>().Commit();

            m_CenterPopUp.GetComponent<PopUpScroller>().StartFadingIn();
        }

        // Play scenes hand their game mode to the field, build and start it, and show Undo and
        // Retry with their labels only when that mode allows them.
        if (m_CurrentStoryScene.IsInGame())
        {
            m_IngameLogic.SetGameMode(m_CurrentStoryScene.GetGameMode());
            m_IngameLogic.CreateField();
            m_IngameLogic.StartIngame();

            if( m_CurrentStoryScene.GetGameMode().UndoResetEnabled() == true)
            {
                m_IngamePopUp_Button_Retry.renderer.enabled = true;
                GameObject.Find("Ingame_Button_01_Text").renderer.enabled = true;
                GameObject.Find("Ingame_Button_01_Text_Shadow").renderer.enabled = true;
                m_IngamePopUp_Button_Undo.renderer.enabled = true;
                GameObject.Find("Ingame_Button_02_Text").renderer.enabled = true;
                GameObject.Find("Ingame_Button_02_Text_Shadow").renderer.enabled = true;
            }
            else
            {
                m_IngamePopUp_Button_Retry.renderer.enabled = false;
                GameObject.Find("Ingame_Button_01_Text").renderer.enabled = false;
                GameObject.Find("Ingame_Button_01_Text_Shadow").renderer.enabled = false;
                m_IngamePopUp_Button_Undo.renderer.enabled = false;
                GameObject.Find("Ingame_Button_02_Text").renderer.enabled = false;
                GameObject.Find("Ingame_Button_02_Text_Shadow").renderer.enabled = false;
            }

            m_IngamePopUp.GetComponent<PopUpScroller>().StartFadingIn();
        }

        // Names containing .ogg are voice lines played without the extension; any other name has
        // .wav removed and is fired as a sound effect, e.g. Door.wav fires Door.
        if (m_CurrentStoryScene.PlaySnd() != GlobalDefines.None)
        {
            string TempSoundName = m_CurrentStoryScene.PlaySnd();

            if (TempSoundName.Contains(".ogg"))
            {
                TempSoundName = TempSoundName.Replace(".ogg", string.Empty);
                m_SoundManager.PlayVoice(TempSoundName);
            }
            else
            {
                TempSoundName = TempSoundName.Replace(".wav", string.Empty);
                m_SoundManager.FireSound(TempSoundName);
            }
        }

        // Music changes unless the scene says None or StoryMusicContinue, both of which keep the
        // current track.
        if (m_CurrentStoryScene.GetMusic() != GlobalDefines.None &&  m_CurrentStoryScene.GetMusic() != GlobalDefines.StoryMusicContinue)
        {
            m_SoundManager.PlayMusic(m_CurrentStoryScene.GetMusic());
        }
    }

    public GameObject GetSubtitlePopUp()
    {
        return m_SubtitlePopUp;
    }

    public GameObject GetHintPopUp()
    {
        return m_HintPopUp;
    }

    /// <summary>
    /// Resource prefix for the active profile's language, used to build Loka/prefix_Lng_part paths;
    /// a language matching none of the five falls back to English.
    /// </summary>
    public string GetLanguageFilePrefix()
    {
        switch (CurrentPlayerProfile().GetLanguage())
        {
            case GlobalDefines.Language_English: { return GlobalDefines.EnglishPrefix; }
            case GlobalDefines.Language_French: { return GlobalDefines.FrenchPrefix; }
            case GlobalDefines.Language_German: { return GlobalDefines.GermanPrefix; }
            case GlobalDefines.Language_Italian: { return GlobalDefines.ItalianPrefix; }
            case GlobalDefines.Language_Hungarian: { return GlobalDefines.HungarianPrefix; }
        }

        return GlobalDefines.EnglishPrefix;
    }

    /// <summary>
    /// True only if each checked popup is either sleeping or fully faded in; one still moving makes
    /// it false. The trophies, credits, delete-question and puzzle-finished popups are not part of
    /// this check.
    /// </summary>
    private bool SceneIsNotScrollingSomewhere()
    {
        if (m_CenterPopUp.GetComponent<PopUpScroller>().IsSleeping() == false && m_CenterPopUp.GetComponent<PopUpScroller>().IsFadedIn() == false)
        {
            return false;
        }
        if (m_HintPopUp.GetComponent<PopUpScroller>().IsSleeping() == false && m_HintPopUp.GetComponent<PopUpScroller>().IsFadedIn() == false)
        {
            return false;
        }
        if (m_SubtitlePopUp.GetComponent<PopUpScroller>().IsSleeping() == false && m_SubtitlePopUp.GetComponent<PopUpScroller>().IsFadedIn() == false)
        {
            return false;
        }
        if (m_MainMenuPopUp.GetComponent<PopUpScroller>().IsSleeping() == false && m_MainMenuPopUp.GetComponent<PopUpScroller>().IsFadedIn() == false)
        {
            return false;
        }
        if (m_IngamePopUp.GetComponent<PopUpScroller>().IsSleeping() == false && m_IngamePopUp.GetComponent<PopUpScroller>().IsFadedIn() == false)
        {
            return false;
        }
        if (m_ChangePlayerClicker.GetComponent<PopUpScroller>().IsSleeping() == false && m_ChangePlayerClicker.GetComponent<PopUpScroller>().IsFadedIn() == false)
        {
            return false;
        }
        if (m_ProfilePopUp.GetComponent<PopUpScroller>().IsSleeping() == false && m_ProfilePopUp.GetComponent<PopUpScroller>().IsFadedIn() == false)
        {
            return false;
        }
        if (m_LanguagePopUp.GetComponent<PopUpScroller>().IsSleeping() == false && m_LanguagePopUp.GetComponent<PopUpScroller>().IsFadedIn() == false)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// The story range runs from StoryStart up to but not including ArcadeStart, so it depends on
    /// how GlobalDefines orders the state values.
    /// </summary>
    private bool NextGameStateIsInStoryMode()
    {
        return (m_NextGameState >= GlobalDefines.GameState_StoryStart && m_NextGameState < GlobalDefines.GameState_ArcadeStart);
    }

    /// <summary>
    /// The puzzle range includes both its Start and its TheGame value, as the arcade range below
    /// does.
    /// </summary>
    private bool NextGameStateIsInPuzzleMode()
    {
        return (m_NextGameState >= GlobalDefines.GameState_PuzzleDailyStart && m_NextGameState <= GlobalDefines.GameState_PuzzleDailyTheGame);
    }

    private bool NextGameStateIsInArcadeMode()
    {
        return (m_NextGameState >= GlobalDefines.GameState_ArcadeStart && m_NextGameState <= GlobalDefines.GameState_ArcadeTheGame);
    }
    
    /// <summary>
    /// Starts fading the given popup's PopUpScroller in when fadeIn is true, out otherwise.
    /// </summary>
    private void FadePopUp(GameObject popUpElement, bool fadeIn)
    {
        if (fadeIn)
        {
            popUpElement.GetComponent<PopUpScroller>().StartFadingIn();
        }
        else
        {
            popUpElement.GetComponent<PopUpScroller>().StartFadingOut();
        }
    }

    /// <summary>
    /// Counts one more finished corridor and returns the return scene for the count before the
    /// increase; e.g. 2 finished becomes 3 and Scenery/Return_2_0 is returned.
    /// </summary>
    private string RegisterNextCorridorScene()
    {
        CurrentPlayerProfile().SetFinishedCorridors(CurrentPlayerProfile().GetFinishedCorridors() + 1);

        return "Scenery/Return_" + (CurrentPlayerProfile().GetFinishedCorridors()-1) + "_0";
    }

    public bool IsInTimeMode()
    {
        return m_InTimeMode;
    }

    /// <summary>
    /// Reloads the four cached language texts for the active language; the tutorial and story files
    /// are not cached and load on each lookup instead.
    /// </summary>
    private void LoadLoka()
    {
        TextAsset bindata_menu = Resources.Load("Loka/" + GetLanguageFilePrefix() + "_Lng_Menu") as TextAsset;
        m_MenuLokaText = bindata_menu.text;

        TextAsset bindata_trophy = Resources.Load("Loka/" + GetLanguageFilePrefix() + "_Lng_Trophies") as TextAsset;
        m_TrophiesLokaText = bindata_trophy.text;

        TextAsset bindata_profile = Resources.Load("Loka/" + GetLanguageFilePrefix() + "_Lng_Profile") as TextAsset;
        m_ProfileLokaText = bindata_profile.text;

        TextAsset bindata_ingame = Resources.Load("Loka/" + GetLanguageFilePrefix() + "_Lng_PlayField") as TextAsset;
        m_IngameLokaText = bindata_ingame.text;                
    }

    /// <summary>
    /// Enters the delete sub-mode and shows the confirmation popup for the highlighted profile.
    /// </summary>
    void ProfilePopUpStartDeletingPlayer()
    {
        m_ProfileDeleting = true;
        m_DeleteQuestionPopUp.GetComponent<PopUpScroller>().StartFadingIn();
        UpdateProfilePopUp();
    }

    /// <summary>
    /// Yes deletes the highlighted profile, closes the popup and moves the highlight to slot 0; No
    /// or Back only closes it.
    /// </summary>
    void UpdateDeletePlayer()
    {
        if (m_DeleteQuestionPopUp.transform.FindChild("DeleteQuestion_Button_01").GetComponent<ClickableTK2DSpriteButton>().WasButtonHit())
        {
            DeletePlayer();

            m_DeleteQuestionPopUp.GetComponent<PopUpScroller>().StartFadingOut();
            
            m_ProfileChosen = 0;
            m_ProfileDeleting = false;

            UpdateProfilePopUp();
        }
        else if (m_DeleteQuestionPopUp.transform.FindChild("DeleteQuestion_Button_02").GetComponent<ClickableTK2DSpriteButton>().WasButtonHit() || InputHelper.AndroidBackButtonHit())
        {
            m_DeleteQuestionPopUp.GetComponent<PopUpScroller>().StartFadingOut();
            m_ProfileDeleting = false;
        }
    }

    /// <summary>
    /// Deletes the chosen slot's stored data and shifts each later slot down by one so used slots
    /// stay contiguous; slot 4 then gets a fresh PlayerProfile and the count drops by one. E.g. A,
    /// B, C with B chosen gives A, C. The shifted slots are written under their new indices on the
    /// next save.
    /// </summary>
    void DeletePlayer()
    {
        m_PlayerProfiles[m_ProfileChosen].Delete();

        for (int PlayerProfileShuffle = m_ProfileChosen + 1; PlayerProfileShuffle < GlobalDefines.MaxPlayerProfiles; PlayerProfileShuffle++)
        {
            m_PlayerProfiles[PlayerProfileShuffle-1] = m_PlayerProfiles[PlayerProfileShuffle];
        }

        m_PlayerProfiles[4] = new PlayerProfile();

        m_PlayerProfileCount--;
    }

    /// <summary>
    /// The new profile goes into the first free slot, whose index equals the count; the keyboard
    /// opens empty and the popup is redrawn in typing mode.
    /// </summary>
    void ProfilePopUpStartNewPlayer()
    {
        m_ProfileCreatingNew = true;
        m_ProfileChosen = m_PlayerProfileCount;

        InputHelper.ShowOnScreenKeyboard(string.Empty);

        UpdateProfilePopUp();
    }

    /// <summary>
    /// Copies the keyboard text into the new row's label every frame; the row name uses the 1-based
    /// index.
    /// </summary>
    void UpdateNewPlayer()
    {
        m_NewProfileInput = InputHelper.GetOnScreenKeyboardInput();
        GameObject.Find("Profile_TextLine_0" + (m_ProfileChosen + 1)).GetComponent<tk2dTextMesh>().text = m_NewProfileInput;
        GameObject.Find("Profile_TextLine_0" + (m_ProfileChosen + 1)).GetComponent<tk2dTextMesh>().Commit();
    }

    /// <summary>
    /// Commits the typed text, empty or not, as a new profile in the chosen slot. Its language
    /// comes from the profile active until now, so CurrentPlayerProfile must be read before the
    /// active index moves to the new slot. The name is also logged to Flurry.
    /// </summary>
    void ProfilePopUpStopNewPlayer()
    {
        m_ProfileCreatingNew = false;
        m_PlayerProfiles[m_ProfileChosen].CreatyEmptyProfile(m_NewProfileInput, CurrentPlayerProfile().GetLanguage());
        m_PlayerProfileActiveIdx = m_ProfileChosen;
        m_PlayerProfileCount++;

        Dictionary<string, string> TempDictionary = new Dictionary<string, string>();
        TempDictionary.Add("New Name", m_NewProfileInput);
        FlurryAndroid.logEvent("Name changed", TempDictionary, false);

        UpdateProfilePopUp();
    }

    /// <summary>
    /// Redraws every row with its slot's name, lights only the chosen row, and sets the header and
    /// the buttons' opacity for the current sub-mode.
    /// </summary>
    void UpdateProfilePopUp()
    {
        for (int TempPlayerProfileIdx = 1; TempPlayerProfileIdx <= GlobalDefines.MaxPlayerProfiles; TempPlayerProfileIdx++)
        {
            GameObject.Find("Profile_TextLine_0" + TempPlayerProfileIdx).GetComponent<tk2dTextMesh>().text = m_PlayerProfiles[TempPlayerProfileIdx - 1].GetName();
            GameObject.Find("Profile_TextLine_0" + TempPlayerProfileIdx).GetComponent<tk2dTextMesh>().Commit();

            if (m_ProfileChosen == (TempPlayerProfileIdx - 1))
            {
                GameObject.Find("Profile_TextLine_0" + TempPlayerProfileIdx + "_Highlight").renderer.enabled = true;
            }
            else
            {
                GameObject.Find("Profile_TextLine_0" + TempPlayerProfileIdx + "_Highlight").renderer.enabled = false;
            }
        }

        if (m_ProfileCreatingNew == false)
        {
            GameObject.Find("Profile_Header").GetComponent<tk2dTextMesh>().text = GetProfileLokaElement("Players");
            GameObject.Find("Profile_Header").GetComponent<tk2dTextMesh>().Commit();

            // Outside typing, New is dimmed to 0.4 alpha when every slot is used, and Delete,
            // Select and Cancel when no profile exists; otherwise they are fully opaque.
            float NewAlphaValue = 1.0f;

            if (m_PlayerProfileCount == GlobalDefines.MaxPlayerProfiles)
            {
                NewAlphaValue = 0.4f;
            }

            Color TempColor = m_Profile_ButtonNew.GetComponent<tk2dSprite>().color;
            m_Profile_ButtonNew.GetComponent<tk2dSprite>().color = new Color(TempColor.r, TempColor.g, TempColor.b, NewAlphaValue);

            tk2dTextMesh[] TempDataArray = m_Profile_ButtonNew.GetComponentsInChildren<tk2dTextMesh>();
            foreach (tk2dTextMesh TempData in TempDataArray)
            {
                TempColor = TempData.color;
                TempData.color = new Color(TempColor.r, TempColor.g, TempColor.b, NewAlphaValue);
                TempData.Commit();
            }

            NewAlphaValue = 1.0f;

            if (m_PlayerProfileCount == 0)
            {
                NewAlphaValue = 0.4f;
            }

            TempColor = m_Profile_ButtonDelete.GetComponent<tk2dSprite>().color;
            m_Profile_ButtonDelete.GetComponent<tk2dSprite>().color = new Color(TempColor.r, TempColor.g, TempColor.b, NewAlphaValue);

            TempDataArray = m_Profile_ButtonDelete.GetComponentsInChildren<tk2dTextMesh>();
            foreach (tk2dTextMesh TempData in TempDataArray)
            {
                TempColor = TempData.color;
                TempData.color = new Color(TempColor.r, TempColor.g, TempColor.b, NewAlphaValue);
                TempData.Commit();
            }

            TempColor = m_Profile_ButtonSelect.GetComponent<tk2dSprite>().color;
            m_Profile_ButtonSelect.GetComponent<tk2dSprite>().color = new Color(TempColor.r, TempColor.g, TempColor.b, NewAlphaValue);

            TempDataArray = m_Profile_ButtonSelect.GetComponentsInChildren<tk2dTextMesh>();
            foreach (tk2dTextMesh TempData in TempDataArray)
            {
                TempColor = TempData.color;
                TempData.color = new Color(TempColor.r, TempColor.g, TempColor.b, NewAlphaValue);
                TempData.Commit();
            }

            TempColor = m_Profile_ButtonCancel.GetComponent<tk2dSprite>().color;
            m_Profile_ButtonCancel.GetComponent<tk2dSprite>().color = new Color(TempColor.r, TempColor.g, TempColor.b, NewAlphaValue);

            TempDataArray = m_Profile_ButtonCancel.GetComponentsInChildren<tk2dTextMesh>();
            foreach (tk2dTextMesh TempData in TempDataArray)
            {
                TempColor = TempData.color;
                TempData.color = new Color(TempColor.r, TempColor.g, TempColor.b, NewAlphaValue);
                TempData.Commit();
            }
        }
        else
        {
            // While typing, the header shows the typing instruction and all four buttons are
            // dimmed.
            GameObject.Find("Profile_Header").GetComponent<tk2dTextMesh>().text = GetProfileLokaElement("Type_Instruct");
            GameObject.Find("Profile_Header").GetComponent<tk2dTextMesh>().Commit();

            float NewAlphaValue = 0.4f;

            Color TempColor = m_Profile_ButtonNew.GetComponent<tk2dSprite>().color;
            m_Profile_ButtonNew.GetComponent<tk2dSprite>().color = new Color(TempColor.r, TempColor.g, TempColor.b, NewAlphaValue);

            tk2dTextMesh[] TempDataArray = m_Profile_ButtonNew.GetComponentsInChildren<tk2dTextMesh>();
            foreach (tk2dTextMesh TempData in TempDataArray)
            {
                TempColor = TempData.color;
                TempData.color = new Color(TempColor.r, TempColor.g, TempColor.b, NewAlphaValue);
                TempData.Commit();
            }

            TempColor = m_Profile_ButtonDelete.GetComponent<tk2dSprite>().color;
            m_Profile_ButtonDelete.GetComponent<tk2dSprite>().color = new Color(TempColor.r, TempColor.g, TempColor.b, NewAlphaValue);

            TempDataArray = m_Profile_ButtonDelete.GetComponentsInChildren<tk2dTextMesh>();
            foreach (tk2dTextMesh TempData in TempDataArray)
            {
                TempColor = TempData.color;
                TempData.color = new Color(TempColor.r, TempColor.g, TempColor.b, NewAlphaValue);
                TempData.Commit();
            }

            TempColor = m_Profile_ButtonSelect.GetComponent<tk2dSprite>().color;
            m_Profile_ButtonSelect.GetComponent<tk2dSprite>().color = new Color(TempColor.r, TempColor.g, TempColor.b, NewAlphaValue);

            TempDataArray = m_Profile_ButtonSelect.GetComponentsInChildren<tk2dTextMesh>();
            foreach (tk2dTextMesh TempData in TempDataArray)
            {
                TempColor = TempData.color;
                TempData.color = new Color(TempColor.r, TempColor.g, TempColor.b, NewAlphaValue);
                TempData.Commit();
            }

            TempColor = m_Profile_ButtonCancel.GetComponent<tk2dSprite>().color;
            m_Profile_ButtonCancel.GetComponent<tk2dSprite>().color = new Color(TempColor.r, TempColor.g, TempColor.b, NewAlphaValue);

            TempDataArray = m_Profile_ButtonCancel.GetComponentsInChildren<tk2dTextMesh>();
            foreach (tk2dTextMesh TempData in TempDataArray)
            {
                TempColor = TempData.color;
                TempData.color = new Color(TempColor.r, TempColor.g, TempColor.b, NewAlphaValue);
                TempData.Commit();
            }
        }
    }

    /// <summary>
    /// Shows the texts of m_Trophy_Chosen. All five title fields are hidden, then one is shown:
    /// trophy 0 alone; 1 to 3, 4 to 6 and 7 to 9 each share a field that reflects the highest tier
    /// won; 10 to 14 each write their own text into one field.
    /// </summary>
    void UpdateTrophyText()
    {
        GameObject.Find("Trophy_0_Text").renderer.enabled = false;
        GameObject.Find("Trophy_1_Text").renderer.enabled = false;
        GameObject.Find("Trophy_4_Text").renderer.enabled = false;
        GameObject.Find("Trophy_7_Text").renderer.enabled = false;
        GameObject.Find("Trophy_10_Text").renderer.enabled = false;

        switch (m_Trophy_Chosen)
        {
            case 0:
                {
                    GameObject.Find("Trophy_0_Text").renderer.enabled = true;
                    if (CurrentPlayerProfile().HasWonTrophy(0))
                    {
                        GameObject.Find("Trophy_0_Text").GetComponent<tk2dTextMesh>().text = GetLokaTrophiesElement("Relaxed");
                        GameObject.Find("Trophy_SubText").GetComponent<tk2dTextMesh>().text = GetLokaTrophiesElement("Relaxed_Descript");
                    }
                    else
                    {
                        GameObject.Find("Trophy_0_Text").GetComponent<tk2dTextMesh>().text = GetLokaTrophiesElement("T_Relaxed");
                        GameObject.Find("Trophy_SubText").GetComponent<tk2dTextMesh>().text = GetLokaTrophiesElement("Relaxed_Descript");
                    }

                    GameObject.Find("Trophy_0_Text").GetComponent<tk2dTextMesh>().Commit();
                    GameObject.Find("Trophy_SubText").GetComponent<tk2dTextMesh>().Commit();
                }
                break;
            // Tiered group: with trophy 3 won it shows Arcade_2, else with 2 Arcade_1, else with 1
            // Arcade_0, else the T_Arcade title; the combo and puzzle groups below follow the same
            // pattern.
            case 1:
            case 2:
            case 3:
                {
                    GameObject.Find("Trophy_1_Text").renderer.enabled = true;
                    if (CurrentPlayerProfile().HasWonTrophy(3))
                    {
                        GameObject.Find("Trophy_1_Text").GetComponent<tk2dTextMesh>().text = GetLokaTrophiesElement("Arcade_2");
                        GameObject.Find("Trophy_SubText").GetComponent<tk2dTextMesh>().text = GetLokaTrophiesElement("Arcade_2_Descript");
                    }
                    else
                    {
                        if (CurrentPlayerProfile().HasWonTrophy(2))
                        {
                            GameObject.Find("Trophy_1_Text").GetComponent<tk2dTextMesh>().text = GetLokaTrophiesElement("Arcade_1");
                            GameObject.Find("Trophy_SubText").GetComponent<tk2dTextMesh>().text = GetLokaTrophiesElement("Arcade_2_Descript");
                        }
                        else
                        {
                            if (CurrentPlayerProfile().HasWonTrophy(1))
                            {
                                GameObject.Find("Trophy_1_Text").GetComponent<tk2dTextMesh>().text = GetLokaTrophiesElement("Arcade_0");
                                GameObject.Find("Trophy_SubText").GetComponent<tk2dTextMesh>().text = GetLokaTrophiesElement("Arcade_1_Descript");
                            }
                            else
                            {
                                GameObject.Find("Trophy_1_Text").GetComponent<tk2dTextMesh>().text = GetLokaTrophiesElement("T_Arcade");
                                GameObject.Find("Trophy_SubText").GetComponent<tk2dTextMesh>().text = GetLokaTrophiesElement("Arcade_0_Descript");
                            }
                        }
                    }

                    GameObject.Find("Trophy_1_Text").GetComponent<tk2dTextMesh>().Commit();
                    GameObject.Find("Trophy_SubText").GetComponent<tk2dTextMesh>().Commit();
                }
                break;
            case 4:
            case 5:
            case 6:
                {
                    GameObject.Find("Trophy_4_Text").renderer.enabled = true;
                    if (CurrentPlayerProfile().HasWonTrophy(6))
                    {
                        GameObject.Find("Trophy_4_Text").GetComponent<tk2dTextMesh>().text = GetLokaTrophiesElement("Combo_2");
                        GameObject.Find("Trophy_SubText").GetComponent<tk2dTextMesh>().text = GetLokaTrophiesElement("Combo_2_Descript");
                    }
                    else
                    {
                        if (CurrentPlayerProfile().HasWonTrophy(5))
                        {
                            GameObject.Find("Trophy_4_Text").GetComponent<tk2dTextMesh>().text = GetLokaTrophiesElement("Combo_1");
                            GameObject.Find("Trophy_SubText").GetComponent<tk2dTextMesh>().text = GetLokaTrophiesElement("Combo_2_Descript");
                        }
                        else
                        {
                            if (CurrentPlayerProfile().HasWonTrophy(4))
                            {
                                GameObject.Find("Trophy_4_Text").GetComponent<tk2dTextMesh>().text = GetLokaTrophiesElement("Combo_0");
                                GameObject.Find("Trophy_SubText").GetComponent<tk2dTextMesh>().text = GetLokaTrophiesElement("Combo_1_Descript");
                            }
                            else
                            {
                                GameObject.Find("Trophy_4_Text").GetComponent<tk2dTextMesh>().text = GetLokaTrophiesElement("T_Combo");
                                GameObject.Find("Trophy_SubText").GetComponent<tk2dTextMesh>().text = GetLokaTrophiesElement("Combo_0_Descript");
                            }
                        }
                    }

                    GameObject.Find("Trophy_4_Text").GetComponent<tk2dTextMesh>().Commit();
                    GameObject.Find("Trophy_SubText").GetComponent<tk2dTextMesh>().Commit();
                }
                break;
            case 7:
            case 8:
            case 9:
                {
                    GameObject.Find("Trophy_7_Text").renderer.enabled = true;
                    if (CurrentPlayerProfile().HasWonTrophy(9))
                    {
                        GameObject.Find("Trophy_7_Text").GetComponent<tk2dTextMesh>().text = GetLokaTrophiesElement("Puzzle_2");
                        GameObject.Find("Trophy_SubText").GetComponent<tk2dTextMesh>().text = GetLokaTrophiesElement("Puzzle_2_Descript");
                    }
                    else
                    {
                        if (CurrentPlayerProfile().HasWonTrophy(8))
                        {
                            GameObject.Find("Trophy_7_Text").GetComponent<tk2dTextMesh>().text = GetLokaTrophiesElement("Puzzle_1");
                            GameObject.Find("Trophy_SubText").GetComponent<tk2dTextMesh>().text = GetLokaTrophiesElement("Puzzle_2_Descript");
                        }
                        else
                        {
                            if (CurrentPlayerProfile().HasWonTrophy(7))
                            {
                                GameObject.Find("Trophy_7_Text").GetComponent<tk2dTextMesh>().text = GetLokaTrophiesElement("Puzzle_0");
                                GameObject.Find("Trophy_SubText").GetComponent<tk2dTextMesh>().text = GetLokaTrophiesElement("Puzzle_1_Descript");
                            }
                            else
                            {
                                GameObject.Find("Trophy_7_Text").GetComponent<tk2dTextMesh>().text = GetLokaTrophiesElement("T_Puzzle");
                                GameObject.Find("Trophy_SubText").GetComponent<tk2dTextMesh>().text = GetLokaTrophiesElement("Puzzle_0_Descript");
                            }
                        }
                    }

                    GameObject.Find("Trophy_7_Text").GetComponent<tk2dTextMesh>().Commit();
                    GameObject.Find("Trophy_SubText").GetComponent<tk2dTextMesh>().Commit();
                }
                break;
            case 10:
            case 11:
            case 12:
            case 13:
            case 14:
                {                    
                    if (m_Trophy_Chosen == 10)
                    {
                        GameObject.Find("Trophy_10_Text").GetComponent<tk2dTextMesh>().text = GetLokaTrophiesElement("Story_0");
                        GameObject.Find("Trophy_SubText").GetComponent<tk2dTextMesh>().text = GetLokaTrophiesElement("Story_0_Descript");
                    }
                    if (m_Trophy_Chosen == 11)
                    {
                        GameObject.Find("Trophy_10_Text").GetComponent<tk2dTextMesh>().text = GetLokaTrophiesElement("Story_1");
                        GameObject.Find("Trophy_SubText").GetComponent<tk2dTextMesh>().text = GetLokaTrophiesElement("Story_1_Descript");
                    }
                    if (m_Trophy_Chosen == 12)
                    {
                        GameObject.Find("Trophy_10_Text").GetComponent<tk2dTextMesh>().text = GetLokaTrophiesElement("Story_3");
                        GameObject.Find("Trophy_SubText").GetComponent<tk2dTextMesh>().text = GetLokaTrophiesElement("Story_3_Descript");
                    }
                    if (m_Trophy_Chosen == 13)
                    {
                        GameObject.Find("Trophy_10_Text").GetComponent<tk2dTextMesh>().text = GetLokaTrophiesElement("Story_4");
                        GameObject.Find("Trophy_SubText").GetComponent<tk2dTextMesh>().text = GetLokaTrophiesElement("Story_4_Descript");
                    }
                    if (m_Trophy_Chosen == 14)
                    {
                        GameObject.Find("Trophy_10_Text").GetComponent<tk2dTextMesh>().text = GetLokaTrophiesElement("Story_5");
                        GameObject.Find("Trophy_SubText").GetComponent<tk2dTextMesh>().text = GetLokaTrophiesElement("Story_5_Descript");
                    }

                    GameObject.Find("Trophy_10_Text").GetComponent<tk2dTextMesh>().Commit();
                    GameObject.Find("Trophy_SubText").GetComponent<tk2dTextMesh>().Commit();

                    GameObject.Find("Trophy_10_Text").renderer.enabled = true;
                }
                break;
        }
    }

    /// <summary>
    /// Lookup in the cached trophies text. The first line is skipped, then each line is split on
    /// '='; the first line whose part before the first '=' equals the key returns the part after
    /// it, up to any second '=', with all double quotes removed. E.g. the line Next="Go on" gives
    /// Go on for key Next. No match returns NOT FOUND.
    /// </summary>
    public string GetLokaTrophiesElement(string elementKey)
    {
        StringReader reader = new StringReader(m_TrophiesLokaText);

        if (reader != null)
        {
            string lineString = reader.ReadLine();
            lineString = reader.ReadLine();
            while (lineString != null)
            {
                string[] StringPieces = lineString.Split('=');

                if (StringPieces[0] == elementKey)
                {
                    string TempString = StringPieces[1];
                    TempString = TempString.Replace("\"", string.Empty);
                    reader.Close();
                    return TempString;
                }

                lineString = reader.ReadLine();
            }
        }

        reader.Close();

        return "NOT FOUND";
    }

    /// <summary>
    /// Same lookup over the cached profile text.
    /// </summary>
    public string GetProfileLokaElement(string elementKey)
    {
        StringReader reader = new StringReader(m_ProfileLokaText);

        if (reader != null)
        {
            string lineString = reader.ReadLine();
            lineString = reader.ReadLine();
            while (lineString != null)
            {
                string[] StringPieces = lineString.Split('=');

                if (StringPieces[0] == elementKey)
                {
                    string TempString = StringPieces[1];
                    TempString = TempString.Replace("\"", string.Empty);
                    reader.Close();
                    return TempString;
                }

                lineString = reader.ReadLine();
            }
        }

        reader.Close();

        return "NOT FOUND";
    }

    /// <summary>
    /// Same lookup over the cached menu text.
    /// </summary>
    public string GetLokaElement(string elementKey)
    {
        StringReader reader = new StringReader(m_MenuLokaText);

        if (reader != null)
        {
            string lineString = reader.ReadLine();
            lineString = reader.ReadLine();
            while (lineString != null)
            {
                string[] StringPieces = lineString.Split('=');

                if (StringPieces[0] == elementKey)
                {
                    string TempString = StringPieces[1];
                    TempString = TempString.Replace("\"", string.Empty);
                    reader.Close();
                    return TempString;
                }

                lineString = reader.ReadLine();
            }
        }

        reader.Close();

        return "NOT FOUND";
    }

    /// <summary>
    /// Same lookup, but the tutorial file is loaded from resources on every call.
    /// </summary>
    public string GetLokaTutorialElement(string elementKey)
    {
        TextAsset bindata = Resources.Load("Loka/" + GetLanguageFilePrefix() + "_Lng_Tutorial") as TextAsset;
        string allText = bindata.text;

        StringReader reader = new StringReader(allText);

        if (reader != null)
        {
            string lineString = reader.ReadLine();
            lineString = reader.ReadLine();
            while (lineString != null)
            {
                string[] StringPieces = lineString.Split('=');

                if (StringPieces[0] == elementKey)
                {
                    string TempString = StringPieces[1];
                    TempString = TempString.Replace("\"", string.Empty);
                    reader.Close();
                    return TempString;
                }

                lineString = reader.ReadLine();
            }
        }

        reader.Close();
        return "NOT FOUND";
    }

    /// <summary>
    /// Same lookup over the cached play-field text.
    /// </summary>
    public string GetIngameLokaElement(string elementKey)
    {
        StringReader reader = new StringReader(m_IngameLokaText);

        if (reader != null)
        {
            string lineString = reader.ReadLine();
            lineString = reader.ReadLine();
            while (lineString != null)
            {
                string[] StringPieces = lineString.Split('=');

                if (StringPieces[0] == elementKey)
                {
                    string TempString = StringPieces[1];
                    TempString = TempString.Replace("\"", string.Empty);
                    reader.Close();
                    return TempString;
                }

                lineString = reader.ReadLine();
            }
        }

        reader.Close();

        return "NOT FOUND";
    }

    /// <summary>
    /// Same lookup, loading the story file on every call.
    /// </summary>
    public string GetLokaStoryElement(string elementKey)
    {
        TextAsset bindata = Resources.Load("Loka/" + GetLanguageFilePrefix() + "_Lng_Story") as TextAsset;
        string allText = bindata.text;

        StringReader reader = new StringReader(allText);

        if (reader != null)
        {
            string lineString = reader.ReadLine();
            lineString = reader.ReadLine();
            while (lineString != null)
            {
                string[] StringPieces = lineString.Split('=');

                if (StringPieces[0] == elementKey)
                {
                    string TempString = StringPieces[1];
                    TempString = TempString.Replace("\"", string.Empty);
                    reader.Close();
                    return TempString;
                }

                lineString = reader.ReadLine();
            }
        }

        reader.Close();
        return "NOT FOUND";
    }

    /// <summary>
    /// Time mode picks DangerTheme past five finished corridors, otherwise one of four puzzle
    /// themes at random, since Random.Range with integers excludes its upper bound and yields 0 to
    /// 3; relaxed play gets Relaxed.
    /// </summary>
    private string GetRandomPuzzleMusic()
    {
        if (IsInTimeMode() == true)
        {
            if (CurrentPlayerProfile().GetFinishedCorridors() > 5)
            {
                return "DangerTheme";
            }

            switch (UnityEngine.Random.Range(0, 4))
            {
                case 0:
                    return "PuzzleTheme_0";
                case 1:
                    return "PuzzleTheme_1";
                case 2:
                    return "PuzzleTheme_2";
                case 3:
                    return "PuzzleTheme_3";
                default:
                    return "PuzzleTheme_0";
            }
        }
        
        return "Relaxed";
    }

    /// <summary>
    /// Profile in the active slot; with no profiles created this is slot 0 as loaded.
    /// </summary>
    public PlayerProfile CurrentPlayerProfile()
    {
        return m_PlayerProfiles[m_PlayerProfileActiveIdx];
    }

    /// <summary>
    /// Volume 1 when music is on and 0.0001 when it is off.
    /// </summary>
    public float GetPlayerMusicVolume()
    {
        if (CurrentPlayerProfile().GetMusicState() == false)
        {
            return 0.0001f;
        }

        return 1.0f;
    }

    /// <summary>
    /// Volume 1 when sound is on and 0.0001 when it is off.
    /// </summary>
    public float GetPlayerSoundVolume()
    {
        if (CurrentPlayerProfile().GetSoundState() == false)
        {
            return 0.0001f;
        }

        return 1.0f;
    }

    /// <summary>
    /// Grants a trophy at most once per profile and instances the renamed trophy popup to announce
    /// it.
    /// </summary>
    public void ShowTrophyWon(int trophyID)
    {
        if (CurrentPlayerProfile().HasWonTrophy(trophyID) == false)
        {
            CurrentPlayerProfile().RegisterTrophyWon(trophyID);

            GameObject TrophyWonPopUpRef = (GameObject)Instantiate(TrophyWonPopUp);
            TrophyWonPopUpRef.name = "TrophyWonPopUp";
            TrophyWonPopUpRef.GetComponent<TrophyWonRenderer>().StartShowingTrophyWonPopUp(trophyID);
        }
    }

    /// <summary>
    /// Reloads the language files and rewrites every static label; each label and its _Shadow twin
    /// get the same text.
    /// </summary>
    private void UpdateAllTextfieldTexts()
    {
        LoadLoka();

        GameObject.Find("Center_Button_Text").GetComponent<tk2dTextMesh>().text = GetLokaTutorialElement("Close");
        GameObject.Find("Center_Button_Text").GetComponent<tk2dTextMesh>().Commit();

        GameObject.Find("Center_Button_Text_Shadow").GetComponent<tk2dTextMesh>().text = GetLokaTutorialElement("Close");
        GameObject.Find("Center_Button_Text_Shadow").GetComponent<tk2dTextMesh>().Commit();

        GameObject.Find("DeleteQuestion_Button_01_Text").GetComponent<tk2dTextMesh>().text = GetProfileLokaElement("D_Yes");
        GameObject.Find("DeleteQuestion_Button_01_Text").GetComponent<tk2dTextMesh>().Commit();

        GameObject.Find("DeleteQuestion_Button_01_Text_Shadow").GetComponent<tk2dTextMesh>().text = GetProfileLokaElement("D_Yes");
        GameObject.Find("DeleteQuestion_Button_01_Text_Shadow").GetComponent<tk2dTextMesh>().Commit();

        GameObject.Find("DeleteQuestion_Button_02_Text").GetComponent<tk2dTextMesh>().text = GetProfileLokaElement("D_No");
        GameObject.Find("DeleteQuestion_Button_02_Text").GetComponent<tk2dTextMesh>().Commit();

        GameObject.Find("DeleteQuestion_Button_02_Text_Shadow").GetComponent<tk2dTextMesh>().text = GetProfileLokaElement("D_No");
        GameObject.Find("DeleteQuestion_Button_02_Text_Shadow").GetComponent<tk2dTextMesh>().Commit();

        GameObject.Find("DeleteQuestion_Text").GetComponent<tk2dTextMesh>().text = GetProfileLokaElement("Delete_Question");
        GameObject.Find("DeleteQuestion_Text").GetComponent<tk2dTextMesh>().Commit();

        GameObject.Find("Ingame_Button_01_Text").GetComponent<tk2dTextMesh>().text = GetIngameLokaElement("Undo");
        GameObject.Find("Ingame_Button_01_Text").GetComponent<tk2dTextMesh>().Commit();

        GameObject.Find("Ingame_Button_01_Text_Shadow").GetComponent<tk2dTextMesh>().text = GetIngameLokaElement("Undo");
        GameObject.Find("Ingame_Button_01_Text_Shadow").GetComponent<tk2dTextMesh>().Commit();

        GameObject.Find("Ingame_Button_02_Text").GetComponent<tk2dTextMesh>().text = GetIngameLokaElement("Reset");
        GameObject.Find("Ingame_Button_02_Text").GetComponent<tk2dTextMesh>().Commit();

        GameObject.Find("Ingame_Button_02_Text_Shadow").GetComponent<tk2dTextMesh>().text = GetIngameLokaElement("Reset");
        GameObject.Find("Ingame_Button_02_Text_Shadow").GetComponent<tk2dTextMesh>().Commit();

        GameObject.Find("Ingame_Button_03_Text").GetComponent<tk2dTextMesh>().text = GetIngameLokaElement("To_Menu");
        GameObject.Find("Ingame_Button_03_Text").GetComponent<tk2dTextMesh>().Commit();

        GameObject.Find("Ingame_Button_03_Text_Shadow").GetComponent<tk2dTextMesh>().text = GetIngameLokaElement("To_Menu");
        GameObject.Find("Ingame_Button_03_Text_Shadow").GetComponent<tk2dTextMesh>().Commit();

        GameObject.Find("Ingame_NoMovesText").GetComponent<tk2dTextMesh>().text = GetIngameLokaElement("NoMoreMoves");
        GameObject.Find("Ingame_NoMovesText").GetComponent<tk2dTextMesh>().Commit();

        GameObject.Find("Ingame_TimesUpText").GetComponent<tk2dTextMesh>().text = GetIngameLokaElement("GameOver_Time");
        GameObject.Find("Ingame_TimesUpText").GetComponent<tk2dTextMesh>().Commit();

        tk2dTextMesh[] TempTextArray = m_Profile_ButtonNew.GetComponentsInChildren<tk2dTextMesh>();
        foreach (tk2dTextMesh TempText in TempTextArray)
        {
            TempText.text = GetProfileLokaElement("New");
            TempText.Commit();
        }

        TempTextArray = m_Profile_ButtonDelete.GetComponentsInChildren<tk2dTextMesh>();
        foreach (tk2dTextMesh TempText in TempTextArray)
        {
            TempText.text = GetProfileLokaElement("Delete");
            TempText.Commit();
        }

        TempTextArray = m_Profile_ButtonSelect.GetComponentsInChildren<tk2dTextMesh>();
        foreach (tk2dTextMesh TempText in TempTextArray)
        {
            TempText.text = GetProfileLokaElement("Select");
            TempText.Commit();
        }


        TempTextArray = m_Profile_ButtonCancel.GetComponentsInChildren<tk2dTextMesh>();
        foreach (tk2dTextMesh TempText in TempTextArray)
        {
            TempText.text = GetProfileLokaElement("Cancel");
            TempText.Commit();
        }

        GameObject.Find("Profile_Header").GetComponent<tk2dTextMesh>().text = GetProfileLokaElement("Players");
        GameObject.Find("Profile_Header").GetComponent<tk2dTextMesh>().Commit();

        GameObject.Find("SafetyQuestion_Button_01_Text").GetComponent<tk2dTextMesh>().text = GetIngameLokaElement("D_Yes");
        GameObject.Find("SafetyQuestion_Button_01_Text").GetComponent<tk2dTextMesh>().Commit();

        GameObject.Find("SafetyQuestion_Button_01_Text_Shadow").GetComponent<tk2dTextMesh>().text = GetIngameLokaElement("D_Yes");
        GameObject.Find("SafetyQuestion_Button_01_Text_Shadow").GetComponent<tk2dTextMesh>().Commit();

        GameObject.Find("SafetyQuestion_Button_02_Text").GetComponent<tk2dTextMesh>().text = GetIngameLokaElement("D_No");
        GameObject.Find("SafetyQuestion_Button_02_Text").GetComponent<tk2dTextMesh>().Commit();

        GameObject.Find("SafetyQuestion_Button_02_Text_Shadow").GetComponent<tk2dTextMesh>().text = GetIngameLokaElement("D_No");
        GameObject.Find("SafetyQuestion_Button_02_Text_Shadow").GetComponent<tk2dTextMesh>().Commit();

        GameObject.Find("SafetyQuestion_Text").GetComponent<tk2dTextMesh>().text = GetIngameLokaElement("Quit_Question");
        GameObject.Find("SafetyQuestion_Text").GetComponent<tk2dTextMesh>().Commit();

        GameObject.Find("Subtitle_Button_01_Text").GetComponent<tk2dTextMesh>().text = GetLokaStoryElement("Next");
        GameObject.Find("Subtitle_Button_01_Text").GetComponent<tk2dTextMesh>().Commit();

        GameObject.Find("Subtitle_Button_01_Text_Shadow").GetComponent<tk2dTextMesh>().text = GetLokaStoryElement("Next");
        GameObject.Find("Subtitle_Button_01_Text_Shadow").GetComponent<tk2dTextMesh>().Commit();

        GameObject.Find("TimesUp_Button_01_Text").GetComponent<tk2dTextMesh>().text = GetIngameLokaElement("D_Yes");
        GameObject.Find("TimesUp_Button_01_Text").GetComponent<tk2dTextMesh>().Commit();

        GameObject.Find("TimesUp_Button_01_Text_Shadow").GetComponent<tk2dTextMesh>().text = GetIngameLokaElement("D_Yes");
        GameObject.Find("TimesUp_Button_01_Text_Shadow").GetComponent<tk2dTextMesh>().Commit();

        GameObject.Find("TimesUp_Button_02_Text").GetComponent<tk2dTextMesh>().text = GetIngameLokaElement("D_No");
        GameObject.Find("TimesUp_Button_02_Text").GetComponent<tk2dTextMesh>().Commit();

        GameObject.Find("TimesUp_Button_02_Text_Shadow").GetComponent<tk2dTextMesh>().text = GetIngameLokaElement("D_No");
        GameObject.Find("TimesUp_Button_02_Text_Shadow").GetComponent<tk2dTextMesh>().Commit();

        GameObject.Find("TimesUp_Text").GetComponent<tk2dTextMesh>().text = GetIngameLokaElement("Defeat_Question");
        GameObject.Find("TimesUp_Text").GetComponent<tk2dTextMesh>().Commit();

        GameObject.Find("Trophies_Button_Text").GetComponent<tk2dTextMesh>().text = GetLokaTutorialElement("Close");
        GameObject.Find("Trophies_Button_Text").GetComponent<tk2dTextMesh>().Commit();

        GameObject.Find("Trophies_Button_Text_Shadow").GetComponent<tk2dTextMesh>().text = GetLokaTutorialElement("Close");
        GameObject.Find("Trophies_Button_Text_Shadow").GetComponent<tk2dTextMesh>().Commit();

        GameObject.Find("Credits_Button_Text").GetComponent<tk2dTextMesh>().text = GetLokaTutorialElement("Close");
        GameObject.Find("Credits_Button_Text").GetComponent<tk2dTextMesh>().Commit();

        GameObject.Find("Credits_Button_Text_Shadow").GetComponent<tk2dTextMesh>().text = GetLokaTutorialElement("Close");
        GameObject.Find("Credits_Button_Text_Shadow").GetComponent<tk2dTextMesh>().Commit();

        GameObject.Find("PuzzleFinished_Btn_Text").GetComponent<tk2dTextMesh>().text = GetLokaTutorialElement("Close");
        GameObject.Find("PuzzleFinished_Btn_Text").GetComponent<tk2dTextMesh>().Commit();

        GameObject.Find("PuzzleFinished_Btn_Text_Shadow").GetComponent<tk2dTextMesh>().text = GetLokaTutorialElement("Close");
        GameObject.Find("PuzzleFinished_Btn_Text_Shadow").GetComponent<tk2dTextMesh>().Commit();

        GameObject.Find("PuzzleFinished_Text").GetComponent<tk2dTextMesh>().text = GetLokaTutorialElement("M_Puzzle_Win");
        GameObject.Find("PuzzleFinished_Text").GetComponent<tk2dTextMesh>().Commit();
    }

    /// <summary>
    /// Only writes a log line.
    /// </summary>
    private void OpenGameCircle()
    {
        Debug.Log("Opening game Circle");
    }

    public SoundManager GetSoundManager()
    {
        return m_SoundManager;
    }
}
