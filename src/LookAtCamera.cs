/*
 * Faces the main camera each frame. A set flag keeps the object's own coordinate on that axis, so
 * fY keeps it level.
 */
using UnityEngine;

public class LookAtCamera : MonoBehaviour {
	public bool fX;
	public bool fY;
	public bool fZ;

	void Update() {
		gameObject.transform.LookAt(new Vector3(
			fX ? transform.position.x : Camera.main.transform.position.x,
			fY ? transform.position.y : Camera.main.transform.position.y,
			fZ ? transform.position.z : Camera.main.transform.position.z
			));
	}
}
