/*
 * Destroys its own game object once more than four seconds have passed since KillMe was called;
 * before that call Update does nothing.
 */
using UnityEngine;

public class Helper_GameObjectKiller : MonoBehaviour
{
	private float m_KillStartTime;
	private bool m_Killing;
	
	void Awake()
	{
		m_Killing = false;
	}
	
	void Update()
	{
		if(m_Killing && Time.time - m_KillStartTime > 4)
			GameObject.Destroy(gameObject);
		
	}
	
	public void KillMe()
	{
		m_KillStartTime = Time.time;
		m_Killing = true;
	}
}
