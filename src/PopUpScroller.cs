/*
 * Moves a pop-up panel between hidden and shown states. By default it slides the transform from
 * START_POSITION_OFFSCREEN to END_POSITION_ONSCREEN; when FADE_INSTEAD_OF_SCROLL is set, it ramps
 * the alpha of every child tk2dSprite and tk2dTextMesh instead. StartFadingIn and StartFadingOut
 * record Time.time and set the phase flags, and Update then drives UpdateMovement each frame until
 * MOVING_IN_TIME or MOVING_OUT_TIME has elapsed. The flags run from sleeping to moving in, shown,
 * moving out and back to sleeping, and IsSleeping and IsFadedIn let callers wait for a phase to
 * end.
 */
using UnityEngine;

public class PopUpScroller : MonoBehaviour {
	/// <summary>
	/// A trophy pop-up stays this long, then goes and is destroyed when FADE_OUT_TIME more has
	/// passed.
	/// </summary>
	public const float POP_UP_STAYTIME = GlobalDefines.TIME_TO_SHOW_TROPHYWINS;
	public const float FADE_OUT_TIME = GlobalDefines.TIME_TO_WAIT_BEFORE_KILLING_TROPHYWINS - GlobalDefines.TIME_TO_SHOW_TROPHYWINS;

	/// <summary>
	/// Public fields, so values set in the Unity inspector replace these initial ones.
	/// </summary>
	public float MOVING_IN_TIME = 0.22f;
	public float MOVING_OUT_TIME = 0.15f;

	/// <summary>
	/// World positions; with these defaults the panel slides 640 units up, from y -280 to y 360.
	/// </summary>
	public Vector3 START_POSITION_OFFSCREEN = new Vector3(640, -280, 3);
	public Vector3 END_POSITION_ONSCREEN = new Vector3(640, 360, 3);
	
	/// <summary>
	/// Start reads this once to make the children transparent, and UpdateMovement checks it every
	/// frame to pick the mode.
	/// </summary>
	public bool FADE_INSTEAD_OF_SCROLL = false;
	
	private bool m_IsMovingIn;
	private bool m_IsMovingOut;
	private bool m_IsFadedIn;
	private float m_FadeStartingTime;
	
	void Start() {
		m_IsMovingIn = false;
		m_IsMovingOut = false;
		
		m_IsFadedIn = false;
		m_FadeStartingTime = 0;
		
		// In fade mode the children start fully transparent; scroll mode leaves the position
		// untouched until the first StartFadingIn.
		if (FADE_INSTEAD_OF_SCROLL) {
			tk2dSprite[] renderers = this.gameObject.GetComponentsInChildren<tk2dSprite>();
			foreach (tk2dSprite a in renderers) {
				a.color = new Color(1, 1, 1, 0);
			}
			
			tk2dTextMesh[] tms = this.gameObject.GetComponentsInChildren<tk2dTextMesh>();
			foreach (tk2dTextMesh a in tms) {
				// Text meshes keep their own RGB and change only alpha, and need Commit for the
				// new color to show; sprites are forced to white.
				a.color = new Color(a.color.r, a.color.g, a.color.b, 0);
				a.Commit();
			}
		}
	}
	
	void Update() {
		if (m_IsMovingIn || m_IsMovingOut) {
			UpdateMovement();
		}
	}
	
	public void IncreaseStartAndEndYPos(float incVal) {
		// Both ends move together, so the slide path shifts without changing length;
		// UpdateMovement reads them every frame, so a shift during a move makes the panel jump.
		START_POSITION_OFFSCREEN += new Vector3(0, incVal, 0);
		END_POSITION_ONSCREEN += new Vector3(0, incVal, 0);
	}

	public void IncreaseStartAndEndZPos(float incVal) {
		START_POSITION_OFFSCREEN += new Vector3(0, 0, incVal);
		END_POSITION_ONSCREEN += new Vector3(0, 0, incVal);
	}

	public bool IsSleeping() {
		return !m_IsFadedIn && !m_IsMovingIn && !m_IsMovingOut;
	}
	
	public bool IsFadedIn() {
		return m_IsFadedIn;
	}
	
	private void UpdateMovement() {

		if (FADE_INSTEAD_OF_SCROLL == false) {
			if (m_IsMovingIn) {
				Vector3 diff = this.END_POSITION_ONSCREEN - this.START_POSITION_OFFSCREEN;
				float diffTime = Time.time - m_FadeStartingTime;
				
				if (diffTime < MOVING_IN_TIME) {
					// Linear interpolation: 0.11 s into a 0.22 s move gives a factor of 0.5, so
					// with the default positions y = -280 + 0.5 × 640 = 40.
					this.gameObject.transform.position = START_POSITION_OFFSCREEN + (diffTime / MOVING_IN_TIME) * diff;
				}
				else {
					// Once the time has run out, the panel snaps exactly to the end, so a long
					// frame never leaves it part way, and the shown state begins.
					this.gameObject.transform.position = END_POSITION_ONSCREEN;
					m_IsMovingIn = false;
					m_IsFadedIn = true;
					ActivateRenderer(true);
				}
			}
			else if (m_IsMovingOut) {
				// The reverse path always starts from END_POSITION_ONSCREEN, so fading out a panel
				// that never came in first places it on screen.
				Vector3 diff = this.START_POSITION_OFFSCREEN - this.END_POSITION_ONSCREEN;
				float diffTime = Time.time - m_FadeStartingTime;
				
				if (diffTime < MOVING_OUT_TIME) {
					this.gameObject.transform.position = END_POSITION_ONSCREEN + (diffTime / MOVING_OUT_TIME) * diff;
				}
				else {
					this.gameObject.transform.position = START_POSITION_OFFSCREEN;
					m_IsMovingOut = false;
					m_IsFadedIn = false;
					ActivateRenderer(false);
				}
			}
		}
		else {
			if (m_IsMovingIn) {
				float diffTime = Time.time - m_FadeStartingTime;
				
				if (diffTime < MOVING_IN_TIME) {
					float curFading = diffTime / MOVING_IN_TIME;
					
					tk2dSprite[] renderers = this.gameObject.GetComponentsInChildren<tk2dSprite>();
					foreach (tk2dSprite a in renderers) {
						a.color = new Color(1, 1, 1, curFading);
					}
					
					tk2dTextMesh[] tms = this.gameObject.GetComponentsInChildren<tk2dTextMesh>();
					foreach (tk2dTextMesh a in tms) {
						a.color = new Color(a.color.r, a.color.g, a.color.b, curFading);
						a.Commit();
					}
				}
				else {
					tk2dSprite[] renderers = this.gameObject.GetComponentsInChildren<tk2dSprite>();
					foreach (tk2dSprite a in renderers) {
						a.color = new Color(1, 1, 1, 1);
					}
					
					tk2dTextMesh[] tms = this.gameObject.GetComponentsInChildren<tk2dTextMesh>();
					foreach (tk2dTextMesh a in tms) {
						a.color = new Color(a.color.r, a.color.g, a.color.b, 1);
						a.Commit();
					}

					m_IsMovingIn = false;
					m_IsFadedIn = true;
					ActivateRenderer(true);
				}
			}
			else if (m_IsMovingOut) {
				float diffTime = Time.time - m_FadeStartingTime;
				
				if (diffTime < MOVING_OUT_TIME) {
					// Alpha runs down from 1 to 0; for example, 0.05 s into a 0.15 s fade-out
					// gives 1 - 1/3 ≈ 0.67.
					float curFading = 1-diffTime / MOVING_OUT_TIME;
					
					tk2dSprite[] renderers = this.gameObject.GetComponentsInChildren<tk2dSprite>();
					foreach (tk2dSprite a in renderers) {
						a.color = new Color(1, 1, 1, curFading);
					}
					
					tk2dTextMesh[] tms = this.gameObject.GetComponentsInChildren<tk2dTextMesh>();
					foreach (tk2dTextMesh a in tms) {
						a.color = new Color(a.color.r, a.color.g, a.color.b, curFading);
						a.Commit();
					}
				}
				else {
					tk2dSprite[] renderers = this.gameObject.GetComponentsInChildren<tk2dSprite>();
					foreach (tk2dSprite a in renderers) {
						a.color = new Color(1, 1, 1, 0);
					}
					
					tk2dTextMesh[] tms = this.gameObject.GetComponentsInChildren<tk2dTextMesh>();
					foreach (tk2dTextMesh a in tms) {
						a.color = new Color(a.color.r, a.color.g, a.color.b, 0);
						a.Commit();
					}

					m_IsMovingIn = false;
					m_IsMovingOut = false;
					m_IsFadedIn = false;
					ActivateRenderer(false);
				}
			}
		}
	}
	
	public void ActivateRenderer(bool renderActive) {
	}
	
	public void StartFadingIn() {
		// Ignored while moving in or shown; called during a move-out, it drops that move and
		// starts the move-in over from the beginning.
		if (m_IsMovingIn || m_IsFadedIn) return;
		
		m_IsMovingIn = true;
		m_IsMovingOut = false;
		m_IsFadedIn = false;
		m_FadeStartingTime = Time.time;
	}
	
	public void StartFadingOut() {
		// Accepted in any state except moving out, even when already hidden, and restarts the
		// clock.
		if (m_IsMovingOut) return;
		
		m_IsMovingIn = false;
		m_IsMovingOut = true;
		m_IsFadedIn = false;
		m_FadeStartingTime = Time.time;
	}
}
