/*
 * Moves the object's local position around a circle of radius MoveRadius in the XY plane, with the
 * angle measured from +X and one lap per TimeForOneCircle, restarting at angle 0 after each lap.
 * StartHalfFinished begins at 180 degrees with the start time set half a lap earlier, so the
 * timing carries on from there. UseRandomizer instead jumps to a random point on the circle every
 * frame.
 */
using UnityEngine;

public class Helper_MoveObjectInCircleAroundParent : MonoBehaviour
{
	public float MoveRadius = 0;
	public float TimeForOneCircle = 0;
	public bool StartHalfFinished = false;
	public bool UseRandomizer = false;
	
	private float m_CircleStartTime = 0;
	
	void Start()
	{
		if(!StartHalfFinished)
		{
			this.gameObject.transform.localPosition = new Vector3(MoveRadius * Mathf.Cos(0),
										  				MoveRadius * Mathf.Sin(0),
										 		 		0);
			m_CircleStartTime = Time.time;
		}
		else
		{
			// 180 degrees puts the object at (-MoveRadius, 0), matching the angle the first Update
			// computes from the earlier start time.
			float angle = 180;
			this.gameObject.transform.localPosition = new Vector3(MoveRadius * Mathf.Cos(angle/180*Mathf.PI),
										  				MoveRadius * Mathf.Sin(angle/180*Mathf.PI),
										 		 		0);
			
			m_CircleStartTime = Time.time - TimeForOneCircle/2;
		}

	}
	
	void Update()
	{
		if(UseRandomizer)
		{
			float angle = Random.value * 360;
			
			this.gameObject.transform.localPosition = new Vector3(MoveRadius * Mathf.Cos(angle/180*Mathf.PI),
										  			MoveRadius * Mathf.Sin(angle/180*Mathf.PI),
										 		 	0);			
		}
		else
		{
			// Example: with a 4 lap time, 1 elapsed gives 90 degrees, position (0, MoveRadius).
			// With the default TimeForOneCircle of 0 this test never passes, so the object stays
			// at angle 0.
			if(Time.time - m_CircleStartTime < TimeForOneCircle)
			{
				float angle = 360 * (Time.time - m_CircleStartTime)/TimeForOneCircle;
				
				this.gameObject.transform.localPosition = new Vector3(MoveRadius * Mathf.Cos(angle/180*Mathf.PI),
											  			MoveRadius * Mathf.Sin(angle/180*Mathf.PI),
											 		 	0);
				
	
			}
			else
			{
				this.gameObject.transform.localPosition = new Vector3(MoveRadius * Mathf.Cos(0),
											  			MoveRadius * Mathf.Sin(0),
											 		 	0);
				m_CircleStartTime = Time.time;
			}	
		}
				
	}
}
