/*
 * Once a player-tagged collider enters this trigger, objToPulse grows from 0.01 at 4 units per
 * second until x passes 1.5. It then shrinks at the same rate until x is at or below 1.2 and stays
 * there. Nothing resets itsOn, so it pulses only once.
 */
using UnityEngine;
 
public class PulseUp : MonoBehaviour {
    public GameObject objToPulse;
    private bool itsOn;
    private int speed = 4;
    private bool goinUp = true;

    private void Start() {
        objToPulse.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
    }

    private void Update() {
        if (itsOn) {
            if (goinUp) {
                objToPulse.transform.localScale += new Vector3(Time.deltaTime * speed, Time.deltaTime * speed, Time.deltaTime * speed);
                if (objToPulse.transform.localScale.x > 1.5f) {
                    goinUp = false;
                }
			}
            else {
                if (objToPulse.transform.localScale.x > 1.2f) {
					objToPulse.transform.localScale -= new Vector3(Time.deltaTime * speed, Time.deltaTime * speed, Time.deltaTime * speed);
                }
            }
        }
    }

    private void OnTriggerEnter(Collider other) {
        if(other.gameObject.CompareTag(GeneralInfo.TAG_PLAYER) && !itsOn) {
            itsOn = true;
        }
    }
}
