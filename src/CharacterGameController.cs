/*
 * Pauses or resumes the character by flipping its Animation's enabled flag on each call.
 */
using UnityEngine;

public class CharacterGameController : MonoBehaviour {

	public void PauseAnimation() {
		animation.enabled = !animation.enabled;
	}
}
