using UnityEngine;

public class skipStartMusic : MonoBehaviour {

	public float startPos;
	// Use this for initialization
	void Start () {
		// Playback begins startPos seconds into the clip.
		audio.time = startPos;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
