/*
 * Spins the object about its local Z axis, one full turn every TimeForOneCircle, snapping back to
 * zero rotation and restarting the timer at the end of each turn.
 */
using UnityEngine;

public class Helper_RotateObject : MonoBehaviour
{
	public float TimeForOneCircle = 0;
	
	private float m_CircleStartTime = 0;
	
	void Start()
	{
		this.gameObject.transform.localRotation = Quaternion.Euler(
										    new Vector3(0,
													    0,
													    0));
		
		m_CircleStartTime = Time.time;
	}
	
	void Update()
	{
	
		// With the default TimeForOneCircle of 0 this test never passes, so the rotation stays at
		// zero.
		if(Time.time - m_CircleStartTime < TimeForOneCircle)
		{
			float angle = 360 * (Time.time - m_CircleStartTime)/TimeForOneCircle;
			
			this.gameObject.transform.localRotation = Quaternion.Euler(
											    new Vector3(0,
														    0,
														    angle));
		}
		else
		{
			this.gameObject.transform.localRotation = Quaternion.Euler(
											    new Vector3(0,
														    0,
														    0));
			
			m_CircleStartTime = Time.time;
		}		
		
	}
}
