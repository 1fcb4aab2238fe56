using UnityEngine;

/// <summary>
/// Fades each Sunray_01 to Sunray_09 object up and down between a low and full alpha, each on its
/// own random timing.
/// </summary>
public class Sunrays : MonoBehaviour {
	
	struct sunrayBlending {
		public GameObject obj;
		public bool fadingIn;
		public float fadeStartingTime;
		public float timeToFade;
	};
	
	int m_NumberOfSunrays;
	sunrayBlending[] m_Sunrays;
	
	const float MAX_TIME_TO_FADE = 4.0f;
	const float MIN_TIME_TO_FADE = 1.2f;
	const float MIN_ALPHA_VAL = 0.2f;
	
	public float MAX_ALPHA_VAL = 1.0f;
	
	// Use this for initialization
	void Start () {
		//in start we need to...
		//... get all sunrays and fill them into an array
		m_Sunrays = new sunrayBlending[9];
		
		// Stops at the first missing name; i = 1000 ends the loop, so the count is the unbroken
		// run from 01. Two digits only are possible since i stays under 10.
		for(int i = 1;i<10;i++) {
			GameObject sunray = GameObject.Find("Sunray_0"+i.ToString());
			if(sunray == null) {
				
				m_NumberOfSunrays = i-1;
				
				i = 1000;
			}
			else {
				m_NumberOfSunrays = i;
				
				m_Sunrays[i-1].obj = sunray;
				m_Sunrays[i-1].fadingIn = (Random.value>0.5f);
				// Started up to MIN_TIME_TO_FADE ago so the rays do not begin in step.
				m_Sunrays[i-1].fadeStartingTime = Time.time - Random.value*MIN_TIME_TO_FADE;
				m_Sunrays[i-1].timeToFade = MIN_TIME_TO_FADE + Random.value*(MAX_TIME_TO_FADE-MIN_TIME_TO_FADE);
				
				SetSunrayAlpha(i-1);
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		//... in update we need to check if blending for a certain sunray is done...
		//	...and invert the blending then, and set a new time to fade
		for(int i = 0;i<m_NumberOfSunrays;i++) {
			if(Time.time>m_Sunrays[i].fadeStartingTime+m_Sunrays[i].timeToFade) {
				m_Sunrays[i].fadingIn = !m_Sunrays[i].fadingIn;
				m_Sunrays[i].fadeStartingTime = Time.time;
				m_Sunrays[i].timeToFade = MIN_TIME_TO_FADE + Random.value*(MAX_TIME_TO_FADE-MIN_TIME_TO_FADE);
			}
			
			//... in update we need to blend all sunrays...
			SetSunrayAlpha(i);
		}
	}
	
	void SetSunrayAlpha (int sunrayIdx) {
		if(m_Sunrays[sunrayIdx].fadingIn) {
			// Alpha runs from MIN_ALPHA_VAL to 1.0 of MAX_ALPHA_VAL as progress goes 0 to 1.
			// Example: halfway gives 0.2 + 0.8 * 0.5 = 0.6.
			m_Sunrays[sunrayIdx].obj.GetComponent<tk2dSprite>().color = new Color(1.0f, 1.0f, 1.0f, MAX_ALPHA_VAL*(MIN_ALPHA_VAL + 0.8f*((Time.time-m_Sunrays[sunrayIdx].fadeStartingTime)/m_Sunrays[sunrayIdx].timeToFade)));
		}
		else {
			m_Sunrays[sunrayIdx].obj.GetComponent<tk2dSprite>().color = new Color(1.0f, 1.0f, 1.0f, MAX_ALPHA_VAL*(MIN_ALPHA_VAL + 0.8f*((m_Sunrays[sunrayIdx].fadeStartingTime+m_Sunrays[sunrayIdx].timeToFade-Time.time)/m_Sunrays[sunrayIdx].timeToFade)));
		}
	}
	
}
