// The start: does the engine player's part. It builds the scene, steps frames at a fixed rate and
// hands in the player's commands from standard input, printing the game's status after each one.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
	/// <summary>
	/// Set once in Main from GameScene.Build, and read by Status and Way.
	/// </summary>
	static GameControl gameControl;

	/// <summary>
	/// Seconds per frame. A target rate of 30 gives 1/30, about 0.033 s; a rate of 0 or less falls
	/// back to 60, about 0.0167 s.
	/// </summary>
	static float FrameTime { get { return 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60); } }

	/// <summary>
	/// Builds one line: the names of the Menu's active direct children joined by commas, leaving
	/// out Game ("-" when there are none), then GameControl's fields and Way's result.
	/// </summary>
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
		return string.Format("menu={0} state={1} score={2} best={3} coins={4} clams={5}{6}",
			open == string.Empty ? "-" : open, gameControl.state, gameControl.score, gameControl.bestScore, gameControl.coins, gameControl.clams, Way());
	}

	// While a round runs: the capsule test that DashChecker makes above the player.
	static string Way()
	{
		// The test runs only in the demo, tutorial and playing states and only with a tagged
		// player; otherwise nothing is added.
		GameObject player = GameObject.FindGameObjectWithTag("Player");
		if (player == null || (gameControl.state != "demo" && gameControl.state != "tutorial" && gameControl.state != "playing")) return string.Empty;
		Vector3 playerPos = player.transform.position + new Vector3(0, 0, 0.25f);
		// A capsule from just ahead of the player (z +0.25) to 5 units up, radius 0.75. The mask
		// leaves out layer 2, Unity's Ignore Raycast, and layer 9, the player's body, so an
		// obstacle overhead gives " way=blocked".
		return Physics.CheckCapsule(playerPos, playerPos + Vector3.up * 5f, 0.75f, ~((1 << 2) | (1 << 9))) ? " way=blocked" : " way=clear";
	}

	// A button that the scene wires to a component's public method.
	static void Tap(string argument)
	{
		// Split into at most three words, so a third word keeps any spaces it has.
		string[] words = argument.Split(new char[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length < 2) { Console.WriteLine("tap <object> <method> [argument]"); return; }
		// Walks active components; the first whose object name matches and that has a public
		// method with that name and parameter count is invoked.
		foreach (MonoBehaviour component in UnityEngine.Object.FindObjectsOfType(typeof(MonoBehaviour)))
		{
			if (component.name != words[0]) continue;
			foreach (MethodInfo method in component.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance))
			{
				ParameterInfo[] parameters = method.GetParameters();
				if (method.Name != words[1] || parameters.Length != (words.Length > 2 ? 1 : 0)) continue;
				// The third word is converted to the parameter's type with the invariant culture,
				// e.g. "2.5" to float; a value that can't be converted throws.
				method.Invoke(component, parameters.Length == 0 ? null : new object[] { Convert.ChangeType(words[2], parameters[0].ParameterType, System.Globalization.CultureInfo.InvariantCulture) });
				return;
			}
		}
		Console.WriteLine("tap: no active object " + words[0] + " with a public method " + words[1] + (words.Length > 2 ? " taking one argument" : " taking none"));
	}

	// The labels under an active object, as the screen shows them.
	static void Show(string name)
	{
		GameObject target = GameObject.Find(name);
		if (target == null) { Console.WriteLine("show <object>: no such active object"); return; }
		// Only active labels are listed, each as its parent's name, its own name and its current
		// text.
		foreach (Text label in target.GetComponentsInChildren<Text>()) Console.WriteLine("  " + label.transform.parent.name + "/" + label.name + ": " + label.text);
	}

	public static void Main(string[] args)
	{
		// Host state is reset before anything is defined or built.
		Host.Reset();
		// Runs as if in the editor unless "--device" is among the arguments.
		Application.isEditor = Array.IndexOf(args, "--device") < 0;
		// The quests are defined before the scene is built.
		GooglePlayGames.BasicApi.PlayGamesService.DefineQuest("first_dive", "EVENT_ID_GAME_PLAYED", 1, "clams:5");
		GooglePlayGames.BasicApi.PlayGamesService.DefineQuest("treasure_hunter", "CHEST_CRASHER_EVENT_ID", 1, "coins:50");
		GooglePlayGames.BasicApi.PlayGamesService.DefineQuest("deep_diver", "EVENT_ID_POINTS_SCORED", 50, "100");
		gameControl = GameScene.Build();
		// Half a second of frames runs before the first status line, so the scene's start-up has
		// happened.
		Host.Run(0.5f, FrameTime);
		Console.WriteLine("> " + Status());
		string line;
		// Ends on a quit request or when input runs out.
		while (!Host.quitRequested && (line = Console.ReadLine()) != null)
		{
			string[] words = line.Trim().Split(new char[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) continue;
			string argument = words.Length > 1 ? words[1] : string.Empty;
			switch (words[0])
			{
				// Sent to GameControl's object and every descendant, which includes the menus; no
				// receiver is required.
				case "do": gameControl.gameObject.BroadcastMessage("DoAction", argument, SendMessageOptions.DontRequireReceiver); break;
				case "tap": Tap(argument); break;
				case "show": Show(argument); break;
				// With no argument, hold and release act on mouse button 0.
				case "hold": if (argument == string.Empty) Input.SetMouseButton(0, true); else Input.SetKey(argument, true); break;
				case "release": if (argument == string.Empty) Input.SetMouseButton(0, false); else Input.SetKey(argument, false); break;
				case "key": Input.PressKey(argument); break;
				// For example, "wait 1.5" runs 1.5 seconds of frames; the number is read with the
				// invariant culture.
				case "wait": Host.Run(float.Parse(argument, System.Globalization.CultureInfo.InvariantCulture), FrameTime); break;
				case "pause": Host.Pause(true); break;
				case "resume": Host.Pause(false); break;
				case "quit": Application.Quit(); break;
				// An unknown command prints the list and skips the frame step and status line.
				default: Console.WriteLine("commands: do <Action>, tap <object> <method> [argument], show <object>, hold [key], release [key], key <name>, wait <seconds>, pause, resume, quit"); continue;
			}
			// Each known command is followed by one frame, so its effect shows in the status.
			Host.Step(FrameTime);
			Console.WriteLine("> " + Status());
		}
		// Input ran out without a quit, so the game still gets one.
		if (!Host.quitRequested) Application.Quit();
	}
}
