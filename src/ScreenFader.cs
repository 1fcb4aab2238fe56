/*
 * Fades one tk2dSprite on this object in and out in FADE_COLOR's RGB. FadeToBlack and
 * StartFadingBlackOut record Time.time and set the phase flags. Update then ramps the alpha until
 * MOVING_IN_TIME or MOVING_OUT_TIME has passed and snaps it to fully opaque or fully clear.
 */
using UnityEngine;

public class ScreenFader : MonoBehaviour {
	public float MOVING_IN_TIME = 0.22f;
	public float MOVING_OUT_TIME = 0.15f;
	
	/// <summary>
	/// Only the RGB channels are used; alpha is always computed from the fade timing.
	/// </summary>
	public Color FADE_COLOR = new Color(0, 0, 0, 1);
	
	private bool m_IsMovingIn;
	private bool m_IsMovingOut;
	private bool m_IsFadedIn;
	private float m_FadeStartingTime;
	
	/// <summary>
	/// The sprite's color is not set here, so it keeps its starting color until the first fade.
	/// </summary>
	void Start() {
		m_IsMovingIn = false;
		m_IsMovingOut = false;
		
		m_IsFadedIn = false;
		m_FadeStartingTime = 0;
	}
	
	void Update() {
		if (m_IsMovingIn || m_IsMovingOut) {
			UpdateMovement();
		}
	}

	public bool IsBlackShown() {
		return m_IsFadedIn;
	}
	
	public bool IsBlackCompletelyGone() {
		// True only when the sprite is fully clear and no fade is running.
		return !m_IsFadedIn && !m_IsMovingIn && !m_IsMovingOut;
	}
	
	private void UpdateMovement() {

		if (m_IsMovingIn) {
			float diffTime = Time.time - m_FadeStartingTime;
			
			if (diffTime < MOVING_IN_TIME) {
				float curFading = diffTime / MOVING_IN_TIME;
				this.gameObject.GetComponent<tk2dSprite>().color = new Color(FADE_COLOR.r, FADE_COLOR.g, FADE_COLOR.b, curFading);
			}
			else {
				this.gameObject.GetComponent<tk2dSprite>().color = new Color(FADE_COLOR.r, FADE_COLOR.g, FADE_COLOR.b, 1);
				m_IsMovingIn = false;
				m_IsFadedIn = true;
			}
		}
		else if (m_IsMovingOut) {
			float diffTime = Time.time - m_FadeStartingTime;
			
			if (diffTime < MOVING_OUT_TIME) {
				float curFading = diffTime / MOVING_OUT_TIME;
				this.gameObject.GetComponent<tk2dSprite>().color = new Color(FADE_COLOR.r, FADE_COLOR.g, FADE_COLOR.b, 1-curFading);
			}
			else {
				this.gameObject.GetComponent<tk2dSprite>().color = new Color(FADE_COLOR.r, FADE_COLOR.g, FADE_COLOR.b, 0);
				m_IsMovingIn = false;
				m_IsMovingOut = false;
				m_IsFadedIn = false;
			}
		}
	}
	
	public void FadeToBlack() {
		// Ignored while fading in or fully covered; during a fade-out, it restarts from alpha 0.
		if (m_IsMovingIn || m_IsFadedIn) return;
		
		m_IsMovingIn = true;
		m_IsMovingOut = false;
		m_IsFadedIn = false;
		m_FadeStartingTime = Time.time;
	}
	
	public void StartFadingBlackOut() {
		// Accepted in any state except an ongoing fade-out, so on an already clear screen the
		// color jumps to full strength and fades away again.
		if (m_IsMovingOut) return;
		
		m_IsMovingIn = false;
		m_IsMovingOut = true;
		m_IsFadedIn = false;
		m_FadeStartingTime = Time.time;
	}
}
