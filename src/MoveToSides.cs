using UnityEngine;

/// <summary>
/// Swings its object back and forth around its start position along world x and/or z; Endless
/// swaps the two flags when a piece is turned sideways.
/// </summary>
public class MoveToSides : MonoBehaviour {
    public bool moveOnX;
    public bool moveOnZ;
    public float distance = 3;
    public float speed = 2;
    private Vector3 origin;
    private float time;

    void Start() {
        origin = transform.position;
    }

    void Update() {
        time += Time.deltaTime;
        var offset = Mathf.Sin(time * speed) * distance;
        transform.position = origin + new Vector3(moveOnX ? offset : 0, 0, moveOnZ ? offset : 0);
    }
}
