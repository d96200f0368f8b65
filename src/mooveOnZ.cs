using UnityEngine;

public class mooveOnZ : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        float d = -18 - transform.position.z;
        // Moves toward z -18 at 14 units/s, and the step is clamped so it never passes -18.
        transform.position += new Vector3(0, 0, Mathf.Max(-Time.deltaTime * 14, d));
        // Wraps to z 18 minus any leftover step, and resets x and y.
        if(transform.position.z <= -18) transform.position = new Vector3(0, -1.2f, 18 + (-Time.deltaTime * 14 - d));
       
	}
}
