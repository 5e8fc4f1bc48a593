/*
 * Checks the game's start-up path from a bare scene. GameControl is added to an inactive object so
 * its themes and coin prefab can be set first, and switching it on restores saved progress. The
 * next engine step loads the Main level and builds the player, background and object pools, and
 * simulated time then moves the state through preloading, title and demo. The helpers build
 * prefabs with extra components and count root objects by name prefix.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class LaunchTests
{
	static Transform Prefab(string name, params System.Type[] components)
	{
		GameObject go = Host.Prefab(name);
		foreach (System.Type t in components) go.AddComponent(t);
		return go.transform;
	}

	static Theme Theme(string id)
	{
		Theme theme = new Theme();
		theme.id = id;
		theme.icon = Prefab(id + "Icon");
		theme.player = Prefab(id + "Player");
		theme.background = Prefab(id + "Background");
		theme.obstacle = Prefab(id + "Rock", typeof(Scroller));
		theme.obstacle2 = Prefab(id + "Reef", typeof(Scroller));
		return theme;
	}

	static int Count(string prefix)
	{
		int n = 0;
		// Only parentless transforms are counted, so children with matching names are ignored,
		// while the prefix match also takes in names with a "(Clone)" suffix.
		foreach (Transform t in Object.FindObjectsOfType(typeof(Transform))) if (t.name.StartsWith(prefix) && t.parent == null) n++;
		return n;
	}

	[Fact]
	public void LaunchRestoresProgressLoadsMainAndBuildsThePools()
	{
		TestGame.Reset();
		PlayerPrefs.SetInt("coins", 42);
		PlayerPrefs.SetInt("clams", 7);
		PlayerPrefs.SetInt("bestScore", 31);
		PlayerPrefs.Save();
		Host.Reset();
		List<string> loaded = new List<string>();
		Host.RegisterLevel("Main", () => loaded.Add("Main"));

		GameObject root = new GameObject("GameControl");
		// With the object inactive, nothing that runs on activation can see the themes or coin
		// prefab before they are filled in.
		root.SetActive(false);
		root.AddComponent<AudioSource>();
		GameControl gc = root.AddComponent<GameControl>();
		gc.themes = new Theme[] { Theme("Diver"), Theme("Shark") };
		gc.coinPrefab = Prefab("Coin", typeof(Scroller));
		root.SetActive(true);

		Assert.Equal(42, gc.coins);
		Assert.Equal(7, gc.clams);
		Assert.Equal(31, gc.bestScore);
		// The level load and the pools happen on the first step after activation, not during it.
		Host.Step();
		Assert.Equal(new[] { "Main" }, loaded);
		Assert.Equal("preloading", gc.state);
		Assert.Equal(1, Count("DiverPlayer"));
		Assert.Equal(1, Count("DiverBackground"));
		// Four coin roots and eight roots named with the OBJ prefix exist after that one step, so
		// a change to either pool size changes these counts.
		Assert.Equal(4, Count("Coin"));
		Assert.Equal(8, Count("OBJ"));

		Host.Run(0.1f);
		Assert.Equal("title", gc.state);
		Host.Run(3f);
		Assert.Equal("demo", gc.state);
		Assert.Empty(Host.exceptions);
	}
}
