/*
 * Draws a fill bar whose visible width follows a fraction from 0 to 1, with a light sprite placed
 * at the fill edge. Start finds the clipped sprite and the child named Ingame_ProgressBar_Light,
 * then draws the empty state, so ChangePercentage needs Start to have run.
 */
using UnityEngine;

public class ProgressBar : MonoBehaviour {
	private tk2dClippedSpriteSample m_FillBar;
	private GameObject m_FillLight;
	
	public int ZeroXPosition;
	public int FullXPosition;
	
	private float m_FillPercentage;
	
	void Start() {
		m_FillBar = this.gameObject.GetComponentInChildren<tk2dClippedSpriteSample>();
		m_FillLight = this.gameObject.transform.FindChild("Ingame_ProgressBar_Light").gameObject;

		UpdateRendering();
	}
	
	void Update() {
	}
	
	public void ChangePercentage(float newPercentage) {
		// Clamps into 0 to 1, e.g. 1.3 becomes 1.
		if (newPercentage < 0) newPercentage = 0;
		if (newPercentage > 1) newPercentage = 1;
		
		m_FillPercentage = newPercentage;
		UpdateRendering();
	}
	
	private void UpdateRendering() {
		
		m_FillBar.clipTopRight = new Vector2(m_FillPercentage, 1.0f);
		
		// With ZeroXPosition -100, FullXPosition 100 and a fill of 0.25, this gives -50, and the
		// light is placed one unit further right.
		float lightXPos  = ZeroXPosition + m_FillPercentage * (FullXPosition - ZeroXPosition);
		m_FillLight.transform.localPosition = new Vector3(lightXPos+     1, 0, -0.2f);
		
		if (m_FillPercentage == 0 || m_FillPercentage == 1) {
			m_FillLight.renderer.enabled = false;
		}
		else {
			m_FillLight.renderer.enabled = true;
		}
	}
}
