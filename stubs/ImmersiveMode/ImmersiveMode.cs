// Stand-in for the device's immersive mode plug-in (full screen, system bars hidden): records each request.
using UnityEngine;

public static class ImmersiveMode {
	public static int requests = 0;

	public static void AddCurrentActivity() {
		requests++;
		Debug.Log("Immersive mode requested");
	}
}
