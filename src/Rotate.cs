using UnityEngine;

/// <summary>
/// Automatically rotates object, at initialisation i.e. usable for VFX
/// </summary>
public class Rotate : MonoBehaviour {
    /// <summary>
    /// How can be rotation changed over x axis in degrees per second
    /// </summary>
    public float xRotation = 0;
    /// <summary>
    /// How can be rotation delayed for x axis (in milliseconds)
    /// </summary>
    public int xDelayMs = 0;
    /// <summary>
    /// How can be rotation changed over y axis in degrees per second
    /// </summary>
    public float yRotation = 0;
    /// <summary>
    /// How can be rotation delayed for y axis (in milliseconds)
    /// </summary>
    public int yDelayMs = 0;
    /// <summary>
    /// How can be rotation changed over z axis in degrees per second
    /// </summary>
    public float zRotation = 0;
    /// <summary>
    /// How can be rotation delayed for z axis (in milliseconds)
    /// </summary>
    public int zDelayMs = 0;
    /// <summary>
    /// Space for rotation.
    /// </summary>
    public Space space = Space.Self;

    [SerializeField, HideInInspector]
    private int time = 0;

    void Update() {
        // Truncating to whole milliseconds drops the fraction of every frame, so the delay runs
        // somewhat longer than set. At 60 fps a frame of 16.67 ms counts as 16.
        int deltaMs = (int) (Time.deltaTime * 1000);
        // The counter only advances while at least one axis is still waiting, so it cannot grow
        // without bound.
        if (time < xDelayMs || time < yDelayMs || time < zDelayMs) {
            time += deltaMs;
        }

        // Each axis starts spinning once its own delay has passed, and the rotation is frame-rate
        // independent because the speed is scaled by deltaTime.
        float x = time >= xDelayMs ? Time.deltaTime * xRotation : 0;
        float y = time >= yDelayMs ? Time.deltaTime * yRotation : 0;
        float z = time >= zDelayMs ? Time.deltaTime * zRotation : 0;

        transform.Rotate(new Vector3(x, y, z), space);
    }
}
