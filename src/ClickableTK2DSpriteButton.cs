/*
 * Treats a tk2d sprite as a clickable rectangle. Start caches the bounds size and the lower-left
 * corner, and Update moves that corner whenever the transform moves. WasButtonHit asks the
 * InputHelper object, found by name, whether that rectangle was clicked.
 */
using UnityEngine;



public class ClickableTK2DSpriteButton : MonoBehaviour
{
	Vector3 m_GameObjectPositionSave;
	Vector2 m_StartPosition;
	Vector2 m_Size;
	tk2dSprite m_Sprite;
	InputHelper m_InputHelper;

	void Start(){
		m_Sprite = gameObject.GetComponent<tk2dSprite> ();
		m_InputHelper = GameObject.Find ("InputHelper").GetComponent<InputHelper>();
		m_Size = new Vector2 (m_Sprite.GetBounds ().size.x, m_Sprite.GetBounds ().size.y);
		// For a sprite centred at (5, 3) with size (2, 4), the corner is (4, 1).
		m_StartPosition = new Vector2(gameObject.transform.position.x - m_Size.x/2, gameObject.transform.position.y - m_Size.y/2);
		m_GameObjectPositionSave = gameObject.transform.position;
	}

	void Update(){
		if(m_GameObjectPositionSave != gameObject.transform.position){
			m_StartPosition = new Vector2(gameObject.transform.position.x - m_Size.x/2, gameObject.transform.position.y - m_Size.y/2);
			m_GameObjectPositionSave = gameObject.transform.position;
		}
	}

	public bool WasButtonHit(){
		if (m_InputHelper == null) {
			return false;
		}
		return m_InputHelper.ClickedArea (m_StartPosition, m_Size);
	}

	public Vector2 GetDownLeftPos(){
		return m_StartPosition;
	}

	public Vector2 GetSize(){
		return m_Size;
	}

}
