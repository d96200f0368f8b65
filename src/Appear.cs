using UnityEngine;

/// <summary>
/// A level-end star: it grows from nothing to its full size; insideStar is the spinning inner
/// star.
/// </summary>
public class Appear : MonoBehaviour {
    public GameObject insideStar;
    public float speed = 3;
    private Vector3 fullScale;
    private float grown;

    void Awake() {
        fullScale = transform.localScale;
        transform.localScale = Vector3.zero;
    }

    void Update() {
        if (grown >= 1) return;
        grown = Mathf.Min(1, grown + Time.deltaTime * speed);
        transform.localScale = fullScale * grown;
    }
}
