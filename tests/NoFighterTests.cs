/*
 * Tests the parts that need no fighters in play: local storage, the wrecking ball's swing over
 * game time, the coin panel's close command, the colours StickManDesc takes and the names
 * HitString gives to blows.
 */
using System;
using UnityEngine;
using Xunit;

// The engine stand-in's scene and time are static, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class NoFighterTests
{
	[Fact]
	public void StorageLocalPutsGetsAndClears()
	{
		StorageLocal.put("coins", "120");
		Assert.True(StorageLocal.exist("coins"));
		Assert.Equal("120", StorageLocal.get("coins"));
		Assert.Equal("", StorageLocal.get("missing"));
		Assert.False(StorageLocal.exist("missing"));
		// The file is read right after put, so put must save at once; this PlayerPrefs writes the
		// file only on Save.
		Assert.Contains("coins\t120", System.IO.File.ReadAllText("PlayerPrefs.txt"));
		StorageLocal.clear();
		Assert.False(StorageLocal.exist("coins"));
	}

	[Fact]
	public void WreckingBallRestsThenSwingsLeftBackRightBack()
	{
		// Clearing sets Time.time to 0 and the time scale to 1, so each 0.02 frame advances game
		// time by 0.02, whatever earlier tests left.
		Engine.Clear();
		WreckingBallControl ball = new GameObject("Ball").AddComponent<WreckingBallControl>();
		foreach((float time, float x) in new[] { (4.9f, 0f), (10f, -0.3f), (19f, 0f), (28f, 0.3f), (36f, 0f) })
		{
			while(Time.time < time)
			{
				Engine.Frame(0.02f);
			}
			Assert.Equal(x, ball.transform.localPosition.x, 0.01f);
		}
	}

	[Fact]
	public void CloseHidesTheCoinPanel()
	{
		Scene.Build(GameModes.Mode.Normal, 0, 0, null);
		Engine.Frame(Scene.Step);
		Scene.Read("close")();
		Assert.False(Scene.coins.gameObject.activeSelf);
	}

	[Fact]
	public void DescColoursComeFromCostumeOrSavedColour()
	{
		// Only the player's description, id 0, takes the saved colour, with 123456 read as bytes
		// 0x12, 0x34, 0x56; the enemy's, id 1 with the same colour and flag, gets a costume colour
		// instead.
		Color32 preset = new StickManDesc(1, "Enemy", 1, 4, 100, 0, 0, new Vector2(), 0, 0, 0, "123456", true).colorBody;
		Color32 loaded = new StickManDesc(0, "Player", 1, 4, 100, 0, 0, new Vector2(), 0, 0, 0, "123456", true).colorLeg;
		StickManDesc costume1 = new StickManDesc(0, "Player", 1, 1, 100, 0, 0, new Vector2(), 0, 0, 0, "123456", true);
		Assert.Equal(new Color32(0x4b, 0x4b, 0x4b, 255), preset);
		Assert.Equal(new Color32(0x12, 0x34, 0x56, 255), loaded);
		Assert.Equal(new Color32(0x32, 0x4b, 0x78, 255), (Color32)costume1.colorBody);
	}

	[Fact]
	public void HitStringNamesTheBlowAndTheTarget()
	{
		StickManPart part = new StickManPart();
		Assert.Equal("Body Punch", part.HitString("DownArmR", "Spine2"));
		Assert.Equal("Leg Kick", part.HitString("DownLegL", "UpLegR"));
		Assert.Equal("Arm Butt", part.HitString("Head", "UpArmL"));
		Assert.Equal("Head Bounce", part.HitString("Head", "Head"));
	}
}
