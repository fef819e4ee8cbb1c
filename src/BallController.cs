using UnityEngine;

public class BallController : MonoBehaviour {

	// True while the player holds the ball's button.
	public bool stateButtonPress = false;

	public void PauseAnimation() {
		animation.enabled = !animation.enabled;
	}
}
