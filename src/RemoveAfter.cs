/*
 * Grows the object at 0.75 units per second for the first two thirds of delay, shrinks it at 1 per
 * second for the last third, then destroys it.
 */
using UnityEngine;

public class RemoveAfter : MonoBehaviour {
    private float stDelay;
    public float delay = 1;

    void Start() {
        stDelay = delay;
    }

    void Update() {
        if(delay > 0) {
            delay -= Time.deltaTime;
            if (delay > stDelay / 3f) {
                transform.localScale += new Vector3(Time.deltaTime * 0.75f, Time.deltaTime * 0.75f, Time.deltaTime * 0.75f);
            } else {
                transform.localScale -= new Vector3(Time.deltaTime * 1, Time.deltaTime * 1, Time.deltaTime * 1);
            }
        } else {
            Destroy(gameObject);
        }
    }
}
