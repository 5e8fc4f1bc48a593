using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A fresh engine, fresh preferences and no outside traffic for each test.</summary>
public static class TestGame
{
	static Dictionary<FieldInfo, object> initialStatics;

	public static void Reset()
	{
		string dir = Path.Combine(Path.GetTempPath(), "game-tests");
		if (Directory.Exists(dir)) Directory.Delete(dir, true);
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", Path.Combine(dir, Guid.NewGuid().ToString("N")));
		// Nothing listens on port 9 here: every web request fails at once.
		HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:9");
		UnityEngine.Purchasing.StandardPurchasingModule.approvePurchases = false;
		UnityEngine.Purchasing.StandardPurchasingModule.ownedProducts.Clear();
		GooglePlayGames.BasicApi.PlayGamesService.Reset();
		Assets.SimpleAndroidNotifications.NotificationManager.scheduled.Clear();
		NewProcess();
	}

	/// <summary>The game's static state as a new process has it, taken before the first test runs any game code; a fresh engine.</summary>
	static void NewProcess()
	{
		if (initialStatics == null)
		{
			initialStatics = new Dictionary<FieldInfo, object>();
			foreach (Type t in typeof(GameControl).Assembly.GetTypes())
			{
				if (t.Namespace != null || t.IsNested || t.Name.StartsWith("<")) continue;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (!f.IsInitOnly && !f.IsLiteral) initialStatics[f] = f.GetValue(null);
				}
			}
		}
		foreach (KeyValuePair<FieldInfo, object> pair in initialStatics) pair.Key.SetValue(null, pair.Value);
		Host.Reset();
	}

	/// <summary>The example's scene on fresh preferences (and those prepare sets), run 3.5 s to the demo state.</summary>
	public static GameControl Launch(Action prepare = null)
	{
		Reset();
		return Relaunch(prepare);
	}

	/// <summary>The app started again on the preferences kept so far (and those prepare sets), run 3.5 s to the demo state.</summary>
	public static GameControl Relaunch(Action prepare = null)
	{
		if (prepare != null) prepare();
		PlayerPrefs.Save();
		NewProcess();
		GameControl gc = GameScene.Build();
		Host.Run(3.5f);
		return gc;
	}

	/// <summary>Start, no tutorial, dash until the crash; the game-over menu follows 2 s later.</summary>
	public static void Round(GameControl gc)
	{
		UnityEngine.Random.InitState(1);
		Do(gc, "Start");
		Do(gc, "TutorialNo");
		Input.SetMouseButton(0, true);
		for (int i = 0; i < 1800 && gc.state == "playing"; i++) Host.Step();
		Input.SetMouseButton(0, false);
		Host.Run(2.5f);
	}

	public static void Do(GameControl gc, string action)
	{
		gc.gameObject.BroadcastMessage("DoAction", action, SendMessageOptions.DontRequireReceiver);
		Host.Step();
	}

	public static string OpenMenu()
	{
		foreach (Transform child in UnityEngine.Object.FindObjectOfType<Menu>().transform)
		{
			if (child.gameObject.activeSelf && child.name != "Game") return child.name;
		}
		return string.Empty;
	}
}
