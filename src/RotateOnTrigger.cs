using System.Collections;
using Scripts.Utils;
using UnityEngine;

/// <summary>
/// Same as Rotate, but animated when trigger is entered and exited. 
/// </summary>
public class RotateOnTrigger : OnTriggerMonoBehaviour {
    /// <summary>
    /// How much should the rotation rotate in euler coordinates.
    /// </summary>
    public Vector3 rotation;
    /// <summary>
    /// How much time should transformation take.
    /// </summary>
    public int time = 1000;

    /// <summary>
    /// The end rotation is the current rotation of each target multiplied by the euler offset, so
    /// the offset is applied in the target's local frame.
    /// </summary>
    protected override IEnumerator transformTargets(Target[] scriptTargets) {
        var quaternionRotation = Quaternion.Euler(rotation);
        return TransformUtils.transformCoroutine(scriptTargets, time,
            target => target.transform.rotation,
            r => r * quaternionRotation,
            (target, from, to, delta) => target.transform.rotation = Quaternion.Slerp(from, to, delta)
        );
    }
}
