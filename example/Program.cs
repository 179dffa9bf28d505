// Starts the game as the Unity player would: builds the scene, runs the first frame, then one
// typed command a line, printing what a player would see after each.
// Arguments, all optional: Normal or Boxing, the player's costume, the enemy's costume, the
// player's saved colour as six hex digits.
using System;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Program
{
	public static void Main(string[] args)
	{
		GameModes.Mode mode = args.Length > 0 ? Enum.Parse<GameModes.Mode>(args[0], true) : GameModes.Mode.Normal;
		Scene.Build(mode, args.Length > 1 ? int.Parse(args[1]) : 2, args.Length > 2 ? int.Parse(args[2]) : 0, args.Length > 3 ? args[3] : null);
		Engine.Frame(Scene.Step);
		Console.WriteLine(Show());
		string line;
		while((line = Console.ReadLine()) != null)
		{
			if(line.Trim() == "")
			{
				continue;
			}
			Action command = Scene.Read(line);
			if(command == null)
			{
				Console.WriteLine("cannot read: " + line);
				continue;
			}
			command();
			Console.WriteLine(Show());
		}
	}

	static string Show()
	{
		string shown = "";
		foreach(StickMan s in Object.FindObjectsOfType<StickMan>())
		{
			shown += $"{s.StickName} {s.currentHealth}/{s.maxHealth} {(s.isAlive ? "alive" : "dead")} life {Hex(s.lifeMesh[0].GetComponent<Renderer>().material.color)}"
				+ $" shield {s.shieldLeft} weapons {Name(s.leftWpn)}/{Name(s.rightWpn)} | ";
		}
		string labels = string.Join(",", Object.FindObjectsOfType<TextMesh>().Select(t => t.text));
		return shown + $"labels [{labels}] time {Time.timeScale} ball {Scene.ball.transform.localPosition.x:0.000}"
			+ $" coins {(Scene.coins.gameObject.activeSelf ? "shown" : "hidden")} result {GameplayControl.instance.result}";
	}

	static string Hex(Color32 c) => c.r.ToString("x2") + c.g.ToString("x2") + c.b.ToString("x2");

	static string Name(BaseWeapon weapon) => weapon == null ? "-" : weapon.gameObject.name;
}
