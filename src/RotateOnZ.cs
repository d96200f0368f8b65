using UnityEngine;

public class RotateOnZ : MonoBehaviour {
    public float step = 60f;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
        // This degrees-per-second spin is written straight into eulerAngles rather than going
        // through Rotate.
        transform.eulerAngles += new Vector3(0,0, Time.deltaTime * step);
	}
}
