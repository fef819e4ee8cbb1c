/*
 * Plays one clip from clips by index, so the list must follow TypeSound's order: achieveEffect 0,
 * onlyEffect 1.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundEffectsController : MonoBehaviour {

	public enum TypeSound { achieveEffect, onlyEffect }

	public List<AudioClip> clips = new List<AudioClip>();

	public void LaunchSoundEffect(int typeSound) {
		audio.PlayOneShot(clips[typeSound]);
	}
}
