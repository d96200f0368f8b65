/*
 * When the player enters, adds 10 to its DragCoins powerLeft and destroys itself.
 */
using UnityEngine;

public class Magnet : MonoBehaviour {
	void Start() {
	}

	void OnTriggerEnter(Collider other) {
		if(other.CompareTag(GeneralInfo.TAG_PLAYER)) {
			other.GetComponentInChildren<DragCoins>().powerLeft += 10;
			Destroy(gameObject);
		}
	}

	void Update() {
	}
}
