using UnityEngine;

public class fallowPosition : MonoBehaviour
{
    public GameObject obj;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Follows obj on x and y while keeping its own z.
        transform.position = new Vector3(obj.transform.position.x, obj.transform.position.y, transform.position.z);
    }
}
