/*
 * When a trigger collider tagged "enemy" enters, destroys this object and the other one, and
 * spawns the ps prefab here, destroyed three seconds later.
 */
using UnityEngine;

public class hittable : MonoBehaviour
{
    public GameObject ps;
    float psDelay = 0;
    // Use this for initialization
    void Start()
    {

    }

    void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.CompareTag("enemy"))
        {
            Destroy(gameObject);

            Destroy(col.gameObject);
            // ps now holds the spawned copy, not the prefab.
            ps = Instantiate(ps, transform.position, Quaternion.identity) as GameObject;
            Destroy(ps, 3);
        }
    }
    // Update is called once per frame
    void Update()
    {
        if (psDelay > 0)
        {
            psDelay -= Time.deltaTime;
            if (psDelay <= 0) Destroy(ps);
            
        }
    }
}
