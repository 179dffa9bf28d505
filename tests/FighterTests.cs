/*
 * Drives two fighters through the example's scene, which xUnit builds afresh with its first frame
 * for each test through the constructor. Each test then gives the same typed commands the example
 * reads, or calls StickMan and GameplayControl members directly, and checks health, colours,
 * labels, time scale, weapons and the fight's result. Sounds are checked through the console,
 * where each played clip prints its name.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Through the example's scene and GameplayControl's start: the player (costume 2) and one enemy.
/// </summary>
public class FighterTests
{
	StickMan player, enemy;
	readonly StringWriter sounds = new StringWriter();

	public FighterTests()
	{
		Start(GameModes.Mode.Normal, 2);
		// Set after the scene starts, so only sounds from the test's own steps are captured.
		Console.SetOut(sounds);
	}

	void Start(GameModes.Mode mode, int playerCostume)
	{
		Scene.Build(mode, playerCostume, 0, null);
		Engine.Frame(Scene.Step);
		// The template StickMan lies under the inactive Templates object and is not found, so
		// indexes 0 and 1 are the copies made in stickDescs order: player, then enemy.
		player = Object.FindObjectsOfType<StickMan>()[0];
		enemy = Object.FindObjectsOfType<StickMan>()[1];
	}

	/// <summary>
	/// An unreadable line makes Read return null, and calling that fails the test with a
	/// NullReferenceException.
	/// </summary>
	static void Do(string line) => Scene.Read(line)();

	/// <summary>
	/// Child 1 of a part is its Body piece, since Scene adds Start, Body and End in that order.
	/// </summary>
	static Color32 PartColor(StickManPart part) => part.transform.GetChild(1).GetComponent<Renderer>().material.color;

	[Fact]
	public void FightersAreSetUpByMode()
	{
		Start(GameModes.Mode.Normal, 3);
		Assert.Equal(new Vector3(-3, 0, 0), player.transform.position);
		Assert.Equal(100, player.currentHealth);
		Assert.True(player.head.canHit);
		Assert.False(player.head.canGetHit);
		Assert.True(enemy.head.canGetHit);
		// Child 3 of the head is Costumes, added after its three pieces; costume 3 shows Costume3
		// and leaves Costume0 hidden.
		Assert.True(player.head.transform.GetChild(3).GetChild(3).gameObject.activeSelf);
		Assert.False(player.head.transform.GetChild(3).GetChild(0).gameObject.activeSelf);
		Assert.Equal(new Color32(0xaf, 0xaf, 0x96, 255), PartColor(player.spine1));

		Start(GameModes.Mode.Boxing, 3);
		Assert.True(player.head.canGetHit);
		Assert.False(player.downArmR.canHit);
		Assert.False(player.upLegL.canGetHit);
		Assert.Equal(new Color32(53, 53, 53, 255), PartColor(player.spine3));
		Do("hit Player.DownArmR Enemy.Head");
		Assert.Equal(100, enemy.currentHealth);
	}

	[Fact]
	public void MoveUsesTheSignAndThePlayersFrameRateUnlessStunnedOrDead()
	{
		Do("move 0.3 -0.7");
		// 0.3 and −0.7 give the same size on both axes, 50 × 4350 × 0.02 = 4350, so for the player
		// only the signs count; the enemy's −5 gives −0.95 × 4350 × 0.02 = −82.65.
		Assert.Equal(50 * 4350 * 0.02f, player.head.rigidbody.velocity.x, 0.5f);
		Assert.Equal(-50 * 4350 * 0.02f, player.head.rigidbody.velocity.y, 0.5f);
		enemy.OnMove(new Vector2(-5, 0));
		Assert.Equal(-0.95f * 4350 * 0.02f, enemy.head.rigidbody.velocity.x, 0.01f);

		player.head.rigidbody.velocity = Vector3.zero;
		player.afftergethit();
		Do("move 1 0");
		Assert.Equal(0, player.head.rigidbody.velocity.x);
		// 1.1 / 0.02 = 55 frames, after which the stun from afftergethit has ended.
		Do("wait 1.1");
		Do("move 1 0");
		Assert.NotEqual(0, player.head.rigidbody.velocity.x);

		player.head.rigidbody.velocity = Vector3.zero;
		player.DoDie();
		Do("move 1 0");
		Assert.Equal(0, player.head.rigidbody.velocity.x);
	}

	[Fact]
	public void AHitDamagesLabelsSoundsStunsSlowsAndFades()
	{
		Do("hit Player.DownArmR Enemy.Head");
		Assert.Equal(90, enemy.currentHealth);
		Assert.Equal("Head Punch", Object.FindObjectOfType<TextMesh>().text);
		Assert.Contains("punch", sounds.ToString());
		Assert.True(player.isgethit);
		Assert.Equal(0.25f, Time.timeScale);
		Assert.Equal(new Color32(255, 0, 0, 255), PartColor(enemy.head));

		// wait counts real time, 30 frames here, while Time.time, and with it Invoke and Destroy,
		// runs on game time, which the 0.25 time scale slows.
		Do("wait 0.6");
		Assert.Equal(1, Time.timeScale);
		Assert.True(player.isgethit);
		Do("wait 1");
		Assert.False(player.isgethit);
		Assert.Equal((Color32)enemy.head.BaseColor, PartColor(enemy.head));
		Assert.Null(Object.FindObjectOfType<TextMesh>());

		// A fighter's own part deals it no damage.
		Do("hit Player.DownArmR Player.Spine1");
		Assert.Equal(100, player.currentHealth);
	}

	[Fact]
	public void TheShieldTakesTwoHits()
	{
		Do("booster 3");
		Do("hit Player.Spine1 Enemy.DownArmL");
		Assert.Equal(1, player.shieldLeft);
		Assert.Equal(1, Time.timeScale);
		Do("hit Player.Spine1 Enemy.DownArmL");
		Assert.False(player.spine3.transform.FindChild("Shield").gameObject.activeSelf);
		Do("hit Player.Spine1 Enemy.DownArmL");
		Assert.Equal(90, player.currentHealth);
	}

	[Fact]
	public void FistsMeetingBlock()
	{
		Do("hit Player.DownArmR Enemy.DownArmL");
		Assert.Equal(100, enemy.currentHealth);
		Assert.Contains("block", sounds.ToString());
		Assert.True(player.isgethit);
		// Smoke is placed at z −2 through CreateParticle's depth argument.
		Assert.Equal(-2, Object.FindObjectsOfType<Transform>().Single(t => t.gameObject.name == "Smoke").position.z);
	}

	[Fact]
	public void TheEnemysDeathWinsAndRemovesItLater()
	{
		// Eleven hits, one more than the ten that kill the player in the next test, so the last
		// lands on the dead enemy and the death sound must still play only once.
		for(int i = 0; i < 11; i++)
		{
			Do("hit Player.DownArmR Enemy.Head");
		}
		Assert.False(enemy.isAlive);
		Assert.Equal(0, enemy.currentHealth);
		Assert.Null(enemy.spine2.GetComponent<Joint>());
		Assert.Equal("won", GameplayControl.instance.result);
		Assert.Single(sounds.ToString().Split('\n'), l => l == "death");
		// The dead enemy is still in the scene after 3 s of waiting and gone after 5.
		Do("wait 3");
		Assert.Equal(2, Object.FindObjectsOfType<StickMan>().Length);
		Do("wait 2");
		Assert.Same(player, Object.FindObjectsOfType<StickMan>().Single());
	}

	[Fact]
	public void ThePlayersDeathLosesForGood()
	{
		for(int i = 0; i < 10; i++)
		{
			Do("hit Enemy.DownArmL Player.Head");
		}
		Assert.Equal("lost", GameplayControl.instance.result);
		Assert.Null(player.head.GetComponent<Joint>());
		Do("booster 0");
		Assert.Equal(0, player.currentHealth);
		Do("booster 2");
		Assert.False(enemy.isAlive);
		Assert.Equal("lost", GameplayControl.instance.result);
		Do("wait 5");
		Assert.Same(player, Object.FindObjectsOfType<StickMan>().Single());
	}

	[Fact]
	public void TheFirstWeaponStaysAndAHeadHitDropsReleasableOnes()
	{
		// A copy of a template is made at the top level, outside the inactive Templates object, so
		// it is in play.
		BaseWeapon sword = Object.Instantiate(GameplayControl.instance.Weapons[0]);
		BaseWeapon club = Object.Instantiate(GameplayControl.instance.Weapons[1]);
		player.setWeaponToRight(sword);
		player.setWeaponToRight(club);
		Assert.Same(sword, player.rightWpn);
		player.setWeaponToLeft(club);
		player.transform.position = new Vector3(0, 5, 0);
		Assert.Equal(player.downArmR.transform.position, sword.transform.position);

		// Scene makes only even-numbered weapons releasable, so the head hit drops the sword from
		// Weapons[0] while the club from Weapons[1] stays.
		Do("hit Enemy.DownArmL Player.Head");
		Assert.Null(player.rightWpn);
		Assert.Null(sword.transform.parent);
		Assert.Same(club, player.leftWpn);
	}

	[Fact]
	public void BoostersHealStrengthenArmAndKill()
	{
		Do("hit Enemy.DownArmL Player.Spine1");
		Do("booster 0");
		Assert.Equal(100, player.currentHealth);
		Assert.Equal(player.downArmR.BaseColor, player.lifeMesh[0].GetComponent<Renderer>().material.color);

		Do("booster 1");
		for(int i = 0; i < 3; i++)
		{
			Do("hit Player.DownArmR Enemy.Spine1");
		}
		Assert.Equal(50, enemy.currentHealth);

		for(int i = 0; i < 100; i++)
		{
			// The right hand is emptied before each of a hundred draws, so a booster that could
			// hand out Weapon5 would most likely be caught.
			player.rightWpn = null;
			Do("booster 4");
			Assert.NotEqual("Weapon5", player.rightWpn.gameObject.name);
		}

		// Booster 2 kills the remaining enemy, which decides the fight as won.
		Do("booster 2");
		Assert.False(enemy.isAlive);
		Assert.Equal("won", GameplayControl.instance.result);
	}
}
