/*
 * Swings the object along local x in a loop. It waits five seconds, then eases toward -distance,
 * 0, +distance and 0 again, pausing five seconds at each stop. move holds the current phase (0 for
 * the first wait, then 1 to 4), and issleep with timesleep times each pause. Local y is kept and z
 * is forced to 0.
 */
using UnityEngine;

public class WreckingBallControl : MonoBehaviour {

	int move = 0;
	float timesleep;
	const float speed = 1;
	bool issleep = false;
	public float distance = 0.3f;

	void Start () 
	{
		move = 0;
		issleep = true;
		timesleep = Time.time;
	}
	
	void FixedUpdate () 
	{
		// Initial five-second pause before the first swing.
		if(issleep && move == 0)
		{
			if(Time.time - timesleep > 5)
			{
				move = 1;
				issleep = false;
			}
		}
		if(move == 1)
		{
			if(!issleep)
			{
				// Coming within 0.01 units of the target starts a pause.
				if(Vector3.Distance(transform.localPosition, new Vector3(-distance, transform.localPosition.y, 0)) <= 0.01f)
				{
					issleep = true;
					timesleep = Time.time;
					return;
				}
			}
			// Lerp covers speed * deltaTime of the remaining gap each step, so the motion eases
			// out: at a 0.02 s fixed step it closes 2% of the gap per step. Lerping continues
			// during the pause and settles the last 0.01.
			float step =  speed * Time.deltaTime; 
			transform.localPosition = Vector3.Lerp (transform.localPosition, new Vector3 (-distance, transform.localPosition.y, 0), step);

			if(issleep)
			{
				if(Time.time - timesleep > 5)
				{
					issleep = false;
					move = 2;
				}
			}
		}
		else if(move == 2)
		{
			if(!issleep)
			{
				if(Vector3.Distance(transform.localPosition, new Vector3(0, transform.localPosition.y, 0)) <= 0.01f)
				{
					issleep = true;
					timesleep = Time.time;
					return;
				}
			}
			float step =  speed * Time.deltaTime; 
			transform.localPosition = Vector3.Lerp (transform.localPosition, new Vector3 (0, transform.localPosition.y, 0), step);
			if(issleep)
			{
				if(Time.time - timesleep > 5)
				{
					issleep = false;
					move = 3;
				}
			}
		}
		else if(move == 3)
		{
			if(!issleep)
			{
				if(Vector3.Distance(transform.localPosition, new Vector3(distance, transform.localPosition.y, 0)) <= 0.01f)
				{
					issleep = true;
					timesleep = Time.time;
					return;
				}
			}
			float step =  speed * Time.deltaTime; 
			transform.localPosition = Vector3.Lerp (transform.localPosition, new Vector3 (distance, transform.localPosition.y, 0), step);
			if(issleep)
			{
				if(Time.time - timesleep > 5)
				{
					issleep = false;
					move = 4;
				}
			}
		}
		else if(move == 4)
		{
			if(!issleep)
			{
				if(Vector3.Distance(transform.localPosition, new Vector3(0, transform.localPosition.y, 0)) <= 0.01f)
				{
					issleep = true;
					timesleep = Time.time;
					return;
				}
			}
			float step =  speed * Time.deltaTime; 
			transform.localPosition = Vector3.Lerp (transform.localPosition, new Vector3 (0, transform.localPosition.y, 0), step);
			if(issleep)
			{
				if(Time.time - timesleep > 5)
				{
					issleep = false;
					// After the fourth stop the cycle returns to phase 1.
					move = 1;
				}
			}
		}
	}
}
