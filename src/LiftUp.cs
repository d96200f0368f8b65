/*
 * Launches the player by setting its velocity on trigger entry, with optional sound and animation,
 * then ignores triggers for two seconds.
 */
using UnityEngine;

public class LiftUp : MonoBehaviour {
	public Vector3 vectorToLift;
	public bool playAnimation;

	float timeout = 0f;

	void OnTriggerEnter(Collider other) {
		// Update counts this cooldown down.
		if (timeout > 0) return;
		if (other.gameObject.CompareTag(GeneralInfo.TAG_PLAYER)) {
			var player = other.gameObject;
			var playerBody = player.transform.rigidbody;
			playerBody.velocity = vectorToLift;
			if (GeneralInfo.soundOn) player.audio.Play();
			if (playAnimation) player.GetComponent<PlayerJumpRollHandler>().animate(gameObject);
			timeout = 2f;
		}
	}

	void Update() {
		if (timeout > 0)
			timeout -= Time.deltaTime;
	}

}
