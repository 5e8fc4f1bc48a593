// The start: does the engine player's part. It builds the scene, steps frames at a fixed rate and
// hands in the player's commands from standard input, printing the game's status after each one.
using System;
using UnityEngine;

public static class Program
{
	static GameControl gameControl;

	static float FrameTime { get { return 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60); } }

	public static string Status()
	{
		string open = string.Empty;
		Menu menu = UnityEngine.Object.FindObjectOfType<Menu>();
		if (menu != null)
		{
			foreach (Transform child in menu.transform)
			{
				if (child.gameObject.activeSelf && child.name != "Game") open += (open == string.Empty ? string.Empty : ",") + child.name;
			}
		}
		return string.Format("menu={0} state={1} score={2} best={3} coins={4} clams={5}",
			open == string.Empty ? "-" : open, gameControl.state, gameControl.score, gameControl.bestScore, gameControl.coins, gameControl.clams);
	}

	public static void Main()
	{
		Host.Reset();
		gameControl = GameScene.Build();
		Host.Run(0.5f, FrameTime);
		Console.WriteLine("> " + Status());
		string line;
		while (!Host.quitRequested && (line = Console.ReadLine()) != null)
		{
			string[] words = line.Trim().Split(new char[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) continue;
			string argument = words.Length > 1 ? words[1] : string.Empty;
			switch (words[0])
			{
				case "do": gameControl.gameObject.BroadcastMessage("DoAction", argument, SendMessageOptions.DontRequireReceiver); break;
				case "hold": Input.SetMouseButton(0, true); break;
				case "release": Input.SetMouseButton(0, false); break;
				case "key": Input.PressKey(argument); break;
				case "wait": Host.Run(float.Parse(argument, System.Globalization.CultureInfo.InvariantCulture), FrameTime); break;
				case "pause": Host.Pause(true); break;
				case "resume": Host.Pause(false); break;
				case "quit": Application.Quit(); break;
				default: Console.WriteLine("commands: do <Action>, hold, release, key <name>, wait <seconds>, pause, resume, quit"); continue;
			}
			Host.Step(FrameTime);
			Console.WriteLine("> " + Status());
		}
		if (!Host.quitRequested) Application.Quit();
	}
}
