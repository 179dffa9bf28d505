/*
 * Represents one limb segment. It caches its rigidbody, collider and three child renderers, and
 * takes its role and color from StickMan.SetStickManMode. When it touches another fighter, it
 * filters out contacts that should not count and pushes both fighters apart. It then applies
 * damage in either direction through StickMan, with blood, sound and a floating hit label, and
 * briefly slows time. setHitPart starts a hit flash that Update fades back to the base color.
 */
using UnityEngine;
using System.Collections;

public class StickManPart : MonoBehaviour
{


	public string partName = "Part";
	public Rigidbody rigidbody;
	public new Collider collider;

	public Color HitColor = Color.red;
	public Color BaseColor = Color.white;

	GameObject startCircle;
	GameObject endCircle;
	GameObject body;

	public StickMan stickman;

	public bool canHit = true;
	public bool canGetHit = true;

	private const float DELTA_LERP = 1f;
	/// <summary>
	/// Time of the last knockback; PushBack drops pushes that come sooner than its time argument.
	/// </summary>
	private float timestartaddforce;
	private float tLerping = 0f;

	void Awake()
	{
		timestartaddforce = Time.time;
		rigidbody = GetComponent<Rigidbody>();
		collider = GetComponent<Collider>();
		// Expects children 0, 1 and 2 to be the start circle, body and end circle, each with a
		// Renderer.
		startCircle = transform.GetChild(0).gameObject;
		body = transform.GetChild(1).gameObject;
		endCircle = transform.GetChild(2).gameObject;

		HingeJoint hJoint = GetComponent<HingeJoint>();
		if(hJoint != null)
		{
			hJoint.spring = new JointSpring(){damper = 20, spring = 11111, targetPosition = 0};
		}
	}

	void Update()
	{
		// setHitPart sets 0.25 and each frame removes 0.005, so the flash fades from HitColor to
		// BaseColor over about 50 frames, tied to frame rate.
		if(tLerping > 0)
		{
			tLerping -= 0.005f;
			Color c = Color.Lerp(BaseColor, HitColor, tLerping/0.25f);
			setColor(c);
		}
	}

	public void EditPart(string name, StickMan stickman, Color color, bool canHit, bool canGetHit)
	{
		partName = name;
		this.stickman = stickman;
		this.canHit = canHit;
		this.canGetHit = canGetHit;

		BaseColor = color;
		setColor(color);
	}

	public void setColor(Color32 color)
	{
		startCircle.GetComponent<Renderer>().material.color = color;
		body.GetComponent<Renderer>().material.color = color;
		endCircle.GetComponent<Renderer>().material.color = color;
	}

	void OnCollisionEnter(Collision other)
	{
		bool banner = false;

		if(other.gameObject.tag != "StickMan")
		{
			return;
		}

		StickManPart partGetHit = other.gameObject.GetComponent<StickManPart>();
		if(partGetHit == null)
		{
			return;
		}


		// Both colliding parts get this callback, and the velocity test lets only the faster one
		// act, so a hit is handled once unless the speeds are equal. Contacts within one fighter,
		// with a dead fighter, or between two non-players are ignored.
		if(this.stickman == partGetHit.stickman || this.stickman.currentHealth <= 0 || partGetHit.stickman.currentHealth <= 0f ||
		    (!this.stickman.isPlayer && !partGetHit.stickman.isPlayer) || this.rigidbody.velocity.sqrMagnitude < partGetHit.rigidbody.velocity.sqrMagnitude)
		{
			return;
		}

		if(this.rigidbody.velocity.sqrMagnitude == 0)
		{
			return;
		}

		Vector3 p = other.contacts[0].point;

		if(canHit || partGetHit.canHit)
		{			
			// Each fighter is pushed along the line from the other fighter's head to its own.
			StartPush((stickman.head.transform.position - partGetHit.stickman.head.transform.position).normalized, p, 0.25f);
			partGetHit.StartPush((partGetHit.stickman.head.transform.position - stickman.head.transform.position).normalized, p, 0.25f);
		}

		bool AfterGetHit = false;

		if(canHit && partGetHit.canGetHit)
		{
			AfterGetHit = true;
			// This part hits the other one; the attacker's buff adds to the base 10.
			partGetHit.stickman.Hit(10f + stickman.useBuffHit(), partGetHit);
			stickman.afftergethit();
			GameplayControl.instance.CreateParticle(GameplayControl.instance.bloodP, p, 3f, -1);
			GameplayControl.instance.PlayPunchSound();
			// banner limits each collision to one floating label.
			if(!banner)
			{
				string st = HitString(this.partName, partGetHit.partName);
				Vector3 ran = new Vector3 (UnityEngine.Random.Range (-10, 10),UnityEngine.Random.Range (5, 10), 0);
				GameplayControl.instance.CreateText(st, Color.red, p + ran, 0,0,-1);
				banner = true;
			}
		}
		// Reverse direction: the other part hits this one. A shield that absorbs the hit returns
		// early, which also skips SlowTime and the block effect.
		if(canGetHit && partGetHit.canHit)
		{
			if(stickman.ShieldHit())
			{
				return;
			}

			AfterGetHit = true;
			stickman.Hit((10f + partGetHit.stickman.useBuffHit()), this);
			stickman.afftergethit();
			GameplayControl.instance.CreateParticle(GameplayControl.instance.bloodP, p, 3f, -1);
			GameplayControl.instance.PlayPunchSound();
			if(!banner)
			{
				string st = HitString(partGetHit.partName, this.partName);
				Vector3 ran = new Vector3 (UnityEngine.Random.Range (-10, 10),UnityEngine.Random.Range (5, 10), 0);
				GameplayControl.instance.CreateText(st, Color.red, p + ran, 0,0,-1);
				banner = true;
			}
		}

		
		if(AfterGetHit)
		{
			SlowTime();
			AfterGetHit = false;
		}

		// Two parts that can only deal damage cancel out as a block. Neither branch above applied
		// damage, but this fighter is still stunned.
		if(canHit && !canGetHit && partGetHit.canHit && !partGetHit.canGetHit)
		{
			stickman.afftergethit();
			GameplayControl.instance.PlayBlockSound();
			GameplayControl.instance.CreateParticle(GameplayControl.instance.smokeP, p, 0.5f, -2);
		}		
	}
	
	internal void StartPush(Vector3 direction, Vector3 point, float time)
	{
		// Stopping earlier coroutines first leaves at most one PushBack running on this part.
		StopAllCoroutines();
		StartCoroutine(PushBack(direction, point, time));
	}

	IEnumerator PushBack(Vector3 direction, Vector3 point, float time)
	{
		// With time 0.25, a second push within 0.25 s of the last is dropped. Velocities of the
		// whole body are zeroed, then a force of 50000 is applied to the head and to this part at
		// the contact point.
		if(Time.time - timestartaddforce > time)
		{
			timestartaddforce = Time.time;
			stickman.ZeroVelocity();
			stickman.head.rigidbody.AddForce(direction * 50000);
			rigidbody.AddForceAtPosition(direction * 50000, point);
			yield return new WaitForFixedUpdate();
		}
	}

	public void SlowTime()
	{
		// Invoke counts scaled time, so 0.125 at timeScale 0.25 lasts about 0.5 real seconds. A
		// new hit cancels the pending restore and restarts the wait.
		Time.timeScale = 0.25f;
		CancelInvoke("NormalTime");
		Invoke("NormalTime", 0.125f);
	}

	void NormalTime()
	{
		Time.timeScale = 1;
	}

	public void setHitPart()
	{
		// Starts the fade that Update reads.
		setColor(HitColor);
		tLerping = 0.25f;
	}

	/* Builds the hit label from the hitting part and the part that got hit,
	e.g. arm + body returns "Body Punch" */
	public string HitString(string hit, string getHit)
	{
		string temphit = string.Empty;
		// Example: hit "DownLegR" with getHit "UpArmL" returns "Arm Kick". Head against head
		// overrides both words to "Head Bounce". A name that matches nothing contributes an empty
		// word.
		if(hit.Contains("Head"))
		{
			temphit = "Butt";
		}
		else if(hit.Contains("Arm"))
		{
			temphit = "Punch"; 
		}
		else if(hit.Contains("Leg"))
		{
			temphit = "Kick";
		}
		
		string tempgetHit = string.Empty;
		if(getHit.Contains("Head"))
		{
			tempgetHit = "Head";
		}
		else if(getHit.Contains("Arm"))
		{
			tempgetHit = "Arm"; 
		}
		else if(getHit.Contains("Leg"))
		{
			tempgetHit = "Leg";
		}
		else if(getHit.Contains("Spine"))
		{
			tempgetHit = "Body";
		}

		if(hit.Contains("Head")&&getHit.Contains("Head"))
		{
			tempgetHit = "Head";
			temphit = "Bounce";
		}
		
		return tempgetHit + " " + temphit;
	}

	public void Blink()
	{
		// Moves the part to local depth -0.1, keeping x and y.
		transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, -0.1f);
	}
}
