using UnityEngine;
using System.Collections;

/// <summary>
/// The menu music, on the AudioSource of the "BackgroundSong" object.
/// </summary>
public class BackgroundSong : MonoBehaviour {

	public static IEnumerator FadeIn(int steps) {
		return Fade(steps, 1.0f);
	}

	public static IEnumerator FadeOut(int steps) {
		return Fade(steps, 0.0f);
	}

	private static IEnumerator Fade(int steps, float volume) {
		AudioSource song = GameObject.Find("BackgroundSong").GetComponent<AudioSource>();
		float start = song.volume;
		for(int i = 1; i <= steps; i++) {
			song.volume = start + (volume - start) * i / steps;
			yield return null;
		}
	}
}
