using UnityEngine;
 
public class PlayOnCrash : MonoBehaviour {
    [SerializeField] private bool dropParts = true;

    /// <summary>
    /// Spawns one part within ±spread/2 of this object, pushed by a random force of up to ±maxForce
    /// per axis, and parents it here.
    /// </summary>
    private void createPart(int index, float spread, int maxForce) {
        var part = (Instantiate(Resources.Load("parts/Part" + index), transform.position + new Vector3((Random.value - 0.5f) * spread, (Random.value - 0.5f) * spread, (Random.value - 0.5f) * spread), Quaternion.identity)) as GameObject;
        part.rigidbody.AddForce(Random.Range(-maxForce, maxForce), Random.Range(-maxForce, maxForce), Random.Range(-maxForce, maxForce));
        part.transform.parent = transform;
    }

    void Awake() {
        if (dropParts) {
            // Makes parts 1–3 twice each and part 4 once: seven parts in all.
            for (var i = 1; i < 3; i++) {
                for (var j = 1; j < 4; j++) {
                    createPart(j, 0.2f, 20);
                }
            }
            createPart(4, 0.2f, 20);
        }
        particleSystem.Play();
    }
}
