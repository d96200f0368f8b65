using UnityEngine;

// scale object horizontally according to specific height

public class ScaleWidthFromHeight : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Multiplying x by height/width cancels the aspect stretch. On 1920x1080 the x scale
		// becomes 0.5625 of its value.
		gameObject.transform.localScale = new Vector3 (gameObject.transform.localScale.x * Screen.height / Screen.width, gameObject.transform.localScale.y, gameObject.transform.localScale.z);
	}
	
	// Update is called once per frame
	void Update () {
	}
}
