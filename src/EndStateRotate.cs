/*
 * A component that only holds an inspector-set platform reference and has no behaviour.
 */
using UnityEngine;

public class EndStateRotate : MonoBehaviour {

	public GameObject platform;

}
