using UnityEngine;

/// <summary>
/// Describes an endless track piece for Endless: its length in local axes, whether it runs inside
/// a pipe or switches between pipe and open track, and its turn (-1 left, 1 right, 0 straight).
/// </summary>
public class presetInfo : MonoBehaviour {
    public bool startsPipe;
    public bool invertPipe;
    public int turn;
    public Vector3 distance;
}
