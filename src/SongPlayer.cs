using UnityEngine;

/// <summary>
/// The level's song, on the AudioSource of the "Guitar" object.
/// </summary>
public class SongPlayer : MonoBehaviour {

	public void Play() {
		audio.Play();
	}

	public void Pause() {
		audio.Pause();
	}
}
