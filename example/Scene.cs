// The host's part that Unity's scene and prefabs would play: builds the scene in code and passes
// typed input to the game. Art is a blank placeholder: plain objects with no meshes or images.
using System;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Scene
{
	public const float Step = 0.02f;
	static readonly string[] parts = { "Head", "Spine1", "Spine2", "Spine3", "UpArmL", "UpArmR", "DownArmL", "DownArmR", "UpLegL", "UpLegR", "DownLegL", "DownLegR" };
	static readonly float[] partX = { 0, 0, 0, 0, -0.5f, 0.5f, -1, 1, -0.3f, 0.3f, -0.4f, 0.4f };
	static readonly float[] partY = { 3, 2.5f, 2, 1.5f, 2.5f, 2.5f, 2, 2, 1, 1, 0.3f, 0.3f };

	public static WreckingBallControl ball;
	public static addmorecoin coins;

	/// <summary>
	/// A new scene; playerColor is the player's saved colour as six hex digits, or null for none.
	/// Templates lie under an inactive object, out of play, as prefabs would.
	/// </summary>
	public static GameplayControl Build(GameModes.Mode mode, int playerCostume, int enemyCostume, string playerColor)
	{
		Engine.Clear();
		GameObject templates = new GameObject("Templates");
		templates.SetActive(false);

		StickMan man = Child("StickMan", templates).AddComponent<StickMan>();
		for(int i = 0; i < parts.Length; i++)
		{
			GameObject part = Child(parts[i], man.gameObject, partX[i], partY[i]);
			part.tag = "StickMan";
			typeof(StickMan).GetField(char.ToLower(parts[i][0]) + parts[i].Substring(1)).SetValue(man, part.AddComponent<StickManPart>());
			part.AddComponent<Rigidbody>();
			part.AddComponent<Collider>();
			part.AddComponent<HingeJoint>();
			foreach(string piece in new[] { "Start", "Body", "End" })
				Child(piece, part).AddComponent<Renderer>();
		}
		GameObject costumes = Child("Costumes", man.head.gameObject);
		for(int i = 0; i <= 10; i++)
			Child("Costume" + i, costumes);
		GameObject shield = Child("Shield", man.spine3.gameObject);
		shield.AddComponent<SpriteRenderer>();
		shield.SetActive(false);
		GameObject life = Child("Life", man.gameObject);
		life.AddComponent<Renderer>();
		man.lifeMesh = new[] { life };

		GameplayControl control = new GameObject("GameplayControl").AddComponent<GameplayControl>();
		control.stickMan = man;
		control.mode = mode;
		control.Weapons = new BaseWeapon[9];
		for(int i = 0; i < 9; i++)
		{
			control.Weapons[i] = Child("Weapon" + i, templates).AddComponent<BaseWeapon>();
			control.Weapons[i].canRelease = i % 2 == 0;
		}
		control.bloodP = Child("Blood", templates);
		control.smokeP = Child("Smoke", templates);
		control.textP = Child("Label", templates).AddComponent<TextMesh>();
		control.audioSource = control.gameObject.AddComponent<AudioSource>();
		control.punchSound = new AudioClip { name = "punch" };
		control.blockSound = new AudioClip { name = "block" };
		control.deathSound = new AudioClip { name = "death" };
		control.stickDescs = new[]
		{
			new StickManDesc(0, "Player", 1, playerCostume, 100, 0, 0, new Vector2(-3, 0), 0, 0, 0, playerColor, playerColor != null),
			new StickManDesc(1, "Enemy", 1, enemyCostume, 100, 1, 0, new Vector2(3, 0), 0, 0, 0, null, false),
		};

		new GameObject("FPS").AddComponent<FPSComponent>();
		ball = new GameObject("WreckingBall").AddComponent<WreckingBallControl>();
		coins = new GameObject("CoinPanel").AddComponent<addmorecoin>();
		return control;
	}

	static GameObject Child(string name, GameObject parent, float x = 0, float y = 0)
	{
		GameObject child = new GameObject(name);
		child.transform.parent = parent.transform;
		child.transform.localPosition = new Vector3(x, y, 0);
		return child;
	}

	/// <summary>
	/// One typed command as the engine would pass it on, or null for a line it can't read.
	/// </summary>
	public static Action Read(string line)
	{
		try
		{
			string[] word = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			StickMan player = Object.FindObjectsOfType<StickMan>().First(s => s.isPlayer);
			switch(word[0])
			{
			case "move":
				Vector2 direction = new Vector2(float.Parse(word[1]), float.Parse(word[2]));
				return () => player.OnMove(direction);
			case "hit":
				StickManPart a = Part(word[1]), b = Part(word[2]);
				return () => Hit(a, b);
			case "booster":
				int id = int.Parse(word[1]);
				return () => player.UseBooster(id, GameplayControl.instance);
			case "wait":
				int frames = (int)Math.Round(float.Parse(word[1]) / Step);
				return () => { for(int i = 0; i < frames; i++) Engine.Frame(Step); };
			case "close":
				return coins.callvisible;
			}
		}
		catch(Exception)
		{
			// a missing or unreadable word, or no such fighter or part
		}
		return null;
	}

	static StickManPart Part(string name)
	{
		string[] n = name.Split('.');
		return Object.FindObjectsOfType<StickManPart>().First(p => p.stickman.StickName == n[0] && p.partName == n[1]);
	}

	/// <summary>
	/// a runs into b, faster than b moves, and both get the contact unless it is ignored. b hears
	/// it first: a's push afterwards would make b the faster one.
	/// </summary>
	static void Hit(StickManPart a, StickManPart b)
	{
		a.rigidbody.velocity = (b.transform.position - a.transform.position).normalized * (b.rigidbody.velocity.magnitude + 10);
		if(Physics.GetIgnoreCollision(a.collider, b.collider))
		{
			return;
		}
		ContactPoint[] contact = { new ContactPoint { point = (a.transform.position + b.transform.position) * 0.5f } };
		b.gameObject.SendMessage("OnCollisionEnter", new Collision { gameObject = a.gameObject, contacts = contact });
		a.gameObject.SendMessage("OnCollisionEnter", new Collision { gameObject = b.gameObject, contacts = contact });
	}
}
