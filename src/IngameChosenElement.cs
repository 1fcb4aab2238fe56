/*
 * Keeps a chosen-element effect alive until Unchosen turns off particle emission on each direct
 * child, then destroys the object 1.5 seconds later, so particles already emitted can finish
 * first.
 */
using UnityEngine;

public class IngameChosenElement : MonoBehaviour {
	private bool m_IsStillChosen = false;
	private float m_UnchosenTime = 0;
	
	private const float TIME_TO_KEEP_ALIVE = 1.5f; //sec
	
	// Use this for initialization
	void Start ()
	{
		m_IsStillChosen = true;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(!m_IsStillChosen && Time.time - m_UnchosenTime > TIME_TO_KEEP_ALIVE)
		{
			GameObject.Destroy(this.gameObject);
		}
	}
	
	public void Unchosen()
	{
		for(int i=0; i<this.gameObject.transform.GetChildCount(); i++)
		{
			this.gameObject.transform.GetChild(i).particleSystem.enableEmission = false;
		}
		
		m_IsStillChosen = false;
		m_UnchosenTime = Time.time;
	}
}
