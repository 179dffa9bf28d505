using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Starts the fight with one fighter per StickManDesc, and holds the effects, sounds and end result
/// that the fighters share.
/// </summary>
public class GameplayControl : MonoBehaviour
{
	public static GameplayControl instance;

	public StickMan stickMan;
	public StickManDesc[] stickDescs;
	public GameModes.Mode mode;

	public BaseWeapon[] Weapons;
	public GameObject bloodP;
	public GameObject smokeP;
	public TextMesh textP;

	public AudioSource audioSource;
	public AudioClip punchSound;
	public AudioClip blockSound;
	public AudioClip deathSound;

	// none until a death decides the fight: then won or lost, and it stays.
	public string result = "none";

	List<StickMan> stickMen = new List<StickMan>();

	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		foreach(StickManDesc desc in stickDescs)
		{
			StickMan man = Instantiate(stickMan);
			man.transform.position = desc.spawnPosition;
			man.SetStickManMode(desc, mode);
			stickMen.Add(man);
		}
	}

	/// <summary>
	/// depth is the copy's z, so blood (-1) shows in front of smoke (-2).
	/// </summary>
	public void CreateParticle(GameObject particle, Vector3 position, float lifeTime, int depth)
	{
		GameObject p = Instantiate(particle);
		p.transform.position = new Vector3(position.x, position.y, depth);
		Destroy(p, lifeTime);
	}

	public void CreateText(string text, Color color, Vector3 position, float x, float y, float z)
	{
		TextMesh label = Instantiate(textP);
		label.text = text;
		label.color = color;
		label.transform.position = position + new Vector3(x, y, z);
		Destroy(label.gameObject, 1);
	}

	public void PlayPunchSound()
	{
		audioSource.PlayOneShot(punchSound);
	}

	public void PlayBlockSound()
	{
		audioSource.PlayOneShot(blockSound);
	}

	public void PlayDeathSound()
	{
		audioSource.PlayOneShot(deathSound);
	}

	public void KillOneEnemy()
	{
		StickMan enemy = stickMen.Find(s => !s.isPlayer && s.isAlive);
		if(enemy != null)
		{
			enemy.DoDie();
		}
	}

	public void CheckEndGame(StickMan stickman)
	{
		if(result != "none")
		{
			return;
		}
		if(stickman.isPlayer && !stickman.isAlive)
		{
			result = "lost";
		}
		else if(!stickMen.Exists(s => !s.isPlayer && s.isAlive))
		{
			result = "won";
		}
	}
}
