/*
 * Shows one trophy-won pop-up, then removes it. StartShowingTrophyWonPopUp only stores the trophy
 * ID; the next Update does the real setup, which picks the sprite and stacks the pop-up below the
 * earlier ones. After the stay time it starts the fade-out, and after the fade time it destroys
 * itself.
 */
using UnityEngine;

public class TrophyWonRenderer : MonoBehaviour {
	
	float m_ShowingStartTime;
	bool m_ShowingPopUp;
	bool m_KillMe;
	
	bool m_StartMe;
	
	int m_TrophyID;
	
	// Use this for initialization
	void Start () {
		m_ShowingStartTime = 0.0f;
		m_ShowingPopUp = false;
		m_KillMe = false;
	}
	
	// Update is called once per frame
	void Update () {
		// Setup is deferred to the next frame, and that frame does nothing else.
		if(m_StartMe) {
			NowReallyStartShowing();
			m_StartMe = false;
			
			return;
		}
		if(m_ShowingPopUp) {
			if(!m_KillMe) {
				if(Time.time-m_ShowingStartTime>PopUpScroller.POP_UP_STAYTIME) {
					gameObject.GetComponent<PopUpScroller>().StartFadingOut();
					m_KillMe = true;
				}
			}
			else {
				if(Time.time-m_ShowingStartTime>(PopUpScroller.POP_UP_STAYTIME+PopUpScroller.FADE_OUT_TIME)) {
					GameObject.Destroy(gameObject);
				}
			}
		}
	}
	
	public void StartShowingTrophyWonPopUp(int trophyID) {
		m_StartMe = true;
		m_TrophyID = trophyID;
	}
	
	void NowReallyStartShowing() {
		if(m_TrophyID<GlobalDefines.Trophy_Count) {
			// IDs at or above Trophy_Count show the blank trophy sprite.
			gameObject.transform.FindChild("TrophyWon_Image").GetComponent<tk2dSprite>().spriteId = gameObject.transform.FindChild("TrophyWon_Image").GetComponent<tk2dSprite>().GetSpriteIdByName("Trophy_"+m_TrophyID);
		}
		else {
			gameObject.transform.FindChild("TrophyWon_Image").GetComponent<tk2dSprite>().spriteId = gameObject.transform.FindChild("TrophyWon_Image").GetComponent<tk2dSprite>().GetSpriteIdByName("Trophy_blank");
		}
		
		
		// With three objects tagged "Respawn", popUpsBefore is 2, so the y offset is -368 and the
		// z offset is 2.
		int popUpsBefore = GameObject.FindGameObjectsWithTag("Respawn").Length-1;
		
		//create new y coord:
		gameObject.GetComponent<PopUpScroller>().IncreaseStartAndEndYPos(popUpsBefore*(-184));
		gameObject.GetComponent<PopUpScroller>().IncreaseStartAndEndZPos(popUpsBefore);
		
		gameObject.GetComponent<PopUpScroller>().StartFadingIn();
	
		m_ShowingStartTime = Time.time;
		m_ShowingPopUp = true;
		m_KillMe = false;
	}
}
