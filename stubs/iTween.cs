// Stand-in for the iTween tweening plug-in: a tween is a component that runs while enabled.
using UnityEngine;

public class iTween : MonoBehaviour {
	public static void Pause(GameObject target) {
		foreach (iTween tween in target.GetComponents<iTween>()) { tween.enabled = false; }
	}

	public static void Resume(GameObject target) {
		foreach (iTween tween in target.GetComponents<iTween>()) { tween.enabled = true; }
	}
}
