using System;
using System.Collections;
using System.IO;
using UnityEngine;

/// <summary>
/// Attached to a scene object: Unity calls Start once and Update every frame, and other scripts
/// drive it through the public methods (SetGameMode, CreateField, StartIngame, MakeReset, MakeUndo,
/// ShowQuitMessage) and the state queries.
/// </summary>
public class IngameField : MonoBehaviour
{
    /// <summary>
    /// Point bar modes chosen by ResetTimeAndProgressBar from the objective and read by
    /// UpdateProgressBars. Objective 7 uses all runs, objective 8 uses m_Matched7thElements, and
    /// anything else keeps the bar hidden.
    /// </summary>
    private const int POINTBAR_ALLMATCHES = 1;
    private const int POINTBAR_7THMATCHES = 2;
    private const int POINTBAR_HIDDEN = 3;

    /// <summary>
    /// Located by object name in Start; supplies the time-mode switch, trophy pop-ups and the sound
    /// manager.
    /// </summary>
    private GameManager m_GameManager;

    // Prefab of an element
    public GameObject ElementPrefab;
    /// <summary>
    /// Public prefab fields are filled in the Unity inspector. ChosenElementPrefab becomes the
    /// selection highlighter and ShouldBeChosenElementPrefab the hint highlighter; both are
    /// parented to an element so they move with it.
    /// </summary>
    public GameObject ChosenElementPrefab;
    public GameObject ShouldBeChosenElementPrefab;

    // Prefabs of particle systems for special elements like bombs or 7th elements
    public GameObject Elements_Bomb_Particles_Prefab;
    /// <summary>
    /// RefreshSprite puts one instance of these under an element when it becomes a bomb, glowing
    /// red or fuse type, and looks for an existing child by its fixed name so repeated refreshes do
    /// not stack them.
    /// </summary>
    public GameObject Elements_Fuse_Particles_Prefab;
    public GameObject Elements_Core_Particles_Prefab;

    // Frame of the elements, used for keeping the prefabs neat
    private GameObject IngameFrame;

    // Progress bars
    private ProgressBar m_TimeBar;
    /// <summary>
    /// Time.time at which the countdown began. Elapsed time is Time.time minus this value, so
    /// moving it forward (pauses, stopwatches) gives the player extra time.
    /// </summary>
    private float m_TimeBarStartTime;
    private ProgressBar m_PointBar;
    private int m_PointBarMode;

    // An array holding all elements
    private IngameElement[,] m_Elements;
    /// <summary>
    /// Resting state of each cell as seen on the previous frame. UpdateStatusChange compares it
    /// with the current state to detect an element that has just landed.
    /// </summary>
    private bool[,] m_ElementIsResting;

    // An array holding all white tiles
    private bool[,] m_WhiteTiles;

    // No-Moves-Text
    private GameObject m_NoMovesText;
    /// <summary>
    /// Whether the no-moves text is visible, with the Time.time it appeared; UpdateNoMoveResetting
    /// hides it after TIME_TO_SHOW_NO_MOVES_TEXT seconds.
    /// </summary>
    private bool m_NoMovesTextShown;
    private float m_NoMovesTextTimeSave;

    // Times Up Pop Up
    private GameObject m_TimesUpPopUp;
    /// <summary>
    /// Set by UpdateTimesUp on the first frame past the limit and cleared only by the retry button.
    /// </summary>
    private bool m_TimesUp;
    private GameObject m_TimesUpText;
    /// <summary>
    /// True while the times-up text is on screen; once it turns false the pop-up has been faded in
    /// and its buttons are polled.
    /// </summary>
    private bool m_TimesUpTextShown;
    private float m_TimesUpTextTimeSave;

    // An array holding the last 5 field status
    private IngameElement[, ,] m_ElementsHistory;
    /// <summary>
    /// Number of snapshots stored, which is also the next free slot. It never exceeds
    /// NUMBER_OF_UNDOS; past that, SaveSnapshotToHistory shifts older slots out instead.
    /// </summary>
    private int m_HistoryIndex;

    // The current game mode containing all information allowed and not allowed
    private GameMode m_CurrentGameMode;

    // Have we reached the end of the game
    private bool m_IsIngame;

    // Chosen element
    private int m_ChosenElementRow;
    /// <summary>
    /// Column and row of the selected element. Negative values mean nothing is selected, since
    /// Update only reads them when both are zero or more.
    /// </summary>
    private int m_ChosenElementCol;
    /// <summary>
    /// Current selection highlighter, or null before the first selection; it is told Unchosen
    /// rather than destroyed here.
    /// </summary>
    private GameObject m_ChosenHighlighter;
    /// <summary>
    /// False while any element is moving or has just landed; recomputed at the start of every
    /// UpdateStatusChange and required by CheckGameFinished.
    /// </summary>
    private bool m_InputAllowed;
    /// <summary>
    /// Cell of one element whose swap would make a run, written by UpdateElementsThatMayBeSwapped
    /// and used by UpdateHint to place the hint highlighter.
    /// </summary>
    private int m_ElementMayBeSwapped_X;
    private int m_ElementMayBeSwapped_Y;
    /// <summary>
    /// Result of the last move search. When false, Update takes no input, and modes without undo or
    /// reset reshuffle the board.
    /// </summary>
    private bool m_ElementSwappingPossible;

    // Hint Highlighter
    private GameObject m_HintHighlighter;
    /// <summary>
    /// Set once a hint is placed so UpdateHint does not place it again until ResetHint clears it
    /// after the next match pass.
    /// </summary>
    private bool m_HintShowing;

    // Matches
    private int m_NumberOfElements;
    /// <summary>
    /// Piece counts recounted from the grid by UpdateNumberOfElements; the objectives compare them
    /// against zero.
    /// </summary>
    private int m_NumberOfRocks;
    private int m_NumberOf7ths;
    private int m_NumberOfCores;
    private int m_NumberOfLocks;
    /// <summary>
    /// Runs matched so far, accumulated by DeleteThreeMatches and zeroed by ResetField; objective 7
    /// compares it with the target amount.
    /// </summary>
    private int m_MatchedElements;
    /// <summary>
    /// Runs of the grey pentagon type matched so far; objective 8 compares it with the target
    /// amount.
    /// </summary>
    private int m_Matched7thElements;
    private int m_NumberOfWhiteTiles;
    /// <summary>
    /// Runs matched since the board last settled, summed over every cascade step of one move and
    /// used for the trophy checks.
    /// </summary>
    private int m_MatchedElementsInLastMove;
    /// <summary>
    /// Time.time of the last landing that started a match pass, or of StartIngame. The finish
    /// delay, the hint delay and the no-move reshuffle all wait relative to it.
    /// </summary>
    private float m_LastActionTime;

    // Quit Message PopUp
    private GameObject m_QuitMessagePopUp;
    /// <summary>
    /// One pause flag shared by the quit and tutorial pop-ups. While it is set, Update skips input
    /// and UpdatePause polls the pop-up buttons.
    /// </summary>
    private bool m_IsPaused;
    /// <summary>
    /// Raised by the quit or score buttons and read by the owner through HasQuit; StartIngame
    /// clears it.
    /// </summary>
    private bool m_QuitIngame;

    // Message PopUp
    private GameObject m_TutorialMessagePopUp;

    // Update Count
    private int m_UpdateCount;

    // Input Helper
    private InputHelper m_InputHelper;

    // Has Resetted
    private bool m_HasResetted;

    // Use this for initialization
    void Start()
    {
        // Create Arrays
        m_Elements = new IngameElement[GlobalDefines.NUMBER_OF_COLS, GlobalDefines.NUMBER_OF_ROWS];
        // History keeps NUMBER_OF_UNDOS full board snapshots, indexed by slot, then column, then
        // row.
        m_ElementsHistory = new IngameElement[GlobalDefines.NUMBER_OF_UNDOS, GlobalDefines.NUMBER_OF_COLS, GlobalDefines.NUMBER_OF_ROWS];
        m_ElementIsResting = new bool[GlobalDefines.NUMBER_OF_COLS, GlobalDefines.NUMBER_OF_ROWS];
        m_WhiteTiles = new bool[GlobalDefines.NUMBER_OF_COLS, GlobalDefines.NUMBER_OF_ROWS];

        // Find Ingame elements and save components
        IngameFrame = GameObject.Find("Ingame_Elements");

        // Setup timebar and pointbar at start
        m_TimeBar = GameObject.Find("Ingame_TimeBar").GetComponent<ProgressBar>();		
		m_PointBar = GameObject.Find("Ingame_ProgressBar").GetComponent<ProgressBar>();
		// The point bar stays hidden until StartIngame picks a mode from the objective.
		m_PointBarMode = POINTBAR_HIDDEN;

        // Setup Quit Bar
        m_QuitMessagePopUp = GameObject.Find("SafetyQuestionPopUp"); 
		m_IsPaused = false;
        m_QuitIngame = false;

        // Setup game info message pop-up
        m_TutorialMessagePopUp = GameObject.Find("CenterPopUp");

        // Setup input helper
        m_InputHelper = GameObject.Find("InputHelper").GetComponent<InputHelper>();

        // No moves text
        m_NoMovesText = GameObject.Find("Ingame_NoMovesText");
        m_NoMovesTextShown = false;
        m_NoMovesTextTimeSave = 0.0f;

        // TimesUp stuff
        m_TimesUp = false;
        m_TimesUpPopUp = GameObject.Find("TimesUpPopUp");
        m_TimesUpText = GameObject.Find("Ingame_TimesUpText");
        m_TimesUpTextShown = false;
        m_TimesUpTextTimeSave = 0.0f;

        // Init History
        m_HistoryIndex = 0;

        // Init chosen Element
        m_ChosenElementRow = -10;
        // -10 is the no-selection marker; any negative value works because Update tests for zero
        // or more.
        m_ChosenElementCol = -10;
        m_ChosenHighlighter = null;

        // Init hint
        m_HintHighlighter = null;

        // Ingame
        m_IsIngame = false;
        // Update does nothing until StartIngame sets m_IsIngame.
        m_InputAllowed = true;

        // Reset infos about objectives
        m_NumberOfElements = 0;
        m_NumberOfRocks = 0;
        m_NumberOf7ths = 0;
        m_NumberOfCores = 0;
        m_NumberOfLocks = 0;
        m_MatchedElements = 0;
        m_MatchedElementsInLastMove = 0;
        m_Matched7thElements = 0;
        m_NumberOfWhiteTiles = 0;
        m_LastActionTime = 0.0f;
        m_ElementMayBeSwapped_X = 0;
        m_ElementMayBeSwapped_Y = 0;

        // GameManager
        m_GameManager = GameObject.Find("GameManager").GetComponent<GameManager>();

        // ResetTest
        m_HasResetted = false;
    }

    // Update is called once per frame
    void Update()
    {
        // Outside a running game (before StartIngame, or after EndIngame or StopIngame) the board
        // is frozen.
        if (m_IsIngame == false) return;

        // Update every second element count & swappingPossible
        if (m_UpdateCount >= 66) // Around every two seconds
        {
            // Every 67th frame the counts and the move search are redone even when nothing
            // matched, so objective counts and m_ElementSwappingPossible stay current. The real
            // interval depends on frame rate.
            UpdateNumberOfElements();
            UpdateElementsThatMayBeSwapped();
            m_UpdateCount = 0;
        }
        else
        {
            ++m_UpdateCount;
        }

        // check if time is up
        if ( CheckTimesUp() ) 
		{
			// Once the limit passes, only the times-up flow runs. The status scan below is
			// skipped, so landings and match passes stop as well.
			UpdateTimesUp();
			return;
		}

        // Runs before the pause check, so elements keep landing and matches keep clearing while a
        // pop-up is open.
        UpdateStatusChange();

        // Break if game is paused
        if (m_IsPaused)
        {
            // UpdatePause also shifts the countdown start forward so that paused time is not
            // counted.
            UpdatePause();
            return;
        }

        // Progress Bars
        UpdateProgressBars();

        // Hint
        UpdateHint();

        // Update no-move resetting
        UpdateNoMoveResetting();

        // User input, swapping elements
        if (GetObjectiveFinished() == false && m_ElementSwappingPossible == true)
        {
            // Touch
            bool elementDragged = false;

            // Drag input only applies to a selected element. Each drag is measured against that
            // element's lower-left corner and size, and the two integer arguments go to
            // InputHelper as they stand.
            if (m_ChosenElementCol >= 0 && m_ChosenElementRow >= 0) // we have a highlighted element
            {
                // A drag picks the neighbour in that direction. ChooseNewElement treats a
                // neighbour of the selection as a swap attempt, so one drag gesture performs the
                // swap.
                if (m_InputHelper.DidLeftDrag(64, 42, m_Elements[m_ChosenElementCol, m_ChosenElementRow].GetDownLeftPos(), m_Elements[m_ChosenElementCol, m_ChosenElementRow].GetSize()))
                {
                    // These guards keep the neighbour inside the grid; the literal 10 and 8 below
                    // serve as the highest column and row index.
                    if (m_ChosenElementCol > 0)
                    {
                        ChooseNewElement(m_ChosenElementCol - 1, m_ChosenElementRow);
                        elementDragged = true;
                    }
                }
                else if (m_InputHelper.DidRightDrag(64, 42, m_Elements[m_ChosenElementCol, m_ChosenElementRow].GetDownLeftPos(), m_Elements[m_ChosenElementCol, m_ChosenElementRow].GetSize()))
                {
                    if (m_ChosenElementCol < 10)
                    {
                        ChooseNewElement(m_ChosenElementCol + 1, m_ChosenElementRow);
                        elementDragged = true;
                    }
                }
                else if (m_InputHelper.DidDownDrag(64, 42, m_Elements[m_ChosenElementCol, m_ChosenElementRow].GetDownLeftPos(), m_Elements[m_ChosenElementCol, m_ChosenElementRow].GetSize()))
                {
                    // Row numbers grow upwards (row 0 is the bottom row), so a downward drag picks
                    // row - 1.
                    if (m_ChosenElementRow > 0)
                    {
                        ChooseNewElement(m_ChosenElementCol, m_ChosenElementRow - 1);
                        elementDragged = true;
                    }
                }
                else if (m_InputHelper.DidUpDrag(64, 42, m_Elements[m_ChosenElementCol, m_ChosenElementRow].GetDownLeftPos(), m_Elements[m_ChosenElementCol, m_ChosenElementRow].GetSize()))
                {
                    if (m_ChosenElementRow < 8)
                    {
                        ChooseNewElement(m_ChosenElementCol, m_ChosenElementRow + 1);
                        elementDragged = true;
                    }
                }
            }

            // Taps are only read when no drag was handled, so a drag and a tap never both act in
            // one frame.
            if (elementDragged == false)
            {
                for (int i = 0; i < GlobalDefines.NUMBER_OF_COLS; ++i)
                {
                    for (int j = 0; j < GlobalDefines.NUMBER_OF_ROWS; ++j)
                    {
                        // The lookups are guarded against missing objects; the first element whose
                        // button reports a hit becomes the pick.
                        if (m_Elements[i, j] != null && m_Elements[i, j].gameObject != null && m_Elements[i, j].gameObject.GetComponent<ClickableTK2DSpriteButton>() != null && m_Elements[i, j].gameObject.GetComponent<ClickableTK2DSpriteButton>().WasButtonHit())
                        {
                            ChooseNewElement(i, j);
                            // Setting both counters past their limits ends both loops, so at most
                            // one tap is handled per frame.
                            i = 10000; j = 10000;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Polls the pop-up buttons by scene object name on every paused frame. The first safety button
    /// quits, the second closes the quit pop-up, and the centre button closes the tutorial pop-up;
    /// the Android back button is also tested.
    /// </summary>
    void UpdatePause()
    {
        // Did quit ?
        if (GameObject.Find("SafetyQuestion_Button_01").GetComponent<ClickableTK2DSpriteButton>().WasButtonHit())
        {
            // Start fade the message out
            m_QuitIngame = true;
            // m_IsPaused stays set, so the board stays frozen while the pop-up fades and the owner
            // reacts to HasQuit.
            m_QuitMessagePopUp.GetComponent<PopUpScroller>().StartFadingOut();
        }
        else if (GameObject.Find("SafetyQuestion_Button_02").GetComponent<ClickableTK2DSpriteButton>().WasButtonHit() ||
                 InputHelper.AndroidBackButtonHit())
        {
            // Start fade the message out
            HideQuitMessage();
        }
        else if (GameObject.Find("Center_Button").GetComponent<ClickableTK2DSpriteButton>().WasButtonHit() ||
            InputHelper.AndroidBackButtonHit())
        {
            // Start fade the message out
            HideTutorialMessage();
        }
        // -1 means no time limit. Adding each paused frame's delta to the start keeps elapsed time
        // unchanged: after a 3 s pause the start is 3 s later and the bar resumes where it
        // stopped.
        if ( m_CurrentGameMode.GetRemainingTime() != -1 )
		{
			m_TimeBarStartTime += Time.deltaTime;
		}
    }

    /// <summary>
    /// One-shot report: returns true once after MakeReset, then clears the flag. Automatic no-move
    /// reshuffles clear the flag themselves, so they are not reported.
    /// </summary>
    public bool HasReset()
    {
        if (m_HasResetted)
        {
            m_HasResetted = false;
            return true;
        }
        return false;
    }

    public bool HasQuit()
    {
        return m_QuitIngame;
    }

    /// <summary>
    /// True when the mode has a limit, the game manager is in time mode and more seconds have
    /// passed than allowed. For example, with limit 60, start at 100 and Time.time at 160.5,
    /// elapsed is 60.5, so it returns true.
    /// </summary>
    public bool CheckTimesUp()
    {
        if ( m_CurrentGameMode.GetRemainingTime() != -1 && m_GameManager.IsInTimeMode() )
        {
            return ( Time.time - m_TimeBarStartTime > m_CurrentGameMode.GetRemainingTime() );
        }
        return false;
    }

    public bool IsTimeUp()
    {
        return m_TimesUp;
    }

    /// <summary>
    /// Works in three phases over successive calls. The first call shows the times-up text and
    /// stamps the time. While the text is shown it waits TIME_TO_SHOW_TIMESUP_TEXT seconds, then
    /// hides the text and fades in the pop-up. After that, each call polls the retry and score
    /// buttons.
    /// </summary>
    public void UpdateTimesUp()
    {
        if ( !m_TimesUp )
        {
            // Activate Times Up Text
            m_TimesUpText.renderer.enabled = true;

            // Save Time
            m_TimesUpTextTimeSave = Time.time;

            // Start
            m_TimesUp = true;
            m_TimesUpTextShown = true;
        }
        else if ( m_TimesUp )
        {
            if ( m_TimesUpTextShown )
            {
                if ( Time.time - m_TimesUpTextTimeSave > GlobalDefines.TIME_TO_SHOW_TIMESUP_TEXT )
                {
                    m_TimesUpText.renderer.enabled = false;
                    m_TimesUpTextShown = false;
                
                    m_TimesUpPopUp.GetComponent<PopUpScroller>().StartFadingIn();
                }
            }
            else
            {
                // Retry
                if ( GameObject.Find("TimesUp_Button_01").GetComponent<ClickableTK2DSpriteButton>().WasButtonHit() )
                {
                    // Reset gamemode ingame
                    m_CurrentGameMode.RegisterReset();

                    // The clock restarts before MakeReset, so CheckTimesUp is false on the next
                    // frame and Update returns to normal play.
                    m_TimeBarStartTime = Time.time;
                    MakeReset();
				
                    m_TimesUp = false;

                    m_TimesUpPopUp.GetComponent<PopUpScroller>().StartFadingOut();
                }

                // Score
                else if ( GameObject.Find("TimesUp_Button_02").GetComponent<ClickableTK2DSpriteButton>().WasButtonHit() ||
                          InputHelper.AndroidBackButtonHit() )
                {
                    // The score button or the back button ends the session through HasQuit.
                    // m_TimesUp stays set, and CheckTimesUp keeps routing Update here.
                    m_QuitIngame = true;
                    m_TimesUpPopUp.GetComponent<PopUpScroller>().StartFadingOut();
                }
            }
        }
    }

    // Check if the objective of the game is finished and return it's state
    public bool CheckGameFinished()
    {
        // The game is never finished while pieces are moving.
        if (!m_InputAllowed) return false;

        // Tracker lag: Prevent instant winning if objective is solved
        // by simply making an last-second user move
        // Therefore: Give 0.3 seconds delay for finishing
        if (Time.time - m_LastActionTime < GlobalDefines.TIME_TO_WAIT_BEFORE_INGAME_FINISHED) return false;

        // Getting objective
        bool finished = GetObjectiveFinished();

        // A win closes the quit pop-up if it was open, which also clears the pause flag.
        if (finished)
        {
            HideQuitMessage();
        }

        return finished;
    }

    // Checks the objective and returns if it was finished
    private bool GetObjectiveFinished()
    {
        // Maps each objective code to a counter. Codes 0 and 1 and unknown codes never finish
        // here, and 5 and 9 share the empty-board test. Code 4 uses m_NumberOfCores, which counts
        // fuse elements, and 11 asks whether a grey pentagon has reached the bottom row.
        switch (m_CurrentGameMode.GetObjective() )
        {
            case 0:  return false;
            case 1:  return false;
            case 2:  return (m_NumberOfRocks <= 0);
            case 3:  return (m_NumberOf7ths <= 0);
            case 4:  return (m_NumberOfCores <= 0);
            case 5:  return (m_NumberOfElements == 0);
            case 6:  return (m_NumberOfLocks <= 0);
            case 7:  return (m_MatchedElements >= m_CurrentGameMode.GetTargetAmount());
            case 8: return (m_Matched7thElements >= m_CurrentGameMode.GetTargetAmount());
            case 9:  return (m_NumberOfElements == 0);
            case 10: return (m_NumberOfWhiteTiles == 0);
            case 11: return (IsThereA7thOnBottom());
            default: return false;
        }
    }

    /// <summary>
    /// Scans only row 0. The objective 11 board starts with a pentagon in row 8, so this is met
    /// once one has fallen all the way down.
    /// </summary>
    bool IsThereA7thOnBottom()
    {
        for ( int i = 0; i < GlobalDefines.NUMBER_OF_COLS; ++i )
        {
            if ( m_Elements[i,0].GetElementType() == IngameElement.ELEM_IDX_GREY_PENTAGON )
                return true;
        }
        return false;
    }

    // Updates the time and point bar
    private void UpdateProgressBars()
    {
        // Point bar
        switch (m_PointBarMode)
        {
            // Fill is matched runs over the target; for example, 12 of 40 gives 0.3. The cast to
            // float keeps the division from truncating to 0.
            case POINTBAR_ALLMATCHES:
                 m_PointBar.ChangePercentage((float)m_MatchedElements / m_CurrentGameMode.GetTargetAmount());
                 break;
            case POINTBAR_7THMATCHES:
                m_PointBar.ChangePercentage((float)m_Matched7thElements / m_CurrentGameMode.GetTargetAmount());
                break;
            case POINTBAR_HIDDEN: default: break;
        }
        
        // Time bar
        if ( m_CurrentGameMode.GetRemainingTime() != -1 )
        {
            if ( m_GameManager.IsInTimeMode() )
            {
                // Fill is the share of time left; for example, limit 60 with 15 s gone gives 0.75.
                // CheckTimesUp has already returned false this frame, so elapsed is at most the
                // limit and the fill does not go below zero.
                m_TimeBar.ChangePercentage(1 - (Time.time - m_TimeBarStartTime) / m_CurrentGameMode.GetRemainingTime());
            }
            else
            {
                // Outside time mode the bar is shown full.
                m_TimeBar.ChangePercentage(1);
            }
        }
    }

    /// <summary>
    /// Only modes whose UndoResetEnabled is false get the no-moves text and the automatic reshuffle
    /// below.
    /// </summary>
    private void UpdateNoMoveResetting()
    {
        if (!m_CurrentGameMode.UndoResetEnabled())
        {
            // The text hides itself once TIME_TO_SHOW_NO_MOVES_TEXT seconds have passed since it
            // appeared.
            if (m_NoMovesTextShown && Time.time - m_NoMovesTextTimeSave > GlobalDefines.TIME_TO_SHOW_NO_MOVES_TEXT)
            {
                m_NoMovesTextShown = false;

                // Hide
                m_NoMovesText.renderer.enabled = false;
            }

            // Modes without undo or reset reshuffle by themselves once no move exists and the
            // board has been idle 0.3 s. The match counters are saved around MakeReset because
            // CreateField zeroes them through ResetField, so progress survives the reshuffle; nor
            // is it taken for a retry, which restarts the arcade count.
            if (!m_ElementSwappingPossible && Time.time - m_LastActionTime > GlobalDefines.TIME_TO_WAIT_BEFORE_RESETTING_FIELD)
            {
                int backupNumberOfMatches = m_MatchedElements;
                int backupNumber7thMatches = m_Matched7thElements;
                MakeReset();
                m_MatchedElements = backupNumberOfMatches;
                m_Matched7thElements = backupNumber7thMatches;
                m_HasResetted = false;

                m_NoMovesTextShown = true;

                // Show
                m_NoMovesText.renderer.enabled = true;
                // This stamp starts the display timer that the top of this method checks on later
                // frames.
                m_NoMovesTextTimeSave = Time.time;
            }
        }
    }

    // Check if there was a status change regarding the resting elements
    private void UpdateStatusChange()
    {
        // Assume input is allowed, then clear it for any cell that is still moving or has landed
        // this frame.
        m_InputAllowed = true;

        // Member variables
        bool statusChanged = false;

        // Checking if a status change occured
        for (int i = 0; i < GlobalDefines.NUMBER_OF_COLS; ++i)
        {
            for (int j = 0; j < GlobalDefines.NUMBER_OF_ROWS; ++j)
            {
                if (!m_Elements[i, j].IsResting())
                {
                    m_InputAllowed = false;
                }

                // Detect status change!
                if (m_ElementIsResting[i, j] == false && m_Elements[i, j].IsResting() == true)
                {
                    // Not resting last frame but resting now means the element just landed, which
                    // is what starts a match pass.
                    statusChanged = true;
                    m_InputAllowed = false;
                }

                // Update status
                m_ElementIsResting[i, j] = m_Elements[i, j].IsResting();
            }
        }

        // Actions on status change
        if (statusChanged) // Status Change
        {
            // Delete resting three matches
            m_LastActionTime = Time.time;
            // Stamped before the pass so that the hint, finish and reshuffle delays count from the
            // latest landing of a cascade.
            DeleteThreeMatches();

            // Check again where a status change occured after resting elements,
            // which came from three-match-deletion,
            // would produce false status change in last loop
            for (int i = 0; i < GlobalDefines.NUMBER_OF_COLS; ++i)
            {
                for (int j = 0; j < GlobalDefines.NUMBER_OF_ROWS; ++j)
                {
                    m_ElementIsResting[i, j] = m_Elements[i, j].IsResting();
                }
            }
        }

        // Update amount of matches 
        UpdateMatchedElementsInLastMove();
    }

    /// <summary>
    /// Zeroes the per-move count once the board is settled, then awards trophies 4, 5 and 6 for
    /// more than 5, 10 and 20 runs in one move; a move with 12 runs qualifies for 4 and 5. It runs
    /// every frame, so ShowTrophyWon is called again each frame until the count resets.
    /// </summary>
    private void UpdateMatchedElementsInLastMove()
    {
        if (m_InputAllowed)
        {
            m_MatchedElementsInLastMove = 0;
        }

        if (m_MatchedElementsInLastMove > 5)
        {
            m_GameManager.ShowTrophyWon(4);
        }
        if (m_MatchedElementsInLastMove > 10)
        {
            m_GameManager.ShowTrophyWon(5);
        }
        if (m_MatchedElementsInLastMove > 20)
        {
            m_GameManager.ShowTrophyWon(6);
        }
    }

    /// <summary>
    /// Destroys every element object at once, clears the selection and builds a new board through
    /// CreateField, which also zeroes the run counters and the undo history. The flag set here is
    /// what HasReset reports.
    /// </summary>
    public void MakeReset()
    {
        // Delete elements
        for (int i = 0; i < GlobalDefines.NUMBER_OF_COLS; ++i)
        {
            for (int j = 0; j < GlobalDefines.NUMBER_OF_ROWS; ++j)
            {
                GameObject.DestroyImmediate(m_Elements[i, j].gameObject);
            }
        }

        // Reset chosen element
        m_ChosenElementCol = -10;
        // Only the sign matters here; column -10 already keeps Update from reading the selection.
        m_ChosenElementRow = -9;
        if (m_ChosenHighlighter != null)
        {
            m_ChosenHighlighter.GetComponent<IngameChosenElement>().Unchosen();
        }
        // Assumed true until the move search in CreateField sets the real value.
        m_ElementSwappingPossible = true;
        m_HasResetted = true;

        // Create new field
        CreateField();
    }

    /// <summary>
    /// Needs two or more snapshots, because slot 0 is never restored; right after CreateField it
    /// holds the new board. Each undo rebuilds the board from the newest slot, which the latest
    /// swap saved just before swapping, then drops that slot. For example, after two swaps the
    /// index is 3: undo restores slot 2, then slot 1, then does nothing. Only the piece counts are
    /// recomputed; m_MatchedElements and m_Matched7thElements keep their values.
    /// </summary>
    public void MakeUndo()
    {
        // Has one ?
        if (m_HistoryIndex > 1)
        {
            // Delete elements
            for (int i = 0; i < GlobalDefines.NUMBER_OF_COLS; ++i)
            {
                for (int j = 0; j < GlobalDefines.NUMBER_OF_ROWS; ++j)
                {
                    // Each cell gets a fresh object rather than reusing the old one, and
                    // DestroyImmediate removes the old object's child objects with it.
                    GameObject.DestroyImmediate(m_Elements[i, j].gameObject);

                    GameObject newElement = (GameObject)Instantiate(ElementPrefab);
                    newElement.name = "Ingame_Element_" + i + "_" + j;
                    newElement.transform.parent = IngameFrame.transform;
                    // Cell position is FIRST_COL_X_POS + COL_SPACING * col and FIRST_ROW_Y_POS +
                    // ROW_SPACING * row. Depth is 0.001 * col * row; for example, column 3, row 4
                    // gives 0.012, and the whole bottom row and left column sit at 0.
                    newElement.transform.localPosition = new Vector3(GlobalDefines.FIRST_COL_X_POS + GlobalDefines.COL_SPACING * i, GlobalDefines.FIRST_ROW_Y_POS + GlobalDefines.ROW_SPACING * j, 0.001f * (i * j));
                    // The element is rebuilt with MakeCopyFrom from the stored entry, and the
                    // snapshot slot itself is not reassigned.
                    newElement.GetComponent<IngameElement>().MakeCopyFrom(m_ElementsHistory[m_HistoryIndex - 1, i, j]);
                    m_Elements[i, j] = newElement.GetComponent<IngameElement>();
                    // Marked resting so the next status scan sees no landing and starts no match
                    // pass on the restored board.
                    m_ElementIsResting[i, j] = true;

                    RefreshSprite(i, j, newElement.GetComponent<IngameElement>().GetElementType());
                }
            }

            // Update Number of elements
            UpdateNumberOfElements();

            // Remove one from history
            --m_HistoryIndex;
            // The restored board is one on which the last swap passed CheckIfElementsMayBeSwapped,
            // so a move exists; the periodic search in Update refreshes the flag anyway.
            m_ElementSwappingPossible = true;
        }
    }

    // Saves a snapshot of the current field to the history
    private void SaveSnapshotToHistory()
    {
        // While slots remain, each element's Clone goes into the next free slot and the index
        // advances.
        if (m_HistoryIndex < GlobalDefines.NUMBER_OF_UNDOS)
        {
            for (int i = 0; i < GlobalDefines.NUMBER_OF_COLS; ++i)
            {
                for (int j = 0; j < GlobalDefines.NUMBER_OF_ROWS; ++j)
                {
                    m_ElementsHistory[m_HistoryIndex, i, j] = m_Elements[i, j].Clone();
                }
            }
            ++m_HistoryIndex;
        }
        else
        {
            // When full, slots 1 to 4 move down one place and the oldest drops out. The current
            // board then goes into slot m_HistoryIndex - 1, and the index itself stays put.
            for (int i = 0; i < 4; ++i)
            {
                for (int j = 0; j < GlobalDefines.NUMBER_OF_COLS; ++j)
                {
                    for (int k = 0; k < GlobalDefines.NUMBER_OF_ROWS; ++k)
                    {
                        m_ElementsHistory[i, j, k] = m_ElementsHistory[i + 1, j, k];
                    }
                }
            }

            for (int i = 0; i < GlobalDefines.NUMBER_OF_COLS; ++i)
            {
                for (int j = 0; j < GlobalDefines.NUMBER_OF_ROWS; ++j)
                {
                    m_ElementsHistory[m_HistoryIndex - 1, i, j] = m_Elements[i, j].Clone();
                }
            }
        }
    }

    // Deletes all three str8s o' da fiel' mate
    private void DeleteThreeMatches()
    {
        // Number of elements matched
        int numOfMatchedElements = 0;
        // Each cell found in a run adds one per direction, so a run of three adds 3, and the
        // totals are divided by 3 at the end. A run of four adds 4 and counts as one run, while a
        // run of six adds 6 and counts as two. An L made of two runs of three that share a corner
        // adds 3 + 3 and counts as two.
        int numSeventhMatched = 0;

        // Stores the m_Elements that need to be deleted (colums)
        bool[,] deleteCols = new bool[GlobalDefines.NUMBER_OF_COLS, GlobalDefines.NUMBER_OF_ROWS];

        // Stores the m_Elements that need to be deleted (rows)
        bool[,] deleteRows = new bool[GlobalDefines.NUMBER_OF_COLS, GlobalDefines.NUMBER_OF_ROWS];

        // Bomb additional info
        bool rowShouldBeBombRed = false;
        // Set when a dynamite of that colour is in a run; after the scan, every plain element of
        // the matching kind on the whole board is marked as well.
        bool rowShouldBeBombGreen = false;
        bool rowShouldBeBombBlue = false;
        bool rowShouldBeBombYellow = false;

        // Reset arrays
        for (int i = 0; i < GlobalDefines.NUMBER_OF_COLS; ++i)
        {
            for (int j = 0; j < GlobalDefines.NUMBER_OF_ROWS; ++j)
            {
                // deleteCols marks cells that will explode; deleteRows marks cells a fuse touches,
                // which become purple diamonds unless they also explode. New bool arrays already
                // start false in C#.
                deleteCols[i, j] = false;
                deleteRows[i, j] = false;
            }
        }

        // Check for three consecutive m_Elements
        for (int i = 0; i < GlobalDefines.NUMBER_OF_COLS; ++i)
        {
            // Every resting cell that is not empty, a rock or a padlock is tried as the centre of
            // a run, first along its row and then along its column.
            for (int j = 0; j < GlobalDefines.NUMBER_OF_ROWS; ++j)
            {
                // Adjacent matched elements (including origin)
                int adjacentElements = 1;

                // Is the Element energized?
                if (m_Elements[i, j].GetElementType() != IngameElement.ELEM_IDX_NONE &&
                    m_Elements[i, j].GetElementType() != IngameElement.ELEM_IDX_ROCK &&
                    m_Elements[i, j].GetElementType() != IngameElement.ELEM_IDX_PADLOCK &&
                    m_Elements[i, j].IsResting() == true)
                {
                    // Remark for vertical search
                    bool[] vRemark = { false, false, true, false, false };

                    // Search in x-direction (negative)
                    for (int k = 1; k < 3; ++k)
                    {
                        // Don't leave the array boundaries
                        if (i - k >= 0)
                        {
                            // Are the m_Elements also resting
                            if (m_Elements[i - k, j].IsResting() == true &&
                                m_Elements[i - k, j].GetElementType() != IngameElement.ELEM_IDX_NONE &&
                                m_Elements[i - k, j].GetElementType() == m_Elements[i, j].GetElementType())
                            {
                                // They are fine, count
                                vRemark[2 - k] = true;
                                // vRemark holds five flags for columns i - 2 to i + 2, with the
                                // centre at index 2, and a left neighbour at distance k sets index
                                // 2 - k. For example, matches at i - 1 and i + 1 give false, true,
                                // true, true, false. Only resting cells of the same type count,
                                // and each side stops at its first unsuitable cell.
                                ++adjacentElements;
                            }
                            else
                            {
                                // If one is not suitable, we're done
                                k = 100;
                            }
                        }

                    }
                    // Search in x-direction (positive)
                    for (int k = 1; k < 3; ++k)
                    {
                        // Don't leave the array boundaries
                        if (i + k < GlobalDefines.NUMBER_OF_COLS)
                        {
                            // Are the m_Elements also resting
                            if (m_Elements[i + k, j].IsResting() == true &&
                                m_Elements[i + k, j].GetElementType() != IngameElement.ELEM_IDX_NONE &&
                                m_Elements[i + k, j].GetElementType() == m_Elements[i, j].GetElementType())
                            {
                                // Right neighbours set index 2 + k. The count is the centre plus
                                // up to two on each side, so at most 5.
                                ++adjacentElements;
                                vRemark[2 + k] = true;
                            }
                            else
                            {
                                // If one is not suitable, we're done
                                k = 100;
                            }
                        }

                    }


                    // Remark for horizontal search 
                    if (adjacentElements >= 3)
                    {
                        // Only a centre that sees three or more in a row counts. Every cell of a
                        // run finds the run from its own position, so the marking below, done once
                        // per centre, covers the whole run between them.
                        ++numOfMatchedElements;
                        if (m_Elements[i, j].GetElementType() == IngameElement.ELEM_IDX_GREY_PENTAGON)
                        {
                            ++numSeventhMatched;
                        }

                        // Deal with the energized element (bomb, fuse, 7th, etc)

                        // Normal
                        if (m_Elements[i, j].GetElementType() == IngameElement.ELEM_IDX_BLUE_SQUARE ||
                            m_Elements[i, j].GetElementType() == IngameElement.ELEM_IDX_GREEN_SPHERE ||
                            m_Elements[i, j].GetElementType() == IngameElement.ELEM_IDX_PURPLE_DIAMOND ||
                            m_Elements[i, j].GetElementType() == IngameElement.ELEM_IDX_BRONZE_TRIANGLE ||
                            m_Elements[i, j].GetElementType() == IngameElement.ELEM_IDX_GOLD_BAR ||
                            m_Elements[i, j].GetElementType() == IngameElement.ELEM_IDX_RED_OCTAGON ||
                            m_Elements[i, j].GetElementType() == IngameElement.ELEM_IDX_GREY_PENTAGON ||
                            m_Elements[i, j].GetElementType() == IngameElement.ELEM_IDX_STOPWATCH)
                        {
                            // Add this matched element
                            for (int k = 0; k < 5; ++k)
                            {
                                // Index k maps to column i - 2 + k; the bounds checks repeat the
                                // grid limits that the scan already kept.
                                if (i - 2 + k >= 0 && vRemark[k] && i - 2 + k <= 10)
                                {
                                    deleteCols[i - 2 + k, j] = true;
                                }
                            }
                        }

                        // Bomb
                        if (m_Elements[i, j].GetElementType() == IngameElement.ELEM_IDX_BOMB)
                        {
                            // Add this matched element
                            for (int k = 0; k < 5; ++k)
                            {
                                // A bomb run marks the 3 by 3 block around each run cell, skipping
                                // padlocks. For example, bombs at columns 3 to 5 of row 4 mark
                                // columns 2 to 6 of rows 3 to 5: fifteen cells, less any padlocks.
                                // Cells that would fall off the grid are skipped by the row and
                                // column checks.
                                if (i - 2 + k >= 0 && vRemark[k] && i - 2 + k <= 10)
                                {
                                    if (j - 1 >= 0)
                                    {
                                        if (i - 2 + k - 1 >= 0 && m_Elements[i - 2 + k - 1, j - 1].GetElementType() != IngameElement.ELEM_IDX_PADLOCK)
                                        {
                                            deleteCols[i - 2 + k - 1, j - 1] = true;
                                        }
                                        if (m_Elements[i - 2 + k, j - 1].GetElementType() != IngameElement.ELEM_IDX_PADLOCK)
                                        {
                                            deleteCols[i - 2 + k, j - 1] = true;
                                        }
                                        if (i - 2 + k + 1 <= 10 && m_Elements[i - 2 + k + 1, j - 1].GetElementType() != IngameElement.ELEM_IDX_PADLOCK)
                                        {
                                            deleteCols[i - 2 + k + 1, j - 1] = true;
                                        }
                                    }
                                    if (i - 2 + k - 1 >= 0 && m_Elements[i - 2 + k - 1, j].GetElementType() != IngameElement.ELEM_IDX_PADLOCK)
                                    {
                                        deleteCols[i - 2 + k - 1, j] = true;
                                    }
                                    if (m_Elements[i - 2 + k, j].GetElementType() != IngameElement.ELEM_IDX_PADLOCK)
                                    {
                                        deleteCols[i - 2 + k, j] = true;
                                    }
                                    if (i - 2 + k + 1 <= 10 && m_Elements[i - 2 + k + 1, j].GetElementType() != IngameElement.ELEM_IDX_PADLOCK)
                                    {
                                        deleteCols[i - 2 + k + 1, j] = true;
                                    }
                                    if (j + 1 <= 8)
                                    {
                                        if (i - 2 + k - 1 >= 0 && m_Elements[i - 2 + k - 1, j + 1].GetElementType() != IngameElement.ELEM_IDX_PADLOCK)
                                        {
                                            deleteCols[i - 2 + k - 1, j + 1] = true;
                                        }
                                        if (m_Elements[i - 2 + k, j + 1].GetElementType() != IngameElement.ELEM_IDX_PADLOCK)
                                        {
                                            deleteCols[i - 2 + k, j + 1] = true;
                                        }
                                        if (i - 2 + k + 1 <= 10 && m_Elements[i - 2 + k + 1, j + 1].GetElementType() != IngameElement.ELEM_IDX_PADLOCK)
                                        {
                                            deleteCols[i - 2 + k + 1, j + 1] = true;
                                        }
                                    }
                                }
                            }
                        }

                        // Fuse
                        if (m_Elements[i, j].GetElementType() == IngameElement.ELEM_IDX_FUSE)
                        {
                            // Clear Row
                            for (int k = 0; k < 5; ++k)
                            {
                                // A fuse run puts the four orthogonal neighbours of each run cell
                                // into deleteRows and the run cell itself into deleteCols.
                                // Neighbours that do not also explode are turned into purple
                                // diamonds later.
                                if (i - 2 + k >= 0 && vRemark[k] && i - 2 + k <= 10)
                                {
                                    // Clear
                                    if (j - 1 >= 0)
                                    {
                                        deleteRows[i - 2 + k, j - 1] = true;
                                    }
                                    if (i - 2 + k - 1 >= 0)
                                    {
                                        deleteRows[i - 2 + k - 1, j] = true;
                                    }
                                    if (i - 2 + k + 1 <= 10)
                                    {
                                        deleteRows[i - 2 + k + 1, j] = true;
                                    }
                                    if (j + 1 <= 8)
                                    {
                                        deleteRows[i - 2 + k, j + 1] = true;
                                    }
                                }

                                if (i - 2 + k >= 0 && vRemark[k] && i - 2 + k <= 10)
                                {
                                    deleteCols[i - 2 + k, j] = true;
                                }
                            }
                        }

                        // Key
                        if (m_Elements[i, j].GetElementType() == IngameElement.ELEM_IDX_KEY)
                        {
                            // A key run explodes its own cells and every padlock in the 3 by 3
                            // block around each of them; bombs skip padlocks, but keys target
                            // them.
                            for (int k = 0; k < 5; ++k)
                            {
                                if (i - 2 + k >= 0 && vRemark[k] && i - 2 + k <= 10)
                                {
                                    // Open all padlocks around the matched key
                                    for (int dx = -1; dx <= 1; ++dx)
                                    {
                                        for (int dy = -1; dy <= 1; ++dy)
                                        {
                                            int lockCol = i - 2 + k + dx;
                                            int lockRow = j + dy;
                                            if (lockCol >= 0 && lockCol <= 10 && lockRow >= 0 && lockRow <= 8 &&
                                                m_Elements[lockCol, lockRow].GetElementType() == IngameElement.ELEM_IDX_PADLOCK)
                                            {
                                                deleteCols[lockCol, lockRow] = true;
                                            }
                                        }
                                    }

                                    deleteCols[i - 2 + k, j] = true;
                                }
                            }
                        }

                        // Glowing red
                        if (m_Elements[i, j].GetElementType() == IngameElement.ELEM_IDX_GLOWING_RED)
                        {
                            // Clear Row
                            for (int k = 0; k < GlobalDefines.NUMBER_OF_COLS; ++k)
                            {
                                // A glowing red run marks its whole row, whatever else is in it,
                                // including padlocks and rocks.
                                deleteCols[k, j] = true;
                            }
                        }

                        // Dynamite red
                        if (m_Elements[i, j].GetElementType() == IngameElement.ELEM_IDX_DYNAMITE_RED)
                        {
                            // Clear
                            for (int k = 0; k < 5; ++k)
                            {
                                // Dynamite explodes only its own run here; the colour-wide
                                // clearing happens after the scan.
                                if (i - 2 + k >= 0 && vRemark[k] && i - 2 + k <= 10)
                                {
                                    deleteCols[i - 2 + k, j] = true;
                                }
                            }
                            // Also all RED elements on the board
                            rowShouldBeBombRed = true;
                        }

                        // Dynamite green
                        if (m_Elements[i, j].GetElementType() == IngameElement.ELEM_IDX_DYNAMITE_GREEN)
                        {
                            // Clear
                            for (int k = 0; k < 5; ++k)
                            {
                                if (i - 2 + k >= 0 && vRemark[k] && i - 2 + k <= 10)
                                {
                                    deleteCols[i - 2 + k, j] = true;
                                }
                            }
                            // Also all GREEN elements on the board
                            rowShouldBeBombGreen = true;
                        }

                        // Dynamite blue
                        if (m_Elements[i, j].GetElementType() == IngameElement.ELEM_IDX_DYNAMITE_BLUE)
                        {
                            // Clear
                            for (int k = 0; k < 5; ++k)
                            {
                                if (i - 2 + k >= 0 && vRemark[k] && i - 2 + k <= 10)
                                {
                                    deleteCols[i - 2 + k, j] = true;
                                }
                            }
                            // Also all BLUE elements on the board
                            rowShouldBeBombBlue = true;
                        }
                        
                        // Dynamite yellow
                        if (m_Elements[i, j].GetElementType() == IngameElement.ELEM_IDX_DYNAMITE_YELLOW)
                        {
                            // Clear
                            for (int k = 0; k < 5; ++k)
                            {
                                if (i - 2 + k >= 0 && vRemark[k] && i - 2 + k <= 10)
                                {
                                    deleteCols[i - 2 + k, j] = true;
                                }
                            }
                            // Also all YELLOW elements on the board
                            rowShouldBeBombYellow = true;
                        }
                    }

                    // Horizontal search in y-direction (negative)
                    // Remark for vertical search
                    bool[] hRemark = { false, false, true, false, false };
                    // The vertical test reuses the counter and mirrors the horizontal one: hRemark
                    // index 2 - k is k rows below, and 2 + k is k rows above.
                    adjacentElements = 1;
                    for (int k = 1; k < 3; ++k)
                    {
                        // Don't leave the array boundaries
                        if (j - k >= 0)
                        {
                            // Are the m_Elements also resting
                            if (m_Elements[i, j - k].IsResting() == true &&
                                m_Elements[i, j - k].GetElementType() != IngameElement.ELEM_IDX_NONE &&
                                m_Elements[i, j - k].GetElementType() == m_Elements[i, j].GetElementType())
                            {
                                // They are fine, count
                                hRemark[2 - k] = true;
                                ++adjacentElements;
                            }
                            else
                            {
                                // If one is not suitable, we're done
                                k = 100;
                            }
                        }

                    }

                    // Horizontal search in y-direction (positive)
                    for (int k = 1; k < 3; ++k)
                    {
                        // Don't leave the array boundaries
                        if (j + k < GlobalDefines.NUMBER_OF_ROWS)
                        {
                            // Are the m_Elements also resting
                            if (m_Elements[i, j + k].IsResting() == true &&
                                m_Elements[i, j + k].GetElementType() != IngameElement.ELEM_IDX_NONE &&
                                m_Elements[i, j + k].GetElementType() == m_Elements[i, j].GetElementType())
                            {
                                ++adjacentElements;
                                hRemark[2 + k] = true;
                            }
                            else
                            {
                                // If one is not suitable, we're done
                                k = 100;
                            }
                        }

                    }

                    // Remark for deletion
                    if (adjacentElements >= 3)
                    {
                        // A cell that lies in both a horizontal and a vertical run is counted in
                        // both passes, which is how crossing runs count as two.
                        ++numOfMatchedElements;
                        if (m_Elements[i, j].GetElementType() == IngameElement.ELEM_IDX_GREY_PENTAGON)
                        {
                            ++numSeventhMatched;
                        }

                        // Deal with the energized element (bomb, fuse, 7th, etc)

                        // Normal
                        if (m_Elements[i, j].GetElementType() == IngameElement.ELEM_IDX_BLUE_SQUARE ||
                            m_Elements[i, j].GetElementType() == IngameElement.ELEM_IDX_GREEN_SPHERE ||
                            m_Elements[i, j].GetElementType() == IngameElement.ELEM_IDX_PURPLE_DIAMOND ||
                            m_Elements[i, j].GetElementType() == IngameElement.ELEM_IDX_BRONZE_TRIANGLE ||
                            m_Elements[i, j].GetElementType() == IngameElement.ELEM_IDX_GOLD_BAR ||
                            m_Elements[i, j].GetElementType() == IngameElement.ELEM_IDX_RED_OCTAGON ||
                            m_Elements[i, j].GetElementType() == IngameElement.ELEM_IDX_GREY_PENTAGON ||
                            m_Elements[i, j].GetElementType() == IngameElement.ELEM_IDX_STOPWATCH)
                        {
                            // Add this matched element
                            for (int k = 0; k < 5; ++k)
                            {
                                // Index k maps to row j - 2 + k.
                                if (j - 2 + k >= 0 && hRemark[k] && j - 2 + k <= 8)
                                {
                                    deleteCols[i, j - 2 + k] = true;
                                }
                            }
                        }

                        // Bomb
                        if (m_Elements[i, j].GetElementType() == IngameElement.ELEM_IDX_BOMB)
                        {
                            // Add this matched element
                            for (int k = 0; k < 5; ++k)
                            {
                                // The same 3 by 3 bomb blast as above, centred on each cell of the
                                // vertical run.
                                if (j - 2 + k >= 0 && hRemark[k] && j - 2 + k <= 8)
                                {
                                    if (j - 2 + k - 1 >= 0)
                                    {
                                        if (i - 1 >= 0 && m_Elements[i - 1, j - 2 + k - 1].GetElementType() != IngameElement.ELEM_IDX_PADLOCK)
                                        {
                                            deleteCols[i - 1, j - 2 + k - 1] = true;
                                        }
                                        if (m_Elements[i, j - 2 + k - 1].GetElementType() != IngameElement.ELEM_IDX_PADLOCK)
                                        {
                                            deleteCols[i, j - 2 + k - 1] = true;
                                        }
                                        if (i + 1 <= 10 && m_Elements[i + 1, j - 2 + k - 1].GetElementType() != IngameElement.ELEM_IDX_PADLOCK)
                                        {
                                            deleteCols[i + 1, j - 2 + k - 1] = true;
                                        }
                                    }
                                    if (i - 1 >= 0 && m_Elements[i - 1, j - 2 + k].GetElementType() != IngameElement.ELEM_IDX_PADLOCK)
                                    {
                                        deleteCols[i - 1, j - 2 + k] = true;
                                    }
                                    if (m_Elements[i, j - 2 + k].GetElementType() != IngameElement.ELEM_IDX_PADLOCK)
                                    {
                                        deleteCols[i, j - 2 + k] = true;
                                    }
                                    if (i + 1 <= 10 && m_Elements[i + 1, j - 2 + k].GetElementType() != IngameElement.ELEM_IDX_PADLOCK)
                                    {
                                        deleteCols[i + 1, j - 2 + k] = true;
                                    }
                                    if (j - 2 + k + 1 <= 8)
                                    {
                                        if (i - 1 >= 0 && m_Elements[i - 1, j - 2 + k + 1].GetElementType() != IngameElement.ELEM_IDX_PADLOCK)
                                        {
                                            deleteCols[i - 1, j - 2 + k + 1] = true;
                                        }
                                        if (m_Elements[i, j - 2 + k + 1].GetElementType() != IngameElement.ELEM_IDX_PADLOCK)
                                        {
                                            deleteCols[i, j - 2 + k + 1] = true;
                                        }
                                        if (i + 1 <= 10 && m_Elements[i + 1, j - 2 + k + 1].GetElementType() != IngameElement.ELEM_IDX_PADLOCK)
                                        {
                                            deleteCols[i + 1, j - 2 + k + 1] = true;
                                        }
                                    }
                                }
                            }
                        }

                        // Fuse
                        if (m_Elements[i, j].GetElementType() == IngameElement.ELEM_IDX_FUSE)
                        {
                            // Clear Column
                            for (int k = 0; k < 5; ++k)
                            {
                                // Vertical fuse runs touch the same four neighbours of each run
                                // cell.
                                if (j - 2 + k >= 0 && hRemark[k] && j - 2 + k <= 8)
                                {
                                    // Clear
                                    if (j - 2 + k - 1 >= 0)
                                    {
                                        deleteRows[i, j - 2 + k - 1] = true;
                                    }
                                    if (i - 1 >= 0)
                                    {
                                        deleteRows[i - 1, j - 2 + k] = true;
                                    }
                                    if (i + 1 <= 10)
                                    {
                                        deleteRows[i + 1, j - 2 + k] = true;
                                    }
                                    if (j - 2 + k + 1 <= 8)
                                    {
                                        deleteRows[i, j - 2 + k + 1] = true;
                                    }
                                }

                                if (j - 2 + k >= 0 && hRemark[k] && j - 2 + k <= 8)
                                {
                                    deleteCols[i, j - 2 + k] = true;
                                }
                            }
                        }

                        // Key
                        if (m_Elements[i, j].GetElementType() == IngameElement.ELEM_IDX_KEY)
                        {
                            // Key opening for a vertical run, with the 3 by 3 padlock search
                            // centred on each run cell.
                            for (int k = 0; k < 5; ++k)
                            {
                                if (j - 2 + k >= 0 && hRemark[k] && j - 2 + k <= 8)
                                {
                                    // Open all padlocks around the matched key
                                    for (int dx = -1; dx <= 1; ++dx)
                                    {
                                        for (int dy = -1; dy <= 1; ++dy)
                                        {
                                            int lockCol = i + dx;
                                            int lockRow = j - 2 + k + dy;
                                            if (lockCol >= 0 && lockCol <= 10 && lockRow >= 0 && lockRow <= 8 &&
                                                m_Elements[lockCol, lockRow].GetElementType() == IngameElement.ELEM_IDX_PADLOCK)
                                            {
                                                deleteCols[lockCol, lockRow] = true;
                                            }
                                        }
                                    }

                                    deleteCols[i, j - 2 + k] = true;
                                }
                            }
                        }

                        // Glowing red
                        if (m_Elements[i, j].GetElementType() == IngameElement.ELEM_IDX_GLOWING_RED)
                        {
                            // Clear Column
                            for (int k = 0; k < GlobalDefines.NUMBER_OF_ROWS; ++k)
                            {
                                // A vertical glowing red run clears the whole column i.
                                deleteCols[i, k] = true;
                            }
                        }

                        // Dynamite
                        if (m_Elements[i, j].GetElementType() == IngameElement.ELEM_IDX_DYNAMITE_RED)
                        {
                            // Clear
                            for (int k = 0; k < 5; ++k)
                            {
                                // As in the horizontal pass, dynamite explodes its own run and
                                // raises its colour flag.
                                if (j - 2 + k >= 0 && hRemark[k] && j - 2 + k <= 8)
                                {
                                    deleteCols[i, j - 2 + k] = true;
                                }
                            }
                            // Also all RED elements on the board
                            rowShouldBeBombRed = true;
                        }

                        // Dynamite
                        if (m_Elements[i, j].GetElementType() == IngameElement.ELEM_IDX_DYNAMITE_GREEN)
                        {
                            // Clear
                            for (int k = 0; k < 5; ++k)
                            {
                                if (j - 2 + k >= 0 && hRemark[k] && j - 2 + k <= 8)
                                {
                                    deleteCols[i, j - 2 + k] = true;
                                }
                            }
                            // Also all GREEN elements on the board
                            rowShouldBeBombGreen = true;
                        }

                        // Dynamite
                        if (m_Elements[i, j].GetElementType() == IngameElement.ELEM_IDX_DYNAMITE_BLUE)
                        {
                            // Clear
                            for (int k = 0; k < 5; ++k)
                            {
                                if (j - 2 + k >= 0 && hRemark[k] && j - 2 + k <= 8)
                                {
                                    deleteCols[i, j - 2 + k] = true;
                                }
                            }
                            // Also all BLUE elements on the board
                            rowShouldBeBombBlue = true;
                        }

                        // Dynamite
                        if (m_Elements[i, j].GetElementType() == IngameElement.ELEM_IDX_DYNAMITE_YELLOW)
                        {
                            // Clear
                            for (int k = 0; k < 5; ++k)
                            {
                                if (j - 2 + k >= 0 && hRemark[k] && j - 2 + k <= 8)
                                {
                                    deleteCols[i, j - 2 + k] = true;
                                }
                            }
                            // Also all YELLOW elements on the board
                            rowShouldBeBombYellow = true;
                        }
                    }
                }
            }
        }

        // Special Treatment for Bomb special elements
        for (int i = 0; i < GlobalDefines.NUMBER_OF_COLS; ++i)
        {
            // Colour-wide clearing: blue dynamite takes every blue square, green every green
            // sphere, red every red octagon and yellow every gold bar, wherever they are.
            for (int j = 0; j < GlobalDefines.NUMBER_OF_ROWS; ++j)
            {
                // Dynamite-Combo (Blue)
                if (rowShouldBeBombBlue)
                {
                    if (m_Elements[i, j].GetElementType() == IngameElement.ELEM_IDX_BLUE_SQUARE)
                    {
                        deleteCols[i, j] = true;
                    }
                }

                // Dynamite-Combo (Green)
                if (rowShouldBeBombGreen)
                {
                    if (m_Elements[i, j].GetElementType() == IngameElement.ELEM_IDX_GREEN_SPHERE)
                    {
                        deleteCols[i, j] = true;
                    }
                }

                // Dynamite-Combo (Red)
                if (rowShouldBeBombRed)
                {
                    if (m_Elements[i, j].GetElementType() == IngameElement.ELEM_IDX_RED_OCTAGON)
                    {
                        deleteCols[i, j] = true;
                    }
                }

                // Dynamite-Combo (Yellow)
                if (rowShouldBeBombYellow)
                {
                    if (m_Elements[i, j].GetElementType() == IngameElement.ELEM_IDX_GOLD_BAR)
                    {
                        deleteCols[i, j] = true;
                    }
                }
            }
        }

        // Play the explosion sound only once
        bool boom = false;

        // Now delete all marked m_Elements
        for (int i = 0; i < GlobalDefines.NUMBER_OF_COLS; ++i)
        {
            for (int j = 0; j < GlobalDefines.NUMBER_OF_ROWS; ++j)
            {
                // Walks each column from the bottom up. Marked cells explode; the others may be
                // recoloured by a fuse and are moved down past any exploded cells below them.
                if (deleteCols[i, j] == true)
                {
                    // Each exploding stopwatch adds time before its element is told to explode.
                    if (m_Elements[i, j].GetElementType() == IngameElement.ELEM_IDX_STOPWATCH)
                    {
                        AddOneStopWatchToTime();
                    }
                    // Delete white tile
                    if (m_CurrentGameMode.HasBack())
                    {
                        // An explosion clears the white tile under it in modes that have tiles;
                        // objective 10 finishes when none remain.
                        m_WhiteTiles[i, j] = false;
                    }
                    // The exploded element stays in its slot until a falling element or a spawn
                    // overwrites the reference in the steps below.
                    m_Elements[i, j].Explode();
                    // Only the first explosion of the pass plays a sound, chosen from two with
                    // even odds.
                    if (boom == false)
                    {
                        // Boom
                        if (UnityEngine.Random.value > 0.5f)
                        {
                            m_GameManager.GetSoundManager().FireSound("Sounds/Explode_0");
                        }
                        else
                        {
                            m_GameManager.GetSoundManager().FireSound("Sounds/Explode_1");
                        }
                        boom = true;
                    }
                }

                // Overlap energized tokens
                else
                {
                    // Overlap rows by fuse
                    if (deleteRows[i, j] && m_Elements[i, j].GetElementType() != IngameElement.ELEM_IDX_NONE)
                    {
                        // Fuse-touched cells that survive become purple diamonds; empty cells are
                        // left alone.
                        m_Elements[i, j].SetElementType(IngameElement.ELEM_IDX_PURPLE_DIAMOND);
                        RefreshSprite(i, j, IngameElement.ELEM_IDX_PURPLE_DIAMOND);
                    }

                    // Remodel the m_Elements (Normal)
                    int amountDeletedUnderneath = 0;
                    // Counts exploded cells below this one in its column, and the element drops by
                    // that many. For example, if rows 1 and 2 exploded, the element at row 4 moves
                    // to row 2 and falls 2 rows, while row 0 stays. Rows are visited upward, so
                    // the target slot has already been vacated or held an exploded element.
                    for (int k = j - 1; k >= 0; --k)
                    {
                        if (deleteCols[i, k])
                        {
                            ++amountDeletedUnderneath;
                        }
                    }

                    // If any are deleted, change the clone
                    if (amountDeletedUnderneath > 0)
                    {
                        // The old slot keeps its reference until a higher element or a spawn takes
                        // it.
                        m_Elements[i, j - amountDeletedUnderneath] = m_Elements[i, j];
                        m_Elements[i, j - amountDeletedUnderneath].StartFallingDown(amountDeletedUnderneath);
                    }
                }
            }
        }

        // Spawn new m_Elements
        for (int i = 0; i < GlobalDefines.NUMBER_OF_COLS; ++i)
        {
            // Each column gets as many new elements as it lost, filling the top cells 8, 7 and so
            // on, and all of them fall the same distance. For example, with two exploded in a
            // column, spawns go to rows 8 and 7, are placed two rows above their cells, and fall
            // two rows.
            int amountDeleted = 0;
            for (int j = 0; j < GlobalDefines.NUMBER_OF_ROWS; ++j)
            {
                if (deleteCols[i, j] == true)
                {
                    ++amountDeleted;
                }
            }
            if (amountDeleted > 0)
            {
                for (int k = 0; k < amountDeleted; ++k)
                {
                    SpawnNewElement(i, 8 - k, amountDeleted);
                    m_Elements[i, 8 - k].StartFallingDown(amountDeleted);
                }
            }
        }

        // Update infos
        m_MatchedElements += numOfMatchedElements / 3;
        // Integer division turns cell counts into runs; for example, 8 counted cells give 2, and
        // leftover counts from longer runs are dropped.
        m_MatchedElementsInLastMove += numOfMatchedElements / 3;
        // Pentagon runs use the same division by 3.
        m_Matched7thElements += numSeventhMatched / 3;
        // Recounting here keeps the objectives in step with the new board as soon as the pass
        // ends.
        UpdateNumberOfElements();

        if (m_CurrentGameMode.HasBack())
        {
            // Shows only the white tiles that are still set, hiding those cleared above.
            UpdateWhiteTiles();
        }

        // The move search runs on the new layout; its answer decides whether input continues and
        // whether the no-move reshuffle fires.
        UpdateElementsThatMayBeSwapped();

        // Reset hint
        ResetHint();
    }

    /// <summary>
    /// Searches for any single swap that would make a run and stops at the first one found. It
    /// checks each window of three consecutive cells along every row and every column. If two of
    /// the three usable cells share a type, an element of that type next to the odd cell, or just
    /// beyond the window when the odd cell is at an end, completes a run. The cell found goes into
    /// the hint fields, and the return value equals the new m_ElementSwappingPossible.
    /// </summary>
    bool UpdateElementsThatMayBeSwapped()
    {
        // Horizontal search
        for (int i = 0; i < GlobalDefines.NUMBER_OF_COLS; ++i)
        {
            for (int j = 0; j < GlobalDefines.NUMBER_OF_ROWS; ++j)
            {
                // We search in + x direction
                if (i + 2 <= 10)
                {
                    // Check if two are the same
                    ArrayList twoSameElements = new ArrayList();
                    // twoSameElements collects the types seen so far in the window, so meeting a
                    // type already in it means two of the three match. Empty, rock and padlock
                    // cells are never added.
                    for (int k = 0; k < 3; ++k)
                    {
                        // Check if the index is regular
                        if (m_Elements[i + k, j].GetElementType() != IngameElement.ELEM_IDX_NONE &&
                            m_Elements[i + k, j].GetElementType() != IngameElement.ELEM_IDX_ROCK &&
                            m_Elements[i + k, j].GetElementType() != IngameElement.ELEM_IDX_PADLOCK)
                        {
                            if (twoSameElements.Contains(m_Elements[i + k, j].GetElementType()))
                            {
                                // If we have elements of same index search for a fitting partner
                                for (int l = 0; l < 3; ++l)
                                {
                                    // Cell l is the odd one out, and a same-typed element above or
                                    // below it completes the run when swapped in. For example, if
                                    // row 4, columns 2 to 4 hold A, B, A and (3, 3) is A, the hint
                                    // points at (3, 3), whose swap with (3, 4) makes A A A.
                                    if (m_Elements[i + l, j].GetElementType() != m_Elements[i + k, j].GetElementType())
                                    {
                                        if (j > 0 && m_Elements[i + l, j - 1].GetElementType() == m_Elements[i + k, j].GetElementType())
                                        {
                                            m_ElementMayBeSwapped_X = i + l;
                                            m_ElementMayBeSwapped_Y = j - 1;
                                            m_ElementSwappingPossible = true;
                                            return true;
                                        }
                                        if (j < 8 && m_Elements[i + l, j + 1].GetElementType() == m_Elements[i + k, j].GetElementType())
                                        {
                                            m_ElementMayBeSwapped_X = i + l;
                                            m_ElementMayBeSwapped_Y = j + 1;
                                            m_ElementSwappingPossible = true;
                                            return true;
                                        }
                                        // End checks: when the odd cell is first in the window,
                                        // the element just before the window can slide in. For
                                        // example, B, A, A at columns 2 to 4 with A at column 1
                                        // gives a run at columns 2 to 4.
                                        if (l == 0 && i > 0 && m_Elements[i - 1, j].GetElementType() == m_Elements[i + k, j].GetElementType())
                                        {
                                            m_ElementMayBeSwapped_X = i - 1;
                                            m_ElementMayBeSwapped_Y = j;
                                            m_ElementSwappingPossible = true;
                                            return true;
                                        }
                                        // i < 8 keeps i + 3 at column 10 at most.
                                        if (l == 2 && i < 8 && m_Elements[i + 3, j].GetElementType() == m_Elements[i + k, j].GetElementType())
                                        {
                                            m_ElementMayBeSwapped_X = i + 3;
                                            m_ElementMayBeSwapped_Y = j;
                                            m_ElementSwappingPossible = true;
                                            return true;
                                        }
                                    }
                                }
                            }
                            twoSameElements.Add(m_Elements[i + k, j].GetElementType());
                        }
                    }
                }

                // We search in + y direction
                if (j + 2 <= 8)
                {
                    // Check if two are the same
                    ArrayList twoSameElements = new ArrayList();
                    for (int k = 0; k < 3; ++k)
                    {
                        // Check if the index is regular
                        if (m_Elements[i, j + k].GetElementType() != IngameElement.ELEM_IDX_NONE &&
                            m_Elements[i, j + k].GetElementType() != IngameElement.ELEM_IDX_ROCK &&
                            m_Elements[i, j + k].GetElementType() != IngameElement.ELEM_IDX_PADLOCK)
                        {
                            if (twoSameElements.Contains(m_Elements[i, j + k].GetElementType()))
                            {
                                // If we have elements of same index search for a fitting partner
                                for (int l = 0; l < 3; ++l)
                                {
                                    if (m_Elements[i, j + l].GetElementType() != m_Elements[i, j + k].GetElementType())
                                    {
                                        // The vertical window mirrors this, checking left and
                                        // right of the odd cell and below or above the window
                                        // ends.
                                        if (i > 0 && m_Elements[i - 1, j + l].GetElementType() == m_Elements[i, j + k].GetElementType())
                                        {
                                            m_ElementMayBeSwapped_X = i - 1;
                                            m_ElementMayBeSwapped_Y = j + l;
                                            m_ElementSwappingPossible = true;
                                            return true;
                                        }
                                        if (i < 10 && m_Elements[i + 1, j + l].GetElementType() == m_Elements[i, j + k].GetElementType())
                                        {
                                            m_ElementMayBeSwapped_X = i + 1;
                                            m_ElementMayBeSwapped_Y = j + l;
                                            m_ElementSwappingPossible = true;
                                            return true;
                                        }
                                        if (l == 0 && j > 0 && m_Elements[i, j - 1].GetElementType() == m_Elements[i, j + k].GetElementType())
                                        {
                                            m_ElementMayBeSwapped_X = i;
                                            m_ElementMayBeSwapped_Y = j - 1;
                                            m_ElementSwappingPossible = true;
                                            return true;
                                        }
                                        // j < 6 keeps j + 3 at row 8 at most.
                                        if (l == 2 && j < 6 && m_Elements[i, j + 3].GetElementType() == m_Elements[i, j + k].GetElementType())
                                        {
                                            m_ElementMayBeSwapped_X = i;
                                            m_ElementMayBeSwapped_Y = j + 3;
                                            m_ElementSwappingPossible = true;
                                            return true;
                                        }
                                    }
                                }
                            }
                            twoSameElements.Add(m_Elements[i, j + k].GetElementType());
                        }
                    }
                }
            }
        }

        // No window produced a move, so input stops in Update and modes without undo or reset
        // reshuffle after the idle delay.
        m_ElementSwappingPossible = false;
        return false;
    }

    /// <summary>
    /// Moves the countdown start later by TIME_INC_PER_STOPWATCH, then clamps it to now so the bar
    /// cannot pass full. For example, with 10 s used and a 15 s bonus, the start would pass now, so
    /// it is set to now and the full limit is available again.
    /// </summary>
    void AddOneStopWatchToTime()
    {
        m_TimeBarStartTime += GlobalDefines.TIME_INC_PER_STOPWATCH;
        if ( m_TimeBarStartTime > Time.time )
        {
            m_TimeBarStartTime = Time.time;
        }
    }

    /// <summary>
    /// Clears the run counters and the undo history for a new board. CreateField calls it after the
    /// board is built and before the first snapshot, so that snapshot lands in slot 0.
    /// </summary>
    private void ResetField()
    {
        m_MatchedElements = 0;
        m_Matched7thElements = 0;
        UpdateNumberOfElements();


        m_HistoryIndex = 0;
    }

    /// <summary>
    /// Fills every cell with a fresh element object of the none type at its grid position, marked
    /// resting and without a white tile; CreateFieldRandom and CreateFieldFromFile then set the
    /// types. Objects already in the grid are not destroyed here, and MakeReset destroys the old
    /// ones before calling CreateField.
    /// </summary>
    private void InitiateElements()
    {
        for (int i = 0; i < GlobalDefines.NUMBER_OF_COLS; ++i)
        {
            for (int j = 0; j < GlobalDefines.NUMBER_OF_ROWS; ++j)
            {
                // Initiates elements, and sets the type to 0 (invisible)
                GameObject newElement = (GameObject)Instantiate(ElementPrefab);
                newElement.name = "Ingame_Element_" + i + "_" + j;
                newElement.transform.parent = IngameFrame.transform;
                newElement.transform.localPosition = new Vector3(GlobalDefines.FIRST_COL_X_POS + GlobalDefines.COL_SPACING * i, GlobalDefines.FIRST_ROW_Y_POS + GlobalDefines.ROW_SPACING * j, 0.001f * (i * j));
                newElement.GetComponent<IngameElement>().SetElementType(IngameElement.ELEM_IDX_NONE);
                m_Elements[i, j] = newElement.GetComponent<IngameElement>();
                m_ElementIsResting[i, j] = true;
                m_WhiteTiles[i, j] = false;
            }
        }
    }

    // Starts the ingame mode
    public void StartIngame()
    {
        // Needs SetGameMode first, since ResetTimeAndProgressBar reads the objective and the time
        // limit. It clears the session flags and hides the leftover texts.
        m_IsIngame = true;
        m_QuitIngame = false;
        m_IsPaused = false;
        m_HasResetted = false;

		ResetTimeAndProgressBar();
        m_NoMovesText.renderer.enabled = false;
        m_TimesUpText.renderer.enabled = false;

        // Starting the action clock now makes the hint, finish and reshuffle timers count from the
        // moment play begins.
        m_LastActionTime = Time.time;
    }

    public void EndIngame()
    {
        // Stops the frame loop and tells every element to StopExisting; the grid references
        // themselves are kept.
        m_IsIngame = false;

        // Stop falling
        for (int i = 0; i < GlobalDefines.NUMBER_OF_COLS; ++i)
        {
            for (int j = 0; j < GlobalDefines.NUMBER_OF_ROWS; ++j)
            {
                m_Elements[i, j].StopExisting();
            }
        }
    }

    public bool IsIngame()
    {
        return m_IsIngame;
    }

    // Sets time and progress bar on mode
    private void ResetTimeAndProgressBar()
    {
        // Point bar
        if ( m_CurrentGameMode.GetObjective() == 7)
        {
            // Objectives 7 and 8 show the point bar, counting runs of all types or pentagon runs;
            // every other objective hides it.
            m_PointBar.gameObject.renderer.enabled = true;
            m_PointBar.ChangePercentage(0);
            m_PointBarMode = POINTBAR_ALLMATCHES;
        }
        else if ( m_CurrentGameMode.GetObjective() == 8 )
        {
            m_PointBar.gameObject.renderer.enabled = true;
            m_PointBar.ChangePercentage(0);
            m_PointBarMode = POINTBAR_7THMATCHES;
        }
        else
        {
            m_PointBar.gameObject.renderer.enabled = false;
            m_PointBar.ChangePercentage(0);
            m_PointBarMode = POINTBAR_HIDDEN;
        }

        // Time bar
        if (m_CurrentGameMode.GetRemainingTime() != -1)
        {
            m_TimeBar.gameObject.renderer.enabled = true;
            m_TimeBar.gameObject.transform.FindChild("Ingame_TimeBar_Clock").renderer.enabled = true;
            m_TimeBar.ChangePercentage(1);
            // Starting the countdown here means the limit covers play from StartIngame onwards.
            m_TimeBarStartTime = Time.time;
        }
        else
        {
            // Without a limit, both the bar and its clock icon are hidden.
            m_TimeBar.gameObject.renderer.enabled = false;
            m_TimeBar.gameObject.transform.FindChild("Ingame_TimeBar_Clock").renderer.enabled = false;
            m_TimeBar.ChangePercentage(0);
        }
    }

    /// <summary>
    /// Unlike EndIngame, this only stops the frame loop and leaves the elements alone.
    /// </summary>
    public void StopIngame()
    {
        m_IsIngame = false;
    }

    public void SetGameMode(GameMode gameMode)
    {
        m_CurrentGameMode = gameMode;
    }

    // Creates a random field
    public void CreateFieldRandom()
    {
        // Setup elements
        InitiateElements();

        // Create randomly m_Elements in an 11x9 grid
        for (int i = 0; i < GlobalDefines.NUMBER_OF_COLS; ++i)
        {
            for (int j = 0; j < GlobalDefines.NUMBER_OF_ROWS; ++j)
            {
                // 7th special case for get_you_seventh 
                if (m_CurrentGameMode.GetObjective() == 11)
                {
                    // Objective 11 places a grey pentagon at column 5, row 8 (the top row), and
                    // IsThereA7thOnBottom waits for one in row 0.
                    if (i == 5 && j == 8)
                    {
                        m_Elements[i, j].SetElementType(IngameElement.ELEM_IDX_GREY_PENTAGON);
                        RefreshSprite(i, j, IngameElement.ELEM_IDX_GREY_PENTAGON);
                        continue;
                    }
                }

                // Create a random element
                int elementIdx = GetRandomElementMatchingGameMode(false);

                // Re-rolls until the type makes no run with its neighbours in the grid; cells to
                // the right and above still hold the none type at this point. Rocks and padlocks
                // are always accepted.
                while (CheckIfElementWouldMakeThreeInARow(i, j, elementIdx))
                {
                    // Making sure that no 3 elements in a row are created
                    elementIdx = GetRandomElementMatchingGameMode(false);
                }

                m_Elements[i, j].SetElementType(elementIdx);
                RefreshSprite(i, j, elementIdx);
            }
        }
    }

    /// <summary>
    /// Creates an element for the given cell but places it deletedRowsUnderneath rows higher, so
    /// StartFallingDown can animate it into place. Modes that disallow new elements get an empty
    /// cell instead.
    /// </summary>
    public void SpawnNewElement(int col, int row, int deletedRowsUnderneath)
    {
        GameObject newElement = (GameObject)Instantiate(ElementPrefab);
        newElement.name = "Ingame_Element_" + col + "_" + row;
        newElement.transform.parent = IngameFrame.transform;
        // For example, row 7 with 2 deleted puts y at FIRST_ROW_Y_POS + ROW_SPACING * 9.
        newElement.transform.localPosition = new Vector3(GlobalDefines.FIRST_COL_X_POS + GlobalDefines.COL_SPACING * col, GlobalDefines.FIRST_ROW_Y_POS + GlobalDefines.ROW_SPACING * (row + deletedRowsUnderneath), 0.001f * (col * row));

        if (m_CurrentGameMode.MayNewElementsFallIn())
        {
            newElement.GetComponent<IngameElement>().SetElementType(GetRandomElementMatchingGameMode(true));
        }
        else
        {
            newElement.GetComponent<IngameElement>().SetElementType(IngameElement.ELEM_IDX_NONE);
        }

        m_Elements[col, row] = newElement.GetComponent<IngameElement>();
        RefreshSprite(col, row, m_Elements[col, row].GetElementType());
    }

    // Creates a field either random or with preset values
    public void CreateField()
    {
        // Build order matters. The types come first, then ResetField clears the counters and
        // history, and SetupWhiteTiles loads the tile map before UpdateNumberOfElements counts it.
        // The move search then runs on the finished board, and the snapshot saved last becomes
        // slot 0.
        if (m_CurrentGameMode.HasPredefined())
        {
            // Predefined
            CreateFieldFromFile(m_CurrentGameMode.GetMap());
        }
        else
        {
            // Random
            CreateFieldRandom();
        }

        ResetField();
        SetupWhiteTiles();
        UpdateNumberOfElements();
        ResetHint();
        UpdateElementsThatMayBeSwapped();
        SaveSnapshotToHistory();
    }

    private void UpdateWhiteTiles()
    {
        // Has white tiles at all?
        if (m_CurrentGameMode.HasBack())
        {
            // Scene rows are objects named Row_0 upwards, and child j of row i shows the tile of
            // column j, so the array is read as [j, i].
            for (int i = 0; i < GlobalDefines.NUMBER_OF_ROWS; ++i)
            {
                GameObject rowObject = GameObject.Find("Row_" + i);
                for (int j = 0; j < rowObject.transform.GetChildCount(); ++j)
                {
                    rowObject.transform.GetChild(j).renderer.enabled = m_WhiteTiles[j, i];
                }
            }
        }
    }

    private void SetupWhiteTiles()
    {
        // Has white tiles at all?
        if (m_CurrentGameMode.HasBack())
        {
            for (int i = 0; i < GlobalDefines.NUMBER_OF_ROWS; ++i)
            {
                GameObject rowObject = GameObject.Find("Row_" + i);
                for (int j = 0; j < rowObject.transform.GetChildCount(); ++j)
                {
                    // Both the visibility and the stored flag come from the mode's map, and the
                    // tiles get 90% alpha.
                    rowObject.transform.GetChild(j).renderer.enabled = m_CurrentGameMode.GetBckTileWhite(j, i);
                    m_WhiteTiles[j, i] = m_CurrentGameMode.GetBckTileWhite(j, i);
                    rowObject.transform.GetChild(j).GetComponent<tk2dSprite>().color = new Color(1.0f, 1.0f, 1.0f, 0.9f);
                }
            }
        }
        else
        {
            // Modes without a tile map clear all flags and hide every tile, so the white-tile
            // count is zero.
            for (int i = 0; i < GlobalDefines.NUMBER_OF_ROWS; ++i)
            {
                GameObject rowObject = GameObject.Find("Row_" + i);
                for (int j = 0; j < rowObject.transform.GetChildCount(); ++j)
                {
                    m_WhiteTiles[j, i] = false;
                    rowObject.transform.GetChild(j).renderer.enabled = false;
                }
            }
        }
    }

    /// <summary>
    /// Recounts every tracked piece from scratch over the whole grid, so the result does not depend
    /// on earlier counts.
    /// </summary>
    private void UpdateNumberOfElements()
    {
        m_NumberOfElements = 0;
        m_NumberOfRocks = 0;
        m_NumberOf7ths = 0;
        m_NumberOfCores = 0;
        m_NumberOfLocks = 0;
        m_NumberOfWhiteTiles = 0;

        for (int i = 0; i < GlobalDefines.NUMBER_OF_COLS; ++i)
        {
            for (int j = 0; j < GlobalDefines.NUMBER_OF_ROWS; ++j)
            {
                if (m_Elements[i, j].GetElementType() != IngameElement.ELEM_IDX_NONE)
                {
                    // Any non-empty cell counts, rocks and padlocks included, so objectives 5 and
                    // 9 need a fully empty board.
                    ++m_NumberOfElements;
                }
                if (m_Elements[i, j].GetElementType() == IngameElement.ELEM_IDX_ROCK)
                {
                    ++m_NumberOfRocks;
                }
                if (m_Elements[i, j].GetElementType() == IngameElement.ELEM_IDX_GREY_PENTAGON)
                {
                    ++m_NumberOf7ths;
                }
                if (m_Elements[i, j].GetElementType() == IngameElement.ELEM_IDX_FUSE)
                {
                    // The cores counter tallies fuse elements; objective 4 is met when none are
                    // left.
                    ++m_NumberOfCores;
                }
                if (m_Elements[i, j].GetElementType() == IngameElement.ELEM_IDX_PADLOCK)
                {
                    ++m_NumberOfLocks;
                }
                if (m_WhiteTiles[i, j])
                {
                    ++m_NumberOfWhiteTiles;
                }
            }
        }
    }

    // Create a field from a predefined file
    private void CreateFieldFromFile(string fileAsString)
    {
        // Setup elements
        InitiateElements();

        // Load file
        TextAsset txt = (TextAsset)Resources.Load(fileAsString);
        // Loads a TextAsset by resource path and reads one integer type per line.
        StringReader mapReader = new StringReader(txt.text);

        if (mapReader != null)
        {
            string line = string.Empty;

            // Passing map file from bottom left to opper right
            // But starting from top left in mapReader
            // Looping through colunms from left to right and, inside, rows reversely
            for (int i = 0; i < GlobalDefines.NUMBER_OF_COLS; ++i)
            {
                for (int j = 8; j >= 0; --j)
                {
                    line = mapReader.ReadLine();
                    m_Elements[i, j].SetElementType(int.Parse(line));
                    RefreshSprite(i, j, m_Elements[i, j].GetElementType());
                }
            }
        }
        else
        {
            Debug.LogWarning("Could not find file: " + fileAsString);
        }
    }


    // Checks if this position would have m_Elements like in arg structure
    private bool CheckIfElementWouldMakeThreeInARow(int col, int row, int elemIdx)
    {
        // Returns true when elemIdx placed at (col, row) would join at least two equal neighbours
        // in a straight line. Rocks and padlocks never count.
        if ((elemIdx == IngameElement.ELEM_IDX_ROCK) || (elemIdx == IngameElement.ELEM_IDX_PADLOCK))
            return false;

        // Left and right share one counter, so a piece between two equals is caught: A at col - 1
        // and col + 1 gives 1 + 1 + 1 = 3. At most two cells are looked at on each side, and each
        // side stops at its first different cell.
        int numInARow = 1;

        // Comparing the element at openfield with the element in gridfield
        // on horizontal line from right to left from actual index as long as
        // the border is not reached neither are m_Elements other than the actual
        bool continueComparing = true;
        for (int i = 1; i < 3; ++i)
        {
            if (continueComparing && col - i >= 0)
            {
                if (m_Elements[col - i, row].GetElementType() == elemIdx)
                {
                    ++numInARow;
                }
                else
                {
                    continueComparing = false;
                }
            }
        }
        if (numInARow >= 3)
        {
            return true;
        }

        // Same on the right hand side
        continueComparing = true;
        for (int i = 1; i < 3; ++i)
        {
            if (continueComparing && col + i < GlobalDefines.NUMBER_OF_COLS)
            {
                if (m_Elements[col + i, row].GetElementType() == elemIdx)
                {
                    ++numInARow;
                }
                else
                {
                    continueComparing = false;
                }
            }
        }
        if (numInARow >= 3)
        {
            return true;
        }

        // -------------------------------------------------------------------
        // From one vertical list from right to left to the other
        // Left hand side
        numInARow = 1;
        // The vertical check starts over at 1 and works the same way, downward and then upward.
        continueComparing = true;
        for (int i = 1; i < 3; ++i)
        {
            if (continueComparing && row - i >= 0)
            {
                if (m_Elements[col, row - i].GetElementType() == elemIdx)
                {
                    ++numInARow;
                }
                else
                {
                    continueComparing = false;
                }
            }
        }
        if (numInARow >= 3)
        {
            return true;
        }

        // Right hand side
        continueComparing = true;
        for (int i = 1; i < 3; ++i)
        {
            if (continueComparing && row + i < GlobalDefines.NUMBER_OF_ROWS)
            {
                if (m_Elements[col, row + i].GetElementType() == elemIdx)
                {
                    ++numInARow;
                }
                else
                {
                    continueComparing = false;
                }
            }
        }
        if (numInARow >= 3)
        {
            return true;
        }

        // No m_Elements in a row have been created
        return false;
    }

    /// <summary>
    /// Handles a tap or drag target. A first pick becomes the selection, and picking an orthogonal
    /// neighbour of the selection tries a swap; any other pick moves the selection. Empty and
    /// moving elements cannot be picked, and picking the selection again does nothing.
    /// </summary>
    private void ChooseNewElement(int chosenIdxCol, int chosenIdxRow)
    {
        // Cannot choose the same element twice
        if (m_ChosenElementCol == chosenIdxCol && m_ChosenElementRow == chosenIdxRow)
        {
            // Nothing chosen
            return;
        }

        // Is there an actual m_Elements marked
        if (m_Elements[chosenIdxCol, chosenIdxRow].GetElementType() == IngameElement.ELEM_IDX_NONE)
        {
            return;
        }

        // Cannot swap a moving element
        if (!m_Elements[chosenIdxCol, chosenIdxRow].IsResting()) return;

        // Do they have the right position: Exchangeable
        bool swap = false;
        bool errorSwap = false;
        if (m_ChosenElementCol == chosenIdxCol)
        {
            // Here the picked element is one row lower than the selection.
            if (m_ChosenElementRow == chosenIdxRow + 1)
            {
                // Up
                if (CheckIfElementsMayBeSwapped(m_ChosenElementCol, m_ChosenElementRow, chosenIdxCol, chosenIdxRow))
                {
                    // Each pair of elements gets opposite directions, so the two animate toward each
                    // other.
                    m_Elements[m_ChosenElementCol, m_ChosenElementRow].Swap(GlobalDefines.DIRECTION_S);
                    m_Elements[chosenIdxCol, chosenIdxRow].Swap(GlobalDefines.DIRECTION_N);
                    swap = true;
                }
                else
                {
                    m_Elements[m_ChosenElementCol, m_ChosenElementRow].ShowErrorSwap(GlobalDefines.DIRECTION_S);
                    m_Elements[chosenIdxCol, chosenIdxRow].ShowErrorSwap(GlobalDefines.DIRECTION_N);
                    errorSwap = true;
                }
            }

            // Here the picked element is one row higher than the selection.
            if (m_ChosenElementRow == chosenIdxRow - 1)
            {
                // Down
                if (CheckIfElementsMayBeSwapped(m_ChosenElementCol, m_ChosenElementRow, chosenIdxCol, chosenIdxRow))
                {
                    m_Elements[m_ChosenElementCol, m_ChosenElementRow].Swap(GlobalDefines.DIRECTION_N);
                    m_Elements[chosenIdxCol, chosenIdxRow].Swap(GlobalDefines.DIRECTION_S);
                    swap = true;
                }
                else
                {
                    m_Elements[m_ChosenElementCol, m_ChosenElementRow].ShowErrorSwap(GlobalDefines.DIRECTION_N);
                    m_Elements[chosenIdxCol, chosenIdxRow].ShowErrorSwap(GlobalDefines.DIRECTION_S);
                    errorSwap = true;
                }
            }
        }
        // After a vertical case the rows differ, so this block cannot act as well.
        if (m_ChosenElementRow == chosenIdxRow)
        {
            // Here the picked element is one column to the left of the selection.
            if (m_ChosenElementCol == chosenIdxCol + 1)
            {
                // Right
                if (CheckIfElementsMayBeSwapped(m_ChosenElementCol, m_ChosenElementRow, chosenIdxCol, chosenIdxRow))
                {
                    m_Elements[m_ChosenElementCol, m_ChosenElementRow].Swap(GlobalDefines.DIRECTION_W);
                    m_Elements[chosenIdxCol, chosenIdxRow].Swap(GlobalDefines.DIRECTION_E);
                    swap = true;
                }
                else
                {
                    m_Elements[m_ChosenElementCol, m_ChosenElementRow].ShowErrorSwap(GlobalDefines.DIRECTION_W);
                    m_Elements[chosenIdxCol, chosenIdxRow].ShowErrorSwap(GlobalDefines.DIRECTION_E);
                    errorSwap = true;
                }
            }

            // Here the picked element is one column to the right of the selection.
            if (m_ChosenElementCol == chosenIdxCol - 1)
            {
                // Left
                if (CheckIfElementsMayBeSwapped(m_ChosenElementCol, m_ChosenElementRow, chosenIdxCol, chosenIdxRow))
                {
                    m_Elements[m_ChosenElementCol, m_ChosenElementRow].Swap(GlobalDefines.DIRECTION_E);
                    m_Elements[chosenIdxCol, chosenIdxRow].Swap(GlobalDefines.DIRECTION_W);
                    swap = true;
                }
                else
                {
                    m_Elements[m_ChosenElementCol, m_ChosenElementRow].ShowErrorSwap(GlobalDefines.DIRECTION_E);
                    m_Elements[chosenIdxCol, chosenIdxRow].ShowErrorSwap(GlobalDefines.DIRECTION_W);
                    errorSwap = true;
                }
            }
        }

        // If an error came up, reset and return
        if (errorSwap)
        {
            // A rejected swap plays the error animation on both elements and clears the selection;
            // the grid itself is unchanged.
            if (m_ChosenHighlighter != null)
            {
                m_ChosenHighlighter.GetComponent<IngameChosenElement>().Unchosen();
            }
            m_ChosenElementCol = -10;
            m_ChosenElementRow = -10;
            return;
        }

        if (swap)
        {
            if (m_ChosenHighlighter != null)
            {
                m_ChosenHighlighter.GetComponent<IngameChosenElement>().Unchosen();
            }
            // The snapshot is taken before the references are exchanged, so undo returns to the
            // board just before this move. The Swap calls start the animation, and exchanging the
            // references makes the grid match the new places.
            SaveSnapshotToHistory();

            // Then swap the IngameElement instances
            IngameElement tempElementIngameElement = m_Elements[m_ChosenElementCol, m_ChosenElementRow];
            IngameElement tempOtherElement = m_Elements[chosenIdxCol, chosenIdxRow];
            m_Elements[m_ChosenElementCol, m_ChosenElementRow] = tempOtherElement;
            m_Elements[chosenIdxCol, chosenIdxRow] = tempElementIngameElement;

            // Reset chosen
            m_ChosenElementCol = -10;
            m_ChosenElementRow = -10;
        }
        else
        {
            // Not in required position, change chosen element
            m_ChosenElementCol = chosenIdxCol;
            m_ChosenElementRow = chosenIdxRow;

            if (m_ChosenHighlighter != null)
            {
                m_ChosenHighlighter.GetComponent<IngameChosenElement>().Unchosen();
            }
            // The highlighter is parented to the element at z -1, in front of it, so it follows
            // the element.
            Vector3 position = m_Elements[chosenIdxCol, chosenIdxRow].gameObject.transform.position + new Vector3(0, 0, -1);
            m_ChosenHighlighter = (GameObject)Instantiate(ChosenElementPrefab, position, Quaternion.identity);
            m_ChosenHighlighter.transform.parent = m_Elements[chosenIdxCol, chosenIdxRow].gameObject.transform;
            m_ChosenHighlighter.transform.localPosition = new Vector3(0, 0, -1);
        }
    }

    /// <summary>
    /// Once a move exists and no action has happened for TIME_TO_SHOW_HINT seconds, puts one hint
    /// highlighter on the cell from the move search. It stays until ResetHint runs after the next
    /// match pass.
    /// </summary>
    private void UpdateHint()
    {
        // m_Elements may be swapped and user needs hint
        if (m_CurrentGameMode.HasHint() && m_ElementSwappingPossible == true &&
            !m_HintShowing && Time.time - m_LastActionTime > GlobalDefines.TIME_TO_SHOW_HINT)
        {
            // Remove old one
            if (m_HintHighlighter != null)
            {
                m_HintHighlighter.GetComponent<IngameChosenElement>().Unchosen();
            }

            // Place hint
            m_HintHighlighter = (GameObject)Instantiate(ShouldBeChosenElementPrefab, new Vector3(-1000, -1000, -100), Quaternion.identity);
            // Created far off screen, then parented to the hint cell's element and moved to z -1
            // in front of it.
            m_HintHighlighter.transform.parent = m_Elements[m_ElementMayBeSwapped_X, m_ElementMayBeSwapped_Y].gameObject.transform;
            m_HintHighlighter.transform.localPosition = new Vector3(0, 0, -1);
            m_HintShowing = true;
        }
    }

    /// <summary>
    /// Releases the hint highlighter and lets UpdateHint place a new one later.
    /// </summary>
    private void ResetHint()
    {
        // Remove old one
        if (m_HintHighlighter != null)
        {
            m_HintHighlighter.GetComponent<IngameChosenElement>().Unchosen();
        }
        m_HintShowing = false;

    }

    // Actual algorithm for element checking
    private bool CheckIfElementsMayBeSwapped(int elem01Col, int elem01Row, int elem02Col, int elem02Row)
    {
        // Trial swap: exchanges the two references, tests each cell with its new occupant, and
        // always restores the grid before returning. For example, swapping A at (4, 2) with B at
        // (4, 3), when (2, 3) and (3, 3) hold A, returns true from the second test.
        IngameElement t_Elem01 = m_Elements[elem01Col, elem01Row];
        IngameElement t_Elem02 = m_Elements[elem02Col, elem02Row];

        m_Elements[elem01Col, elem01Row] = t_Elem02;
        m_Elements[elem02Col, elem02Row] = t_Elem01;

        bool result = false;
        if (CheckIfElementWouldMakeThreeInARow(elem01Col, elem01Row, m_Elements[elem01Col, elem01Row].GetElementType()))
        {
            result = true;
        }
        else if (CheckIfElementWouldMakeThreeInARow(elem02Col, elem02Row, m_Elements[elem02Col, elem02Row].GetElementType()))
        {
            result = true;
        }

        m_Elements[elem01Col, elem01Row] = t_Elem01;
        m_Elements[elem02Col, elem02Row] = t_Elem02;
        
        return result;
    }

    /// <summary>
    /// Builds a pool of types for this mode and draws one uniformly. The integers 1 to 6 are always
    /// in it, and each optional type adds a slot. elemNum tracks the pool size for Random.Range,
    /// whose integer upper bound is exclusive.
    /// </summary>
    private int GetRandomElementMatchingGameMode(bool flyingIn)
    {
        // Modification of the element table
        int elemNum = 6; // Blue, Green, Purple, Bronze, Gold, Red
        ArrayList tableOfElements = new ArrayList();
        for (int i = 1; i < 7; ++i)
        {
            tableOfElements.Add(i);
        }

        // Bomb mode
        if (m_CurrentGameMode.HasBomb() && UnityEngine.Random.value > 0.3f)
        {
            // The bomb slot is only added on 70% of calls, so with no other extras a bomb comes
            // out 0.7 × 1/7 = 10% of the time.
            elemNum += 1;
            tableOfElements.Add(IngameElement.ELEM_IDX_BOMB);
        }

        // Rocks
        if (m_CurrentGameMode.HasRocks() && UnityEngine.Random.value > 0.6f)
        {
            // Rocks won't fall in from top
            if (flyingIn)
            {
                // The rock slot is added on 40% of calls, and for falling elements only when the
                // mode also allows falling rocks.
                if (m_CurrentGameMode.HasFallInRocks())
                {
                    elemNum += 1;
                    tableOfElements.Add(IngameElement.ELEM_IDX_ROCK);
                }
            }
            else
            {
                elemNum += 1;
                tableOfElements.Add(IngameElement.ELEM_IDX_ROCK);
            }
        }

        // Seventh
        if (m_CurrentGameMode.HasSeventh())
        {
            elemNum += 1;
            tableOfElements.Add(IngameElement.ELEM_IDX_GREY_PENTAGON);
        }

        // Keys & Locks
        if (m_CurrentGameMode.HasKeysAndLocks())
        {
            // Falling elements can be keys but never padlocks; board creation adds both.
            if (flyingIn)
            {
                elemNum += 1;
                tableOfElements.Add(IngameElement.ELEM_IDX_KEY);
            }
            else
            {
                elemNum += 2;
                tableOfElements.Add(IngameElement.ELEM_IDX_KEY);
                tableOfElements.Add(IngameElement.ELEM_IDX_PADLOCK);
            }
        }

        // Color dynamite
        if (m_CurrentGameMode.HasColorTNT())
        {
            // One dynamite slot stands for all four colours, which are split evenly below.
            elemNum += 1;
            tableOfElements.Add(IngameElement.ELEM_IDX_DYNAMITE_RED);
        }

        // Fuse
        if (m_CurrentGameMode.HasFuse())
        {
            // Fuse modes add two slots: fuse and glowing red.
            elemNum += 2;
            tableOfElements.Add(IngameElement.ELEM_IDX_FUSE);
            tableOfElements.Add(IngameElement.ELEM_IDX_GLOWING_RED);
        }

        // Stopwatch
        if (m_CurrentGameMode.HasStopWatch())
        {
            elemNum += 1;
            tableOfElements.Add(IngameElement.ELEM_IDX_STOPWATCH);
        }


        // Create element (depending on mode)    
        int elementIdx = (int)tableOfElements.ToArray()[UnityEngine.Random.Range(0, elemNum)];
        // Each colour takes a quarter of the draws; for example, a chance of 0.6 falls in [0.5,
        // 0.75) and gives blue.
        if (elementIdx == IngameElement.ELEM_IDX_DYNAMITE_RED)
        {
            // Depending on chance, return a different kind of nitro
            float chance = UnityEngine.Random.value;
            if (chance < 0.25)
            {
                return IngameElement.ELEM_IDX_DYNAMITE_RED;
            }
            else if (chance < 0.5)
            {
                return IngameElement.ELEM_IDX_DYNAMITE_GREEN;
            }
            else if (chance < 0.75)
            {
                return IngameElement.ELEM_IDX_DYNAMITE_BLUE;
            }
            return IngameElement.ELEM_IDX_DYNAMITE_YELLOW;
        }

        return elementIdx;
    }

    // Refreshs sprite by setting its id and animations
    private void RefreshSprite(int col, int row, int newElem)
    {
        // Refreshs ID
        if( newElem > IngameElement.ELEM_IDX_NONE )
        {
            // Types above none get their tk2d sprite by name, and bomb, glowing red and fuse types
            // get a particle child if the element has none of that name yet. Types at or below
            // none hide the renderer instead.
            m_Elements[col,row].gameObject.GetComponent<tk2dSprite>().spriteId
                = m_Elements[col,row].gameObject.GetComponent<tk2dSprite>().GetSpriteIdByName(GetFileNameFromIdx(newElem));

            // There may occur a special case which may ask for an additional
            // particle system
            if( newElem == IngameElement.ELEM_IDX_BOMB )
            {
                Transform particles = m_Elements[col,row].gameObject.transform.FindChild("Ingame_Element_Bomb_Particles");
                if( particles == null )
                {
                    GameObject elementBombAnimation = (GameObject)Instantiate(Elements_Bomb_Particles_Prefab);
                    elementBombAnimation.name = "Ingame_Element_Bomb_Particles";
                    elementBombAnimation.transform.parent = m_Elements[col,row].transform;
                    elementBombAnimation.transform.localPosition = new Vector3(0, 0, -0.1f);
                }
            }
            if( newElem == IngameElement.ELEM_IDX_GLOWING_RED )
            {
                Transform particles = m_Elements[col,row].gameObject.transform.FindChild("Ingame_Element_Fuse_Particles");
                if( particles == null )
                {
                    GameObject elementFuseAnimation = (GameObject)Instantiate(Elements_Fuse_Particles_Prefab);
                    elementFuseAnimation.name = "Ingame_Element_Fuse_Particles";
                    elementFuseAnimation.transform.parent = m_Elements[col,row].transform;
                    elementFuseAnimation.transform.localPosition = new Vector3(0, 0, -0.1f);
                }
            }
            if( newElem == IngameElement.ELEM_IDX_FUSE )
            {
                Transform particles = m_Elements[col,row].gameObject.transform.FindChild("Ingame_Element_Core_Particles");
                if( particles == null )
                {
                    GameObject elementCoreAnimation = (GameObject)Instantiate(Elements_Core_Particles_Prefab);
                    elementCoreAnimation.name = "Ingame_Element_Core_Particles";
                    elementCoreAnimation.transform.parent = m_Elements[col,row].transform;
                    elementCoreAnimation.transform.localPosition = new Vector3(0, 0, -0.1f);
                }
            }
        }
        else
        {
            m_Elements[col,row].renderer.enabled = false;
        }
    }

    /// <summary>
    /// Gives the sprite name in the tk2d collection for each type; an unknown type logs a warning
    /// and falls back to none.
    /// </summary>
    private string GetFileNameFromIdx(int idxInFile)
    {
        switch (idxInFile)
        {
            case IngameElement.ELEM_IDX_NONE: return "none";
            case IngameElement.ELEM_IDX_GREEN_SPHERE: return "Item01_greensphere";
            case IngameElement.ELEM_IDX_BLUE_SQUARE: return "Item08_bluesquare";
            case IngameElement.ELEM_IDX_PURPLE_DIAMOND: return "Item09_purplediamond";
            case IngameElement.ELEM_IDX_RED_OCTAGON: return "Item15_redoctagon";
            case IngameElement.ELEM_IDX_BRONZE_TRIANGLE: return "Item17_bronzetriangle";
            case IngameElement.ELEM_IDX_GOLD_BAR: return "Item05_goldbrick";
            case IngameElement.ELEM_IDX_GREY_PENTAGON: return "Item16_greypentagon";
            case IngameElement.ELEM_IDX_BOMB: return "Item02_bomb";
            case IngameElement.ELEM_IDX_FUSE: return "Item03_blueglow";
            case IngameElement.ELEM_IDX_ROCK: return "Item04_greystone";
            case IngameElement.ELEM_IDX_KEY: return "Item10_key";
            case IngameElement.ELEM_IDX_PADLOCK: return "Item14_padlock";
            case IngameElement.ELEM_IDX_STOPWATCH: return "Item20_stopwatch";
            case IngameElement.ELEM_IDX_GLOWING_RED: return "Item18_redglow";
            case IngameElement.ELEM_IDX_DYNAMITE_RED: return "Item06_dynamitered";
            case IngameElement.ELEM_IDX_DYNAMITE_GREEN: return "Item13_dynamitegreen";
            case IngameElement.ELEM_IDX_DYNAMITE_BLUE: return "Item19_dynamiteblue";
            case IngameElement.ELEM_IDX_DYNAMITE_YELLOW: return "Item07_dynamiteyellow";
            default:
                UnityEngine.Debug.LogWarning("No matching element-file found");
                return "none";
        }
    }

    /// <summary>
    /// Opens the quit pop-up and pauses; the call is ignored while any pop-up already holds the
    /// pause flag.
    /// </summary>
    public void ShowQuitMessage()
    {
        // Might only be fired once
        if (!m_IsPaused)
        {
            // Start fade the message in
            m_QuitMessagePopUp.GetComponent<PopUpScroller>().StartFadingIn();
            m_IsPaused = true;
        }
    }

    private void HideQuitMessage()
    {
        // Fades out and unpauses only when paused; it does not check which pop-up set the flag.
        if (m_IsPaused)
        {
            // Start fade the message out
            m_QuitMessagePopUp.GetComponent<PopUpScroller>().StartFadingOut();
            m_IsPaused = false;
        }
    }

    public void ShowTutorialMessage()
    {
        // Might only be fired once
        if (!m_IsPaused)
        {
            // Uses the same pause flag as the quit pop-up, so only one of the two opens at a time.
            m_TutorialMessagePopUp.GetComponent<PopUpScroller>().StartFadingIn();
            m_IsPaused = true;
        }
    }

    private void HideTutorialMessage()
    {
        if (m_IsPaused)
        {
            // Start fade the message out
            m_TutorialMessagePopUp.GetComponent<PopUpScroller>().StartFadingOut();
            m_IsPaused = false;
        }
    }

    public bool IsPaused()
    {
        return m_IsPaused;
    }
}
