/*
 * Spins its object around Y at speed degrees per second. The mainHack object publishes its angles
 * to GeneralInfo.hackedRotation, and hackIt objects copy them each frame instead of spinning.
 */
using UnityEngine;

public class rotateOnY : MonoBehaviour {

    public bool hackIt;
    public bool mainHack = false;
	public int speed = 90;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        if (hackIt && !mainHack) transform.eulerAngles = GeneralInfo.hackedRotation;
        else if (mainHack)
        {
            transform.eulerAngles += new Vector3(0, Time.deltaTime * speed, 0);
            GeneralInfo.hackedRotation = transform.eulerAngles;
        }
        else transform.eulerAngles += new Vector3(0, Time.deltaTime * speed, 0);
	}
}
