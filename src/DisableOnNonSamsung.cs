/*
 * Destroys the game object it sits on as soon as it wakes, with no condition.
 */
using UnityEngine;

internal class DisableOnNonSamsung : MonoBehaviour
{
    internal void Awake()
    {
        DestroyImmediate(gameObject);
    }
}
