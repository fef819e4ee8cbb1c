// Stand-in for the AutoFade script: no fade is drawn; it asks the engine for the scene.
using UnityEngine;

public static class AutoFade {
	public static void LoadLevel(string level, float fadeOutTime, float fadeInTime, Color color) { Application.LoadLevel(level); }
}
