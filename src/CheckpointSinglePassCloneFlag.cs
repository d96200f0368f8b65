using UnityEngine;

/// <summary>
/// Flag to flag objects which must be cloned in a single pass:
/// 1. CheckpointState clone
/// 2. Obstacle Controller clone
/// </summary>
class CheckpointSinglePassCloneFlag : MonoBehaviour {
}
