/*
 * Drives one ragdoll fighter built from twelve StickManPart limbs. SetStickManMode colors and
 * configures the parts from a StickManDesc. OnMove pushes the head rigidbody, and StickManPart
 * collisions call back into Hit, ShieldHit, useBuffHit and afftergethit. Health sets both the life
 * mesh tint and death; in death DoDie strips the joints so the body falls apart, then reports to
 * GameplayControl. Boosters give a heal, extra damage, an enemy kill, a two-charge shield or a
 * random weapon. StickManDesc holds each fighter's settings and turns hex strings into the four
 * part colors.
 */
using UnityEngine;
using System;

public class StickMan : MonoBehaviour
{
	public string StickName = string.Empty;

	public bool isPlayer = true;
	public bool isAlive = true;

	public StickManPart head;
	public StickManPart spine1;
	public StickManPart spine2;
	public StickManPart spine3;
	public StickManPart upArmL;
	public StickManPart upArmR;
	public StickManPart downArmL;
	public StickManPart downArmR;
	public StickManPart upLegL;
	public StickManPart upLegR;
	public StickManPart downLegL;
	public StickManPart downLegR;

	/// <summary>
	/// Renderers tinted by setLifeMeshColor to show current health.
	/// </summary>
	public GameObject[] lifeMesh;

	public BaseWeapon leftWpn;
	public BaseWeapon rightWpn;
	GameObject shield;

	GameObject Costume;
	public int costumeID = -1;
	FPSComponent fps;

	private Color handColor = Color.white;

	public float maxHealth = 100;
	public float currentHealth;

	/// <summary>
	/// Remaining hits that deal 10 extra damage; consumed by useBuffHit.
	/// </summary>
	public int buffHit = 0;

	public bool isgethit = false;
	public bool isBoosted = false;

	/// <summary>
	/// Shield charges left; ShieldHit spends one for each absorbed hit.
	/// </summary>
	public int shieldLeft = 0;
	private const int maxShield = 2;
	/// <summary>
	/// Time.time when the latest hit stun began, read by FixedUpdate.
	/// </summary>
	float timegethit;

	void Awake()
	{
		timegethit = -1;
		fps = FindObjectOfType<FPSComponent>();
		// Requires head to have at least four children; the fourth holds one child per costume,
		// which setCostume switches. Shield must be a direct child named Shield under spine3.
		Costume = head.transform.GetChild (3).gameObject;
		shield = spine3.transform.FindChild("Shield").gameObject;
	}

	void Start()
	{
		// Stops overlapping limbs of the same body from colliding with each other. This relies on
		// each part's Awake having already cached its collider.
		Physics.IgnoreCollision(upArmL.collider, head.collider);
		Physics.IgnoreCollision(upArmR.collider, head.collider);
		Physics.IgnoreCollision(upArmL.collider, spine2.collider);
		Physics.IgnoreCollision(upArmR.collider, spine2.collider);
		Physics.IgnoreCollision(downArmL.collider, head.collider);
		Physics.IgnoreCollision(downArmR.collider, head.collider);
		Physics.IgnoreCollision(upLegL.collider, upLegR.collider);
		Physics.IgnoreCollision(upArmL.collider, upArmR.collider);
		Physics.IgnoreCollision(downArmL.collider, upLegL.collider);
		Physics.IgnoreCollision(downArmR.collider, upLegR.collider);
		Physics.IgnoreCollision(spine3.collider, spine2.collider);
		Physics.IgnoreCollision(spine2.collider, spine1.collider);
	}

	/// <summary>
	/// Clears linear velocity on all twelve parts. StickManPart.PushBack calls this before its
	/// knockback, so the push is not added to existing motion.
	/// </summary>
	public void ZeroVelocity()
	{
		head.rigidbody.velocity = Vector3.zero;
		spine1.rigidbody.velocity = Vector3.zero;
		spine2.rigidbody.velocity = Vector3.zero;
		spine3.rigidbody.velocity = Vector3.zero;
		upArmL.rigidbody.velocity = Vector3.zero;
		upArmR.rigidbody.velocity = Vector3.zero;
		upLegL.rigidbody.velocity = Vector3.zero;
		upLegR.rigidbody.velocity = Vector3.zero;
		downArmL.rigidbody.velocity = Vector3.zero;
		downArmR.rigidbody.velocity = Vector3.zero;
		downLegL.rigidbody.velocity = Vector3.zero;
		downLegR.rigidbody.velocity = Vector3.zero;
	}

	/// <summary>
	/// Each EditPart call passes (canHit, canGetHit). In Boxing no part deals damage, and only the
	/// head, spine1, spine2 and upper arms take it. In other modes the head and lower limbs deal
	/// damage, while the head, spines and upper limbs take it.
	/// </summary>
	public void SetStickManMode(StickManDesc stickInfo, GameModes.Mode mode)
	{
		this.handColor = stickInfo.colorHand;
		if(mode == GameModes.Mode.Boxing)
		{
			// Fixed grey for the Boxing parts that neither deal nor take damage.
			Color myGrey = new Color32(53,53,53,255);

			head.EditPart("Head", this, stickInfo.colorHead, false, true);
			spine1.EditPart("Spine1", this, stickInfo.colorBody, false, true);
			spine2.EditPart("Spine2", this, stickInfo.colorBody, false, true);
			spine3.EditPart("Spine3", this, myGrey, false, false);
			upArmL.EditPart("UpArmL", this, stickInfo.colorHand, false, true);
			upArmR.EditPart("UpArmR", this, stickInfo.colorHand, false, true);
			upLegL.EditPart("UpLegL", this, myGrey, false, false);
			upLegR.EditPart("UpLegR", this, myGrey, false, false);
			downArmL.EditPart("DownArmL", this, stickInfo.colorHand, false, false);
			downArmR.EditPart("DownArmR", this, stickInfo.colorHand, false, false);
			downLegL.EditPart("DownLegL", this, stickInfo.colorLeg, false, false);
			downLegR.EditPart("DownLegR", this, stickInfo.colorLeg, false, false);
		}
		else
		{
			// Outside Boxing, costumes 3, 5 and 8 leave the head unable to take damage.
			if(stickInfo.costume == 3 || stickInfo.costume == 5 || stickInfo.costume == 8)
			{
				head.EditPart("Head", this, stickInfo.colorHead, true, false);
			}
			else
			{
				head.EditPart("Head", this, stickInfo.colorHead, true, true);
			}
			spine1.EditPart("Spine1", this, stickInfo.colorBody, false, true);
			spine2.EditPart("Spine2", this, stickInfo.colorBody, false, true);
			spine3.EditPart("Spine3", this, stickInfo.colorBody, false, true);
			upArmL.EditPart("UpArmL", this, stickInfo.colorHand, false, true);
			upArmR.EditPart("UpArmR", this, stickInfo.colorHand, false, true);
			upLegL.EditPart("UpLegL", this, stickInfo.colorLeg, false, true);
			upLegR.EditPart("UpLegR", this, stickInfo.colorLeg, false, true);
			downArmL.EditPart("DownArmL", this, stickInfo.colorHand, true, false);
			downArmR.EditPart("DownArmR", this, stickInfo.colorHand, true, false);
			downLegL.EditPart("DownLegL", this, stickInfo.colorLeg, true, false);
			downLegR.EditPart("DownLegR", this, stickInfo.colorLeg, true, false);
		}

		// handColor was set at the top of this method, so the life mesh starts in the hand color
		// at full health.
		isPlayer = stickInfo.isPlayer;
		StickName = stickInfo.name;
		setCostume(stickInfo.costume);
		maxHealth = stickInfo.maxHealth;
		currentHealth = maxHealth;
		setLifeMeshColor(handColor);
	}

	void setCostume (int index)
	{
		// costumeID is stored even when the index is out of range, and in that case the costume
		// children are left as they were. Example: index 2 with five children activates child 2
		// and deactivates children 0, 1, 3 and 4.
		costumeID = index;
		if(index >= Costume.transform.childCount || index < 0)
		{
			return;
		}
		for(int i = 0; i < Costume.transform.childCount; i++)
		{
			if(i == index)
			{
				Costume.transform.GetChild(i).gameObject.SetActive(true);
			}
			else
			{
				Costume.transform.GetChild(i).gameObject.SetActive(false);
			}
		}
	}

	public void OnMove(Vector2 direction)
	{
		if(isAlive == false)
		{
			return;
		}
		if(isgethit == true)
		{
			return;
		}

		// Each axis is reduced to its sign, so input size does not matter. Example: (0.3, -2)
		// becomes (1, -1). For a non-player that becomes (0.95, -0.95), applied as a force of
		// (4132.5, -4132.5) on the head. For the player the sign vector is scaled by
		// fps.FramesPerSec instead.
		Vector2 newDirection = new Vector2();

		if(direction.x > 0)
		{
			newDirection.x = 1;
		}
		else if(direction.x < 0)
		{
			newDirection.x = -1;
		}

		if(direction.y > 0)
		{
			newDirection.y = 1;
		}
		else if(direction.y < 0)
		{
			newDirection.y = -1;
		}

		float speed = 0.95f;
		if(!isPlayer)
		{
			newDirection *= speed;
		}
		else
		{
			newDirection *= fps.FramesPerSec;
		}

		head.rigidbody.AddForce(newDirection * 4350);
	}

	public void Hit(float damage, StickManPart partGetHit)
	{
		// Damage always lowers health, even below zero. A head hit drops releasable weapons. While
		// alive, the life mesh shifts toward red: at 40 of 100 health, alpha 0.4 gives a color 40%
		// of the way from red to the hand color. At zero or below, DoDie runs.
		currentHealth -= damage;

		if(partGetHit.partName.Equals("Head"))
		{
			ReleaseWeapons();
		}
		partGetHit.setHitPart ();
		
		if(currentHealth > 0)
		{
			float alpha = currentHealth / maxHealth;
			Color c = Color.Lerp(Color.red, this.handColor, alpha);
			setLifeMeshColor(c);
		}
		else
		{
			DoDie();
		}
	}

	public void DoDie()
	{
		// Returning early when already dead keeps repeated lethal hits from playing the sound or
		// reporting a second time.
		if(isAlive == false)
		{
			return;
		}
		currentHealth = 0;

		GameplayControl.instance.PlayDeathSound();

		ReleaseWeapons();

		// Destroying each part's Joint lets the limbs separate.
		Joint _joint;
		_joint = spine3.GetComponent<Joint>();
		if(_joint != null)
		{
			GameObject.Destroy(_joint);
		}
		
		_joint = spine2.GetComponent<Joint>();
		if(_joint != null)
		{
			GameObject.Destroy(_joint);
		}
		
		_joint = spine1.GetComponent<Joint>();
		if(_joint != null)
		{
			GameObject.Destroy(_joint);
		}
		
		_joint = head.GetComponent<Joint>();
		if(_joint != null)
		{
			GameObject.Destroy(_joint);
		}
		
		_joint = upArmL.GetComponent<Joint>();
		if(_joint != null)
		{
			GameObject.Destroy(_joint);
		}
		
		_joint = upArmR.GetComponent<Joint>();
		if(_joint != null)
		{
			GameObject.Destroy(_joint);
		}
		
		_joint = downArmL.GetComponent<Joint>();
		if(_joint != null)
		{
			GameObject.Destroy(_joint);
		}
		
		_joint = downArmR.GetComponent<Joint>();
		if(_joint != null)
		{
			GameObject.Destroy(_joint);
		}
		
		_joint = upLegL.GetComponent<Joint>();
		if(_joint != null)
		{
			GameObject.Destroy(_joint);
		}
		
		_joint = upLegR.GetComponent<Joint>();
		if(_joint != null)
		{
			GameObject.Destroy(_joint);
		}
		
		_joint = downLegL.GetComponent<Joint>();
		if(_joint != null)
		{
			GameObject.Destroy(_joint);
		}
		
		_joint = downLegR.GetComponent<Joint>();
		if(_joint != null)
		{
			GameObject.Destroy(_joint);
		}

		// isAlive is cleared before CheckEndGame, so that check sees this fighter as dead.
		// Non-players are destroyed four seconds later.
		isAlive = false;
		GameplayControl.instance.CheckEndGame(this);
		
		if(isPlayer == false)
		{
			GameObject.Destroy(gameObject, 4);
		}
	}

	public void afftergethit()
	{
		// Starts a one-second stun that blocks OnMove. FixedUpdate clears it once Time.time has
		// advanced by 1, so a lowered timeScale stretches it in real time.
		isgethit = true;
		timegethit = Time.time;
	}


	void FixedUpdate()
	{
		if(isgethit == true && Time.time - timegethit >= 1)
		{
			isgethit = false;
		}
	}

	void setLifeMeshColor(Color32 color)
	{
		// Every entry in lifeMesh must have a Renderer.
		for(int i = 0; i < lifeMesh.Length; i++)
		{
			lifeMesh[i].GetComponent<Renderer>().material.color = color;
		}
	}

	public void setWeaponToLeft(BaseWeapon weapon )
	{
		// When the hand already holds a weapon, the method returns without attaching the given
		// one.
		if (leftWpn != null)
			return;
		leftWpn = weapon;
		weapon.SetToStickMan(this, this.downArmL);
	}

	public void setWeaponToRight(BaseWeapon weapon)
	{
		if (rightWpn != null)
			return;
		rightWpn = weapon;
		weapon.SetToStickMan(this, this.downArmR);
	}

	private void ReleaseWeapons()
	{
		// Weapons whose canRelease is false stay in hand.
		if (leftWpn != null && leftWpn.canRelease)
		{
			leftWpn.Release();
			leftWpn = null;
		}
		if (rightWpn != null && rightWpn.canRelease)
		{
			rightWpn.Release();
			rightWpn = null;
		}
	}

	public void UseBooster(int id, GameplayControl control){
		// isBoosted is set for any id, including ids outside 0 to 4, which do nothing else.
		isBoosted = true;
		switch(id){
			case 0:
				Heal(maxHealth);
				break;
			case 1:
				buffHit = 2;
				break;
			case 2:
				control.KillOneEnemy();
				break;
			case 3:
				ShieldUp();
				break;
			case 4:
				CastWeapon();
				break;
		}
	}

	private void Heal(float heal){
		// The amount is ignored and health is restored to full; a dead fighter is not revived.
		if(currentHealth>0)
		{
			currentHealth = maxHealth; 
			setLifeMeshColor(this.handColor); 
		}
	}

	public float useBuffHit(){
		// Example: after booster 1, the next two calls return 10 and later calls return 0.
		// StickManPart adds this to its base damage of 10.
		if(buffHit>0){
			buffHit--;
			return 10f;
		}
		return 0;
	}

	private void CastWeapon(){
		if(currentHealth<=0)
			return;
		
		if (leftWpn != null && rightWpn != null)
			return;
		// Integer Random.Range excludes 9, giving 0 to 8. A roll of 5 is redrawn from 6 to 8, so
		// index 5 is never picked. Weapons needs at least nine entries. The right hand is filled
		// first.
		int rand = UnityEngine.Random.Range (0, 9);
		if (rand == 5)
			rand = UnityEngine.Random.Range (6, 9);
		BaseWeapon weapon = Instantiate(GameplayControl.instance.Weapons[rand]);

		if (rightWpn == null)
			this.setWeaponToRight (weapon);
		else if (leftWpn == null)
			this.setWeaponToLeft (weapon);
	}

	private void ShieldUp()
	{
		// Each use restores full charges and a white sprite, even if the shield is already up.
		shield.SetActive(true);
		shield.GetComponent<SpriteRenderer>().color = Color.white;
		shieldLeft = maxShield;
	}

	public bool ShieldHit()
	{
		// Returns true when the hit is absorbed. Example: from 2 charges, the first hit leaves 1
		// and tints the shield halfway to red. The second leaves 0, which lerps back to white, and
		// the shield is then hidden.
		if(shieldLeft <= 0)
		{
			return false;
		}

		shieldLeft--;
		shield.GetComponent<SpriteRenderer>().color = Color.Lerp(Color.white, Color.red, shieldLeft/(float)maxShield);

		if(shieldLeft == 0)
		{
			shield.SetActive(false);
		}
		return true;
	}
}

/// <summary>
/// Per-fighter settings. The constructor turns integer weapon ids into WeaponType and picks the
/// four part colors.
/// </summary>
public class StickManDesc
{
	public bool isPlayer;
	public string name;
	public Color colorHead;
	public Color colorBody;
	public Color colorHand;
	public Color colorLeg;
	public float size;
	public int costume;
	public int maxHealth;
	public int difficult;
	public int money;
	public int emit;
	public Vector2 spawnPosition;
	public BaseWeapon.WeaponType leftHand;
	public BaseWeapon.WeaponType rightHand;

	// 0 is player
	// any other id is enemy
	public StickManDesc(int id, string name, float size, int costume, int maxHealth, int diff, int money, Vector2 spawnPosition, int leftHand, int rightHand, int emit, string colorCam, bool isLoadCam)
	{
		if(id == 0)
		{
			isPlayer = true;
		}
		else
		{
			isPlayer = false;
		}
		this.name = name;
		this.size = size;
		this.costume = costume;
		this.maxHealth = maxHealth;
		this.difficult = diff;
		this.money = money;
		this.spawnPosition = spawnPosition;
		this.leftHand = (BaseWeapon.WeaponType)leftHand;
		this.rightHand = (BaseWeapon.WeaponType)rightHand;
		this.emit = emit;

		// The camera color replaces all four part colors only for the player with isLoadCam set
		// and a costume other than 1; otherwise the colors come from the costume table.
		if(isLoadCam && isPlayer && this.costume != 1)
		{
			setColor (colorCam,colorCam,colorCam,colorCam);
		}
		else
		{
			setColor();
		}
	}

	private void setColor()
	{
		// Costumes outside -1 to 10 match no case, leaving all four colors at the default Color
		// with every component zero.
		switch(costume)
		{
		case -1: 
			setColor("969696", "969696", "969696","969696");
			break;
		case 0: 
			setColor("45454b", "45454b", "45454b","45454b");
			break;
		case 1: 
			setColor("fde7cb","324b78","969696","404040");
			break;
		case 2: 
			setColor("fde7cb", "45454b", "45454b", "45454b");
			break;
		case 3: 
			setColor("afaf96", "afaf96", "afaf96", "afaf96");
			break;
		case 4: 
			setColor("4b4b4b", "4b4b4b", "4b4b4b", "4b4b4b");
			break;
		case 5: 
			setColor("afaf96", "afaf96", "afaf96", "afaf96");
			break;
		case 6: 
			setColor("45454b", "45454b", "45454b", "45454b");
			break;
		case 7: 
			setColor("e5e8f9", "e5e8f9", "e5e8f9", "e5e8f9");
			break;
		case 8: 
			setColor("bebebe", "bebebe", "bebebe", "bebebe");
			break;
		case 9: 
			setColor("96af96", "96af96", "96af96", "96af96");
			break;
		case 10: 
			setColor("ffffff", "ffffff", "ffffff", "ffffff");
			break;
		}
	}

	public void setColor(string head, string body, string hand, string leg)
	{
		// Each string must meet HexToColor's format.
		colorHead = HexToColor(head);
		colorBody = HexToColor(body);
		colorHand = HexToColor(hand);
		colorLeg = HexToColor (leg);
	}

	/// <summary>
	/// Inverse of HexToColor: six uppercase hex digits, with no alpha.
	/// </summary>
	private string ColorToHex(Color32 color)
	{
		string hex = color.r.ToString("X2") + color.g.ToString("X2") + color.b.ToString("X2");
		return hex;
	}
	
	private Color HexToColor(string hex)
	{
		// Reads the first six characters as two-digit hex red, green and blue, with full alpha;
		// any extra characters are ignored. Example: "ff8000" gives (255, 128, 0, 255). Shorter
		// strings throw from Substring, and non-hex digits throw from byte.Parse.
		byte r = byte.Parse(hex.Substring(0,2), System.Globalization.NumberStyles.HexNumber);
		byte g = byte.Parse(hex.Substring(2,2), System.Globalization.NumberStyles.HexNumber);
		byte b = byte.Parse(hex.Substring(4,2), System.Globalization.NumberStyles.HexNumber);
		return new Color32(r,g,b,255);
	}
}
